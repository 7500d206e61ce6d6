using System;
using System.Net.Mail;
using System.Net;
using System.Text;
using zalleTec.Connector.Config;

namespace zalleTec.Connector.Core
{
    /// <summary>
    /// Class to generate base email messages that can be customized
    /// before calling the <code>SendAsyncMail</code>
    /// method to effectively send the prepared message. 
    /// </summary>
    public class Mailer
    {
        // singleton
        private static Mailer instance;

        /// <summary>
        /// Lazily creates the single shared instance on first access; the constructor is protected,
        /// so other code gets a Mailer through this property or a subclass.
        /// </summary>
        public static Mailer Instance
        {
            get
            {
                if (instance == null)
                    instance = new Mailer();
                return instance;
            }
        }

        protected Mailer()
        {
        }


        /// <summary>
        /// Returns a prototype email message based on the application's configuration settings.
        /// </summary>
        /// <returns>MailMessage object.</returns>
        public MailMessage CreateBasePrototypeMessage()
        {
            // Every prototype starts as an empty HTML message encoded as UTF-8; callers fill in
            // the subject, body and recipients.
            return new MailMessage()
            {
                IsBodyHtml = true,
                BodyEncoding = Encoding.UTF8,
                Subject = "",
                Body = ""
            };
        }


        /// <summary>
        /// Returns a prototype email message based on application's configuration settings. <b>Sender</b>
        /// will be set to company's (as saved on config settings) and <b>Recepient</b> will be set to the application(as saved in config settings).
        /// </summary>
        /// <returns></returns>
        public MailMessage CreateCompanyPrototypeMessage()
        {
            MailMessage msg = CreateBasePrototypeMessage();
            msg.From = new MailAddress(Settings.Default.SmtpUser, Settings.Default.AppName);
            // Company messages go from the SMTP account, shown under the application name, to the
            // configured notification address.
            msg.To.Add(Settings.Default.NotificationEmail);
            return msg;
        }


        /// <summary>
        /// Returns a prototype email message based on application's configuration settings. <b>Sender</b>
        /// will be set to application's (as saved on config settings) and <b>Recepient</b> will be set to the client
        /// </summary>
        /// <returns>MailMessage object, use this object to perform extra customizations before calling <b>SendAsyncMail()</b></returns>
        public MailMessage CreateClientPrototypeMessage()
        {
            MailMessage msg = CreateBasePrototypeMessage();

            // A blank or whitespace company name falls back to the application name for the
            // sender's display name.
            String SenderName = string.IsNullOrWhiteSpace(Settings.Default.CompanyName)
                ? Settings.Default.AppName
                : Settings.Default.CompanyName;

            msg.From = new MailAddress(Settings.Default.SmtpUser, SenderName);
            return msg;
        }


        /// <summary>
        /// Returns a prototype email message based on application's configuration settings. <b>Sender</b>
        /// will be set to application's (as saved on config settings) and <b>Recepient</b> will be set to the application (as saved on config settings)
        /// </summary>
        /// <returns>MailMessage object, use this object to perform extra customizations before calling <b>SendAsyncMail()</b></returns>
        public MailMessage CreateSupportPrototypeMessage()
        {
            MailMessage msg = CreateBasePrototypeMessage();
            msg.From = new MailAddress(Settings.Default.SmtpUser, Settings.Default.AppName);
            msg.To.Add(Settings.Default.zalleTecEmail);
            // Support messages are plain text, sent from the SMTP account like company messages.
            msg.IsBodyHtml = false;
            return msg;
        }


