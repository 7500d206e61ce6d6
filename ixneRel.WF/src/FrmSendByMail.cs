using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Mail;
using System.Net.Mime;
using System.Text;
using System.Windows.Forms;
using zalleTec.Connector.Config;
using zalleTec.Connector.Core;

namespace ixneRel.WF
{
    /// <summary>
    /// Ventana para enviar por correo los comprobantes al cliente. Puede usarse sin mostrarse
    /// (Send directo) o mostrarse para que el usuario complete o corrija los datos.
    /// </summary>
    public partial class FrmSendByMail : Form
    {
        /// <summary>
        /// In-memory copy of an attachment. Mailer disposes the message, and with it its
        /// attachments, once the send finishes, so every Send builds fresh Attachment objects
        /// from these copies. That lets the user retry from this window after a failed send.
        /// </summary>
        private class AttachmentData
        {
            public string Name { get; set; }
            public string ContentType { get; set; }
            public byte[] Content { get; set; }
        }

        private readonly List<AttachmentData> attachments = new List<AttachmentData>();

        public string To
        {
            get { return txtTo.Text; }
            set { txtTo.Text = value; }
        }

        public string Subject
        {
            get { return txtSubject.Text; }
            set { txtSubject.Text = value; }
        }

        public string Body
        {
            get { return txtBody.Text; }
            // Callers may pass bare "\n" line breaks (e.g. verbatim strings in LF source files);
            // the multiline TextBox only breaks lines on "\r\n".
            set { txtBody.Text = (value ?? "").Replace("\r\n", "\n").Replace("\n", "\r\n"); }
        }

        public FrmSendByMail()
        {
            InitializeComponent();

            this.Text = string.Format("{0} - Enviar por correo", Settings.Default.AppName);
        }

        /// <summary>
        /// Adds an attachment to the message. The content is copied into memory and the given
        /// attachment is disposed right away (releasing its file), so the caller must not use it
        /// afterwards.
        /// </summary>
        public void AddAttachment(Attachment attachment)
        {
            if (attachment == null)
                throw new ArgumentNullException(nameof(attachment));

            var data = new AttachmentData()
            {
                Name = attachment.Name,
                ContentType = attachment.ContentType.ToString()
            };

            using (attachment)
            using (var buffer = new MemoryStream())
            {
                attachment.ContentStream.CopyTo(buffer);
                data.Content = buffer.ToArray();
            }

            attachments.Add(data);
            lstAttachments.Items.Add(data.Name);
        }

        /// <summary>
        /// Builds the message from the form's data and sends it asynchronously. The callback runs
        /// when the send finishes, possibly on a worker thread. Returns false, without sending
        /// anything, when there is no valid recipient.
        /// </summary>
        public bool Send(MailerSendCompletedEventHandler callback)
        {
            if (GetRecipientsError(To) != null)
                return false;

            MailMessage msg = Mailer.Instance.CreateClientPrototypeMessage();
            try
            {
                msg.To.Add(To);
                msg.Subject = Subject;
                msg.SubjectEncoding = Encoding.UTF8;
                msg.Body = Body;
                // The body is plain text typed in a TextBox; as HTML its line breaks would be lost.
                msg.IsBodyHtml = false;

                foreach (var data in attachments)
                    msg.Attachments.Add(new Attachment(new MemoryStream(data.Content), new ContentType(data.ContentType)));

                // Copia al correo de notificaciones del emisor
                if (Settings.Default.SendInvoiceCopyToIssuer && !string.IsNullOrWhiteSpace(Settings.Default.NotificationEmail))
                    msg.CC.Add(Settings.Default.NotificationEmail);
            }
            catch
            {
                msg.Dispose();
                throw;
            }

            // From here on Mailer owns the message and disposes it when done.
            Mailer.Instance.SendAsyncMail(msg, callback);
            return true;
        }

        /// <summary>
        /// Returns a message for the user when the recipient list is empty or invalid, or null
        /// when it can be used.
        /// </summary>
        private static string GetRecipientsError(string recipients)
        {
            if (string.IsNullOrWhiteSpace(recipients))
                return "Indique la dirección de correo del destinatario (Para).";

            try
            {
                new MailAddressCollection().Add(recipients);
                return null;
            }
            catch (FormatException)
            {
                return string.Format("La dirección de correo del destinatario no es válida: '{0}'.", recipients.Trim());
            }
        }

        private void SetSending(bool sending)
        {
            btnSend.Enabled = !sending;
            UseWaitCursor = sending;
        }

        private void btnSend_Click(object sender, EventArgs e)
        {
            var error = GetRecipientsError(To);
            if (error != null)
            {
                Program.ShowError(error);
                txtTo.Focus();
                return;
            }

            SetSending(true);
            try
            {
                if (!Send(OnSendCompleted))
                    SetSending(false);
            }
            catch (Exception ex)
            {
                SetSending(false);
                Program.ShowError(string.Format("No se pudo enviar el correo: '{0}'.", ex.Message));
            }
        }

        private void OnSendCompleted(Mailer sender, MailerSendCompletedEventArgs e)
        {
            // SmtpClient may report from a worker thread; the UI must be touched on its own thread.
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(new MailerSendCompletedEventHandler(OnSendCompleted), sender, e);
                }
                catch (InvalidOperationException)
                {
                    // The form was closed (and its handle destroyed) while sending; nothing to report to.
                }
                return;
            }

            if (IsDisposed)
                return;

            SetSending(false);

            var warn = Program.GetStdWarningFromSendResult(e);
            if (e.IsOk)
            {
                Program.ShowInfo("Mensaje enviado satisfactoriamente." + warn);
                DialogResult = DialogResult.OK;
                Close();
            }
            else
            {
                var errMsg = e.LastEventArgs?.Error?.Message ?? "error desconocido";
                Program.ShowError(string.Format("No se pudo enviar el correo: '{0}'.", errMsg) + warn);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
