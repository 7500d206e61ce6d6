/*
 * Shows the outcome of a processing run in one tabbed dialog, picking its tabs and behaviour from
 * a state object. Each public constructor wraps its input in one of three state classes and passes
 * it to the protected constructor: an invoice result with its log, a cancellation result with its
 * log, or a debug string. The protected constructor builds the designer controls, empties the tab
 * control, titles the window, links the state back to the form and asks the state to fill the
 * form. The send-by-email button later calls back into the same state, so the state chosen at
 * construction governs both the first layout and the email step.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using zalleTec.Connector.Services;
using System.Net.Mail;
using zalleTec.Connector.Logs;
using zalleTec.Connector.Config;

namespace ixneRel.WF
{
    public partial class FrmViewer : Form
    {
        /// <summary>
        /// Determina si se muestra la ventana de email al usuario inmediatamente después de
        /// cargar el form. Si hay una configuración de email por defecto para el cliente, 
        /// el email ya estará pre-seteado
        /// </summary>
        public bool AutoPopupEmailToClient { get; set; }
        /// <summary>
        /// Contract for the form's states. ViewerForm must be set before InitilizeForm runs,
        /// because both methods reach the form's controls through it.
        /// </summary>
        public interface IFrmViewerState
        {
            FrmViewer ViewerForm { get; set; }
            void InitilizeForm();
            void PopupEmailToClient();
        }

        /// <summary>
        /// Provee funcionalidad common util para la varios estados del form
        /// </summary>
        public abstract class BaseFrmViewerState : IFrmViewerState
        {
            public FrmViewer ViewerForm { get; set; }

            public abstract void InitilizeForm();

            public abstract void PopupEmailToClient();
        }

        /// <summary>
        /// Shows a free-form debug string twice, rendered as HTML in the first browser and as raw
        /// text in the text box, and hides the email button.
        /// </summary>
        public class DebugState :BaseFrmViewerState
        {
            public string DebugInfo { get; set; }

            public override void InitilizeForm()
            {
                // Replaces the title set by the constructor, which runs before this method.
                ViewerForm.Text = "--- DEBUG INFO ---";
                // Adds back two of the tabs the constructor removed, so only these two appear in
                // debug mode.
                ViewerForm.tbcDocs.TabPages.Add(ViewerForm.tbPdf);
                ViewerForm.tbcDocs.TabPages.Add(ViewerForm.tbText);
                ViewerForm.tbPdf.Text = "HTML View";
                ViewerForm.tbText.Text = "Text View";
                ViewerForm.wbrPdfViewer.DocumentText = DebugInfo;
                ViewerForm.txtXmlViewer.Text = DebugInfo;
                ViewerForm.lblMsg.Visible = false;
                ViewerForm.btnSendByEmail.Visible = false;
                // With the email button hidden, pressing Enter closes the window.
                ViewerForm.AcceptButton = ViewerForm.btnClose;
            }

            public override void PopupEmailToClient()
            {
                // no op
            }
        }

        /// <summary>
        /// Muestra el resultado del addendazo
        /// </summary>
        public class InvoiceResultShowState : BaseFrmViewerState
        {
            /// <summary>
            /// Both must be set before the form is built: InitilizeForm reads the flags and XML
            /// from ServiceResult and the PDF path from Log.
            /// </summary>
            public zalleTec.Connector.Services.IInvoiceServiceResult ServiceResult { get; set; }
            public zalleTec.Connector.Logs.ProcessingLog Log { get; set; }

            public override void InitilizeForm()
            {
                // 1. Vistas comunes: pdf, xml
                if (ServiceResult.HasPdf)
                {
                    // Each tab is added only when the result says that output exists, so an
                    // invoice result with neither shows an empty tab control.
                    ViewerForm.tbcDocs.TabPages.Add(ViewerForm.tbPdf);
                    ViewerForm.tbPdf.Text = "PDF";
                    // The PDF is loaded from the file path in the log, while the XML below is
                    // passed in as text from the result itself.
                    ViewerForm.wbrPdfViewer.Navigate(Log.PdfFile);
                }
                if (ServiceResult.HasXml)
                {
                    ViewerForm.tbcDocs.TabPages.Add(ViewerForm.tbXmlFormatted);
                    ViewerForm.tbXmlFormatted.Text = "XML";
                    ViewerForm.wbrXmlFormatter.DocumentText = ServiceResult.XmlData;
                }
            }

            /// <summary>
            /// Configura el objeto del mail para poder lanzar el mail desde el cliente
            /// </summary>
            public override void PopupEmailToClient()
            {
                FrmSendByMail frm = new FrmSendByMail();

                // El cliente del correo es opcional
                if (!string.IsNullOrEmpty(ServiceResult.ClientEmail))
                    frm.To = ServiceResult.ClientEmail;

                // The subject takes the stamped file name without folder or extension; for a
                // stamped file named A-15.xml it reads "FACTURA A-15".
                frm.Subject = "FACTURA " + System.IO.Path.GetFileNameWithoutExtension(Log.StampedInvoiceFile);
                frm.Body = @"Estimado cliente, adjunto en este mensaje le enviamos su factura.

-----------------------------------------------------------------
Si considera que el presente mensaje es un error, favor de notificar al remitente.
";
                // Agregar adjuntos
                if (!string.IsNullOrEmpty(Log.StampedInvoiceFile))
                    frm.AddAttachment(new Attachment(Log.StampedInvoiceFile));

                // Each attachment is added only when its path is non-empty, so a log without a PDF
                // path sends just the stamped file.
                if (!string.IsNullOrEmpty(Log.PdfFile))
                    frm.AddAttachment(new Attachment(Log.PdfFile));

                frm.ShowDialog();
            }
        }

        /// <summary>
        /// Lists cancelled, failed and not-found folios in a grouped list and shows the SAT
        /// acknowledgement in a second tab when there is one; the email button is hidden and
        /// PopupEmailToClient does nothing.
        /// </summary>
        public class CancellationResultShowState : BaseFrmViewerState
        {
            public zalleTec.Connector.Services.ICancellationServiceResult ServiceResult { get; set; }
            public zalleTec.Connector.Logs.ProcessingLog Log { get; set; }

            public override void InitilizeForm()
            {
                ViewerForm.btnSendByEmail.Visible = false;
                ViewerForm.lblMsg.Text = "Archivo de cancelaciones procesado correctamente.";

                // 1. Body: lista
                ViewerForm.tbcDocs.TabPages.Add(ViewerForm.tbListView);
                ViewerForm.tbListView.Text = "Cancelaciones";
                
                // 2. Si hay acuse, se muestra en una tab
                if (ServiceResult.HasAck)
                {
                    ViewerForm.tbcDocs.TabPages.Add(ViewerForm.tbXmlFormatted);
                    ViewerForm.tbXmlFormatted.Text = "Acuse SAT";
                    ViewerForm.wbrXmlFormatter.Navigate(Log.StampedInvoiceFile); // container log serve de archivo log del acuse
                }

                // 3. Agregar los grupos
                var okGroup = new ListViewGroup("Comprobantes cancelados correctamente");
                var badGroup = new ListViewGroup("Comprobantes no cancelados");
                var notFoundGroup = new ListViewGroup("Comprobantes no enontrados");

                // 4. Add elements
                foreach (var cancelFolio in ServiceResult.Folios)
                {
                    // Folios the service processed go to the ok or failed group by IsOk; folios it
                    // could not find are handled by the two loops below.
                    var group = cancelFolio.IsOk ? okGroup : badGroup;
                    var item = new string[] {
                        cancelFolio.SerieFolio, 
                        cancelFolio.Uuid, 
                        string.Format("{0} - {1}", cancelFolio.Status.ToString(), cancelFolio.Error)
                    };

                    // Passing the group here is what assigns the row to it; the groups are
                    // attached to the list view only afterwards, in step 5.
                    var lvwItem = new ListViewItem(item, group);
                    lvwItem.Tag = cancelFolio; // full object
                    ViewerForm.lvwCancellations.Items.Add(lvwItem);
                }

                // not found item
                foreach (var nfiFolio in ServiceResult.NotFoundInvoiceFolios)
                {
                    var item = new string[] {
                        nfiFolio, 
                        "", 
                        string.Format("Comprobante no encontrado", nfiFolio)
                    };

                    // Not-found rows have an empty UUID column and no Tag, because only the folio
                    // string is available for them.
                    var lvwItem = new ListViewItem(item, notFoundGroup);
                    ViewerForm.lvwCancellations.Items.Add(lvwItem);
                }

                // Payroll and invoice folios share the not-found group and are told apart only by
                // the status text.
                foreach (var nfpFolio in ServiceResult.NotFoundPayrollFolios)
                {
                    var item = new string[] {
                        nfpFolio, 
                        "", 
                        string.Format("Recibo de nómina no encontrado", nfpFolio)
                    };

                    var lvwItem = new ListViewItem(item, notFoundGroup);
                    ViewerForm.lvwCancellations.Items.Add(lvwItem);
                }


                // 5. add groups to the view
                ViewerForm.lvwCancellations.Groups.Add(okGroup);
                ViewerForm.lvwCancellations.Groups.Add(badGroup);
                ViewerForm.lvwCancellations.Groups.Add(notFoundGroup);

                // 5.1 update header info for each group with folio count
                foreach (ListViewGroup g in ViewerForm.lvwCancellations.Groups)
                {
                    // Runs after every row has been added, so each count is final. With 3 rows in
                    // the ok group its header becomes "Comprobantes cancelados correctamente (3)".
                    g.Header += string.Format(" ({0})", g.Items.Count);
                }

                // 6 update aditional info bottom panel
                var nffCount = ServiceResult.NotFoundInvoiceFolios.Count + ServiceResult.NotFoundPayrollFolios.Count;
                // The total counts processed folios plus both not-found lists. For 4 ok and 1
                // failed folio, 2 invoices and 1 payroll receipt not found, nffCount is 3 and the
                // text reads 4 correct, 1 failed, 3 not found, 8 processed.
                ViewerForm.lblListViewComplement.Text = string.Format("{0} cancelación(es) correcta(s), {1} fallida(s), {3} comprobante(s) no encontrado(s), {2} cancelación(es) procesada(s)",
                        okGroup.Items.Count, badGroup.Items.Count, (ServiceResult.Folios.Count + nffCount), nffCount);
            }

            public override void PopupEmailToClient()
            {
                // no op
            }
        }

        /// <summary>
        /// Set once by the protected constructor and read by the email button handler.
        /// </summary>
        private IFrmViewerState state;

        public FrmViewer(zalleTec.Connector.Services.ICancellationServiceResult serviceResult, ProcessingLog log)
            : this(new CancellationResultShowState() { ServiceResult = serviceResult, Log = log })
        {
        }

        public FrmViewer(zalleTec.Connector.Services.IInvoiceServiceResult serviceResult, ProcessingLog log)
            : this(new InvoiceResultShowState() { ServiceResult = serviceResult, Log = log })
        {
        }

        public FrmViewer(string debugInfo)
            : this(new DebugState() { DebugInfo = debugInfo })
        {
        }

        /// <summary>
        /// Order matters. The controls must exist before the tabs are cleared, and ViewerForm must
        /// be set before InitilizeForm, which adds back only the tabs its state needs.
        /// </summary>
        protected FrmViewer(IFrmViewerState state)
        {
            InitializeComponent();

            tbcDocs.TabPages.Clear();

            string type = "Factura";

            // The title always uses "Factura" at this point; DebugState replaces it afterwards.
            this.Text = string.Format("{0} - {1}", Settings.Default.AppName, type);

            AutoPopupEmailToClient = false;

            this.state = state;
            state.ViewerForm = this;

            // Init widgets
            state.InitilizeForm();
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void btnSendByEmail_Click(object sender, EventArgs e)
        {
            // Each state decides what sending by email means; the debug and cancellation states do
            // nothing here.
            state.PopupEmailToClient();
        }

        private void FrmViewer_Shown(object sender, EventArgs e)
        {
            this.Select(true, true); // Shifts focus to control on this form with tabindex zero and to the form (itself) 
            this.BringToFront();     // Raises the form to the top of z-order
            btnSendByEmail.Focus();  // Forza el foco de un solo control (ya dado antes), para que se aplique el styling de focus en él
        }
    }
}
