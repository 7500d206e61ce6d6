using System;
using System.Reflection;

namespace zalleTec.Connector.Exceptions
{
    /// <summary>
    /// The server processed the request and rejected the invoice; Code keeps its return code.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class InvoiceProcessingException : BaseInvoiceFileException
    {
        public InvoiceProcessingException(int code, string msg)
            : base(msg)
        {
            this.Code = code;
        }
    }
}
