/*
 * Callback type that carries one text message and returns nothing.
 */
namespace zalleTec.Connector
{
    public delegate void MessageNotificationEventHandler(string message);
}
