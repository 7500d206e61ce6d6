using zalleTec.Connector.Services;
using System;
using System.Reflection;

namespace zalleTec.Connector.Exceptions
{
    /// <summary>
    /// Thrown when the server's reply can not be read or lacks what the protocol requires; the
    /// reply is kept so support can be sent what the server answered.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class InvalidServerResponseException : BaseInvoiceFileException, IServiceException
    {
        /// <summary>
        /// Servicio donde ocurrió la excepción
        /// </summary>
        public IServiceProxy Service { get; set; }

        /// <summary>
        /// Respuesta recibida del servidor
        /// </summary>
        public string Response { get; private set; }

        public InvalidServerResponseException(IServiceProxy service, string response, string msg = "Respuesta del servidor no válida.", Exception innerEx = null)
            : base(msg, innerEx)
        {
            this.Service = service;
            this.Response = response;
        }
    }
}
