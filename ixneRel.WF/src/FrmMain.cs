/*
 * Main tray window that starts and stops an invoice monitor and reports what it does. Monitor and
 * Notifier events are marshalled onto the UI thread before they are handled. Status changes update
 * the start/stop controls and isOnFlag. Each completed result goes to a presenter chosen by the
 * nested factory, which shows a detail window, a dialog or a tray balloon according to the
 * settings; invoice results may also open a mail form. Restart is a Stop plus the restartRequested
 * flag, which the Stopped status handler turns into a new Start.
 */
using zalleTec.Connector;
using zalleTec.Connector.Config;
using zalleTec.Connector.Core;
using zalleTec.Connector.Logs;
using zalleTec.Connector.Processors;
using zalleTec.Connector.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Net.Mail;
using System.Windows.Forms;

namespace ixneRel.WF
{
    public partial class FrmMain : Form
    {
        #region ServiceResultPresenterFactory Methods
        /// <summary>
        /// Picks the presenter from the interface the result implements, testing the invoice
        /// interface before the cancellation one, then gives it the form, the log and the result it
        /// needs before DoPresentation is called.
        /// </summary>
        static class ServiceResultPresenterFactory
        {
            public static IServiceResultPresenter CreatePresenter(FrmMain mainFrm, IServiceResult serviceResult, ProcessingLog log)
            {
                IServiceResultPresenter presenter = null;
                if (serviceResult is IInvoiceServiceResult)
                    presenter = new InvoiceServiceResultPresenter();
                else if (serviceResult is ICancellationServiceResult)
                    presenter = new CancellationServiceResultPresenter();
                presenter.MainForm = mainFrm;
                presenter.Log = log;
                presenter.ServiceResult = serviceResult;
                return presenter;
            }
        }
        #endregion

        #region IServiceResultPresenter Interface
        /// <summary>
        /// Lets the form drive any presenter without knowing its result type; MainForm, Log and
        /// ServiceResult are expected to be set before DoPresentation.
        /// </summary>
        interface IServiceResultPresenter
        {
            FrmMain MainForm { get; set; }
            ProcessingLog Log { get; set; }
            IServiceResult ServiceResult { get; set; }
            void DoPresentation();
            string GetMessage();
            bool ShowDetails();
        }
        #endregion

        #region ServiceResultPresenter<T> Class
        /// <summary>
        /// Bridges the untyped ServiceResult of the interface to the typed Result that subclasses
        /// read, and chooses how a success is displayed from the SuccessScreenNotif setting.
        /// </summary>
        abstract class ServiceResultPresenter<T> : IServiceResultPresenter where T : IServiceResult
        {
            public FrmMain MainForm { get; set; }
            public ProcessingLog Log { get; set; }
            public T Result { get; set; }

            public IServiceResult ServiceResult
            {
                get
                {
                    return Result;
                }
                set
                {
                    // The cast throws InvalidCastException when the assigned result is not a T;
                    // the factory avoids this by matching each presenter to the interface it
                    // tested.
                    Result = (T)value;
                }
            }

            public virtual void DoPresentation()
            {
                // The setting is stored as a number and cast to the enum; a value outside the
                // three cases below displays nothing.
                switch ((ScreenNotificationEnum)Settings.Default.SuccessScreenNotif)
                {
                    case ScreenNotificationEnum.Window:
                        // In Window mode a subclass that opens no detail window falls back to the
                        // quick dialog, so the user still sees the message.
                        if (!ShowDetails())
                            Program.ShowInfo(GetMessage());
                        break;
                    case ScreenNotificationEnum.QuickDialog:
                        Program.ShowInfo(GetMessage());
                        break;
                    case ScreenNotificationEnum.NotificationArea:
                        string title = "Procesamiento correcto";
                        // notifyIcon is a private field of the form, reachable here because this
                        // class is nested in FrmMain; the timeout is 300000 ms, five minutes.
                        MainForm.notifyIcon.ShowBalloonTip(300000, title, GetMessage(), ToolTipIcon.Info);
                        break;
                }
            }

