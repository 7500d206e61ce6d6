/*
 * Callback type that receives the Mailer and its completion arguments after a send.
 */
using zalleTec.Connector.Core;

namespace zalleTec.Connector.Core
{
    public delegate void MailerSendCompletedEventHandler(Mailer sender, MailerSendCompletedEventArgs e);
}
