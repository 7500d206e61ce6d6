using System.Linq;

namespace zalleTec.Connector.Services
{
    /// <summary>
    /// Enumerable para el manejo de los Ticket types.
    /// </summary>
    public enum TicketTypesEnum
    {
        /// <summary>
        /// Para las agregaciones.
        /// </summary>
        Aggregation = -1,
        /// <summary>
        /// Para tipos desconocidos.
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// Para los tipos de comprobante factura.
        /// </summary>
        Invoice = 1,
        /// <summary>
        /// Para los tipos de comprobante recibo de honorarios.
        /// </summary>
        Receipt = 2,
        /// <summary>
        /// Para los tipos de comprobante nómina.
        /// </summary>
        Payroll = 3,
        /// <summary>
        /// Para los comprobantes de cancelación.
        /// </summary>
        Cancellation = 4
    }
}
