using Newtonsoft.Json.Linq;
using System.Diagnostics.Contracts;
using zalleTec.Connector.Services;

namespace zalleTec.Connector.Services
{
    /// <summary>
    /// Cancellation outcome for one folio. Success is judged by Error alone: IsOk is true whenever
    /// Error is null or empty, whatever Status holds, so code that fills Error on failure must
    /// leave it empty on success.
    /// </summary>
    public class CancellationFolio : ICancellationFolio
    {
        /// <summary>
        /// Estado de la cancelación del folio
        /// </summary>
        /// <remarks>1 = OK, 0 = Error</remarks>
        public int Status { get; internal set; }
        /// <summary>
        /// Describe el error relacionado si el estado de la cancelación del folio es erróneo
        /// </summary>
        /// <remarks>Cadena vacía en caso de que <see cref="Status"/> == 1</remarks>
        public string Error { get; internal set; }
        /// <summary>
        /// Folio fiscal de la factura asociada al folio
        /// </summary>
        public string Uuid { get; internal set; }
        /// <summary>
        /// Serie y folio de la factura asociada formada como {Serie-Folio}
        /// </summary>
        public string SerieFolio { get; internal set; }
        /// <summary>
        ///  Tipo de la factura asociada al folio
        /// </summary>
        /// <remarks>
        /// I = Ingreso,
        /// E = Egreso,
        /// P = Pago,
        /// N = Nómina
        /// </remarks>
        public string InvoiceType { get; internal set; }
        /// <summary>
        /// Indica si la cancelación del folio ha sido exitosa
        /// </summary>
        public bool IsOk { get { return string.IsNullOrEmpty(Error); } }
    }
}
