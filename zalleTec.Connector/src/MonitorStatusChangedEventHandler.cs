/*
 * Callback that InvoiceMonitor_TSIR raises with itself and its new status.
 */
namespace zalleTec.Connector
{
    public delegate void MonitorStatusChangedEventHandler(InvoiceMonitor_TSIR sender, MonitorStatusEnum newStatus);
}