            public abstract string GetMessage();
            public abstract bool ShowDetails();
        }
        #endregion

        #region InvoiceServiceResultPresenter Class
        /// <summary>
        /// Adds automatic mailing of the stamped files to the client, run after the base class has
        /// shown the success message.
        /// </summary>
        class InvoiceServiceResultPresenter : ServiceResultPresenter<IInvoiceServiceResult>
        {
            public override void DoPresentation()
            {
                base.DoPresentation();
                // Mails when the setting is Yes, or when it is UseServerConfig and the server flag
                // is true, and only if the result does not report the invoice as already sent. A
                // null server flag counts as false and a null sent flag as not sent. For example,
                // UseServerConfig with a null InvoiceSendServerCfg sends nothing, while Yes with a
                // null InvoiceSentToClient sends.
                if ((((SendInvoiceToClientOptionsEnum)Settings.Default.AutoSendInvoiceToClient == SendInvoiceToClientOptionsEnum.Yes)
                        || ((SendInvoiceToClientOptionsEnum)Settings.Default.AutoSendInvoiceToClient == SendInvoiceToClientOptionsEnum.UseServerConfig))
                    && ((Result.InvoiceSendServerCfg ?? false) || !((SendInvoiceToClientOptionsEnum)Settings.Default.AutoSendInvoiceToClient == SendInvoiceToClientOptionsEnum.UseServerConfig))
                    && !(Result.InvoiceSentToClient ?? false))
                {



                    // The recipient is filled in only when the result carries a client address;
                    // otherwise the form keeps its own value.
                    FrmSendByMail frm = new FrmSendByMail();
                    if (!string.IsNullOrEmpty(Result.ClientEmail))
                        frm.To = Result.ClientEmail;

                    // Only Invoice and Payroll set a subject and body; other ticket types keep
                    // whatever the form already holds, and the footer below is still appended.
                    switch (Result.TicketType)
                    {
                        case TicketTypesEnum.Invoice:
                            // The subject ends with the stamped file's name without folder or
                            // extension, so a stamped file at C:\out\A123.xml gives "FACTURA
                            // A123".
                            frm.Subject = "FACTURA " + System.IO.Path.GetFileNameWithoutExtension(Log.StampedInvoiceFile);
                            frm.Body = "Estimado cliente, adjunto en este mensaje le enviamos su factura.";
                            break;
                        case TicketTypesEnum.Payroll:
                            frm.Subject = "RECIBO DE NÓMINA " + System.IO.Path.GetFileNameWithoutExtension(Log.StampedInvoiceFile);
                            frm.Body = "Estimado empleado, adjunto en este mensaje le enviamos su recibo de nómina.";
                            break;
                    }
                    
                    // Appended after the switch so every ticket type gets the same footer.
                    frm.Body += "\r\n\r\n-----------------------------------------------------------------\r\nSi considera que el presente mensaje es un error, favor de notificar al remitente.\r\n";
                    // Each file is attached only when its path is set, so a run that produced no
                    // PDF still mails the stamped file.
                    if (!string.IsNullOrEmpty(Log.StampedInvoiceFile))
                        frm.AddAttachment(new System.Net.Mail.Attachment(Log.StampedInvoiceFile));
                    if (!string.IsNullOrEmpty(Log.PdfFile))
                        frm.AddAttachment(new System.Net.Mail.Attachment(Log.PdfFile));
                    
                    // The callback reports the outcome of the send. Separately, if Send returns
                    // false and OpenSendWindowForMaillessReceivers is set, the form is shown so
                    // the user can finish the send by hand.
                    if(!frm.Send((obj, ev) =>
                            {
                                // The warning text from Program is appended to both the success
                                // message and the failure message.
                                var warn = Program.GetStdWarningFromSendResult(ev);
                                if (ev.IsOk)
                                {
                                    string msg = "Mensaje enviado satisfactoriamente." + warn;
                                    
                                    MainForm.notifyIcon.ShowBalloonTip(300000, "Envío automático de comprobantes", msg, ToolTipIcon.Info);
                                }
                                else
                                {
                                    // On failure the text comes from the error in the last event
                                    // arguments, and the same setting decides whether the form is
                                    // opened for a manual retry.
                                    var errMsg = $"No se pudo enviar el correo: '{ev.LastEventArgs.Error.Message}'." + warn;
                                    
                                    MainForm.notifyIcon.ShowBalloonTip(300000, "Envío automático de comprobantes", errMsg, ToolTipIcon.Error);
                                    if (Settings.Default.OpenSendWindowForMaillessReceivers)
                                    {
                                        frm.Show();
                                        frm.Focus();
                                    }
                                }
                            })
                        &&
                        Settings.Default.OpenSendWindowForMaillessReceivers)
                    {
                        frm.Show();
                        frm.Focus();
                    }
                        
                                        
                }
            }

