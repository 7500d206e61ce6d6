/*
 * One document entry in a cancellation result: status, error, Uuid, SerieFolio, invoice type and
 * IsOk.
 */
namespace zalleTec.Connector.Services
{
    public interface ICancellationFolio
    {
        int Status { get; }
        string Error { get; }
        string Uuid { get; }
        string SerieFolio { get; }
        string InvoiceType { get; }
        bool IsOk { get; }
    }
}
