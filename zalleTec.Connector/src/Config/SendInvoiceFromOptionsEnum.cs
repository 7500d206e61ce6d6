/*
 * Choices for sending invoices: from the connector only, or server first.
 */
namespace zalleTec.Connector.Config
{
    public enum SendInvoiceFromOptionsEnum
    {
        ConnectorOnly,
        TrySendFromServerFirst
    }
}
