using System;
using System.Reflection;

namespace zalleTec.Connector.Exceptions
{
    /// <summary>
    /// Excepción de problemas con los archivos de la factura (xml, pdf)
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class BaseInvoiceFileException : BaseProcessingException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BaseInvoiceFileException(string msg = "", Exception innerEx = null) 
            : base(msg, innerEx)
        {
        }
    }
}
