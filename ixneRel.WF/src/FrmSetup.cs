/*
 * Loads the connector's saved settings into the setup dialog on Load, lets the user edit them, and
 * writes them back when OK is pressed. Editing is helped by folder pickers, drag and drop, a test
 * e-mail send and preset service URLs. Saving runs in a fixed order: ValidateChildren fires the
 * per-field Validating handlers, then GatherSettings copies every control into a cloned settings
 * object. GetConfigErrors then checks the clone, and only an error-free clone replaces the current
 * settings through Config.Settings.Set. Errors from either stage are shown on the matching control
 * through the shared errorProvider. Several handlers serve many controls and pick their target by
 * comparing sender.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.Mail;
using System.Text;
using System.Windows.Forms;
using System.IO;
using ixneRel.WF.Properties;
using Config = zalleTec.Connector.Config;

namespace ixneRel.WF
{
    public partial class FrmSetup : Form
    {
        /// <summary>
        /// Name pattern used when the default radio is chosen. Load appends it to that radio's
        /// caption and compares the stored FileNameFormat with it, so a stored format is shown as
        /// the default only when it matches this text exactly.
        /// </summary>
        private const string DEFAULT_FILE_FORMAT = "<rfc_cliente>(<serie><folio>)<fecha: dd-MM-yyyy>";

        public FrmSetup()
        {
            InitializeComponent();

            string page = "Configuración";
            // The title becomes the application name followed by " - Configuración", replacing the
            // caption set in the designer.
            Text = string.Format("{0} - {1}", Config.Settings.Default.AppName, page );

            toolTip.ToolTipTitle = Config.Settings.Default.AppName;
        }

        /// <summary>
        /// Copies every saved setting into its control. Setting Checked on the radio buttons fires
        /// their CheckedChanged handlers, so the enabled state of the dependent controls follows
        /// the loaded values. Those controls are the auto-send options, the custom format box and
        /// the encoding list.
        /// </summary>
        private void FrmSetup_Load( object sender, EventArgs e ) {
            txtInput.Text = Config.Settings.Default.MonitoredDir;
            txtOutput.Text = Config.Settings.Default.OutputDir;
            txtOrigInvoiceStore.Text = Config.Settings.Default.OrigInvoiceStoreDir;
            txtLogs.Text = Config.Settings.Default.LogDir;
            txtErrorStore.Text = Config.Settings.Default.ErrorStoreDir;
            chkRecursivelyWatch.Checked = Config.Settings.Default.RecursivelyWatchMonitoredDir;
            chkOutputKeepDirStructure.Checked = Config.Settings.Default.OutputKeepDirStructureFromInput;
            chkOrigStoreKeepDirStructure.Checked = Config.Settings.Default.OrigStoreKeepDirStructureFromInput;
            chkErrorStoreKeepDirStructure.Checked = Config.Settings.Default.ErrorStoreKeepDirStructureFromInput;
            txtCancellationInput.Text = Config.Settings.Default.CancellationInputDir;
            txtCfdfAccountId.Text = Config.Settings.Default.CFDFAccountId;
            txtCfdfUser.Text = Config.Settings.Default.CFDFUser;
            txtCfdfPwd.Text = Config.Settings.Default.CFDFPassword;
            txtPortalRfc.Text = Config.Settings.Default.PortalRFC;
            txtPortalUser.Text = Config.Settings.Default.PortalUser;
            txtPortalPwd.Text = Config.Settings.Default.PortalPassword;            
            txtClientEmail.Text = Config.Settings.Default.NotificationEmail;
            txtCompanyName.Text = Config.Settings.Default.CompanyName;
            txtSmtpServer.Text = Config.Settings.Default.SmtpServer;
            txtSmtpPort.Text = Config.Settings.Default.SmtpPort.ToString();
            txtSmtpUser.Text = Config.Settings.Default.SmtpUser;
            txtSmtpPassword.Text = Config.Settings.Default.SmtpPassword;
            chkSmtpSsl.Checked = Config.Settings.Default.SmtpSSL;
            txtSmtpServer2.Text = Config.Settings.Default.SmtpServer2;
            int smtp2Port = Config.Settings.Default.SmtpPort2;
            // Port 0 means no alternative port and is shown as an empty box; GatherSettings turns
            // an empty or unparsable box back into 0, so the round trip is stable.
            txtSmtpPort2.Text = smtp2Port > 0 ? smtp2Port.ToString() : "";
            txtSmtpUser2.Text = Config.Settings.Default.SmtpUser2;
            txtSmtpPassword2.Text = Config.Settings.Default.SmtpPassword2;
            chkSmtpSsl2.Checked = Config.Settings.Default.SmtpSSL2;
            chkErrNotifByEmail.Checked = Config.Settings.Default.ErrorEmailNotif;
            // Stored codes 1 and 2 both show the Dialog option. GatherSettings writes 2 for that
            // option, so a stored 1 becomes 2 after the next save.
            rdbErrNotifDialog.Checked = Config.Settings.Default.ErrorScreenNotif == 2 || Config.Settings.Default.ErrorScreenNotif == 1;
            rdbErrNotifNotifArea.Checked = Config.Settings.Default.ErrorScreenNotif == 3;
            rdbErrNotifNone.Checked = Config.Settings.Default.ErrorScreenNotif == 0;
            rdbOkNotifWindow.Checked = Config.Settings.Default.SuccessScreenNotif == 1;
            rdbOkNotifDialog.Checked = Config.Settings.Default.SuccessScreenNotif == 2;
            rdbOkNotifNotifArea.Checked = Config.Settings.Default.SuccessScreenNotif == 3;
            rdbOkNotifNone.Checked = Config.Settings.Default.SuccessScreenNotif == 0;            
            chkGetPdf.Checked = Config.Settings.Default.GetPdf;
            rdbAutoSendOff.Checked = Config.Settings.Default.AutoSendInvoiceToClient == 0;
            rdbAutoSendOn.Checked = Config.Settings.Default.AutoSendInvoiceToClient == 1;
            rdbAutoSendUseServerConfig.Checked = Config.Settings.Default.AutoSendInvoiceToClient == 2;
            rdbAutoSendFromLocal.Checked = Config.Settings.Default.SendInvoiceFromOptions == 0;
            rdbAutoSendFromServerAndLocal.Checked = Config.Settings.Default.SendInvoiceFromOptions == 1;
            chkOpenSendWindowForMaillessReveivers.Checked = Config.Settings.Default.OpenSendWindowForMaillessReceivers;
            // Fills the {appName} placeholder in the designer caption. After the first Load the
            // caption no longer holds the placeholder, so the replacement happens only once per
            // form instance.
            chkSendInvoiceCopyToIssuer.Text = chkSendInvoiceCopyToIssuer.Text.Replace("{appName}", Config.Settings.Default.AppName);
            chkSendInvoiceCopyToIssuer.Checked = Config.Settings.Default.SendInvoiceCopyToIssuer;
            // SystemStartOptions is a bit set: 1 means start watching at launch and 2 means start
            // minimized. For example, a stored 3 checks both boxes and a stored 2 checks only the
            // minimized box.
            chkAutoRun.Checked = (Config.Settings.Default.SystemStartOptions & 1) == 1;
            chkStartMinimized.Checked = (Config.Settings.Default.SystemStartOptions & 2) == 2;

            // CustomFileEncoding 0 means the default encoding; any other value is a code page
            // taken from the list built below.
            rdbDefaultEncoding.Checked = Config.Settings.Default.CustomFileEncoding == 0;
            rdbCustomEncoding.Checked = !rdbDefaultEncoding.Checked;
            cmbCustomEncoding.Enabled = rdbCustomEncoding.Checked;
            // Each list entry pairs the code page, used as the value, with a text built from code
            // page, name and display name, such as "65001 : utf-8 : Unicode (UTF-8)".
            cmbCustomEncoding.DataSource = System.Text.Encoding.GetEncodings().Select(enc => new 
                {
                    CodePage = enc.CodePage, 
                    DisplayName = string.Format("{0} : {1} : {2}", enc.CodePage, enc.Name, enc.DisplayName)
                }).ToList();
            cmbCustomEncoding.DisplayMember = "DisplayName";
            cmbCustomEncoding.ValueMember = "CodePage";
            // With no custom code page stored, the list preselects the system default code page,
            // so switching to the custom option starts from a valid entry.
            cmbCustomEncoding.SelectedValue = Config.Settings.Default.CustomFileEncoding != 0 ? Config.Settings.Default.CustomFileEncoding : Encoding.Default.CodePage;

            //- URL's de servicio
            var aCfdfServices = new List<KeyValuePair<string, string>>() 
            {
                new KeyValuePair<string, string>("Servicio predeterminado", "https://facturacion33.stamping.example/service.php"),
                new KeyValuePair<string, string>("Alpha", "https://alpha-ifactura.stamping.example/service.php"),
                new KeyValuePair<string, string>("Beta", "https://beta-ifactura.stamping.example/service.php"),
                new KeyValuePair<string, string>("Otro", "")
            };
            // Setting DataSource fires cmbUrlService_SelectedIndexChanged, which overwrites
            // txtUrlOtherCfdf with the value of the selected entry.
            this.cmbUrlCfdfService.DataSource = aCfdfServices;
            this.cmbUrlCfdfService.DisplayMember = "Key";
            this.cmbUrlCfdfService.ValueMember = "Value";
            // A stored URL equal to one of the preset values selects that preset; any other URL
            // selects "Otro", whose value is empty. FirstOrDefault on a list of KeyValuePair
            // returns a default pair with a null Key when nothing matches, which is what the null
            // test detects.
            this.cmbUrlCfdfService.SelectedValue = aCfdfServices.FirstOrDefault(x => x.Value == Config.Settings.Default.CFDFServiceURL).Key != null ? Config.Settings.Default.CFDFServiceURL : "";
            // Set after the combo so that the handler's overwrite is undone. For "Otro" this puts
            // the stored custom URL back into the box the handler just emptied.
            txtUrlOtherCfdf.Text = Config.Settings.Default.CFDFServiceURL;

            var aPortalWsServices = new List<KeyValuePair<string, string>>() 
            {
                new KeyValuePair<string, string>("Servicio predeterminado", "https://portalws.stamping.example/stamp.php"),
                new KeyValuePair<string, string>("Servicio de prueba", "https://portalws.stamping.example/stampprueba.php"),
                new KeyValuePair<string, string>("Otro", "")
            };
            this.cmbUrlPortalService.DataSource = aPortalWsServices;
            this.cmbUrlPortalService.DisplayMember = "Key";
            this.cmbUrlPortalService.ValueMember = "Value";
            // Same preset matching as for the CFD service list: an unknown stored URL selects
            // "Otro" and is restored into the text box on the next line.
            this.cmbUrlPortalService.SelectedValue = aPortalWsServices.FirstOrDefault(x => x.Value == Config.Settings.Default.PortalServiceURL).Key != null ? Config.Settings.Default.PortalServiceURL : "";
            txtUrlOtherPortal.Text = Config.Settings.Default.PortalServiceURL;

            //- Otras opciones
            this.rdbFileFormatDefault.Text += string.Format(" ({0})", DEFAULT_FILE_FORMAT);
            // Only an exact match with the constant counts as the default. Any other stored
            // format, including an empty one, checks the custom option and is shown in the text
            // box below.
            this.rdbFileFormatDefault.Checked = Config.Settings.Default.FileNameFormat == DEFAULT_FILE_FORMAT;
            this.rdbFileformatCustom.Checked = !this.rdbFileFormatDefault.Checked;
            this.txtFileFormatCustom.Text = Config.Settings.Default.FileNameFormat;

            chkFilterIfPreviouslyProcessed.Checked = Config.Settings.Default.FilterIfPreviouslyProcessed;
            txtFilterName.Text = Config.Settings.Default.InputNameFilterRegex;
            txtFilterContent.Text = Config.Settings.Default.InputContentFilterRegex;

            txtInstanceTitle.Text = Config.Settings.Default.InstanceTitle;
        }

        /// <summary>
        /// On success, setting DialogResult to OK closes the modal dialog. On failure the dialog
        /// stays open, with the rejected fields already marked by the error provider.
        /// </summary>
        private void btnOk_Click( object sender, EventArgs e ) {
            if ( ValidateAndSaveSettings() ) {
                DialogResult = DialogResult.OK;
            }
            else
                Program.ShowError( "Hay errores en la configuración, por favor, verifíquelos." );
        }

        /// <summary>
        /// btnCancel has CausesValidation turned off, so pressing it closes the dialog without
        /// running any Validating handler.
        /// </summary>
        private void btnCancel_Click( object sender, EventArgs e ) {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Shared by all six folder buttons; sender decides which text box receives the chosen
        /// path. Dismissing the picker leaves the box unchanged.
        /// </summary>
        private void btn_Search_Click( object sender, EventArgs e ) {
            FolderBrowserDialog fd = new FolderBrowserDialog();
            fd.ShowNewFolderButton = true;

            if ( fd.ShowDialog() == DialogResult.OK ) {
                if ( sender == this.btnInput )            this.txtInput.Text          = fd.SelectedPath;
                else if ( sender == this.btnOutput )      this.txtOutput.Text         = fd.SelectedPath;
                else if ( sender == this.btnOrigInvoiceStore )  this.txtOrigInvoiceStore.Text = fd.SelectedPath;
                else if ( sender == this.btnErrorStore )  this.txtErrorStore.Text     = fd.SelectedPath;
                else if ( sender == this.btnLogs )        this.txtLogs.Text           = fd.SelectedPath;
                else if ( sender == this.btnCancellationInput) this.txtCancellationInput.Text = fd.SelectedPath;
                else throw new Exception ("Unknown sender...");
            }
        }

        /// <summary>
        /// Accepts a drop only when exactly one item is dragged and it is an existing directory.
        /// Files or several items get DragDropEffects.None. The folder boxes and the drop panel all
        /// share this check.
        /// </summary>
        private void Directory_DragEnter( object sender, DragEventArgs e ) {
            string[] dirs = e.Data.GetData(DataFormats.FileDrop) as string[];
            if(dirs != null && dirs.Length == 1 && Directory.Exists(dirs[0])) 
                e.Effect = DragDropEffects.All; 
            else
                e.Effect = DragDropEffects.None;
        }

        /// <summary>
        /// Runs only after Directory_DragEnter has allowed the drop, so dirs holds exactly one
        /// existing directory path.
        /// </summary>
        private void txt_DragDrop( object sender, DragEventArgs e ) {
            string[] dirs = e.Data.GetData(DataFormats.FileDrop) as string[];
            (sender as TextBox).Text = dirs[0];
        }

        /// <summary>
        /// Sugerencia de directorios, seleccionando uno solo se sugiere para los demás un subdirectorio
        /// del gral.
        /// </summary>
        private void pnlDropWorkSpace_DragDrop( object sender, DragEventArgs e ) {
            // The dropped directory becomes the base for all six folders. For example, dropping
            // C:\Fact sets the input to C:\Fact\Entrada and the output to C:\Fact\Timbrados. Only
            // the boxes are filled; no folder is created here.
            string[] dirs = e.Data.GetData(DataFormats.FileDrop) as string[];
            string parentDir = dirs[0];

            //-- Asignar valores por default bajo el mismo directorio base elegido
            txtInput.Text              = Path.Combine( parentDir, "Entrada" );
            txtCancellationInput.Text  = Path.Combine( parentDir, "Cancelaciones" );
            txtOutput.Text             = Path.Combine( parentDir, "Timbrados" );
            txtOrigInvoiceStore.Text   = Path.Combine( parentDir, "Originales" );
            txtErrorStore.Text         = Path.Combine( parentDir, "Errores" );            
            txtLogs.Text               = Path.Combine( parentDir, "Trazas" );
        }

        /// <summary>
        /// Sends a test message through the main or the alternative server, depending on which
        /// button raised the click. It uses the values typed in the boxes at that moment, not the
        /// saved settings.
        /// </summary>
        private void btnTestMail_Click( object sender, EventArgs e ) {
            string // Recipient email
                targetEmail = txtClientEmail.Text;

            string // Smtp server
                smtpServer, smtpUser, smtpPass;

            int //Smtp server port
                port;

            bool SMTP_SSL;

            //- Identificar el cliente de correo (servidor principal o alternativo) del que se enviará el correo de prueba
            if (sender == this.btnTestMail)
            {
                smtpServer = txtSmtpServer.Text;
                // An empty or non-numeric port becomes -1, which the checks below reject before
                // any send is attempted.
                port = int.TryParse(txtSmtpPort.Text, out port) ? port : -1;
                SMTP_SSL = chkSmtpSsl.Checked;
                smtpUser = txtSmtpUser.Text;
                smtpPass = txtSmtpPassword.Text;
            }
            else if (sender == this.btnTestMail2)
            {
                smtpServer = txtSmtpServer2.Text;
                port = int.TryParse(txtSmtpPort2.Text, out port) ? port : -1;
                SMTP_SSL = chkSmtpSsl2.Checked;
                smtpUser = txtSmtpUser2.Text;
                smtpPass = txtSmtpPassword2.Text;
            }
            else throw new Exception("Unknown sender test button");

            if ( string.IsNullOrWhiteSpace( targetEmail ) ) {
                Program.ShowError( "Correo de notificaciones no indicado." );
            }                
            else if ( string.IsNullOrWhiteSpace( smtpServer ) || port < 0 ) {
                Program.ShowError( "Datos del servidor no válidos o incompletos" );
            }                
            else {
                MailMessage mail = new MailMessage();
                // The display name comes from the saved CompanyName, or from the application name
                // when that is blank. The txtCompanyName box being edited is not read here.
                string fromName = !string.IsNullOrWhiteSpace(Config.Settings.Default.CompanyName) ? Config.Settings.Default.CompanyName : Config.Settings.Default.AppName;
                // The SMTP user is used as the sender address, so a user name that is not a valid
                // e-mail address is reported as a configuration error.
                try {
                    mail.From = new MailAddress(smtpUser, fromName);
                }
                catch ( Exception ex ) when ( ex is FormatException || ex is ArgumentException ) {
                    mail.Dispose();
                    Program.ShowError( "El usuario del servidor debe ser una dirección de correo, pues se usa como remitente." );
                    return;
                }
                // To.Add parses the same comma-separated format as the notification field, so
                // every address listed there receives the test.
                mail.To.Add( targetEmail );
                mail.Subject = string.Format( "Correo de prueba - {0}", Config.Settings.Default.AppName );
                mail.IsBodyHtml = false;
                mail.Body = string.Format( "Este correo ha sido enviado por {0} para probar la configuración de envío de correos\r\nde notificaciones. Si está leyendo este mensaje significa que la configuración es correcta.\r\n:)\r\n" +
                    "----------------------------\r\nzalleTec (http://stamping.example)\r\nsoporte@stamping.example", Config.Settings.Default.AppName );

                SmtpClient smtp = new SmtpClient();
                smtp.Host = smtpServer;
                smtp.Port = port;
                smtp.EnableSsl = SMTP_SSL;
                smtp.Credentials = new System.Net.NetworkCredential( smtpUser, smtpPass );
                smtp.SendCompleted += new SendCompletedEventHandler( smtp_SendCompleted );
                // The send is asynchronous; the result arrives in smtp_SendCompleted, which disposes
                // the message passed as the token, and the message box below lets the user cancel
                // while it is in progress.
                smtp.SendAsync( mail, mail );

                // The message box blocks while the send continues in the background. Choosing
                // Cancel aborts the send, and the completion handler then sees Cancelled and shows
                // nothing.
                if ( DialogResult.Cancel == Program.ShowOKCancelMessage(string.Format("El mensaje de prueba está siendo enviado a {0}.", targetEmail), MessageBoxIcon.Information) )
                    smtp.SendAsyncCancel();
            }
        }

        /// <summary>
        /// Runs when the asynchronous send finishes, fails or is cancelled, and disposes the
        /// message first in every case. An error is reported before anything else; otherwise
        /// success is shown only if the send was not cancelled. The confirmation names whatever
        /// address is currently in txtClientEmail.
        /// </summary>
        void smtp_SendCompleted( object sender, AsyncCompletedEventArgs e ) {
            ( (MailMessage)e.UserState ).Dispose();
            if ( e.Error != null )
            {
                Program.ShowError( "Ha ocurrido un error durante el envío del mensaje:\r\n'" + e.Error.Message + "'\r\nPor favor verifique los parámetros de conexión." );
            }                
            else if ( !e.Cancelled )
                Program.ShowInfo( string.Format("Mensaje de prueba enviado. Verifique su recepción en {0}.", txtClientEmail.Text) );
        }

        #region Codificación
        private void rdbCustomEncoding_CheckedChanged( object sender, EventArgs e ) {
            // The code page list is usable only while the custom encoding option is selected.
            cmbCustomEncoding.Enabled = rdbCustomEncoding.Checked;
        }
        #endregion

        #region Categoria "Otros"
        #region URL de servicios
        /// <summary>
        /// Shared by both service combos. "Otro" leaves the URL box editable and empty; a preset
        /// makes the box read-only and shows the preset URL. The "Otro" label beside the box is
        /// hidden in every case.
        /// </summary>
        private void cmbUrlService_SelectedIndexChanged( object sender, EventArgs e ) {
            ComboBox cbo = sender as ComboBox;
            TextBox  txt;
            Label    lbl;

            if ( cbo == this.cmbUrlCfdfService ) {
                txt = this.txtUrlOtherCfdf;
                lbl = this.lblUrlCfdfOther;
            }
            else if ( cbo == this.cmbUrlPortalService ) {
                txt = this.txtUrlOtherPortal;
                lbl = this.lblUrlPortalOther;
            }
            else
                throw new Exception( "Unknown sender" );

            lbl.Visible = false;
            txt.ReadOnly = cbo.Text != "Otro";
            // SelectedValue can be null while the data source is being bound, so an empty string
            // is used then.
            txt.Text = cbo.SelectedValue != null ? cbo.SelectedValue.ToString() : string.Empty;
        }
        #endregion

        #region Validations & Save Settings
        /// <summary>
        /// Copies every control into the given settings object without checking anything itself. It
        /// expects ValidateChildren to have accepted the fields first, which
        /// ValidateAndSaveSettings ensures by calling it beforehand.
        /// </summary>
        private void GatherSettings( Config.Settings settings ) {
            /** RECUPERACION **/
            //-- Entrada
            settings.MonitoredDir                    = txtInput.Text;
            settings.OutputDir                       = txtOutput.Text;
            settings.OrigInvoiceStoreDir            = txtOrigInvoiceStore.Text;
            settings.ErrorStoreDir                   = txtErrorStore.Text;
            settings.LogDir                          = txtLogs.Text;
            settings.RecursivelyWatchMonitoredDir    = chkRecursivelyWatch.Checked;
            settings.OutputKeepDirStructureFromInput = chkOutputKeepDirStructure.Checked;
            settings.OrigStoreKeepDirStructureFromInput = chkOrigStoreKeepDirStructure.Checked;
            settings.ErrorStoreKeepDirStructureFromInput = chkErrorStoreKeepDirStructure.Checked;
            settings.CancellationInputDir            = txtCancellationInput.Text;


            //-- Cuenta PAC
            settings.CFDFAccountId                   = txtCfdfAccountId.Text;
            settings.CFDFUser                        = txtCfdfUser.Text;
            settings.CFDFPassword                    = txtCfdfPwd.Text;

            //-- Autenticación timbrado directo (PortalWS)
            settings.PortalRFC                       = txtPortalRfc.Text;
            settings.PortalUser                      = txtPortalUser.Text;
            settings.PortalPassword                  = txtPortalPwd.Text;
                        
            //-- SMTP            
            settings.NotificationEmail               = txtClientEmail.Text;
            settings.CompanyName                     = txtCompanyName.Text;

            settings.SmtpServer                      = txtSmtpServer.Text;
            // int.Parse throws on non-numeric text; custom_Validating rejects such text during
            // ValidateChildren, before this runs.
            settings.SmtpPort                        = int.Parse(txtSmtpPort.Text);
            settings.SmtpUser                        = txtSmtpUser.Text;
            settings.SmtpPassword                    = txtSmtpPassword.Text;
            settings.SmtpSSL                         = chkSmtpSsl.Checked;

            settings.SmtpServer2                     = txtSmtpServer2.Text;
            int smtp2Port;
            // Optional port: empty or unparsable text is saved as 0, which Load shows as an empty
            // box.
            settings.SmtpPort2                       = int.TryParse(txtSmtpPort2.Text, out smtp2Port) ? smtp2Port : 0;
            settings.SmtpUser2                       = txtSmtpUser2.Text;
            settings.SmtpPassword2                   = txtSmtpPassword2.Text;
            settings.SmtpSSL2                        = chkSmtpSsl2.Checked;

            settings.ErrorEmailNotif                 = chkErrNotifByEmail.Checked;            

            //-- Notificaciones
            if ( rdbErrNotifDialog.Checked )            settings.ErrorScreenNotif  = 2;
            else if ( rdbErrNotifNotifArea.Checked )    settings.ErrorScreenNotif  = 3;
            else                                        settings.ErrorScreenNotif  = 0;

            // Success notification codes are 1 window, 2 dialog, 3 notification area and 0 none.
            // The error notification codes above use 2, 3 and 0 for the matching options.
            if ( rdbOkNotifWindow.Checked )             settings.SuccessScreenNotif  = 1;
            else if ( rdbOkNotifDialog.Checked )        settings.SuccessScreenNotif  = 2;
            else if ( rdbOkNotifNotifArea.Checked )     settings.SuccessScreenNotif  = 3;
            else                                        settings.SuccessScreenNotif  = 0;            

            settings.GetPdf                          = chkGetPdf.Checked;
            
            // AutoSendInvoiceToClient: 1 means always send, 2 means follow the account setting on
            // the server, 0 means off. SendInvoiceFromOptions: 0 means the connector only, 1 means
            // the server and then the connector.
            if ( rdbAutoSendOn.Checked )                    settings.AutoSendInvoiceToClient  = 1;
            else if ( rdbAutoSendUseServerConfig.Checked )  settings.AutoSendInvoiceToClient  = 2;
            else                                            settings.AutoSendInvoiceToClient  = 0;

            if ( rdbAutoSendFromLocal.Checked )             settings.SendInvoiceFromOptions   = 0;
            else                                            settings.SendInvoiceFromOptions   = 1;

            settings.OpenSendWindowForMaillessReceivers  = chkOpenSendWindowForMaillessReveivers.Checked;
            settings.SendInvoiceCopyToIssuer             = chkSendInvoiceCopyToIssuer.Checked;

            // Rebuilds the bit set read in Load: autorun alone gives 1, minimized alone gives 2,
            // and both give 3.
            settings.SystemStartOptions = (chkAutoRun.Checked ? 1 : 0);
            if(chkStartMinimized.Checked)
                settings.SystemStartOptions |= 2;

            //-- Avanzado
            settings.CustomFileEncoding = rdbDefaultEncoding.Checked ? 0 : (int)cmbCustomEncoding.SelectedValue;
            // A preset supplies its non-empty URL. The "Otro" entry has an empty value, so the
            // text typed in the box is used instead. For example, choosing Beta stores the Beta
            // URL, and choosing Otro stores whatever was typed.
            settings.CFDFServiceURL = !string.IsNullOrEmpty(cmbUrlCfdfService.SelectedValue.ToString()) ? cmbUrlCfdfService.SelectedValue.ToString() : txtUrlOtherCfdf.Text;
            settings.PortalServiceURL = !string.IsNullOrEmpty(cmbUrlPortalService.SelectedValue.ToString()) ? cmbUrlPortalService.SelectedValue.ToString() : txtUrlOtherPortal.Text;
            
            //-- Opciones
            settings.FileNameFormat = rdbFileFormatDefault.Checked ? DEFAULT_FILE_FORMAT : txtFileFormatCustom.Text;
            settings.FilterIfPreviouslyProcessed = chkFilterIfPreviouslyProcessed.Checked;
            settings.InputNameFilterRegex = txtFilterName.Text;
            settings.InputContentFilterRegex = txtFilterContent.Text;
            // Leading and trailing spaces are removed from the title before it is saved.
            settings.InstanceTitle = txtInstanceTitle.Text.Trim();
        }

        /// <summary>
        /// Realiza a validación de los datos ingresados por el usuario y los guarda de persistirse.
        /// </summary>
        /// <returns>Retorna true si la configuración guardad es correcta y false si no.</returns>
        private bool ValidateAndSaveSettings() {
            // The form has AutoValidate disabled, so the Validating handlers run here rather than
            // on focus changes. Any handler that sets Cancel makes this return false before any
            // settings are gathered.
            if (!this.ValidateChildren()) return false;
            
            //-- Clonar la configuración actual
            var newSettings = Config.Settings.CreateCopy();
            //-- Actualizar los datos de la clonación
            this.GatherSettings(newSettings);

            //-- Obtener las configuraciones no válidas
            var invalidSettings = newSettings.GetConfigErrors ();
            // Only an error-free copy replaces the current settings, so a rejected save leaves the
            // active configuration unchanged.
            if ( invalidSettings.Count == 0 ) {
                Config.Settings.Set(newSettings);
                return true;
            }

            // Each entry maps a setting name to its list of error kinds. The kinds are translated
            // into messages and attached to the control that edits that setting.
            foreach(var entry in invalidSettings)
            {
                var messages = new List<string>();
                foreach(var error in entry.Value)
                    switch(error)
                    {
                        case Config.Settings.ErrorTypeEnum.InvalidFolder:         messages.Add("Ruta no válida."); break;
                        case Config.Settings.ErrorTypeEnum.Required:              messages.Add("Parámetro requerido."); break;
                        case Config.Settings.ErrorTypeEnum.Invalid:               messages.Add("Valor no válido."); break;
                        case Config.Settings.ErrorTypeEnum.FolderAecessForbidden: messages.Add("Acceso denegado a la ruta."); break;
                    }
                // The messages are joined into one tooltip. For example, InvalidFolder plus
                // FolderAecessForbidden gives "- Ruta no válida.\n-Acceso denegado a la ruta.".
                // GetControlForSetting throws for any setting name it does not list.
                errorProvider.SetError(GetControlForSetting(entry.Key), "- " + messages.Aggregate((s1, s2) => string.Format("{0}\n-{1}", s1, s2)));
            }
            // Always false at this point, because the no-error case returned earlier.
            return invalidSettings.Count == 0;
        }        

        /// <summary>
        /// Used by every folder box. Blank text counts as a missing value, and text containing any
        /// character from Path.GetInvalidPathChars is rejected; whether the folder exists is not
        /// checked here. An empty message clears an earlier marker, and Cancel makes
        /// ValidateChildren fail.
        /// </summary>
        private void txtRequiredDir_Validating(object sender, CancelEventArgs e)
        {
            var txt = (TextBox)sender;
            var msg = "";
            if (string.IsNullOrWhiteSpace(txt.Text)) msg = "Parámetro requerido.";
            else if(txt.Text.IndexOfAny(Path.GetInvalidPathChars())>=0) msg = "Ruta no válida.";

            errorProvider.SetError(txt, msg);
            e.Cancel = msg != "";
        }

        /// <summary>
        /// Only blankness is checked. An empty message clears any earlier marker on the box.
        /// </summary>
        private void txtRequired_Validating(object sender, CancelEventArgs e)
        {
            var txt = (TextBox)sender;
            var msg = "";
            if (string.IsNullOrWhiteSpace(txt.Text)) msg = "Parámetro requerido.";
            
            errorProvider.SetError(txt, msg);
            e.Cancel = msg != "";
        }

        /// <summary>
        /// Main port: required and must be an integer. Alternative port: may be empty, otherwise
        /// must be an integer. Notification address: required and must parse as an address list.
        /// Any other sender throws only when Config.Settings.Debug is set; otherwise its marker is
        /// cleared.
        /// </summary>
        private void custom_Validating(object sender, CancelEventArgs e)
        {
            var msg = "";
            if (sender == txtSmtpPort) 
            {
                if (string.IsNullOrWhiteSpace(txtSmtpPort.Text)) msg = "Parámetro requerido.";
                else if (!IsValidInteger(txtSmtpPort.Text)) msg = "Número no válido.";
                else msg = "";
            }
            else if (sender == txtSmtpPort2) 
            {
                if (!string.IsNullOrWhiteSpace(txtSmtpPort2.Text) && !IsValidInteger(txtSmtpPort2.Text)) msg = "Número no válido.";
                else msg = "";
            } 
            else if(sender == txtClientEmail) 
            {
                if (string.IsNullOrWhiteSpace(txtClientEmail.Text)) msg = "Parámetro requerido.";
                else if (!IsValidEmail(txtClientEmail.Text)) msg = "Dirección de correo no válida.";
                else msg = "";
            } 
            else if(Config.Settings.Debug) throw new Exception("Object not supported by custom validation method.");

            errorProvider.SetError((Control)sender, msg);
            e.Cancel = msg != "";
        }

        protected bool IsValidInteger(string integer)
        {
            int number;
            // Accepts anything int.TryParse accepts, including negative numbers and surrounding
            // whitespace.
            return int.TryParse(integer, out number);
        }

        /// <summary>
        /// MailAddressCollection.Add parses comma-separated lists, so a value in the form of the
        /// sample on the SMTP tab, mixing plain addresses and display-name forms, is valid. Any
        /// parse exception yields false.
        /// </summary>
        protected bool IsValidEmail( string emailaddress ) {
            try {
                MailAddressCollection col = new MailAddressCollection();
                col.Add( emailaddress );
                return true;
            }
            catch ( Exception ) {
                return false;
            }
        }

        /// <summary>
        /// Maps a setting name reported by GetConfigErrors to the control that edits it.
        /// FileNameFormat maps to the custom format box even when the default format is selected.
        /// </summary>
        private Control GetControlForSetting(string param)
        {
            switch(param)
            {
                case "MonitoredDir": return txtInput;
                case "CancellationInputDir": return txtCancellationInput;
                case "OutputDir": return txtOutput;
                case "OrigInvoiceStoreDir": return txtOrigInvoiceStore;
                case "ErrorStoreDir": return txtErrorStore;
                case "LogDir": return txtLogs;
                case "SmtpServer": return txtSmtpServer;
                case "SmtpPort": return txtSmtpPort;
                case "SmtpUser": return txtSmtpUser;
                case "SmtpPassword": return txtSmtpPassword;                
                case "NotificationEmail": return txtClientEmail;
                case "FileNameFormat": return txtFileFormatCustom;
                default: throw new Exception("Unknown setting field: " + param + ".");
            }
        }
        #endregion
        #endregion

        private void rdbFileformatCustom_CheckedChanged( object sender, EventArgs e ) {
            // The custom format box is editable only while the custom option is selected.
            txtFileFormatCustom.Enabled = rdbFileformatCustom.Checked;
        }

        /// <summary>
        /// Wired to all three auto-send radios. The send-location group and the two send checkboxes
        /// are disabled only when auto-send is off.
        /// </summary>
        private void rdbAutoSend_CheckedChanged( object sender, EventArgs e ) {
            var enableClientNotifsOptions = (!rdbAutoSendOff.Checked);
            grbWhereToSendInvoices.Enabled = enableClientNotifsOptions;
            chkOpenSendWindowForMaillessReveivers.Enabled = enableClientNotifsOptions;
            chkSendInvoiceCopyToIssuer.Enabled = enableClientNotifsOptions;
        }

        /// <summary>
        /// Opens the folder in the shell only when the box is non-empty and the directory exists;
        /// otherwise the click does nothing.
        /// </summary>
        private void OpenFolderFromTxt( TextBox txt ) {
            if ( txt.Text != string.Empty && Directory.Exists( txt.Text ) )
                System.Diagnostics.Process.Start( txt.Text );
        }

        /// <summary>
        /// The help icons beside the folder boxes open that folder when clicked, while their
        /// tooltips show the help text.
        /// </summary>
        private void picHelpInput_Click( object sender, EventArgs e ) {
            OpenFolderFromTxt( txtInput );
        }

        private void picHelpOutput_Click( object sender, EventArgs e ) {
            OpenFolderFromTxt( txtOutput );
        }

        private void picHelpOrigStore_Click( object sender, EventArgs e ) {
            OpenFolderFromTxt( txtOrigInvoiceStore );
        }

        private void picHelpErrorStore_Click( object sender, EventArgs e ) {
            OpenFolderFromTxt( txtErrorStore );
        }

        private void picHelpLogs_Click( object sender, EventArgs e ) {
            OpenFolderFromTxt( txtLogs );
        }
    }
}