            /// <summary>
            /// Payroll and any other type not listed fall to the generic default text.
            /// </summary>
            public override string GetMessage()
            {
                switch (Result.TicketType)
                {
                    case TicketTypesEnum.Invoice:
                        return "Factura creada correctamente.";
                    case TicketTypesEnum.Receipt:
                        return "Recibo creado correctamente.";
                    case TicketTypesEnum.Cancellation:
                        return "Factura cancelada correctamente.";
                    default:
                        return "Archivo procesado correctamente.";
                }
            }

            /// <summary>
            /// Opens the viewer only when a stamped file or a PDF exists; returning false makes the
            /// base class show the quick dialog in Window mode.
            /// </summary>
            public override bool ShowDetails()
            {
                if (!string.IsNullOrEmpty(Log.StampedInvoiceFile) || !string.IsNullOrEmpty(Log.PdfFile))
                {
                    FrmViewer viewer = new FrmViewer(Result, Log);
                    viewer.Show();
                    viewer.BringToFront();
                    return true;
                }
                else
                    return false;
            }


        }
        #endregion

        #region CancellationServiceResultPresenter Class
        /// <summary>
        /// Presents a batch cancellation, with counts of cancelled, failed and unfound folios.
        /// </summary>
        class CancellationServiceResultPresenter : ServiceResultPresenter<ICancellationServiceResult>
        {
            public override string GetMessage()
            {
                // Unfound invoice and payroll folios are reported together: with 3 ok, 1 failed, 2
                // invoice and 1 payroll not found, the lines show 3, 1 and 3.
                string msg = string.Format("Archivo de cancelaciones procesado correctamente:\n" +
                    "- Comprobantes cancelados correctamente: {0}\n" +
                    "- Comprobantes que no se pudieron cancelar: {1}\n" +
                    "- Comprobantes que no se encontraron en el sistema: {2}",
                    Result.FoliosOk.Count,
                    Result.FoliosNotOk.Count,
                    Result.NotFoundInvoiceFolios.Count + Result.NotFoundPayrollFolios.Count
                );

                return msg;
            }

            /// <summary>
            /// Always opens the viewer and returns true, so in Window mode a cancellation never
            /// falls back to the quick dialog.
            /// </summary>
            public override bool ShowDetails()
            {
                FrmViewer viewer = new FrmViewer(Result, Log);
                viewer.Show();
                viewer.BringToFront();
                return true;
            }


        }
        #endregion

        /// <summary>
        /// Created in the constructor; its status and completion events drive most of this form.
        /// </summary>
        InvoiceMonitor_TSIR monitor;
        private Button btnSetup;
        private Button btnStartStop;
        private NotifyIcon notifyIcon;
        private ContextMenuStrip cmsNotifyIcon;
        private ToolStripMenuItem tsmiControlPanel;
        private ToolStripMenuItem tsmiStartStop;
        private ToolStripMenuItem tsmiSettings;
        private ToolStripSeparator toolStripMenuItem1;
        private ToolStripSeparator toolStripMenuItem2;
        private ToolStripMenuItem salirToolStripMenuItem;
        private StatusStrip statusStrip1;
        private ToolStripStatusLabel tstVersion;
        private ToolStripProgressBar tpbProgress;
        private ToolStripMenuItem tsmiRestart;
        /// <summary>
        /// Mirrors the monitor's last reported status. It is set only in monitor_StatusChanged, so
        /// it changes after the monitor reports, not when Start or Stop is called.
        /// </summary>
        private bool isOnFlag = false;
        /// <summary>
        /// Set by Restart right after Stop and consumed when the Stopped status arrives; Start and
        /// Stop clear it so a plain stop does not restart.
        /// </summary>
        private bool restartRequested = false;

