/*
 * Extends the service result with a cancellation acknowledgement (XML, date, signature) and its
 * folios, listed as all, succeeded and failed, plus the folio identifiers not found, kept
 * separately for invoices and payroll.
 */
using System.Collections.Generic;

namespace zalleTec.Connector.Services
{
    public interface ICancellationServiceResult : IServiceResult
    {
        bool HasAck { get; }
        string AckXmlData { get; }
        string DateString { get; }
        string Signature { get; }
        IList<ICancellationFolio> Folios { get; }
        IList<ICancellationFolio> FoliosOk { get; }
        IList<ICancellationFolio> FoliosNotOk { get; }
        IList<string> NotFoundInvoiceFolios { get; }
        IList<string> NotFoundPayrollFolios { get; }
    }
}
