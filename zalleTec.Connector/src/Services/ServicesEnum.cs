/*
 * Names the three service kinds: CFDF invoicing, CFDF cancellation, and portal invoicing.
 */
namespace zalleTec.Connector.Services
{
    public enum ServicesEnum
    {
        CfdfInvoice,
        CfdfCancellation,
        PortalInvoice
    }
}
