/*
 * Wraps a server message in a fixed Spanish user-facing text that reports a communication protocol
 * error and says the application may be outdated. It keeps the proxy that raised it in Service.
 * Code stays at its default unless a caller sets it.
 */
using zalleTec.Connector.Services;
using System;
using System.Reflection;

namespace zalleTec.Connector.Exceptions
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    internal class ServiceProtocolException : BaseProcessingException, IServiceException
    {
        /// <summary>
        /// Servicio donde ocurrió la excepción
        /// </summary>
        public IServiceProxy Service { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public ServiceProtocolException(IServiceProxy service,  string serverMsg, Exception innerEx = null) 
            : base(string.Format("Se ha encontrado un error en el protocolo de comunicación con el servidor:\n'{0}'\n\nEs posible que su aplicación se encuentre desactualizada. Si el error persiste contacte al soporte técnico de zalleTec.", serverMsg), innerEx)
        {
            this.Service = service;
        }
    }
}