        /// <summary>
        /// Sends a MailMessage object via SMTP using the configuration settings
        /// </summary>
        /// <param name="msg">MailMessage object to send, use one of the pre-populated messages via
        /// <code>CreateClientPrototypeMessage()</code>, <code>CreateCompanyPrototypeMessage()</code> or
        /// <code>CreateBasePrototypeMessage()</code>.</param>
        /// <param name="userToken">User identification token passed to the callback after sending email. (Can be null)</param>
        /// <param name="callback">The method to call back upon completing the sending of mail. (Can be Null)</param>
        public void SendAsyncMail(MailMessage msg, MailerSendCompletedEventHandler callback = null, object userToken = null)
        {
            var smtp = new SmtpClient();
            smtp.Host = Settings.Default.SmtpServer;
            smtp.Port = Settings.Default.SmtpPort;
            smtp.EnableSsl = Settings.Default.SmtpSSL;
            smtp.Credentials = new NetworkCredential(Settings.Default.SmtpUser, Settings.Default.SmtpPassword);

            // Completion handler for the primary server. Each client is disposed once its send is
            // done. The message is disposed only in this handler, after the last attempt, because
            // the same instance may be resent through the backup server. Callers must not touch
            // the message after calling SendAsyncMail.
            smtp.SendCompleted += (sender, e) =>
            {
                // Arguments are built only when a callback exists and are read only inside the
                // callback branches.
                var resultArgs = callback != null
                    ? new MailerSendCompletedEventArgs()
                    {
                        MainServerEventArgs = e
                    }
                    : null;

                // The backup server is tried only when the primary send failed, SmtpServer2 is not
                // blank and SmtpPort2 is positive. Otherwise the callback receives only the
                // primary result.
                if (e.Error != null && !String.IsNullOrWhiteSpace(Settings.Default.SmtpServer2) && Settings.Default.SmtpPort2 > 0)
                {
                    var smtp2 = new SmtpClient();
                    smtp2.Host = Settings.Default.SmtpServer2;
                    smtp2.Port = Settings.Default.SmtpPort2;
                    smtp2.EnableSsl = Settings.Default.SmtpSSL2;
                    smtp2.Credentials = new NetworkCredential(Settings.Default.SmtpUser2, Settings.Default.SmtpPassword2);

                    smtp2.SendCompleted += (sender2, e2) =>
                    {
                        if (callback != null)
                        {
                            resultArgs.AternativeServerEventArgs = e2;

                            callback(this, resultArgs);
                        }
                        msg.Dispose();
                        smtp2.Dispose();
                    };
                    // The backup send reuses the caller's message and user token, so the callback
                    // sees the same token whichever server finished.
                    smtp2.SendAsync(msg, userToken);
                }
                else
                {
                    if (callback != null)
                        callback(this, resultArgs);
                    msg.Dispose();
                }
                smtp.Dispose();
            };
            // Returns right away. The result, including any retry, reaches the caller only through
            // the callback.
            smtp.SendAsync(msg, userToken);
        }
    }


    /// <summary>
    /// Encapsulate the arguments passed to the events capture upon calling <code>SendAsyncMail</code>.
    /// </summary>
    public class MailerSendCompletedEventArgs
    {
        /// <summary>
        /// Gets or sets the event args of the primary SMTP server send mail operation.
        /// </summary>
        public System.ComponentModel.AsyncCompletedEventArgs MainServerEventArgs { get; set; }


        /// <summary>
        /// Gets or sets the event args of the secondary SMTP server send mail operation.
        /// </summary>
        public System.ComponentModel.AsyncCompletedEventArgs AternativeServerEventArgs { get; set; }


        /// <summary>
        /// Gets the event args of the last operation performed by either <code>MainServerEventArgs</code> or <code>AlternativeServerEventArgs</code>.
        /// </summary>
        public System.ComponentModel.AsyncCompletedEventArgs LastEventArgs
        {
            get
            {
                // The backup result wins whenever a backup attempt was made; otherwise this
                // returns the primary result.
                return AternativeServerEventArgs ?? MainServerEventArgs;
            }
        }


        /// <summary>
        /// Indicates if the last operation was a success by checking if the <code>LastEventArg</code>'s <code>Error</code> is <code>null</code>.
        /// </summary>
        public bool IsOk
        {
            get
            {
                // Success follows the backup attempt if one was made, then the primary one, and is
                // false when neither result is set.
                return AternativeServerEventArgs != null
                    ? AternativeServerEventArgs.Error == null
                    : MainServerEventArgs != null
                        ? MainServerEventArgs.Error == null
                        : false;
            }
        }
    }
}