        private Label lblInstanceTitle;
        private IContainer components = null;

        /// <summary>
        /// InitializeComponent must run first because it creates notifyIcon; the handlers are
        /// linked only after the monitor they subscribe to exists.
        /// </summary>
        public FrmMain()
        {
            InitializeComponent();
            Text = Settings.Default.AppName;
            notifyIcon.Text = Settings.Default.AppName;
            monitor = new InvoiceMonitor_TSIR();
            LinkNotificationHandlers();
        }
        
        #region Actions
        /// <summary>
        /// Chooses by isOnFlag, that is, by the status the monitor last reported.
        /// </summary>
        protected void StartStop()
        {
            switch (isOnFlag)
            {
                case true:
                    Stop();
                    break;
                case false:
                    Start();
                    break;
            }
        }

        /// <summary>
        /// The request is asynchronous; the controls change later, when the monitor reports
        /// Stopped.
        /// </summary>
        protected void Stop()
        {
            monitor.StopAsync();
            restartRequested = false;
            tpbProgress.Style = ProgressBarStyle.Marquee;
        }

        protected void Start()
        {
            // Start is refused while the configuration has errors; CheckConfig has already shown
            // the message.
            if (!CheckConfig())
                return;
            monitor.StartAsync();
            restartRequested = false;
            tpbProgress.Style = ProgressBarStyle.Marquee;
        }

        /// <summary>
        /// If the monitor is running, it stops and restarts when Stopped arrives; if it is stopped,
        /// it just starts.
        /// </summary>
        protected void Restart()
        {
            if (isOnFlag)
            {
                Stop();
                // Must come after Stop, because Stop clears the flag.
                restartRequested = true;
            }
            else
                Start();
        }

        /// <summary>
        /// Check configuration file
        /// </summary>
        /// <returns>Returns true if the configuration file is valid</returns>
        private bool CheckConfig()
        {
            // Only the number of errors matters here; the individual entries are not shown to the
            // user.
            var e = Settings.Default.GetConfigErrors();
            if (e.Count > 0)
            {
                Program.ShowError("Hay errores en la configuración, por favor, verifíquelos.");
                return false;
            }
            else
                return true;
        }
        #endregion

        #region Event Handlers
        private void FrmMain_Load(object sender, EventArgs e)
        {
            // An empty or null version leaves the status label blank.
            string v = Program.GetVersion();
            if (!string.IsNullOrEmpty(v))
                tstVersion.Text = string.Format("Versión {0}", v);
            else
                tstVersion.Text = "";


            InitializeBySettings();

        }

        void InitializeBySettings()
        {
            lblInstanceTitle.Text = Settings.Default.InstanceTitle;
            // Trim drops the trailing newline when InstanceTitle is empty, so "App v1.0\n" becomes
            // "App v1.0".
            notifyIcon.Text = string.Format("{0} v{1}\n{2}", Settings.Default.AppName, Settings.Default.AppVersion, Settings.Default.InstanceTitle).Trim();
        }

        private void FrmMain_Shown(object sender, EventArgs e)
        {
            // The setting is a flags value and each flag is tested on its own, so a window can
            // both start minimized and auto-run.
            SystemStartOptionsEnum startOps = (SystemStartOptionsEnum)Settings.Default.SystemStartOptions;
            if ((startOps & SystemStartOptionsEnum.StartMinimized) == SystemStartOptionsEnum.StartMinimized)
            {
                WindowState = FormWindowState.Minimized;
                // Mono drops the minimize request made in Shown, so the window is hidden to the
                // tray here as FrmMain_Resize does.
                Hide();
            }
            // Auto-run goes through Start, so it still stops on configuration errors.
            if ((startOps & SystemStartOptionsEnum.AutoRun) == SystemStartOptionsEnum.AutoRun)
                Start();
        }

