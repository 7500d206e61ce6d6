using zalleTec.Connector.Services;
using System;
using System.Reflection;

namespace zalleTec.Connector.Exceptions
{
    /// <summary>
    /// Excepción que identifica un error de comunicación con el servidor
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    internal class ExternalServerException : BaseTransientException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ExternalServerException(int code, string msg = "Error de comunicación con el servidor.", Exception innerEx = null) : base(msg, innerEx)
        {
            // Code keeps the server return code; ExternalServerException derives from
            // BaseTransientException, so callers must not assume anything about the transaction.
            this.Code = code;
        }
    }
}
