using System;
using System.Reflection;

namespace zalleTec.Connector.Exceptions
{
    /// <summary>
    /// Base de errores transientes. Para estos errores, no se debe asumir nada con respecto a la transacción.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class BaseTransientException : BaseProcessingException
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public BaseTransientException(string msg = "", Exception innerEx = null) : base(msg, innerEx)
        {
        }
    }
}
