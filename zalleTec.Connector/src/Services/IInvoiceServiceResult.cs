/*
 * Extends the service result with the returned XML, the PDF as base64 and as data, the client
 * email, and the outcome of sending to the client.
 */
namespace zalleTec.Connector.Services
{
    public interface IInvoiceServiceResult : IServiceResult
    {
        bool HasXml { get; }
        string XmlData { get; }
        bool HasPdf { get; }
        string PdfBase64Data { get; }
        string PdfData { get; }
        string ClientEmail { get; }
        bool? InvoiceSentToClient { get; }
        string InvoiceSendToClientError { get; }
        bool? InvoiceSendServerCfg { get; }
    }
}