        private void FrmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // During a Windows shutdown the form closes with no confirmation and without stopping
            // the monitor.
            if (e.CloseReason != CloseReason.WindowsShutDown)
            {
                string q = "Las facturas o recibos generados a partir de este momento no serán procesados por el PAC zalleTec.\n\n¿Seguro que desea salir del programa?";
                // Button2 makes No the default answer; answering No cancels the close.
                if (DialogResult.No == Program.ShowYesNoQuestion(q, MessageBoxDefaultButton.Button2))
                    e.Cancel = true;
                else
                {
                    // Under Mono a tray icon still shown at exit keeps the process from ending.
                    notifyIcon.Visible = false;
                    // A running monitor is stopped through StartStop before the form goes away.
                    if (isOnFlag)
                        StartStop();
                }

            }
        }

        /// <summary>
        /// Minimizing hides the window to the tray and shows a five-second balloon saying whether
        /// the monitor is running.
        /// </summary>
        private void FrmMain_Resize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                Hide();
                string msg = Text + " está " + (isOnFlag ? "ejecutándose" : "detenido") + ". Puede cambiar esta configuración desde el área de notificación.";
                notifyIcon.ShowBalloonTip(5000, Text, msg, ToolTipIcon.Info);
            }
        }

        /// <summary>
        /// After an OK in setup, a running monitor restarts so it picks up the new settings; the
        /// title and tooltip are refreshed whatever the dialog returns.
        /// </summary>
        private void btnSetup_Click(object sender, EventArgs e)
        {
            FrmSetup frm = new FrmSetup();
            if (DialogResult.OK == frm.ShowDialog())
                if (isOnFlag)
                    Restart();
            InitializeBySettings();
        }

        private void btnStartStop_Click(object sender, EventArgs e)
        {
            StartStop();
        }

        /// <summary>
        /// Also wired to the tray menu item that shows the main window.
        /// </summary>
        private void notifyIcon_DoubleClick(object sender, EventArgs e)
        {
            Show();
            WindowState = FormWindowState.Normal;
        }

        private void salirToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void tsmiRestart_Click(object sender, EventArgs e)
        {
            Restart();
        }
        #endregion

        #region Components Code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Frees the designer components, including the tray icon and its menu, which were
            // created in components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmMain));
            this.notifyIcon = new System.Windows.Forms.NotifyIcon(this.components);
            this.cmsNotifyIcon = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.tsmiControlPanel = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
            this.tsmiStartStop = new System.Windows.Forms.ToolStripMenuItem();
            this.tsmiRestart = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
            this.salirToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.tstVersion = new System.Windows.Forms.ToolStripStatusLabel();
            this.tpbProgress = new System.Windows.Forms.ToolStripProgressBar();
            this.btnSetup = new System.Windows.Forms.Button();
            this.btnStartStop = new System.Windows.Forms.Button();
            this.lblInstanceTitle = new System.Windows.Forms.Label();
            this.cmsNotifyIcon.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // notifyIcon
            // 
            this.notifyIcon.ContextMenuStrip = this.cmsNotifyIcon;
            this.notifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon.Icon")));
            this.notifyIcon.Text = "Conector zalleTec";
            this.notifyIcon.Visible = true;
            this.notifyIcon.DoubleClick += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // cmsNotifyIcon
            // 
            this.cmsNotifyIcon.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tsmiControlPanel,
            this.tsmiSettings,
            this.toolStripMenuItem1,
            this.tsmiStartStop,
            this.tsmiRestart,
            this.toolStripMenuItem2,
            this.salirToolStripMenuItem});
            this.cmsNotifyIcon.Name = "cmsNotifyIcon";
            this.cmsNotifyIcon.Size = new System.Drawing.Size(211, 126);
            // 
            // tsmiControlPanel
            // 
            this.tsmiControlPanel.Image = global::ixneRel.WF.Properties.Resources.timbres16;
            this.tsmiControlPanel.Name = "tsmiControlPanel";
            this.tsmiControlPanel.Size = new System.Drawing.Size(210, 22);
            this.tsmiControlPanel.Text = "Mostrar &Ventana Principal";
            this.tsmiControlPanel.Click += new System.EventHandler(this.notifyIcon_DoubleClick);
            // 
            // tsmiSettings
            // 
            this.tsmiSettings.Image = global::ixneRel.WF.Properties.Resources.SetupIcon16;
            this.tsmiSettings.Name = "tsmiSettings";
            this.tsmiSettings.Size = new System.Drawing.Size(210, 22);
            this.tsmiSettings.Text = "&Configuración";
            this.tsmiSettings.Click += new System.EventHandler(this.btnSetup_Click);
            // 
            // toolStripMenuItem1
            // 
            this.toolStripMenuItem1.Name = "toolStripMenuItem1";
            this.toolStripMenuItem1.Size = new System.Drawing.Size(207, 6);
            // 
            // tsmiStartStop
            // 
            this.tsmiStartStop.Image = global::ixneRel.WF.Properties.Resources.Play16;
            this.tsmiStartStop.Name = "tsmiStartStop";
            this.tsmiStartStop.Size = new System.Drawing.Size(210, 22);
            this.tsmiStartStop.Text = "&Iniciar";
            this.tsmiStartStop.Click += new System.EventHandler(this.btnStartStop_Click);
            // 
            // tsmiRestart
            // 
            this.tsmiRestart.Image = global::ixneRel.WF.Properties.Resources.refresh_16;
            this.tsmiRestart.Name = "tsmiRestart";
            this.tsmiRestart.Size = new System.Drawing.Size(210, 22);
            this.tsmiRestart.Text = "&Reiniciar";
            this.tsmiRestart.Click += new System.EventHandler(this.tsmiRestart_Click);
            // 
            // toolStripMenuItem2
            // 
            this.toolStripMenuItem2.Name = "toolStripMenuItem2";
            this.toolStripMenuItem2.Size = new System.Drawing.Size(207, 6);
            // 
            // salirToolStripMenuItem
            // 
            this.salirToolStripMenuItem.Name = "salirToolStripMenuItem";
            this.salirToolStripMenuItem.Size = new System.Drawing.Size(210, 22);
            this.salirToolStripMenuItem.Text = "&Salir";
            this.salirToolStripMenuItem.Click += new System.EventHandler(this.salirToolStripMenuItem_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.tstVersion,
            this.tpbProgress});
            this.statusStrip1.Location = new System.Drawing.Point(0, 108);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.statusStrip1.Size = new System.Drawing.Size(218, 22);
            this.statusStrip1.TabIndex = 2;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // tstVersion
            // 
            this.tstVersion.Name = "tstVersion";
            this.tstVersion.Size = new System.Drawing.Size(45, 17);
            this.tstVersion.Text = "version";
            // 
            // tpbProgress
            // 
            this.tpbProgress.Name = "tpbProgress";
            this.tpbProgress.Size = new System.Drawing.Size(60, 16);
            this.tpbProgress.Visible = false;
            // 
            // btnSetup
            // 
            this.btnSetup.Image = global::ixneRel.WF.Properties.Resources.SettingIcon48;
            this.btnSetup.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnSetup.Location = new System.Drawing.Point(13, 17);
            this.btnSetup.Margin = new System.Windows.Forms.Padding(1);
            this.btnSetup.Name = "btnSetup";
            this.btnSetup.Size = new System.Drawing.Size(88, 68);
            this.btnSetup.TabIndex = 0;
            this.btnSetup.Text = "&Configuración";
            this.btnSetup.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnSetup.UseVisualStyleBackColor = true;
            this.btnSetup.Click += new System.EventHandler(this.btnSetup_Click);
            // 
            // btnStartStop
            // 
            this.btnStartStop.Image = global::ixneRel.WF.Properties.Resources.PlayIcon64;
            this.btnStartStop.ImageAlign = System.Drawing.ContentAlignment.TopCenter;
            this.btnStartStop.Location = new System.Drawing.Point(107, 17);
            this.btnStartStop.Margin = new System.Windows.Forms.Padding(1);
            this.btnStartStop.Name = "btnStartStop";
            this.btnStartStop.Size = new System.Drawing.Size(95, 85);
            this.btnStartStop.TabIndex = 1;
            this.btnStartStop.Text = "&Iniciar";
            this.btnStartStop.TextAlign = System.Drawing.ContentAlignment.BottomCenter;
            this.btnStartStop.UseVisualStyleBackColor = true;
            this.btnStartStop.Click += new System.EventHandler(this.btnStartStop_Click);
            // 
            // lblInstanceTitle
            // 
            this.lblInstanceTitle.Location = new System.Drawing.Point(0, 3);
            this.lblInstanceTitle.Name = "lblInstanceTitle";
            this.lblInstanceTitle.Size = new System.Drawing.Size(218, 21);
            this.lblInstanceTitle.TabIndex = 3;
            this.lblInstanceTitle.Text = "lblInstanceTitle";
            this.lblInstanceTitle.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // FrmMain
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(218, 130);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.btnSetup);
            this.Controls.Add(this.btnStartStop);
            this.Controls.Add(this.lblInstanceTitle);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmMain";
            this.Text = "Conector zalleTec";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FrmMain_FormClosing);
            this.Load += new System.EventHandler(this.FrmMain_Load);
            this.Shown += new System.EventHandler(this.FrmMain_Shown);
            this.Resize += new System.EventHandler(this.FrmMain_Resize);
            this.cmsNotifyIcon.ResumeLayout(false);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #endregion

        #region Notifications
        /// <summary>
        /// Notifier's events are reached through the type name, so they are static events shared by
        /// the whole program.
        /// </summary>
        void LinkNotificationHandlers()
        {
            monitor.ProcessingCompletted += new ProcessingComplettedEventHandler(monitor_ProcessingCompletted);
            monitor.StatusChanged += new MonitorStatusChangedEventHandler(monitor_StatusChanged);
            Notifier.ErrorNotification += Notifier_ErrorNotification;
            Notifier.ErrorMessageNotification += Notifier_ErrorMessageNotification;
        }


        /// <summary>
        /// Events may come from the monitor's thread; BeginInvoke re-enters this same method on the
        /// UI thread without blocking the caller.
        /// </summary>
        void monitor_StatusChanged(InvoiceMonitor_TSIR sender, MonitorStatusEnum newStatus)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<InvoiceMonitor_TSIR, MonitorStatusEnum>(monitor_StatusChanged), sender, newStatus);
                return;
            }
            switch (newStatus)
            {
                case MonitorStatusEnum.Running:
                    btnStartStop.Text = "&Detener";
                    btnStartStop.Image = global::ixneRel.WF.Properties.Resources.StopIcon64;
                    tsmiStartStop.Text = "&Detener";
                    tsmiStartStop.Image = global::ixneRel.WF.Properties.Resources.StopIcon64;
                    isOnFlag = true;
                    break;

                case MonitorStatusEnum.Stopped:
                    btnStartStop.Text = "&Iniciar";
                    btnStartStop.Image = global::ixneRel.WF.Properties.Resources.PlayIcon64;
                    tsmiStartStop.Text = "&Iniciar";
                    tsmiStartStop.Image = global::ixneRel.WF.Properties.Resources.PlayIcon64;
                    isOnFlag = false;
                    // Finishes a Restart: the Stopped report triggers the pending Start.
                    if (restartRequested)
                        Start();
                    break;
            }

            // A balloon follows every status change; the hint about the notification area is added
            // only while minimized.
            string msg = string.Format("{0} está {1}.", Text, isOnFlag ? "ejecutándose" : "detenido");
            if (WindowState == FormWindowState.Minimized)
                msg += " Puede cambiar esta configuración desde el área de notificación.";

            notifyIcon.ShowBalloonTip(5000, Text, msg, ToolTipIcon.Info);
        }

        /// <summary>
        /// Runs once per processed file; it is marshalled like the status handler.
        /// </summary>
        void monitor_ProcessingCompletted(IServiceResult result, ProcessingLog log)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<IServiceResult, ProcessingLog>(monitor_ProcessingCompletted), result, log);
                return;
            }

            //Creating Presenter
            IServiceResultPresenter presenter = ServiceResultPresenterFactory.CreatePresenter(this, result, log);
            // The presenter chooses between the detail window, the dialog and the balloon, and for
            // invoices it may also mail.
            presenter.DoPresentation();
        }

        /// <summary>
        /// Uses Invoke rather than BeginInvoke, so the reporting thread waits until this handler
        /// has finished on the UI thread.
        /// </summary>
        void Notifier_ErrorNotification(Exception ex, ProcessingLog log, bool isFatal)
        {
            if (InvokeRequired)
            {
                Invoke(new Action<Exception, ProcessingLog, bool>(Notifier_ErrorNotification), ex, log, isFatal);
                return;
            }
            if (isFatal)
            {
                // A fatal error stops the monitor and always shows a dialog, whatever
                // ErrorScreenNotif says.
                Stop();
                string msg = string.Format("Error: {0}\n", ex.Message);
                Program.ShowError(msg);
            }
            else
            {
                // A missing log is replaced by an empty one, so the reason falls to the default
                // wording and lists no messages.
                log = log ?? new ProcessingLog();

                string reason;
                switch (log.TicketType)
                {
                    case TicketTypesEnum.Invoice:
                        reason = "Ha ocurrido un error durante el procesamiento de una factura";
                        break;
                    case TicketTypesEnum.Receipt:
                        reason = "Ha ocurrido un error durante el procesamiento de un recibo";
                        break;
                    case TicketTypesEnum.Cancellation:
                        reason = "Ha ocurrido un error durante el procesamiento de un a cancelación";
                        break;
                    default:
                        reason = "Ha ocurrido un error";
                        break;
                }
                // Builds text such as "...de una factura: 'Timeout'." followed by one "\n* " line
                // for each log message.
                reason += ": '" + ex.Message + "'.";
                foreach (var m in log.Messages)
                {
                    reason += string.Format("\n* {0}", m);
                }

                // Window and QuickDialog both show a dialog; only NotificationArea uses a balloon.
                switch ((ScreenNotificationEnum)Settings.Default.ErrorScreenNotif)
                {
                    case ScreenNotificationEnum.Window:
                    case ScreenNotificationEnum.QuickDialog:
						Program.ShowError(reason);
						break;
					case ScreenNotificationEnum.NotificationArea:
						string title = "La factura o recibo no pudo ser procesada";
						notifyIcon.ShowBalloonTip(300000, title, reason, ToolTipIcon.Error);
						break;
				}
            }
            // Runs for fatal and non-fatal errors alike, with the full exception text.
            Program.ShowIfDebug(string.Format("Error: {0}", ex.ToString()));
        }

        /// <summary>
        /// Errors that carry only text; in a balloon they use the warning icon rather than the
        /// error icon.
        /// </summary>
        void Notifier_ErrorMessageNotification(string message)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<string>(Notifier_ErrorMessageNotification), message);
                return;
            }

            switch ((ScreenNotificationEnum)Settings.Default.ErrorScreenNotif)
            {
                case ScreenNotificationEnum.Window:
                case ScreenNotificationEnum.QuickDialog:
                    Program.ShowError(message);
                    break;
                case ScreenNotificationEnum.NotificationArea:
					string title = "Error";
					notifyIcon.ShowBalloonTip(300000, title, message, ToolTipIcon.Warning);
					break;
			}
			Program.ShowIfDebug(message);
        }
        #endregion
    }
}
