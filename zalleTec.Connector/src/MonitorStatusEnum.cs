/*
 * The two states InvoiceMonitor_TSIR reports after starting or stopping.
 */
namespace zalleTec.Connector
{
    public enum MonitorStatusEnum
    {
        Running,
        Stopped,
    }
}
