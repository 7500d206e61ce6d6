namespace ixneRel.WF
{
    partial class FrmSetup
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing ) {
            if ( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmSetup));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.rdbOkNotifNone = new System.Windows.Forms.RadioButton();
            this.rdbOkNotifNotifArea = new System.Windows.Forms.RadioButton();
            this.rdbOkNotifDialog = new System.Windows.Forms.RadioButton();
            this.rdbOkNotifWindow = new System.Windows.Forms.RadioButton();
            this.rdbErrNotifDialog = new System.Windows.Forms.RadioButton();
            this.rdbErrNotifNotifArea = new System.Windows.Forms.RadioButton();
            this.rdbErrNotifNone = new System.Windows.Forms.RadioButton();
            this.chkGetPdf = new System.Windows.Forms.CheckBox();
            this.chkRecursivelyWatch = new System.Windows.Forms.CheckBox();
            this.chkOutputKeepDirStructure = new System.Windows.Forms.CheckBox();
            this.chkOrigStoreKeepDirStructure = new System.Windows.Forms.CheckBox();
            this.chkErrorStoreKeepDirStructure = new System.Windows.Forms.CheckBox();
            this.chkFilterIfPreviouslyProcessed = new System.Windows.Forms.CheckBox();
            this.lblFilterName = new System.Windows.Forms.Label();
            this.txtFilterName = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtFilterContent = new System.Windows.Forms.TextBox();
            this.picHelpLogs = new System.Windows.Forms.PictureBox();
            this.picHelpErrorStore = new System.Windows.Forms.PictureBox();
            this.picHelpOrigStore = new System.Windows.Forms.PictureBox();
            this.picHelpOutput = new System.Windows.Forms.PictureBox();
            this.picHelpInput = new System.Windows.Forms.PictureBox();
            this.picHelpCancellationInput = new System.Windows.Forms.PictureBox();
            this.picHelpAuthCfdf = new System.Windows.Forms.PictureBox();
            this.picHelpAuthPortal = new System.Windows.Forms.PictureBox();
            this.picHelpNotificationAddress = new System.Windows.Forms.PictureBox();
            this.picHelpSmtpServerAlternative = new System.Windows.Forms.PictureBox();
            this.picHelpSmtpServer = new System.Windows.Forms.PictureBox();
            this.pcbHelpFileNameFormat = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.txtErrorStore = new System.Windows.Forms.TextBox();
            this.txtLogs = new System.Windows.Forms.TextBox();
            this.txtOrigInvoiceStore = new System.Windows.Forms.TextBox();
            this.txtOutput = new System.Windows.Forms.TextBox();
            this.txtInput = new System.Windows.Forms.TextBox();
            this.tbcSettings = new System.Windows.Forms.TabControl();
            this.tbGeneral = new System.Windows.Forms.TabPage();
            this.pnlDropWorkSpace = new System.Windows.Forms.Panel();
            this.btnErrorStore = new System.Windows.Forms.Button();
            this.lblErrorStore = new System.Windows.Forms.Label();
            this.btnLogs = new System.Windows.Forms.Button();
            this.lblLogs = new System.Windows.Forms.Label();
            this.btnOrigInvoiceStore = new System.Windows.Forms.Button();
            this.btnOutput = new System.Windows.Forms.Button();
            this.btnInput = new System.Windows.Forms.Button();
            this.lblOrigInvoiceStore = new System.Windows.Forms.Label();
            this.lblOutput = new System.Windows.Forms.Label();
            this.lblInput = new System.Windows.Forms.Label();
            this.tbCancellations = new System.Windows.Forms.TabPage();
            this.btnCancellationInput = new System.Windows.Forms.Button();
            this.txtCancellationInput = new System.Windows.Forms.TextBox();
            this.lblCancellationInput = new System.Windows.Forms.Label();
            this.tbAuth = new System.Windows.Forms.TabPage();
            this.tlpAuth = new System.Windows.Forms.TableLayoutPanel();
            this.grbAuthCfdf = new System.Windows.Forms.GroupBox();
            this.lblCfdfAccountId = new System.Windows.Forms.Label();
            this.lblCfdfUser = new System.Windows.Forms.Label();
            this.txtCfdfPwd = new System.Windows.Forms.TextBox();
            this.txtCfdfAccountId = new System.Windows.Forms.TextBox();
            this.lblCfdfPwd = new System.Windows.Forms.Label();
            this.txtCfdfUser = new System.Windows.Forms.TextBox();
            this.grbAuthPortal = new System.Windows.Forms.GroupBox();
            this.lblPortalRfc = new System.Windows.Forms.Label();
            this.lblPortalUser = new System.Windows.Forms.Label();
            this.txtPortalPwd = new System.Windows.Forms.TextBox();
            this.txtPortalRfc = new System.Windows.Forms.TextBox();
            this.lblPortalPwd = new System.Windows.Forms.Label();
            this.txtPortalUser = new System.Windows.Forms.TextBox();
            this.tbSmtp = new System.Windows.Forms.TabPage();
            this.lblSampleSenderName = new System.Windows.Forms.Label();
            this.txtCompanyName = new System.Windows.Forms.TextBox();
            this.lblSenderName = new System.Windows.Forms.Label();
            this.lblSampleEmail = new System.Windows.Forms.Label();
            this.grbSmtpServerAlternative = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btnTestMail2 = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtSmtpServer2 = new System.Windows.Forms.TextBox();
            this.txtSmtpUser2 = new System.Windows.Forms.TextBox();
            this.chkSmtpSsl2 = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtSmtpPort2 = new System.Windows.Forms.TextBox();
            this.txtSmtpPassword2 = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.grbSmtpServerMain = new System.Windows.Forms.GroupBox();
            this.lblSmtpServer = new System.Windows.Forms.Label();
            this.btnTestMail = new System.Windows.Forms.Button();
            this.lblSmtpUser = new System.Windows.Forms.Label();
            this.txtSmtpServer = new System.Windows.Forms.TextBox();
            this.txtSmtpUser = new System.Windows.Forms.TextBox();
            this.chkSmtpSsl = new System.Windows.Forms.CheckBox();
            this.lblSmtpPassword = new System.Windows.Forms.Label();
            this.txtSmtpPort = new System.Windows.Forms.TextBox();
            this.txtSmtpPassword = new System.Windows.Forms.TextBox();
            this.lblSmtpPort = new System.Windows.Forms.Label();
            this.txtClientEmail = new System.Windows.Forms.TextBox();
            this.lblClientEmail = new System.Windows.Forms.Label();
            this.tabOptions = new System.Windows.Forms.TabPage();
            this.grbClientNotifications = new System.Windows.Forms.GroupBox();
            this.chkOpenSendWindowForMaillessReveivers = new System.Windows.Forms.CheckBox();
            this.chkSendInvoiceCopyToIssuer = new System.Windows.Forms.CheckBox();
            this.rdbAutoSendOff = new System.Windows.Forms.RadioButton();
            this.grbWhereToSendInvoices = new System.Windows.Forms.GroupBox();
            this.rdbAutoSendFromServerAndLocal = new System.Windows.Forms.RadioButton();
            this.rdbAutoSendFromLocal = new System.Windows.Forms.RadioButton();
            this.rdbAutoSendUseServerConfig = new System.Windows.Forms.RadioButton();
            this.rdbAutoSendOn = new System.Windows.Forms.RadioButton();
            this.grbStartupOptions = new System.Windows.Forms.GroupBox();
            this.chkStartMinimized = new System.Windows.Forms.CheckBox();
            this.chkAutoRun = new System.Windows.Forms.CheckBox();
            this.grbSuccessNotif = new System.Windows.Forms.GroupBox();
            this.grbErrorNotif = new System.Windows.Forms.GroupBox();
            this.chkErrNotifByEmail = new System.Windows.Forms.CheckBox();
            this.tbAdvanced = new System.Windows.Forms.TabPage();
            this.grbInstance = new System.Windows.Forms.GroupBox();
            this.txtInstanceTitle = new System.Windows.Forms.TextBox();
            this.grbFileNameFormat = new System.Windows.Forms.GroupBox();
            this.txtFileFormatCustom = new System.Windows.Forms.TextBox();
            this.rdbFileformatCustom = new System.Windows.Forms.RadioButton();
            this.rdbFileFormatDefault = new System.Windows.Forms.RadioButton();
            this.grbServiceUrls = new System.Windows.Forms.GroupBox();
            this.lblUrlPortalOther = new System.Windows.Forms.Label();
            this.txtUrlOtherPortal = new System.Windows.Forms.TextBox();
            this.lblUrlCfdfOther = new System.Windows.Forms.Label();
            this.txtUrlOtherCfdf = new System.Windows.Forms.TextBox();
            this.cmbUrlPortalService = new System.Windows.Forms.ComboBox();
            this.cmbUrlCfdfService = new System.Windows.Forms.ComboBox();
            this.lblUrlPortaService = new System.Windows.Forms.Label();
            this.lblUrlCfdfService = new System.Windows.Forms.Label();
            this.grbEncoding = new System.Windows.Forms.GroupBox();
            this.cmbCustomEncoding = new System.Windows.Forms.ComboBox();
            this.rdbCustomEncoding = new System.Windows.Forms.RadioButton();
            this.rdbDefaultEncoding = new System.Windows.Forms.RadioButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOk = new System.Windows.Forms.Button();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.picHelpLogs)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpErrorStore)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpOrigStore)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpOutput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpCancellationInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpAuthCfdf)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpAuthPortal)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpNotificationAddress)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpSmtpServerAlternative)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpSmtpServer)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbHelpFileNameFormat)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.tbcSettings.SuspendLayout();
            this.tbGeneral.SuspendLayout();
            this.tbCancellations.SuspendLayout();
            this.tbAuth.SuspendLayout();
            this.tlpAuth.SuspendLayout();
            this.grbAuthCfdf.SuspendLayout();
            this.grbAuthPortal.SuspendLayout();
            this.tbSmtp.SuspendLayout();
            this.grbSmtpServerAlternative.SuspendLayout();
            this.grbSmtpServerMain.SuspendLayout();
            this.tabOptions.SuspendLayout();
            this.grbClientNotifications.SuspendLayout();
            this.grbWhereToSendInvoices.SuspendLayout();
            this.grbStartupOptions.SuspendLayout();
            this.grbSuccessNotif.SuspendLayout();
            this.grbErrorNotif.SuspendLayout();
            this.tbAdvanced.SuspendLayout();
            this.grbInstance.SuspendLayout();
            this.grbFileNameFormat.SuspendLayout();
            this.grbServiceUrls.SuspendLayout();
            this.grbEncoding.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // toolTip
            // 
            this.toolTip.AutomaticDelay = 100;
            this.toolTip.AutoPopDelay = 20000;
            this.toolTip.InitialDelay = 100;
            this.toolTip.IsBalloon = true;
            this.toolTip.ReshowDelay = 2;
            this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // rdbOkNotifNone
            // 
            this.rdbOkNotifNone.AutoSize = true;
            this.rdbOkNotifNone.Location = new System.Drawing.Point(280, 19);
            this.rdbOkNotifNone.Name = "rdbOkNotifNone";
            this.rdbOkNotifNone.Size = new System.Drawing.Size(65, 17);
            this.rdbOkNotifNone.TabIndex = 7;
            this.rdbOkNotifNone.Text = "Ninguna";
            this.toolTip.SetToolTip(this.rdbOkNotifNone, "No se notifica el timbrado exitoso.");
            this.rdbOkNotifNone.UseVisualStyleBackColor = true;
            // 
            // rdbOkNotifNotifArea
            // 
            this.rdbOkNotifNotifArea.AutoSize = true;
            this.rdbOkNotifNotifArea.Checked = true;
            this.rdbOkNotifNotifArea.Location = new System.Drawing.Point(144, 19);
            this.rdbOkNotifNotifArea.Name = "rdbOkNotifNotifArea";
            this.rdbOkNotifNotifArea.Size = new System.Drawing.Size(130, 17);
            this.rdbOkNotifNotifArea.TabIndex = 6;
            this.rdbOkNotifNotifArea.TabStop = true;
            this.rdbOkNotifNotifArea.Text = "Área de notificaciones";
            this.toolTip.SetToolTip(this.rdbOkNotifNotifArea, "Se notifica el timbrado exitoso en el área de notificaciones.");
            this.rdbOkNotifNotifArea.UseVisualStyleBackColor = true;
            // 
            // rdbOkNotifDialog
            // 
            this.rdbOkNotifDialog.AutoSize = true;
            this.rdbOkNotifDialog.Location = new System.Drawing.Point(77, 19);
            this.rdbOkNotifDialog.Name = "rdbOkNotifDialog";
            this.rdbOkNotifDialog.Size = new System.Drawing.Size(61, 17);
            this.rdbOkNotifDialog.TabIndex = 5;
            this.rdbOkNotifDialog.Text = "Diálogo";
            this.toolTip.SetToolTip(this.rdbOkNotifDialog, "Se notifica el timbrado exitoso en un cuadro de diálogo.");
            this.rdbOkNotifDialog.UseVisualStyleBackColor = true;
            // 
            // rdbOkNotifWindow
            // 
            this.rdbOkNotifWindow.AutoSize = true;
            this.rdbOkNotifWindow.Location = new System.Drawing.Point(6, 19);
            this.rdbOkNotifWindow.Name = "rdbOkNotifWindow";
            this.rdbOkNotifWindow.Size = new System.Drawing.Size(65, 17);
            this.rdbOkNotifWindow.TabIndex = 4;
            this.rdbOkNotifWindow.Text = "Ventana";
            this.toolTip.SetToolTip(this.rdbOkNotifWindow, "Abre una ventana donde se muestra la factura timbrada.");
            this.rdbOkNotifWindow.UseVisualStyleBackColor = true;
            // 
            // rdbErrNotifDialog
            // 
            this.rdbErrNotifDialog.AutoSize = true;
            this.rdbErrNotifDialog.Location = new System.Drawing.Point(6, 19);
            this.rdbErrNotifDialog.Name = "rdbErrNotifDialog";
            this.rdbErrNotifDialog.Size = new System.Drawing.Size(61, 17);
            this.rdbErrNotifDialog.TabIndex = 1;
            this.rdbErrNotifDialog.Text = "Diálogo";
            this.toolTip.SetToolTip(this.rdbErrNotifDialog, "Muestra el error en un cuadro de diálogo.");
            this.rdbErrNotifDialog.UseVisualStyleBackColor = true;
            // 
            // rdbErrNotifNotifArea
            // 
            this.rdbErrNotifNotifArea.AutoSize = true;
            this.rdbErrNotifNotifArea.Checked = true;
            this.rdbErrNotifNotifArea.Location = new System.Drawing.Point(77, 19);
            this.rdbErrNotifNotifArea.Name = "rdbErrNotifNotifArea";
            this.rdbErrNotifNotifArea.Size = new System.Drawing.Size(130, 17);
            this.rdbErrNotifNotifArea.TabIndex = 2;
            this.rdbErrNotifNotifArea.TabStop = true;
            this.rdbErrNotifNotifArea.Text = "Área de notificaciones";
            this.toolTip.SetToolTip(this.rdbErrNotifNotifArea, "Muestra el error en el área de notificaciones.");
            this.rdbErrNotifNotifArea.UseVisualStyleBackColor = true;
            // 
            // rdbErrNotifNone
            // 
            this.rdbErrNotifNone.AutoSize = true;
            this.rdbErrNotifNone.Location = new System.Drawing.Point(213, 19);
            this.rdbErrNotifNone.Name = "rdbErrNotifNone";
            this.rdbErrNotifNone.Size = new System.Drawing.Size(174, 17);
            this.rdbErrNotifNone.TabIndex = 3;
            this.rdbErrNotifNone.Text = "Sin notificaciones en la pantalla";
            this.toolTip.SetToolTip(this.rdbErrNotifNone, "No muestra notificaciones de errores en la pantalla.");
            this.rdbErrNotifNone.UseVisualStyleBackColor = true;
            // 
            // chkGetPdf
            // 
            this.chkGetPdf.AutoSize = true;
            this.chkGetPdf.Location = new System.Drawing.Point(8, 124);
            this.chkGetPdf.Name = "chkGetPdf";
            this.chkGetPdf.Size = new System.Drawing.Size(180, 17);
            this.chkGetPdf.TabIndex = 10;
            this.chkGetPdf.Text = "Obtener formato imprimible (PDF)";
            this.toolTip.SetToolTip(this.chkGetPdf, "Se obtiene el pdf de la factura timbrada.");
            this.chkGetPdf.UseVisualStyleBackColor = true;
            // 
            // chkRecursivelyWatch
            // 
            this.chkRecursivelyWatch.AutoSize = true;
            this.chkRecursivelyWatch.Location = new System.Drawing.Point(24, 43);
            this.chkRecursivelyWatch.Name = "chkRecursivelyWatch";
            this.chkRecursivelyWatch.Size = new System.Drawing.Size(137, 17);
            this.chkRecursivelyWatch.TabIndex = 13;
            this.chkRecursivelyWatch.Text = "Monitorear subcarpetas";
            this.toolTip.SetToolTip(this.chkRecursivelyWatch, "Se procesan los archivos creados en la carpeta de entrada y en todos sus subcarpetas de manera recursiva.");
            this.chkRecursivelyWatch.UseVisualStyleBackColor = true;
            // 
            // chkOutputKeepDirStructure
            // 
            this.chkOutputKeepDirStructure.AutoSize = true;
            this.chkOutputKeepDirStructure.Location = new System.Drawing.Point(24, 144);
            this.chkOutputKeepDirStructure.Name = "chkOutputKeepDirStructure";
            this.chkOutputKeepDirStructure.Size = new System.Drawing.Size(240, 17);
            this.chkOutputKeepDirStructure.TabIndex = 22;
            this.chkOutputKeepDirStructure.Text = "Mantener estructura de la carpeta de entrada";
            this.toolTip.SetToolTip(this.chkOutputKeepDirStructure, resources.GetString("chkOutputKeepDirStructure.ToolTip"));
            this.chkOutputKeepDirStructure.UseVisualStyleBackColor = true;
            // 
            // chkOrigStoreKeepDirStructure
            // 
            this.chkOrigStoreKeepDirStructure.AutoSize = true;
            this.chkOrigStoreKeepDirStructure.Location = new System.Drawing.Point(24, 205);
            this.chkOrigStoreKeepDirStructure.Name = "chkOrigStoreKeepDirStructure";
            this.chkOrigStoreKeepDirStructure.Size = new System.Drawing.Size(240, 17);
            this.chkOrigStoreKeepDirStructure.TabIndex = 32;
            this.chkOrigStoreKeepDirStructure.Text = "Mantener estructura de la carpeta de entrada";
            this.toolTip.SetToolTip(this.chkOrigStoreKeepDirStructure, "(Ver ayuda relacionada a la carpeta de facturas timbradas)");
            this.chkOrigStoreKeepDirStructure.UseVisualStyleBackColor = true;
            // 
            // chkErrorStoreKeepDirStructure
            // 
            this.chkErrorStoreKeepDirStructure.AutoSize = true;
            this.chkErrorStoreKeepDirStructure.Location = new System.Drawing.Point(24, 267);
            this.chkErrorStoreKeepDirStructure.Name = "chkErrorStoreKeepDirStructure";
            this.chkErrorStoreKeepDirStructure.Size = new System.Drawing.Size(240, 17);
            this.chkErrorStoreKeepDirStructure.TabIndex = 43;
            this.chkErrorStoreKeepDirStructure.Text = "Mantener estructura de la carpeta de entrada";
            this.toolTip.SetToolTip(this.chkErrorStoreKeepDirStructure, "(Ver ayuda relacionada a la carpeta de facturas timbradas)");
            this.chkErrorStoreKeepDirStructure.UseVisualStyleBackColor = true;
            // 
            // chkFilterIfPreviouslyProcessed
            // 
            this.chkFilterIfPreviouslyProcessed.AutoSize = true;
            this.chkFilterIfPreviouslyProcessed.Location = new System.Drawing.Point(177, 43);
            this.chkFilterIfPreviouslyProcessed.Name = "chkFilterIfPreviouslyProcessed";
            this.chkFilterIfPreviouslyProcessed.Size = new System.Drawing.Size(182, 17);
            this.chkFilterIfPreviouslyProcessed.TabIndex = 14;
            this.chkFilterIfPreviouslyProcessed.Text = "Ignorar archivo si ya fue timbrado";
            this.toolTip.SetToolTip(this.chkFilterIfPreviouslyProcessed, "Se omite el archivo si se encuentra en la carpeta de originales o de errores");
            this.chkFilterIfPreviouslyProcessed.UseVisualStyleBackColor = true;
            // 
            // lblFilterName
            // 
            this.lblFilterName.AutoSize = true;
            this.lblFilterName.Location = new System.Drawing.Point(24, 63);
            this.lblFilterName.Name = "lblFilterName";
            this.lblFilterName.Size = new System.Drawing.Size(82, 13);
            this.lblFilterName.TabIndex = 142;
            this.lblFilterName.Text = "Filtro de nombre";
            this.toolTip.SetToolTip(this.lblFilterName, "Filtrar (ignorar) archivo cuyo nombre coincida con la expresión regular indicada");
            // 
            // txtFilterName
            // 
            this.txtFilterName.Location = new System.Drawing.Point(24, 79);
            this.txtFilterName.Name = "txtFilterName";
            this.txtFilterName.Size = new System.Drawing.Size(152, 20);
            this.txtFilterName.TabIndex = 15;
            this.toolTip.SetToolTip(this.txtFilterName, "Filtrar (ignorar) archivo cuyo nombre coincida con la expresión regular indicada");
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(180, 63);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(94, 13);
            this.label1.TabIndex = 144;
            this.label1.Text = "Filtro de contenido";
            this.toolTip.SetToolTip(this.label1, "Filtrar (ignorar) archivo cuyo nombre coincida con la expresión regular indicada");
            // 
            // txtFilterContent
            // 
            this.txtFilterContent.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtFilterContent.Location = new System.Drawing.Point(180, 79);
            this.txtFilterContent.Name = "txtFilterContent";
            this.txtFilterContent.Size = new System.Drawing.Size(261, 20);
            this.txtFilterContent.TabIndex = 16;
            this.toolTip.SetToolTip(this.txtFilterContent, "Filtrar (ignorar) archivo cuyo nombre coincida con la expresión regular indicada");
            // 
            // picHelpLogs
            // 
            this.picHelpLogs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.picHelpLogs.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.picHelpLogs.Location = new System.Drawing.Point(420, 301);
            this.picHelpLogs.Name = "picHelpLogs";
            this.picHelpLogs.Size = new System.Drawing.Size(25, 25);
            this.picHelpLogs.TabIndex = 139;
            this.picHelpLogs.TabStop = false;
            this.toolTip.SetToolTip(this.picHelpLogs, "En esta carpeta se almacenarán los ficheros de trazas del sistema.");
            this.picHelpLogs.Click += new System.EventHandler(this.picHelpLogs_Click);
            // 
            // picHelpErrorStore
            // 
            this.picHelpErrorStore.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.picHelpErrorStore.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.picHelpErrorStore.Location = new System.Drawing.Point(420, 239);
            this.picHelpErrorStore.Name = "picHelpErrorStore";
            this.picHelpErrorStore.Size = new System.Drawing.Size(25, 25);
            this.picHelpErrorStore.TabIndex = 138;
            this.picHelpErrorStore.TabStop = false;
            this.toolTip.SetToolTip(this.picHelpErrorStore, "En esta carpeta se guardará una copia de todos los archivos que dieron error al ser procesados.");
            this.picHelpErrorStore.Click += new System.EventHandler(this.picHelpErrorStore_Click);
            // 
            // picHelpOrigStore
            // 
            this.picHelpOrigStore.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.picHelpOrigStore.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.picHelpOrigStore.Location = new System.Drawing.Point(420, 177);
            this.picHelpOrigStore.Name = "picHelpOrigStore";
            this.picHelpOrigStore.Size = new System.Drawing.Size(25, 25);
            this.picHelpOrigStore.TabIndex = 137;
            this.picHelpOrigStore.TabStop = false;
            this.toolTip.SetToolTip(this.picHelpOrigStore, "En esta carpeta se guardará una copia de todos los archivos correctamente procesados.");
            this.picHelpOrigStore.Click += new System.EventHandler(this.picHelpOrigStore_Click);
            // 
            // picHelpOutput
            // 
            this.picHelpOutput.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.picHelpOutput.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.picHelpOutput.Location = new System.Drawing.Point(420, 116);
            this.picHelpOutput.Name = "picHelpOutput";
            this.picHelpOutput.Size = new System.Drawing.Size(25, 25);
            this.picHelpOutput.TabIndex = 136;
            this.picHelpOutput.TabStop = false;
            this.toolTip.SetToolTip(this.picHelpOutput, "En esta carpeta se crearán las facturas timbradas en formato XML.");
            this.picHelpOutput.Click += new System.EventHandler(this.picHelpOutput_Click);
            // 
            // picHelpInput
            // 
            this.picHelpInput.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.picHelpInput.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.picHelpInput.Location = new System.Drawing.Point(418, 15);
            this.picHelpInput.Name = "picHelpInput";
            this.picHelpInput.Size = new System.Drawing.Size(25, 25);
            this.picHelpInput.TabIndex = 135;
            this.picHelpInput.TabStop = false;
            this.toolTip.SetToolTip(this.picHelpInput, "Esta carpeta será monitoreada en busca de archivos que representen facturas o recibos para procesarlos.");
            this.picHelpInput.Click += new System.EventHandler(this.picHelpInput_Click);
            // 
            // picHelpCancellationInput
            // 
            this.picHelpCancellationInput.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.picHelpCancellationInput.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.picHelpCancellationInput.Location = new System.Drawing.Point(415, 22);
            this.picHelpCancellationInput.Name = "picHelpCancellationInput";
            this.picHelpCancellationInput.Size = new System.Drawing.Size(25, 25);
            this.picHelpCancellationInput.TabIndex = 139;
            this.picHelpCancellationInput.TabStop = false;
            this.toolTip.SetToolTip(this.picHelpCancellationInput, "Esta carpeta será monitoreada en busca de archivos que representen facturas o recibos para procesarlos.");
            // 
            // picHelpAuthCfdf
            // 
            this.picHelpAuthCfdf.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.picHelpAuthCfdf.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.picHelpAuthCfdf.Location = new System.Drawing.Point(160, 157);
            this.picHelpAuthCfdf.Name = "picHelpAuthCfdf";
            this.picHelpAuthCfdf.Size = new System.Drawing.Size(25, 25);
            this.picHelpAuthCfdf.TabIndex = 134;
            this.picHelpAuthCfdf.TabStop = false;
            this.toolTip.SetToolTip(this.picHelpAuthCfdf, "Datos de acceso al sistema de zalleTec, \"CFD Factura\".");
            // 
            // picHelpAuthPortal
            // 
            this.picHelpAuthPortal.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.picHelpAuthPortal.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.picHelpAuthPortal.Location = new System.Drawing.Point(161, 157);
            this.picHelpAuthPortal.Name = "picHelpAuthPortal";
            this.picHelpAuthPortal.Size = new System.Drawing.Size(25, 25);
            this.picHelpAuthPortal.TabIndex = 135;
            this.picHelpAuthPortal.TabStop = false;
            this.toolTip.SetToolTip(this.picHelpAuthPortal, "RFC del emisor y datos de acceso al sistema de timbrado directo de zalleTec.");
            // 
            // picHelpNotificationAddress
            // 
            this.picHelpNotificationAddress.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.picHelpNotificationAddress.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.picHelpNotificationAddress.Location = new System.Drawing.Point(416, 22);
            this.picHelpNotificationAddress.Name = "picHelpNotificationAddress";
            this.picHelpNotificationAddress.Size = new System.Drawing.Size(25, 25);
            this.picHelpNotificationAddress.TabIndex = 146;
            this.picHelpNotificationAddress.TabStop = false;
            this.toolTip.SetToolTip(this.picHelpNotificationAddress, resources.GetString("picHelpNotificationAddress.ToolTip"));
            // 
            // picHelpSmtpServerAlternative
            // 
            this.picHelpSmtpServerAlternative.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.picHelpSmtpServerAlternative.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.picHelpSmtpServerAlternative.Location = new System.Drawing.Point(168, 205);
            this.picHelpSmtpServerAlternative.Name = "picHelpSmtpServerAlternative";
            this.picHelpSmtpServerAlternative.Size = new System.Drawing.Size(25, 25);
            this.picHelpSmtpServerAlternative.TabIndex = 144;
            this.picHelpSmtpServerAlternative.TabStop = false;
            this.toolTip.SetToolTip(this.picHelpSmtpServerAlternative, "Servidor que se utiliza para el envío de correos cuando el servidor principal falla.");
            // 
            // picHelpSmtpServer
            // 
            this.picHelpSmtpServer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.picHelpSmtpServer.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.picHelpSmtpServer.Location = new System.Drawing.Point(167, 205);
            this.picHelpSmtpServer.Name = "picHelpSmtpServer";
            this.picHelpSmtpServer.Size = new System.Drawing.Size(25, 25);
            this.picHelpSmtpServer.TabIndex = 143;
            this.picHelpSmtpServer.TabStop = false;
            this.toolTip.SetToolTip(this.picHelpSmtpServer, "Servidor que se utiliza para el envío de correos ");
            // 
            // pcbHelpFileNameFormat
            // 
            this.pcbHelpFileNameFormat.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.pcbHelpFileNameFormat.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.pcbHelpFileNameFormat.Location = new System.Drawing.Point(411, 11);
            this.pcbHelpFileNameFormat.Name = "pcbHelpFileNameFormat";
            this.pcbHelpFileNameFormat.Size = new System.Drawing.Size(25, 25);
            this.pcbHelpFileNameFormat.TabIndex = 137;
            this.pcbHelpFileNameFormat.TabStop = false;
            this.toolTip.SetToolTip(this.pcbHelpFileNameFormat, resources.GetString("pcbHelpFileNameFormat.ToolTip"));
            // 
            // pictureBox1
            // 
            this.pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.pictureBox1.Image = global::ixneRel.WF.Properties.Resources.help_icon24;
            this.pictureBox1.Location = new System.Drawing.Point(411, 17);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(25, 25);
            this.pictureBox1.TabIndex = 137;
            this.pictureBox1.TabStop = false;
            this.toolTip.SetToolTip(this.pictureBox1, "Título personalizado opcional de la instancia actual del programa.\r\nEsta opción es especialmente útil cuando en una misma computadora se ejecutan instancias diferentes del programa.");
            // 
            // txtErrorStore
            // 
            this.txtErrorStore.AllowDrop = true;
            this.txtErrorStore.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtErrorStore.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtErrorStore.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.txtErrorStore.Location = new System.Drawing.Point(8, 241);
            this.txtErrorStore.Name = "txtErrorStore";
            this.txtErrorStore.Size = new System.Drawing.Size(362, 20);
            this.txtErrorStore.TabIndex = 35;
            this.txtErrorStore.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtErrorStore.DragEnter += new System.Windows.Forms.DragEventHandler(this.Directory_DragEnter);
            this.txtErrorStore.Validating += new System.ComponentModel.CancelEventHandler(this.txtRequiredDir_Validating);
            // 
            // txtLogs
            // 
            this.txtLogs.AllowDrop = true;
            this.txtLogs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtLogs.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtLogs.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.txtLogs.Location = new System.Drawing.Point(8, 303);
            this.txtLogs.Name = "txtLogs";
            this.txtLogs.Size = new System.Drawing.Size(362, 20);
            this.txtLogs.TabIndex = 45;
            this.txtLogs.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtLogs.DragEnter += new System.Windows.Forms.DragEventHandler(this.Directory_DragEnter);
            this.txtLogs.Validating += new System.ComponentModel.CancelEventHandler(this.txtRequiredDir_Validating);
            // 
            // txtOrigInvoiceStore
            // 
            this.txtOrigInvoiceStore.AllowDrop = true;
            this.txtOrigInvoiceStore.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtOrigInvoiceStore.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtOrigInvoiceStore.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.txtOrigInvoiceStore.Location = new System.Drawing.Point(8, 179);
            this.txtOrigInvoiceStore.Name = "txtOrigInvoiceStore";
            this.txtOrigInvoiceStore.Size = new System.Drawing.Size(362, 20);
            this.txtOrigInvoiceStore.TabIndex = 25;
            this.txtOrigInvoiceStore.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtOrigInvoiceStore.DragEnter += new System.Windows.Forms.DragEventHandler(this.Directory_DragEnter);
            this.txtOrigInvoiceStore.Validating += new System.ComponentModel.CancelEventHandler(this.txtRequiredDir_Validating);
            // 
            // txtOutput
            // 
            this.txtOutput.AllowDrop = true;
            this.txtOutput.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtOutput.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtOutput.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.txtOutput.Location = new System.Drawing.Point(8, 118);
            this.txtOutput.Name = "txtOutput";
            this.txtOutput.Size = new System.Drawing.Size(362, 20);
            this.txtOutput.TabIndex = 18;
            this.txtOutput.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtOutput.DragEnter += new System.Windows.Forms.DragEventHandler(this.Directory_DragEnter);
            this.txtOutput.Validating += new System.ComponentModel.CancelEventHandler(this.txtRequiredDir_Validating);
            // 
            // txtInput
            // 
            this.txtInput.AllowDrop = true;
            this.txtInput.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtInput.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtInput.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.txtInput.Location = new System.Drawing.Point(8, 17);
            this.txtInput.Name = "txtInput";
            this.txtInput.Size = new System.Drawing.Size(362, 20);
            this.txtInput.TabIndex = 5;
            this.txtInput.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtInput.DragEnter += new System.Windows.Forms.DragEventHandler(this.Directory_DragEnter);
            this.txtInput.Validating += new System.ComponentModel.CancelEventHandler(this.txtRequiredDir_Validating);
            // 
            // tbcSettings
            // 
            this.tbcSettings.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tbcSettings.Controls.Add(this.tbGeneral);
            this.tbcSettings.Controls.Add(this.tbCancellations);
            this.tbcSettings.Controls.Add(this.tbAuth);
            this.tbcSettings.Controls.Add(this.tbSmtp);
            this.tbcSettings.Controls.Add(this.tabOptions);
            this.tbcSettings.Controls.Add(this.tbAdvanced);
            this.tbcSettings.Location = new System.Drawing.Point(0, 0);
            this.tbcSettings.Name = "tbcSettings";
            this.tbcSettings.SelectedIndex = 0;
            this.tbcSettings.Size = new System.Drawing.Size(456, 427);
            this.tbcSettings.TabIndex = 0;
            // 
            // tbGeneral
            // 
            this.tbGeneral.Controls.Add(this.label1);
            this.tbGeneral.Controls.Add(this.txtFilterContent);
            this.tbGeneral.Controls.Add(this.lblFilterName);
            this.tbGeneral.Controls.Add(this.txtFilterName);
            this.tbGeneral.Controls.Add(this.chkFilterIfPreviouslyProcessed);
            this.tbGeneral.Controls.Add(this.picHelpLogs);
            this.tbGeneral.Controls.Add(this.picHelpErrorStore);
            this.tbGeneral.Controls.Add(this.picHelpOrigStore);
            this.tbGeneral.Controls.Add(this.picHelpOutput);
            this.tbGeneral.Controls.Add(this.picHelpInput);
            this.tbGeneral.Controls.Add(this.chkErrorStoreKeepDirStructure);
            this.tbGeneral.Controls.Add(this.chkOrigStoreKeepDirStructure);
            this.tbGeneral.Controls.Add(this.chkOutputKeepDirStructure);
            this.tbGeneral.Controls.Add(this.chkRecursivelyWatch);
            this.tbGeneral.Controls.Add(this.pnlDropWorkSpace);
            this.tbGeneral.Controls.Add(this.btnErrorStore);
            this.tbGeneral.Controls.Add(this.txtErrorStore);
            this.tbGeneral.Controls.Add(this.lblErrorStore);
            this.tbGeneral.Controls.Add(this.btnLogs);
            this.tbGeneral.Controls.Add(this.txtLogs);
            this.tbGeneral.Controls.Add(this.lblLogs);
            this.tbGeneral.Controls.Add(this.btnOrigInvoiceStore);
            this.tbGeneral.Controls.Add(this.btnOutput);
            this.tbGeneral.Controls.Add(this.btnInput);
            this.tbGeneral.Controls.Add(this.txtOrigInvoiceStore);
            this.tbGeneral.Controls.Add(this.txtOutput);
            this.tbGeneral.Controls.Add(this.txtInput);
            this.tbGeneral.Controls.Add(this.lblOrigInvoiceStore);
            this.tbGeneral.Controls.Add(this.lblOutput);
            this.tbGeneral.Controls.Add(this.lblInput);
            this.tbGeneral.Location = new System.Drawing.Point(4, 22);
            this.tbGeneral.Name = "tbGeneral";
            this.tbGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tbGeneral.Size = new System.Drawing.Size(448, 401);
            this.tbGeneral.TabIndex = 0;
            this.tbGeneral.Text = "General";
            this.tbGeneral.UseVisualStyleBackColor = true;
            // 
            // pnlDropWorkSpace
            // 
            this.pnlDropWorkSpace.AllowDrop = true;
            this.pnlDropWorkSpace.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.pnlDropWorkSpace.Location = new System.Drawing.Point(0, 332);
            this.pnlDropWorkSpace.Name = "pnlDropWorkSpace";
            this.pnlDropWorkSpace.Size = new System.Drawing.Size(445, 63);
            this.pnlDropWorkSpace.TabIndex = 120;
            this.pnlDropWorkSpace.DragDrop += new System.Windows.Forms.DragEventHandler(this.pnlDropWorkSpace_DragDrop);
            this.pnlDropWorkSpace.DragEnter += new System.Windows.Forms.DragEventHandler(this.Directory_DragEnter);
            // 
            // btnErrorStore
            // 
            this.btnErrorStore.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnErrorStore.Location = new System.Drawing.Point(390, 239);
            this.btnErrorStore.Name = "btnErrorStore";
            this.btnErrorStore.Size = new System.Drawing.Size(24, 23);
            this.btnErrorStore.TabIndex = 41;
            this.btnErrorStore.Text = "...";
            this.btnErrorStore.UseVisualStyleBackColor = true;
            this.btnErrorStore.Click += new System.EventHandler(this.btn_Search_Click);
            // 
            // lblErrorStore
            // 
            this.lblErrorStore.AutoSize = true;
            this.lblErrorStore.Location = new System.Drawing.Point(8, 225);
            this.lblErrorStore.Name = "lblErrorStore";
            this.lblErrorStore.Size = new System.Drawing.Size(150, 13);
            this.lblErrorStore.TabIndex = 126;
            this.lblErrorStore.Text = "Almacén de archivos erróneos";
            // 
            // btnLogs
            // 
            this.btnLogs.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnLogs.Location = new System.Drawing.Point(390, 301);
            this.btnLogs.Name = "btnLogs";
            this.btnLogs.Size = new System.Drawing.Size(24, 23);
            this.btnLogs.TabIndex = 51;
            this.btnLogs.Text = "...";
            this.btnLogs.UseVisualStyleBackColor = true;
            this.btnLogs.Click += new System.EventHandler(this.btn_Search_Click);
            // 
            // lblLogs
            // 
            this.lblLogs.AutoSize = true;
            this.lblLogs.Location = new System.Drawing.Point(8, 287);
            this.lblLogs.Name = "lblLogs";
            this.lblLogs.Size = new System.Drawing.Size(94, 13);
            this.lblLogs.TabIndex = 117;
            this.lblLogs.Text = "Trazas del sistema";
            // 
            // btnOrigInvoiceStore
            // 
            this.btnOrigInvoiceStore.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnOrigInvoiceStore.Location = new System.Drawing.Point(390, 177);
            this.btnOrigInvoiceStore.Name = "btnOrigInvoiceStore";
            this.btnOrigInvoiceStore.Size = new System.Drawing.Size(24, 23);
            this.btnOrigInvoiceStore.TabIndex = 31;
            this.btnOrigInvoiceStore.Text = "...";
            this.btnOrigInvoiceStore.UseVisualStyleBackColor = true;
            this.btnOrigInvoiceStore.Click += new System.EventHandler(this.btn_Search_Click);
            // 
            // btnOutput
            // 
            this.btnOutput.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnOutput.Location = new System.Drawing.Point(390, 116);
            this.btnOutput.Name = "btnOutput";
            this.btnOutput.Size = new System.Drawing.Size(24, 23);
            this.btnOutput.TabIndex = 21;
            this.btnOutput.Text = "...";
            this.btnOutput.UseVisualStyleBackColor = true;
            this.btnOutput.Click += new System.EventHandler(this.btn_Search_Click);
            // 
            // btnInput
            // 
            this.btnInput.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnInput.Location = new System.Drawing.Point(390, 15);
            this.btnInput.Name = "btnInput";
            this.btnInput.Size = new System.Drawing.Size(24, 23);
            this.btnInput.TabIndex = 11;
            this.btnInput.Text = "...";
            this.btnInput.UseVisualStyleBackColor = true;
            this.btnInput.Click += new System.EventHandler(this.btn_Search_Click);
            // 
            // lblOrigInvoiceStore
            // 
            this.lblOrigInvoiceStore.AutoSize = true;
            this.lblOrigInvoiceStore.Location = new System.Drawing.Point(8, 164);
            this.lblOrigInvoiceStore.Name = "lblOrigInvoiceStore";
            this.lblOrigInvoiceStore.Size = new System.Drawing.Size(164, 13);
            this.lblOrigInvoiceStore.TabIndex = 111;
            this.lblOrigInvoiceStore.Text = "Almacén de archivos procesados";
            // 
            // lblOutput
            // 
            this.lblOutput.AutoSize = true;
            this.lblOutput.Location = new System.Drawing.Point(8, 102);
            this.lblOutput.Name = "lblOutput";
            this.lblOutput.Size = new System.Drawing.Size(148, 13);
            this.lblOutput.TabIndex = 110;
            this.lblOutput.Text = "Carpeta de facturas timbradas";
            // 
            // lblInput
            // 
            this.lblInput.AutoSize = true;
            this.lblInput.Location = new System.Drawing.Point(8, 3);
            this.lblInput.Name = "lblInput";
            this.lblInput.Size = new System.Drawing.Size(98, 13);
            this.lblInput.TabIndex = 107;
            this.lblInput.Text = "Carpeta de entrada";
            // 
            // tbCancellations
            // 
            this.tbCancellations.Controls.Add(this.picHelpCancellationInput);
            this.tbCancellations.Controls.Add(this.btnCancellationInput);
            this.tbCancellations.Controls.Add(this.txtCancellationInput);
            this.tbCancellations.Controls.Add(this.lblCancellationInput);
            this.tbCancellations.Location = new System.Drawing.Point(4, 22);
            this.tbCancellations.Name = "tbCancellations";
            this.tbCancellations.Size = new System.Drawing.Size(448, 401);
            this.tbCancellations.TabIndex = 5;
            this.tbCancellations.Text = "Cancelaciones";
            this.tbCancellations.UseVisualStyleBackColor = true;
            // 
            // btnCancellationInput
            // 
            this.btnCancellationInput.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancellationInput.Location = new System.Drawing.Point(385, 22);
            this.btnCancellationInput.Name = "btnCancellationInput";
            this.btnCancellationInput.Size = new System.Drawing.Size(24, 23);
            this.btnCancellationInput.TabIndex = 137;
            this.btnCancellationInput.Text = "...";
            this.btnCancellationInput.UseVisualStyleBackColor = true;
            this.btnCancellationInput.Click += new System.EventHandler(this.btn_Search_Click);
            // 
            // txtCancellationInput
            // 
            this.txtCancellationInput.AllowDrop = true;
            this.txtCancellationInput.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtCancellationInput.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtCancellationInput.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.txtCancellationInput.Location = new System.Drawing.Point(3, 24);
            this.txtCancellationInput.Name = "txtCancellationInput";
            this.txtCancellationInput.Size = new System.Drawing.Size(362, 20);
            this.txtCancellationInput.TabIndex = 136;
            this.txtCancellationInput.DragDrop += new System.Windows.Forms.DragEventHandler(this.txt_DragDrop);
            this.txtCancellationInput.DragEnter += new System.Windows.Forms.DragEventHandler(this.Directory_DragEnter);
            this.txtCancellationInput.Validating += new System.ComponentModel.CancelEventHandler(this.txtRequiredDir_Validating);
            // 
            // lblCancellationInput
            // 
            this.lblCancellationInput.AutoSize = true;
            this.lblCancellationInput.Location = new System.Drawing.Point(3, 8);
            this.lblCancellationInput.Name = "lblCancellationInput";
            this.lblCancellationInput.Size = new System.Drawing.Size(98, 13);
            this.lblCancellationInput.TabIndex = 138;
            this.lblCancellationInput.Text = "Carpeta de entrada";
            // 
            // tbAuth
            // 
            this.tbAuth.Controls.Add(this.tlpAuth);
            this.tbAuth.Location = new System.Drawing.Point(4, 22);
            this.tbAuth.Name = "tbAuth";
            this.tbAuth.Padding = new System.Windows.Forms.Padding(3);
            this.tbAuth.Size = new System.Drawing.Size(448, 401);
            this.tbAuth.TabIndex = 1;
            this.tbAuth.Text = "Autenticación";
            this.tbAuth.UseVisualStyleBackColor = true;
            // 
            // tlpAuth
            // 
            this.tlpAuth.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.tlpAuth.ColumnCount = 2;
            this.tlpAuth.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuth.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuth.Controls.Add(this.grbAuthCfdf, 0, 0);
            this.tlpAuth.Controls.Add(this.grbAuthPortal, 1, 0);
            this.tlpAuth.Location = new System.Drawing.Point(8, 6);
            this.tlpAuth.Name = "tlpAuth";
            this.tlpAuth.RowCount = 1;
            this.tlpAuth.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuth.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpAuth.Size = new System.Drawing.Size(395, 194);
            this.tlpAuth.TabIndex = 136;
            // 
            // grbAuthCfdf
            // 
            this.grbAuthCfdf.Controls.Add(this.lblCfdfAccountId);
            this.grbAuthCfdf.Controls.Add(this.picHelpAuthCfdf);
            this.grbAuthCfdf.Controls.Add(this.lblCfdfUser);
            this.grbAuthCfdf.Controls.Add(this.txtCfdfPwd);
            this.grbAuthCfdf.Controls.Add(this.txtCfdfAccountId);
            this.grbAuthCfdf.Controls.Add(this.lblCfdfPwd);
            this.grbAuthCfdf.Controls.Add(this.txtCfdfUser);
            this.grbAuthCfdf.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grbAuthCfdf.Location = new System.Drawing.Point(3, 3);
            this.grbAuthCfdf.Name = "grbAuthCfdf";
            this.grbAuthCfdf.Size = new System.Drawing.Size(191, 188);
            this.grbAuthCfdf.TabIndex = 1;
            this.grbAuthCfdf.TabStop = false;
            this.grbAuthCfdf.Text = "Sistema CFD Factura";
            // 
            // lblCfdfAccountId
            // 
            this.lblCfdfAccountId.AutoSize = true;
            this.lblCfdfAccountId.Location = new System.Drawing.Point(6, 16);
            this.lblCfdfAccountId.Name = "lblCfdfAccountId";
            this.lblCfdfAccountId.Size = new System.Drawing.Size(68, 13);
            this.lblCfdfAccountId.TabIndex = 125;
            this.lblCfdfAccountId.Text = "Id de Cuenta";
            // 
            // lblCfdfUser
            // 
            this.lblCfdfUser.AutoSize = true;
            this.lblCfdfUser.Location = new System.Drawing.Point(6, 55);
            this.lblCfdfUser.Name = "lblCfdfUser";
            this.lblCfdfUser.Size = new System.Drawing.Size(43, 13);
            this.lblCfdfUser.TabIndex = 126;
            this.lblCfdfUser.Text = "Usuario";
            // 
            // txtCfdfPwd
            // 
            this.txtCfdfPwd.AllowDrop = true;
            this.txtCfdfPwd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtCfdfPwd.Location = new System.Drawing.Point(6, 110);
            this.txtCfdfPwd.Name = "txtCfdfPwd";
            this.txtCfdfPwd.PasswordChar = '*';
            this.txtCfdfPwd.Size = new System.Drawing.Size(157, 20);
            this.txtCfdfPwd.TabIndex = 15;
            // 
            // txtCfdfAccountId
            // 
            this.txtCfdfAccountId.AllowDrop = true;
            this.txtCfdfAccountId.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtCfdfAccountId.Location = new System.Drawing.Point(6, 32);
            this.txtCfdfAccountId.Name = "txtCfdfAccountId";
            this.txtCfdfAccountId.Size = new System.Drawing.Size(157, 20);
            this.txtCfdfAccountId.TabIndex = 5;
            // 
            // lblCfdfPwd
            // 
            this.lblCfdfPwd.AutoSize = true;
            this.lblCfdfPwd.Location = new System.Drawing.Point(6, 94);
            this.lblCfdfPwd.Name = "lblCfdfPwd";
            this.lblCfdfPwd.Size = new System.Drawing.Size(61, 13);
            this.lblCfdfPwd.TabIndex = 132;
            this.lblCfdfPwd.Text = "Contraseña";
            // 
            // txtCfdfUser
            // 
            this.txtCfdfUser.AllowDrop = true;
            this.txtCfdfUser.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtCfdfUser.Location = new System.Drawing.Point(6, 69);
            this.txtCfdfUser.Name = "txtCfdfUser";
            this.txtCfdfUser.Size = new System.Drawing.Size(157, 20);
            this.txtCfdfUser.TabIndex = 11;
            // 
            // grbAuthPortal
            // 
            this.grbAuthPortal.Controls.Add(this.picHelpAuthPortal);
            this.grbAuthPortal.Controls.Add(this.lblPortalRfc);
            this.grbAuthPortal.Controls.Add(this.lblPortalUser);
            this.grbAuthPortal.Controls.Add(this.txtPortalPwd);
            this.grbAuthPortal.Controls.Add(this.txtPortalRfc);
            this.grbAuthPortal.Controls.Add(this.lblPortalPwd);
            this.grbAuthPortal.Controls.Add(this.txtPortalUser);
            this.grbAuthPortal.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grbAuthPortal.Location = new System.Drawing.Point(200, 3);
            this.grbAuthPortal.Name = "grbAuthPortal";
            this.grbAuthPortal.Size = new System.Drawing.Size(192, 188);
            this.grbAuthPortal.TabIndex = 135;
            this.grbAuthPortal.TabStop = false;
            this.grbAuthPortal.Text = "Timbrado directo";
            // 
            // lblPortalRfc
            // 
            this.lblPortalRfc.AutoSize = true;
            this.lblPortalRfc.Location = new System.Drawing.Point(6, 16);
            this.lblPortalRfc.Name = "lblPortalRfc";
            this.lblPortalRfc.Size = new System.Drawing.Size(28, 13);
            this.lblPortalRfc.TabIndex = 125;
            this.lblPortalRfc.Text = "RFC";
            // 
            // lblPortalUser
            // 
            this.lblPortalUser.AutoSize = true;
            this.lblPortalUser.Location = new System.Drawing.Point(6, 55);
            this.lblPortalUser.Name = "lblPortalUser";
            this.lblPortalUser.Size = new System.Drawing.Size(43, 13);
            this.lblPortalUser.TabIndex = 126;
            this.lblPortalUser.Text = "Usuario";
            // 
            // txtPortalPwd
            // 
            this.txtPortalPwd.AllowDrop = true;
            this.txtPortalPwd.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtPortalPwd.Location = new System.Drawing.Point(6, 110);
            this.txtPortalPwd.Name = "txtPortalPwd";
            this.txtPortalPwd.PasswordChar = '*';
            this.txtPortalPwd.Size = new System.Drawing.Size(158, 20);
            this.txtPortalPwd.TabIndex = 15;
            // 
            // txtPortalRfc
            // 
            this.txtPortalRfc.AllowDrop = true;
            this.txtPortalRfc.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtPortalRfc.Location = new System.Drawing.Point(6, 32);
            this.txtPortalRfc.Name = "txtPortalRfc";
            this.txtPortalRfc.Size = new System.Drawing.Size(158, 20);
            this.txtPortalRfc.TabIndex = 5;
            // 
            // lblPortalPwd
            // 
            this.lblPortalPwd.AutoSize = true;
            this.lblPortalPwd.Location = new System.Drawing.Point(6, 94);
            this.lblPortalPwd.Name = "lblPortalPwd";
            this.lblPortalPwd.Size = new System.Drawing.Size(61, 13);
            this.lblPortalPwd.TabIndex = 132;
            this.lblPortalPwd.Text = "Contraseña";
            // 
            // txtPortalUser
            // 
            this.txtPortalUser.AllowDrop = true;
            this.txtPortalUser.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtPortalUser.Location = new System.Drawing.Point(6, 69);
            this.txtPortalUser.Name = "txtPortalUser";
            this.txtPortalUser.Size = new System.Drawing.Size(158, 20);
            this.txtPortalUser.TabIndex = 11;
            // 
            // tbSmtp
            // 
            this.tbSmtp.Controls.Add(this.lblSampleSenderName);
            this.tbSmtp.Controls.Add(this.txtCompanyName);
            this.tbSmtp.Controls.Add(this.lblSenderName);
            this.tbSmtp.Controls.Add(this.lblSampleEmail);
            this.tbSmtp.Controls.Add(this.grbSmtpServerAlternative);
            this.tbSmtp.Controls.Add(this.grbSmtpServerMain);
            this.tbSmtp.Controls.Add(this.txtClientEmail);
            this.tbSmtp.Controls.Add(this.lblClientEmail);
            this.tbSmtp.Controls.Add(this.picHelpNotificationAddress);
            this.tbSmtp.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbSmtp.Location = new System.Drawing.Point(4, 22);
            this.tbSmtp.Name = "tbSmtp";
            this.tbSmtp.Size = new System.Drawing.Size(448, 401);
            this.tbSmtp.TabIndex = 2;
            this.tbSmtp.Text = "Servidor de Correo";
            this.tbSmtp.UseVisualStyleBackColor = true;
            // 
            // lblSampleSenderName
            // 
            this.lblSampleSenderName.AutoSize = true;
            this.lblSampleSenderName.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSampleSenderName.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblSampleSenderName.Location = new System.Drawing.Point(6, 109);
            this.lblSampleSenderName.Name = "lblSampleSenderName";
            this.lblSampleSenderName.Size = new System.Drawing.Size(118, 13);
            this.lblSampleSenderName.TabIndex = 149;
            this.lblSampleSenderName.Text = "Ej: Empresa de Ejemplo";
            // 
            // txtCompanyName
            // 
            this.txtCompanyName.AllowDrop = true;
            this.txtCompanyName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtCompanyName.Location = new System.Drawing.Point(6, 86);
            this.txtCompanyName.Name = "txtCompanyName";
            this.txtCompanyName.Size = new System.Drawing.Size(404, 20);
            this.txtCompanyName.TabIndex = 147;
            // 
            // lblSenderName
            // 
            this.lblSenderName.AutoSize = true;
            this.lblSenderName.Location = new System.Drawing.Point(6, 70);
            this.lblSenderName.Name = "lblSenderName";
            this.lblSenderName.Size = new System.Drawing.Size(110, 13);
            this.lblSenderName.TabIndex = 148;
            this.lblSenderName.Text = "Nombre del remitente:";
            // 
            // lblSampleEmail
            // 
            this.lblSampleEmail.AutoSize = true;
            this.lblSampleEmail.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSampleEmail.ForeColor = System.Drawing.SystemColors.ControlDarkDark;
            this.lblSampleEmail.Location = new System.Drawing.Point(6, 48);
            this.lblSampleEmail.Name = "lblSampleEmail";
            this.lblSampleEmail.Size = new System.Drawing.Size(380, 13);
            this.lblSampleEmail.TabIndex = 145;
            this.lblSampleEmail.Text = "Ej: ejemplo1@dominio.com, \"Nombre del destinatario\"<ejemplo2@dominio.com>";
            // 
            // grbSmtpServerAlternative
            // 
            this.grbSmtpServerAlternative.Controls.Add(this.picHelpSmtpServerAlternative);
            this.grbSmtpServerAlternative.Controls.Add(this.label2);
            this.grbSmtpServerAlternative.Controls.Add(this.btnTestMail2);
            this.grbSmtpServerAlternative.Controls.Add(this.label3);
            this.grbSmtpServerAlternative.Controls.Add(this.txtSmtpServer2);
            this.grbSmtpServerAlternative.Controls.Add(this.txtSmtpUser2);
            this.grbSmtpServerAlternative.Controls.Add(this.chkSmtpSsl2);
            this.grbSmtpServerAlternative.Controls.Add(this.label4);
            this.grbSmtpServerAlternative.Controls.Add(this.txtSmtpPort2);
            this.grbSmtpServerAlternative.Controls.Add(this.txtSmtpPassword2);
            this.grbSmtpServerAlternative.Controls.Add(this.label5);
            this.grbSmtpServerAlternative.Location = new System.Drawing.Point(243, 130);
            this.grbSmtpServerAlternative.Name = "grbSmtpServerAlternative";
            this.grbSmtpServerAlternative.Size = new System.Drawing.Size(198, 239);
            this.grbSmtpServerAlternative.TabIndex = 144;
            this.grbSmtpServerAlternative.TabStop = false;
            this.grbSmtpServerAlternative.Text = "Servidor alternativo (opcional)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(156, 13);
            this.label2.TabIndex = 134;
            this.label2.Text = "Nombre o IP del servidor SMTP";
            // 
            // btnTestMail2
            // 
            this.btnTestMail2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.btnTestMail2.Location = new System.Drawing.Point(6, 207);
            this.btnTestMail2.Name = "btnTestMail2";
            this.btnTestMail2.Size = new System.Drawing.Size(156, 23);
            this.btnTestMail2.TabIndex = 142;
            this.btnTestMail2.Text = "&Enviar correo de prueba";
            this.btnTestMail2.UseVisualStyleBackColor = true;
            this.btnTestMail2.Click += new System.EventHandler(this.btnTestMail_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(6, 101);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(43, 13);
            this.label3.TabIndex = 135;
            this.label3.Text = "Usuario";
            // 
            // txtSmtpServer2
            // 
            this.txtSmtpServer2.AllowDrop = true;
            this.txtSmtpServer2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSmtpServer2.Location = new System.Drawing.Point(6, 41);
            this.txtSmtpServer2.Name = "txtSmtpServer2";
            this.txtSmtpServer2.Size = new System.Drawing.Size(171, 20);
            this.txtSmtpServer2.TabIndex = 5;
            // 
            // txtSmtpUser2
            // 
            this.txtSmtpUser2.AllowDrop = true;
            this.txtSmtpUser2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSmtpUser2.Location = new System.Drawing.Point(6, 115);
            this.txtSmtpUser2.Name = "txtSmtpUser2";
            this.txtSmtpUser2.Size = new System.Drawing.Size(171, 20);
            this.txtSmtpUser2.TabIndex = 15;
            // 
            // chkSmtpSsl2
            // 
            this.chkSmtpSsl2.AutoSize = true;
            this.chkSmtpSsl2.Location = new System.Drawing.Point(6, 182);
            this.chkSmtpSsl2.Name = "chkSmtpSsl2";
            this.chkSmtpSsl2.Size = new System.Drawing.Size(109, 17);
            this.chkSmtpSsl2.TabIndex = 25;
            this.chkSmtpSsl2.Text = "Usar encriptación";
            this.chkSmtpSsl2.UseVisualStyleBackColor = true;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 140);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(61, 13);
            this.label4.TabIndex = 138;
            this.label4.Text = "Contraseña";
            // 
            // txtSmtpPort2
            // 
            this.txtSmtpPort2.AllowDrop = true;
            this.txtSmtpPort2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSmtpPort2.Location = new System.Drawing.Point(6, 78);
            this.txtSmtpPort2.Name = "txtSmtpPort2";
            this.txtSmtpPort2.Size = new System.Drawing.Size(171, 20);
            this.txtSmtpPort2.TabIndex = 11;
            this.txtSmtpPort2.Validating += new System.ComponentModel.CancelEventHandler(this.custom_Validating);
            // 
            // txtSmtpPassword2
            // 
            this.txtSmtpPassword2.AllowDrop = true;
            this.txtSmtpPassword2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSmtpPassword2.Location = new System.Drawing.Point(6, 156);
            this.txtSmtpPassword2.Name = "txtSmtpPassword2";
            this.txtSmtpPassword2.PasswordChar = '*';
            this.txtSmtpPassword2.Size = new System.Drawing.Size(171, 20);
            this.txtSmtpPassword2.TabIndex = 21;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 64);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(38, 13);
            this.label5.TabIndex = 139;
            this.label5.Text = "Puerto";
            // 
            // grbSmtpServerMain
            // 
            this.grbSmtpServerMain.Controls.Add(this.picHelpSmtpServer);
            this.grbSmtpServerMain.Controls.Add(this.lblSmtpServer);
            this.grbSmtpServerMain.Controls.Add(this.btnTestMail);
            this.grbSmtpServerMain.Controls.Add(this.lblSmtpUser);
            this.grbSmtpServerMain.Controls.Add(this.txtSmtpServer);
            this.grbSmtpServerMain.Controls.Add(this.txtSmtpUser);
            this.grbSmtpServerMain.Controls.Add(this.chkSmtpSsl);
            this.grbSmtpServerMain.Controls.Add(this.lblSmtpPassword);
            this.grbSmtpServerMain.Controls.Add(this.txtSmtpPort);
            this.grbSmtpServerMain.Controls.Add(this.txtSmtpPassword);
            this.grbSmtpServerMain.Controls.Add(this.lblSmtpPort);
            this.grbSmtpServerMain.Location = new System.Drawing.Point(6, 130);
            this.grbSmtpServerMain.Name = "grbSmtpServerMain";
            this.grbSmtpServerMain.Size = new System.Drawing.Size(198, 239);
            this.grbSmtpServerMain.TabIndex = 143;
            this.grbSmtpServerMain.TabStop = false;
            this.grbSmtpServerMain.Text = "Servidor principal (requerido)";
            // 
            // lblSmtpServer
            // 
            this.lblSmtpServer.AutoSize = true;
            this.lblSmtpServer.Location = new System.Drawing.Point(6, 25);
            this.lblSmtpServer.Name = "lblSmtpServer";
            this.lblSmtpServer.Size = new System.Drawing.Size(156, 13);
            this.lblSmtpServer.TabIndex = 134;
            this.lblSmtpServer.Text = "Nombre o IP del servidor SMTP";
            // 
            // btnTestMail
            // 
            this.btnTestMail.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.btnTestMail.Location = new System.Drawing.Point(6, 207);
            this.btnTestMail.Name = "btnTestMail";
            this.btnTestMail.Size = new System.Drawing.Size(156, 23);
            this.btnTestMail.TabIndex = 142;
            this.btnTestMail.Text = "&Enviar correo de prueba";
            this.btnTestMail.UseVisualStyleBackColor = true;
            this.btnTestMail.Click += new System.EventHandler(this.btnTestMail_Click);
            // 
            // lblSmtpUser
            // 
            this.lblSmtpUser.AutoSize = true;
            this.lblSmtpUser.Location = new System.Drawing.Point(6, 101);
            this.lblSmtpUser.Name = "lblSmtpUser";
            this.lblSmtpUser.Size = new System.Drawing.Size(43, 13);
            this.lblSmtpUser.TabIndex = 135;
            this.lblSmtpUser.Text = "Usuario";
            // 
            // txtSmtpServer
            // 
            this.txtSmtpServer.AllowDrop = true;
            this.txtSmtpServer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSmtpServer.Location = new System.Drawing.Point(6, 41);
            this.txtSmtpServer.Name = "txtSmtpServer";
            this.txtSmtpServer.Size = new System.Drawing.Size(171, 20);
            this.txtSmtpServer.TabIndex = 5;
            this.txtSmtpServer.Validating += new System.ComponentModel.CancelEventHandler(this.txtRequired_Validating);
            // 
            // txtSmtpUser
            // 
            this.txtSmtpUser.AllowDrop = true;
            this.txtSmtpUser.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSmtpUser.Location = new System.Drawing.Point(6, 115);
            this.txtSmtpUser.Name = "txtSmtpUser";
            this.txtSmtpUser.Size = new System.Drawing.Size(171, 20);
            this.txtSmtpUser.TabIndex = 15;
            this.txtSmtpUser.Validating += new System.ComponentModel.CancelEventHandler(this.txtRequired_Validating);
            // 
            // chkSmtpSsl
            // 
            this.chkSmtpSsl.AutoSize = true;
            this.chkSmtpSsl.Location = new System.Drawing.Point(6, 182);
            this.chkSmtpSsl.Name = "chkSmtpSsl";
            this.chkSmtpSsl.Size = new System.Drawing.Size(109, 17);
            this.chkSmtpSsl.TabIndex = 25;
            this.chkSmtpSsl.Text = "Usar encriptación";
            this.chkSmtpSsl.UseVisualStyleBackColor = true;
            // 
            // lblSmtpPassword
            // 
            this.lblSmtpPassword.AutoSize = true;
            this.lblSmtpPassword.Location = new System.Drawing.Point(6, 140);
            this.lblSmtpPassword.Name = "lblSmtpPassword";
            this.lblSmtpPassword.Size = new System.Drawing.Size(61, 13);
            this.lblSmtpPassword.TabIndex = 138;
            this.lblSmtpPassword.Text = "Contraseña";
            // 
            // txtSmtpPort
            // 
            this.txtSmtpPort.AllowDrop = true;
            this.txtSmtpPort.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSmtpPort.Location = new System.Drawing.Point(6, 78);
            this.txtSmtpPort.Name = "txtSmtpPort";
            this.txtSmtpPort.Size = new System.Drawing.Size(171, 20);
            this.txtSmtpPort.TabIndex = 11;
            this.txtSmtpPort.Validating += new System.ComponentModel.CancelEventHandler(this.custom_Validating);
            // 
            // txtSmtpPassword
            // 
            this.txtSmtpPassword.AllowDrop = true;
            this.txtSmtpPassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtSmtpPassword.Location = new System.Drawing.Point(6, 156);
            this.txtSmtpPassword.Name = "txtSmtpPassword";
            this.txtSmtpPassword.PasswordChar = '*';
            this.txtSmtpPassword.Size = new System.Drawing.Size(171, 20);
            this.txtSmtpPassword.TabIndex = 21;
            this.txtSmtpPassword.Validating += new System.ComponentModel.CancelEventHandler(this.txtRequired_Validating);
            // 
            // lblSmtpPort
            // 
            this.lblSmtpPort.AutoSize = true;
            this.lblSmtpPort.Location = new System.Drawing.Point(6, 64);
            this.lblSmtpPort.Name = "lblSmtpPort";
            this.lblSmtpPort.Size = new System.Drawing.Size(38, 13);
            this.lblSmtpPort.TabIndex = 139;
            this.lblSmtpPort.Text = "Puerto";
            // 
            // txtClientEmail
            // 
            this.txtClientEmail.AllowDrop = true;
            this.txtClientEmail.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtClientEmail.Location = new System.Drawing.Point(6, 25);
            this.txtClientEmail.Name = "txtClientEmail";
            this.txtClientEmail.Size = new System.Drawing.Size(404, 20);
            this.txtClientEmail.TabIndex = 30;
            this.txtClientEmail.Validating += new System.ComponentModel.CancelEventHandler(this.custom_Validating);
            // 
            // lblClientEmail
            // 
            this.lblClientEmail.AutoSize = true;
            this.lblClientEmail.Location = new System.Drawing.Point(6, 9);
            this.lblClientEmail.Name = "lblClientEmail";
            this.lblClientEmail.Size = new System.Drawing.Size(156, 13);
            this.lblClientEmail.TabIndex = 141;
            this.lblClientEmail.Text = "Enviar notificaciones de error a:";
            // 
            // tabOptions
            // 
            this.tabOptions.Controls.Add(this.grbClientNotifications);
            this.tabOptions.Controls.Add(this.grbStartupOptions);
            this.tabOptions.Controls.Add(this.grbSuccessNotif);
            this.tabOptions.Controls.Add(this.grbErrorNotif);
            this.tabOptions.Controls.Add(this.chkGetPdf);
            this.tabOptions.Location = new System.Drawing.Point(4, 22);
            this.tabOptions.Name = "tabOptions";
            this.tabOptions.Size = new System.Drawing.Size(448, 401);
            this.tabOptions.TabIndex = 4;
            this.tabOptions.Text = "Opciones";
            this.tabOptions.UseVisualStyleBackColor = true;
            // 
            // grbClientNotifications
            // 
            this.grbClientNotifications.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grbClientNotifications.Controls.Add(this.chkOpenSendWindowForMaillessReveivers);
            this.grbClientNotifications.Controls.Add(this.chkSendInvoiceCopyToIssuer);
            this.grbClientNotifications.Controls.Add(this.rdbAutoSendOff);
            this.grbClientNotifications.Controls.Add(this.grbWhereToSendInvoices);
            this.grbClientNotifications.Controls.Add(this.rdbAutoSendUseServerConfig);
            this.grbClientNotifications.Controls.Add(this.rdbAutoSendOn);
            this.grbClientNotifications.Location = new System.Drawing.Point(8, 147);
            this.grbClientNotifications.Name = "grbClientNotifications";
            this.grbClientNotifications.Size = new System.Drawing.Size(438, 160);
            this.grbClientNotifications.TabIndex = 12;
            this.grbClientNotifications.TabStop = false;
            this.grbClientNotifications.Text = "Enviar facturas al receptor automáticamente";
            // 
            // chkOpenSendWindowForMaillessReveivers
            // 
            this.chkOpenSendWindowForMaillessReveivers.AutoSize = true;
            this.chkOpenSendWindowForMaillessReveivers.Location = new System.Drawing.Point(6, 112);
            this.chkOpenSendWindowForMaillessReveivers.Name = "chkOpenSendWindowForMaillessReveivers";
            this.chkOpenSendWindowForMaillessReveivers.Size = new System.Drawing.Size(347, 17);
            this.chkOpenSendWindowForMaillessReveivers.TabIndex = 10;
            this.chkOpenSendWindowForMaillessReveivers.Text = "Mostrar ventana de envío si el receptor no tiene dirección de correo";
            this.chkOpenSendWindowForMaillessReveivers.UseVisualStyleBackColor = true;
            // 
            // chkSendInvoiceCopyToIssuer
            // 
            this.chkSendInvoiceCopyToIssuer.AutoSize = true;
            this.chkSendInvoiceCopyToIssuer.Location = new System.Drawing.Point(6, 135);
            this.chkSendInvoiceCopyToIssuer.Name = "chkSendInvoiceCopyToIssuer";
            this.chkSendInvoiceCopyToIssuer.Size = new System.Drawing.Size(329, 17);
            this.chkSendInvoiceCopyToIssuer.TabIndex = 9;
            this.chkSendInvoiceCopyToIssuer.Text = "Enviar copia al correo de notificaciones (solo desde {appName})";
            this.chkSendInvoiceCopyToIssuer.UseVisualStyleBackColor = true;
            // 
            // rdbAutoSendOff
            // 
            this.rdbAutoSendOff.AutoSize = true;
            this.rdbAutoSendOff.Location = new System.Drawing.Point(11, 19);
            this.rdbAutoSendOff.Name = "rdbAutoSendOff";
            this.rdbAutoSendOff.Size = new System.Drawing.Size(39, 17);
            this.rdbAutoSendOff.TabIndex = 1;
            this.rdbAutoSendOff.Text = "No";
            this.rdbAutoSendOff.UseVisualStyleBackColor = true;
            this.rdbAutoSendOff.CheckedChanged += new System.EventHandler(this.rdbAutoSend_CheckedChanged);
            // 
            // grbWhereToSendInvoices
            // 
            this.grbWhereToSendInvoices.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grbWhereToSendInvoices.Controls.Add(this.rdbAutoSendFromServerAndLocal);
            this.grbWhereToSendInvoices.Controls.Add(this.rdbAutoSendFromLocal);
            this.grbWhereToSendInvoices.Location = new System.Drawing.Point(6, 42);
            this.grbWhereToSendInvoices.Name = "grbWhereToSendInvoices";
            this.grbWhereToSendInvoices.Size = new System.Drawing.Size(426, 64);
            this.grbWhereToSendInvoices.TabIndex = 8;
            this.grbWhereToSendInvoices.TabStop = false;
            this.grbWhereToSendInvoices.Text = "Desde donde enviar las facturas";
            // 
            // rdbAutoSendFromServerAndLocal
            // 
            this.rdbAutoSendFromServerAndLocal.AutoSize = true;
            this.rdbAutoSendFromServerAndLocal.Location = new System.Drawing.Point(6, 42);
            this.rdbAutoSendFromServerAndLocal.Name = "rdbAutoSendFromServerAndLocal";
            this.rdbAutoSendFromServerAndLocal.Size = new System.Drawing.Size(269, 17);
            this.rdbAutoSendFromServerAndLocal.TabIndex = 6;
            this.rdbAutoSendFromServerAndLocal.Text = "Intentar desde el servidor y luego desde el conector";
            this.rdbAutoSendFromServerAndLocal.UseVisualStyleBackColor = true;
            // 
            // rdbAutoSendFromLocal
            // 
            this.rdbAutoSendFromLocal.AutoSize = true;
            this.rdbAutoSendFromLocal.Checked = true;
            this.rdbAutoSendFromLocal.Location = new System.Drawing.Point(6, 19);
            this.rdbAutoSendFromLocal.Name = "rdbAutoSendFromLocal";
            this.rdbAutoSendFromLocal.Size = new System.Drawing.Size(134, 17);
            this.rdbAutoSendFromLocal.TabIndex = 1;
            this.rdbAutoSendFromLocal.TabStop = true;
            this.rdbAutoSendFromLocal.Text = "Solo desde el conector";
            this.rdbAutoSendFromLocal.UseVisualStyleBackColor = true;
            // 
            // rdbAutoSendUseServerConfig
            // 
            this.rdbAutoSendUseServerConfig.AutoSize = true;
            this.rdbAutoSendUseServerConfig.Checked = true;
            this.rdbAutoSendUseServerConfig.Location = new System.Drawing.Point(98, 19);
            this.rdbAutoSendUseServerConfig.Name = "rdbAutoSendUseServerConfig";
            this.rdbAutoSendUseServerConfig.Size = new System.Drawing.Size(263, 17);
            this.rdbAutoSendUseServerConfig.TabIndex = 6;
            this.rdbAutoSendUseServerConfig.TabStop = true;
            this.rdbAutoSendUseServerConfig.Text = "Respetar configuración de la cuenta en el servidor";
            this.rdbAutoSendUseServerConfig.UseVisualStyleBackColor = true;
            this.rdbAutoSendUseServerConfig.CheckedChanged += new System.EventHandler(this.rdbAutoSend_CheckedChanged);
            // 
            // rdbAutoSendOn
            // 
            this.rdbAutoSendOn.AutoSize = true;
            this.rdbAutoSendOn.Location = new System.Drawing.Point(56, 19);
            this.rdbAutoSendOn.Name = "rdbAutoSendOn";
            this.rdbAutoSendOn.Size = new System.Drawing.Size(36, 17);
            this.rdbAutoSendOn.TabIndex = 4;
            this.rdbAutoSendOn.Text = "Sí";
            this.rdbAutoSendOn.UseVisualStyleBackColor = true;
            this.rdbAutoSendOn.CheckedChanged += new System.EventHandler(this.rdbAutoSend_CheckedChanged);
            // 
            // grbStartupOptions
            // 
            this.grbStartupOptions.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grbStartupOptions.Controls.Add(this.chkStartMinimized);
            this.grbStartupOptions.Controls.Add(this.chkAutoRun);
            this.grbStartupOptions.Location = new System.Drawing.Point(8, 313);
            this.grbStartupOptions.Name = "grbStartupOptions";
            this.grbStartupOptions.Size = new System.Drawing.Size(433, 65);
            this.grbStartupOptions.TabIndex = 11;
            this.grbStartupOptions.TabStop = false;
            this.grbStartupOptions.Text = "Opciones de inicio";
            // 
            // chkStartMinimized
            // 
            this.chkStartMinimized.AutoSize = true;
            this.chkStartMinimized.Location = new System.Drawing.Point(6, 42);
            this.chkStartMinimized.Name = "chkStartMinimized";
            this.chkStartMinimized.Size = new System.Drawing.Size(310, 17);
            this.chkStartMinimized.TabIndex = 1;
            this.chkStartMinimized.Text = "Iniciar minimizado hacia el área de notificaciones del sistema";
            this.chkStartMinimized.UseVisualStyleBackColor = true;
            // 
            // chkAutoRun
            // 
            this.chkAutoRun.AutoSize = true;
            this.chkAutoRun.Location = new System.Drawing.Point(6, 19);
            this.chkAutoRun.Name = "chkAutoRun";
            this.chkAutoRun.Size = new System.Drawing.Size(333, 17);
            this.chkAutoRun.TabIndex = 0;
            this.chkAutoRun.Text = "Vigilar carpeta de entrada automáticamente al inicio del programa";
            this.chkAutoRun.UseVisualStyleBackColor = true;
            // 
            // grbSuccessNotif
            // 
            this.grbSuccessNotif.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grbSuccessNotif.Controls.Add(this.rdbOkNotifNone);
            this.grbSuccessNotif.Controls.Add(this.rdbOkNotifNotifArea);
            this.grbSuccessNotif.Controls.Add(this.rdbOkNotifDialog);
            this.grbSuccessNotif.Controls.Add(this.rdbOkNotifWindow);
            this.grbSuccessNotif.Location = new System.Drawing.Point(8, 74);
            this.grbSuccessNotif.Name = "grbSuccessNotif";
            this.grbSuccessNotif.Size = new System.Drawing.Size(433, 44);
            this.grbSuccessNotif.TabIndex = 5;
            this.grbSuccessNotif.TabStop = false;
            this.grbSuccessNotif.Text = "Notificaciones de timbrado exitoso";
            // 
            // grbErrorNotif
            // 
            this.grbErrorNotif.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grbErrorNotif.Controls.Add(this.chkErrNotifByEmail);
            this.grbErrorNotif.Controls.Add(this.rdbErrNotifDialog);
            this.grbErrorNotif.Controls.Add(this.rdbErrNotifNotifArea);
            this.grbErrorNotif.Controls.Add(this.rdbErrNotifNone);
            this.grbErrorNotif.Location = new System.Drawing.Point(8, 3);
            this.grbErrorNotif.Name = "grbErrorNotif";
            this.grbErrorNotif.Size = new System.Drawing.Size(433, 65);
            this.grbErrorNotif.TabIndex = 1;
            this.grbErrorNotif.TabStop = false;
            this.grbErrorNotif.Text = "Notificaciones de error";
            // 
            // chkErrNotifByEmail
            // 
            this.chkErrNotifByEmail.AutoSize = true;
            this.chkErrNotifByEmail.Location = new System.Drawing.Point(6, 42);
            this.chkErrNotifByEmail.Name = "chkErrNotifByEmail";
            this.chkErrNotifByEmail.Size = new System.Drawing.Size(352, 17);
            this.chkErrNotifByEmail.TabIndex = 10;
            this.chkErrNotifByEmail.Text = "Enviar por correo electrónico notificaciones de errores en las facturas";
            this.chkErrNotifByEmail.UseVisualStyleBackColor = true;
            // 
            // tbAdvanced
            // 
            this.tbAdvanced.Controls.Add(this.grbInstance);
            this.tbAdvanced.Controls.Add(this.grbFileNameFormat);
            this.tbAdvanced.Controls.Add(this.grbServiceUrls);
            this.tbAdvanced.Controls.Add(this.grbEncoding);
            this.tbAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tbAdvanced.Name = "tbAdvanced";
            this.tbAdvanced.Size = new System.Drawing.Size(448, 401);
            this.tbAdvanced.TabIndex = 3;
            this.tbAdvanced.Text = "Avanzado";
            this.tbAdvanced.UseVisualStyleBackColor = true;
            // 
            // grbInstance
            // 
            this.grbInstance.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grbInstance.Controls.Add(this.pictureBox1);
            this.grbInstance.Controls.Add(this.txtInstanceTitle);
            this.grbInstance.Location = new System.Drawing.Point(3, 343);
            this.grbInstance.Name = "grbInstance";
            this.grbInstance.Size = new System.Drawing.Size(442, 55);
            this.grbInstance.TabIndex = 3;
            this.grbInstance.TabStop = false;
            this.grbInstance.Text = "Título de la Instancia";
            // 
            // txtInstanceTitle
            // 
            this.txtInstanceTitle.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtInstanceTitle.Location = new System.Drawing.Point(5, 19);
            this.txtInstanceTitle.Name = "txtInstanceTitle";
            this.txtInstanceTitle.Size = new System.Drawing.Size(399, 20);
            this.txtInstanceTitle.TabIndex = 12;
            // 
            // grbFileNameFormat
            // 
            this.grbFileNameFormat.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grbFileNameFormat.Controls.Add(this.pcbHelpFileNameFormat);
            this.grbFileNameFormat.Controls.Add(this.txtFileFormatCustom);
            this.grbFileNameFormat.Controls.Add(this.rdbFileformatCustom);
            this.grbFileNameFormat.Controls.Add(this.rdbFileFormatDefault);
            this.grbFileNameFormat.Location = new System.Drawing.Point(3, 235);
            this.grbFileNameFormat.Name = "grbFileNameFormat";
            this.grbFileNameFormat.Size = new System.Drawing.Size(442, 102);
            this.grbFileNameFormat.TabIndex = 2;
            this.grbFileNameFormat.TabStop = false;
            this.grbFileNameFormat.Text = "Formato del nombre de los archivos de la factura";
            // 
            // txtFileFormatCustom
            // 
            this.txtFileFormatCustom.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtFileFormatCustom.Enabled = false;
            this.txtFileFormatCustom.Location = new System.Drawing.Point(6, 65);
            this.txtFileFormatCustom.Name = "txtFileFormatCustom";
            this.txtFileFormatCustom.Size = new System.Drawing.Size(411, 20);
            this.txtFileFormatCustom.TabIndex = 12;
            // 
            // rdbFileformatCustom
            // 
            this.rdbFileformatCustom.AutoSize = true;
            this.rdbFileformatCustom.Location = new System.Drawing.Point(6, 42);
            this.rdbFileformatCustom.Name = "rdbFileformatCustom";
            this.rdbFileformatCustom.Size = new System.Drawing.Size(131, 17);
            this.rdbFileformatCustom.TabIndex = 2;
            this.rdbFileformatCustom.Text = "Formato &personalizado";
            this.rdbFileformatCustom.UseVisualStyleBackColor = true;
            this.rdbFileformatCustom.CheckedChanged += new System.EventHandler(this.rdbFileformatCustom_CheckedChanged);
            // 
            // rdbFileFormatDefault
            // 
            this.rdbFileFormatDefault.AutoSize = true;
            this.rdbFileFormatDefault.Checked = true;
            this.rdbFileFormatDefault.Location = new System.Drawing.Point(6, 19);
            this.rdbFileFormatDefault.Name = "rdbFileFormatDefault";
            this.rdbFileFormatDefault.Size = new System.Drawing.Size(120, 17);
            this.rdbFileFormatDefault.TabIndex = 1;
            this.rdbFileFormatDefault.TabStop = true;
            this.rdbFileFormatDefault.Text = "Formato por &defecto";
            this.rdbFileFormatDefault.UseVisualStyleBackColor = true;
            // 
            // grbServiceUrls
            // 
            this.grbServiceUrls.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grbServiceUrls.Controls.Add(this.lblUrlPortalOther);
            this.grbServiceUrls.Controls.Add(this.txtUrlOtherPortal);
            this.grbServiceUrls.Controls.Add(this.lblUrlCfdfOther);
            this.grbServiceUrls.Controls.Add(this.txtUrlOtherCfdf);
            this.grbServiceUrls.Controls.Add(this.cmbUrlPortalService);
            this.grbServiceUrls.Controls.Add(this.cmbUrlCfdfService);
            this.grbServiceUrls.Controls.Add(this.lblUrlPortaService);
            this.grbServiceUrls.Controls.Add(this.lblUrlCfdfService);
            this.grbServiceUrls.Location = new System.Drawing.Point(3, 102);
            this.grbServiceUrls.Name = "grbServiceUrls";
            this.grbServiceUrls.Size = new System.Drawing.Size(442, 127);
            this.grbServiceUrls.TabIndex = 1;
            this.grbServiceUrls.TabStop = false;
            this.grbServiceUrls.Text = "Servicios";
            // 
            // lblUrlPortalOther
            // 
            this.lblUrlPortalOther.AutoSize = true;
            this.lblUrlPortalOther.Location = new System.Drawing.Point(62, 101);
            this.lblUrlPortalOther.Name = "lblUrlPortalOther";
            this.lblUrlPortalOther.Size = new System.Drawing.Size(27, 13);
            this.lblUrlPortalOther.TabIndex = 8;
            this.lblUrlPortalOther.Text = "Otro";
            // 
            // txtUrlOtherPortal
            // 
            this.txtUrlOtherPortal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtUrlOtherPortal.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtUrlOtherPortal.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.txtUrlOtherPortal.Location = new System.Drawing.Point(95, 98);
            this.txtUrlOtherPortal.Name = "txtUrlOtherPortal";
            this.txtUrlOtherPortal.Size = new System.Drawing.Size(341, 20);
            this.txtUrlOtherPortal.TabIndex = 11;
            // 
            // lblUrlCfdfOther
            // 
            this.lblUrlCfdfOther.AutoSize = true;
            this.lblUrlCfdfOther.Location = new System.Drawing.Point(62, 48);
            this.lblUrlCfdfOther.Name = "lblUrlCfdfOther";
            this.lblUrlCfdfOther.Size = new System.Drawing.Size(27, 13);
            this.lblUrlCfdfOther.TabIndex = 6;
            this.lblUrlCfdfOther.Text = "Otro";
            // 
            // txtUrlOtherCfdf
            // 
            this.txtUrlOtherCfdf.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.txtUrlOtherCfdf.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this.txtUrlOtherCfdf.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.FileSystemDirectories;
            this.txtUrlOtherCfdf.Location = new System.Drawing.Point(95, 45);
            this.txtUrlOtherCfdf.Name = "txtUrlOtherCfdf";
            this.txtUrlOtherCfdf.Size = new System.Drawing.Size(341, 20);
            this.txtUrlOtherCfdf.TabIndex = 5;
            // 
            // cmbUrlPortalService
            // 
            this.cmbUrlPortalService.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cmbUrlPortalService.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUrlPortalService.FormattingEnabled = true;
            this.cmbUrlPortalService.Location = new System.Drawing.Point(95, 71);
            this.cmbUrlPortalService.Name = "cmbUrlPortalService";
            this.cmbUrlPortalService.Size = new System.Drawing.Size(341, 21);
            this.cmbUrlPortalService.TabIndex = 10;
            this.cmbUrlPortalService.SelectedIndexChanged += new System.EventHandler(this.cmbUrlService_SelectedIndexChanged);
            // 
            // cmbUrlCfdfService
            // 
            this.cmbUrlCfdfService.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cmbUrlCfdfService.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUrlCfdfService.FormattingEnabled = true;
            this.cmbUrlCfdfService.Location = new System.Drawing.Point(95, 18);
            this.cmbUrlCfdfService.Name = "cmbUrlCfdfService";
            this.cmbUrlCfdfService.Size = new System.Drawing.Size(341, 21);
            this.cmbUrlCfdfService.TabIndex = 3;
            this.cmbUrlCfdfService.SelectedIndexChanged += new System.EventHandler(this.cmbUrlService_SelectedIndexChanged);
            // 
            // lblUrlPortaService
            // 
            this.lblUrlPortaService.AutoSize = true;
            this.lblUrlPortaService.Location = new System.Drawing.Point(3, 74);
            this.lblUrlPortaService.Name = "lblUrlPortaService";
            this.lblUrlPortaService.Size = new System.Drawing.Size(86, 13);
            this.lblUrlPortaService.TabIndex = 1;
            this.lblUrlPortaService.Text = "Timbrado directo";
            // 
            // lblUrlCfdfService
            // 
            this.lblUrlCfdfService.AutoSize = true;
            this.lblUrlCfdfService.Location = new System.Drawing.Point(3, 21);
            this.lblUrlCfdfService.Name = "lblUrlCfdfService";
            this.lblUrlCfdfService.Size = new System.Drawing.Size(67, 13);
            this.lblUrlCfdfService.TabIndex = 0;
            this.lblUrlCfdfService.Text = "CFD Factura";
            // 
            // grbEncoding
            // 
            this.grbEncoding.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.grbEncoding.Controls.Add(this.cmbCustomEncoding);
            this.grbEncoding.Controls.Add(this.rdbCustomEncoding);
            this.grbEncoding.Controls.Add(this.rdbDefaultEncoding);
            this.grbEncoding.Location = new System.Drawing.Point(3, 3);
            this.grbEncoding.Name = "grbEncoding";
            this.grbEncoding.Size = new System.Drawing.Size(442, 93);
            this.grbEncoding.TabIndex = 0;
            this.grbEncoding.TabStop = false;
            this.grbEncoding.Text = "Codificación de archivos";
            // 
            // cmbCustomEncoding
            // 
            this.cmbCustomEncoding.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.cmbCustomEncoding.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbCustomEncoding.Enabled = false;
            this.cmbCustomEncoding.FormattingEnabled = true;
            this.cmbCustomEncoding.Location = new System.Drawing.Point(6, 65);
            this.cmbCustomEncoding.Name = "cmbCustomEncoding";
            this.cmbCustomEncoding.Size = new System.Drawing.Size(430, 21);
            this.cmbCustomEncoding.TabIndex = 2;
            // 
            // rdbCustomEncoding
            // 
            this.rdbCustomEncoding.AutoSize = true;
            this.rdbCustomEncoding.Location = new System.Drawing.Point(6, 42);
            this.rdbCustomEncoding.Name = "rdbCustomEncoding";
            this.rdbCustomEncoding.Size = new System.Drawing.Size(91, 17);
            this.rdbCustomEncoding.TabIndex = 1;
            this.rdbCustomEncoding.Text = "&Personalizada";
            this.rdbCustomEncoding.UseVisualStyleBackColor = true;
            this.rdbCustomEncoding.CheckedChanged += new System.EventHandler(this.rdbCustomEncoding_CheckedChanged);
            // 
            // rdbDefaultEncoding
            // 
            this.rdbDefaultEncoding.AutoSize = true;
            this.rdbDefaultEncoding.Checked = true;
            this.rdbDefaultEncoding.Location = new System.Drawing.Point(6, 19);
            this.rdbDefaultEncoding.Name = "rdbDefaultEncoding";
            this.rdbDefaultEncoding.Size = new System.Drawing.Size(80, 17);
            this.rdbDefaultEncoding.TabIndex = 0;
            this.rdbDefaultEncoding.TabStop = true;
            this.rdbDefaultEncoding.Text = "Por &defecto";
            this.rdbDefaultEncoding.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.CausesValidation = false;
            this.btnCancel.Location = new System.Drawing.Point(370, 433);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 119;
            this.btnCancel.Text = "&Cancelar";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.btnOk.Location = new System.Drawing.Point(289, 433);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 118;
            this.btnOk.Text = "&Aceptar";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // FrmSetup
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoValidate = System.Windows.Forms.AutoValidate.Disable;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(457, 468);
            this.Controls.Add(this.tbcSettings);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmSetup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Vigilante de Facturas - ";
            this.Load += new System.EventHandler(this.FrmSetup_Load);
            ((System.ComponentModel.ISupportInitialize)(this.picHelpLogs)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpErrorStore)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpOrigStore)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpOutput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpCancellationInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpAuthCfdf)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpAuthPortal)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpNotificationAddress)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpSmtpServerAlternative)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.picHelpSmtpServer)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcbHelpFileNameFormat)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.tbcSettings.ResumeLayout(false);
            this.tbGeneral.ResumeLayout(false);
            this.tbGeneral.PerformLayout();
            this.tbCancellations.ResumeLayout(false);
            this.tbCancellations.PerformLayout();
            this.tbAuth.ResumeLayout(false);
            this.tlpAuth.ResumeLayout(false);
            this.grbAuthCfdf.ResumeLayout(false);
            this.grbAuthCfdf.PerformLayout();
            this.grbAuthPortal.ResumeLayout(false);
            this.grbAuthPortal.PerformLayout();
            this.tbSmtp.ResumeLayout(false);
            this.tbSmtp.PerformLayout();
            this.grbSmtpServerAlternative.ResumeLayout(false);
            this.grbSmtpServerAlternative.PerformLayout();
            this.grbSmtpServerMain.ResumeLayout(false);
            this.grbSmtpServerMain.PerformLayout();
            this.tabOptions.ResumeLayout(false);
            this.tabOptions.PerformLayout();
            this.grbClientNotifications.ResumeLayout(false);
            this.grbClientNotifications.PerformLayout();
            this.grbWhereToSendInvoices.ResumeLayout(false);
            this.grbWhereToSendInvoices.PerformLayout();
            this.grbStartupOptions.ResumeLayout(false);
            this.grbStartupOptions.PerformLayout();
            this.grbSuccessNotif.ResumeLayout(false);
            this.grbSuccessNotif.PerformLayout();
            this.grbErrorNotif.ResumeLayout(false);
            this.grbErrorNotif.PerformLayout();
            this.tbAdvanced.ResumeLayout(false);
            this.grbInstance.ResumeLayout(false);
            this.grbInstance.PerformLayout();
            this.grbFileNameFormat.ResumeLayout(false);
            this.grbFileNameFormat.PerformLayout();
            this.grbServiceUrls.ResumeLayout(false);
            this.grbServiceUrls.PerformLayout();
            this.grbEncoding.ResumeLayout(false);
            this.grbEncoding.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TabControl tbcSettings;
        private System.Windows.Forms.TabPage tbGeneral;
        private System.Windows.Forms.Button btnOutput;
        private System.Windows.Forms.Button btnInput;
        private System.Windows.Forms.TextBox txtOutput;
        private System.Windows.Forms.TextBox txtInput;
        private System.Windows.Forms.Label lblOutput;
        private System.Windows.Forms.Label lblInput;
        private System.Windows.Forms.TabPage tbAuth;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.TextBox txtCfdfPwd;
        private System.Windows.Forms.Label lblCfdfPwd;
        private System.Windows.Forms.TextBox txtCfdfUser;
        private System.Windows.Forms.TextBox txtCfdfAccountId;
        private System.Windows.Forms.Label lblCfdfUser;
        private System.Windows.Forms.Label lblCfdfAccountId;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.Button btnErrorStore;
        private System.Windows.Forms.TextBox txtErrorStore;
        private System.Windows.Forms.Label lblErrorStore;
        private System.Windows.Forms.Button btnLogs;
        private System.Windows.Forms.TextBox txtLogs;
        private System.Windows.Forms.Label lblLogs;
        private System.Windows.Forms.Button btnOrigInvoiceStore;
        private System.Windows.Forms.TextBox txtOrigInvoiceStore;
        private System.Windows.Forms.Label lblOrigInvoiceStore;
        private System.Windows.Forms.Panel pnlDropWorkSpace;
        private System.Windows.Forms.GroupBox grbAuthCfdf;
        private System.Windows.Forms.PictureBox picHelpAuthCfdf;
        private System.Windows.Forms.TabPage tbSmtp;
        private System.Windows.Forms.CheckBox chkSmtpSsl;
        private System.Windows.Forms.TextBox txtSmtpPort;
        private System.Windows.Forms.Label lblSmtpPort;
        private System.Windows.Forms.TextBox txtSmtpPassword;
        private System.Windows.Forms.Label lblSmtpPassword;
        private System.Windows.Forms.TextBox txtSmtpUser;
        private System.Windows.Forms.TextBox txtSmtpServer;
        private System.Windows.Forms.Label lblSmtpUser;
        private System.Windows.Forms.Label lblSmtpServer;
        private System.Windows.Forms.TextBox txtClientEmail;
        private System.Windows.Forms.Label lblClientEmail;
        private System.Windows.Forms.Button btnTestMail;
        private System.Windows.Forms.TabPage tbAdvanced;
        private System.Windows.Forms.GroupBox grbEncoding;
        private System.Windows.Forms.ComboBox cmbCustomEncoding;
        private System.Windows.Forms.RadioButton rdbCustomEncoding;
        private System.Windows.Forms.RadioButton rdbDefaultEncoding;
        private System.Windows.Forms.TableLayoutPanel tlpAuth;
        private System.Windows.Forms.GroupBox grbAuthPortal;
        private System.Windows.Forms.PictureBox picHelpAuthPortal;
        private System.Windows.Forms.Label lblPortalRfc;
        private System.Windows.Forms.Label lblPortalUser;
        private System.Windows.Forms.TextBox txtPortalPwd;
        private System.Windows.Forms.TextBox txtPortalRfc;
        private System.Windows.Forms.Label lblPortalPwd;
        private System.Windows.Forms.TextBox txtPortalUser;
        private System.Windows.Forms.TabPage tabOptions;
        private System.Windows.Forms.GroupBox grbSuccessNotif;
        private System.Windows.Forms.RadioButton rdbOkNotifNone;
        private System.Windows.Forms.RadioButton rdbOkNotifNotifArea;
        private System.Windows.Forms.RadioButton rdbOkNotifDialog;
        private System.Windows.Forms.RadioButton rdbOkNotifWindow;
        private System.Windows.Forms.RadioButton rdbErrNotifNone;
        private System.Windows.Forms.RadioButton rdbErrNotifNotifArea;
        private System.Windows.Forms.RadioButton rdbErrNotifDialog;
        private System.Windows.Forms.CheckBox chkErrNotifByEmail;
        private System.Windows.Forms.GroupBox grbErrorNotif;
        private System.Windows.Forms.CheckBox chkGetPdf;
        private System.Windows.Forms.GroupBox grbServiceUrls;
        private System.Windows.Forms.ComboBox cmbUrlPortalService;
        private System.Windows.Forms.ComboBox cmbUrlCfdfService;
        private System.Windows.Forms.Label lblUrlPortaService;
        private System.Windows.Forms.Label lblUrlCfdfService;
        private System.Windows.Forms.Label lblUrlPortalOther;
        private System.Windows.Forms.TextBox txtUrlOtherPortal;
        private System.Windows.Forms.Label lblUrlCfdfOther;
        private System.Windows.Forms.TextBox txtUrlOtherCfdf;
        private System.Windows.Forms.CheckBox chkRecursivelyWatch;
        private System.Windows.Forms.CheckBox chkOutputKeepDirStructure;
        private System.Windows.Forms.CheckBox chkErrorStoreKeepDirStructure;
        private System.Windows.Forms.CheckBox chkOrigStoreKeepDirStructure;
        private System.Windows.Forms.GroupBox grbStartupOptions;
        private System.Windows.Forms.CheckBox chkStartMinimized;
        private System.Windows.Forms.CheckBox chkAutoRun;
        private System.Windows.Forms.PictureBox picHelpLogs;
        private System.Windows.Forms.PictureBox picHelpErrorStore;
        private System.Windows.Forms.PictureBox picHelpOrigStore;
        private System.Windows.Forms.PictureBox picHelpOutput;
        private System.Windows.Forms.PictureBox picHelpInput;
        private System.Windows.Forms.GroupBox grbClientNotifications;
        private System.Windows.Forms.RadioButton rdbAutoSendUseServerConfig;
        private System.Windows.Forms.RadioButton rdbAutoSendOn;
        private System.Windows.Forms.GroupBox grbFileNameFormat;
        private System.Windows.Forms.TextBox txtFileFormatCustom;
        private System.Windows.Forms.RadioButton rdbFileformatCustom;
        private System.Windows.Forms.RadioButton rdbFileFormatDefault;
        private System.Windows.Forms.PictureBox pcbHelpFileNameFormat;
        private System.Windows.Forms.CheckBox chkFilterIfPreviouslyProcessed;
        private System.Windows.Forms.Label lblFilterName;
        private System.Windows.Forms.TextBox txtFilterName;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtFilterContent;
        private System.Windows.Forms.TabPage tbCancellations;
        private System.Windows.Forms.PictureBox picHelpCancellationInput;
        private System.Windows.Forms.Button btnCancellationInput;
        private System.Windows.Forms.TextBox txtCancellationInput;
        private System.Windows.Forms.Label lblCancellationInput;
        private System.Windows.Forms.RadioButton rdbAutoSendOff;
        private System.Windows.Forms.GroupBox grbWhereToSendInvoices;
        private System.Windows.Forms.RadioButton rdbAutoSendFromServerAndLocal;
        private System.Windows.Forms.RadioButton rdbAutoSendFromLocal;
        private System.Windows.Forms.CheckBox chkSendInvoiceCopyToIssuer;
        private System.Windows.Forms.Label lblSampleEmail;
        private System.Windows.Forms.GroupBox grbSmtpServerAlternative;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnTestMail2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtSmtpServer2;
        private System.Windows.Forms.TextBox txtSmtpUser2;
        private System.Windows.Forms.CheckBox chkSmtpSsl2;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtSmtpPort2;
        private System.Windows.Forms.TextBox txtSmtpPassword2;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox grbSmtpServerMain;
        private System.Windows.Forms.PictureBox picHelpSmtpServerAlternative;
        private System.Windows.Forms.PictureBox picHelpSmtpServer;
        private System.Windows.Forms.PictureBox picHelpNotificationAddress;
        private System.Windows.Forms.Label lblSampleSenderName;
        private System.Windows.Forms.TextBox txtCompanyName;
        private System.Windows.Forms.Label lblSenderName;
        private System.Windows.Forms.GroupBox grbInstance;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.TextBox txtInstanceTitle;
        private System.Windows.Forms.CheckBox chkOpenSendWindowForMaillessReveivers;
    }
}
