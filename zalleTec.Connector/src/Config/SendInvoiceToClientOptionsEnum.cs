/*
 * Whether invoices go to the client: no, yes, or per server configuration.
 */
namespace zalleTec.Connector.Config
{
    public enum SendInvoiceToClientOptionsEnum
    {
        No,
        Yes,
        UseServerConfig
    }
}
