using System;
using System.Reflection;

namespace zalleTec.Connector.Exceptions
{
    /// <summary>
    /// Base de excepciones de procesamiento de la operación.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public abstract class BaseProcessingException : Exception
    {
        /// <summary>
        /// Devuelve o establece el código reportado por el servidor.
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public BaseProcessingException(string msg = "", Exception innerEx = null) : base(msg, innerEx)
        {
        }
    }
}
