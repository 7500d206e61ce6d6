using zalleTec.Connector.Config;
using zalleTec.Connector.Exceptions;
using zalleTec.Connector.Logs;
using zalleTec.Connector.Processors;
using System;
using System.Collections.Generic;
using zalleTec.Connector.Services;
using System.Diagnostics.Contracts;
using zalleTec.Utilities.Names;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace zalleTec.Connector.Processors
{
    /// <summary>
    /// Parses an input file into the service query and adds the configured branch and serie when
    /// the file lacks them.
    /// </summary>
    public abstract class BaseStandardCfdfProcessor : BaseStandardProcessor
    {
        private Dictionary<string, object> customParams;

        /// <summary>
        /// Assigning copies the dictionary, so later changes to the source do not reach the
        /// processor; a null value throws.
        /// </summary>
        public Dictionary<string, object> CustomParams {
            get
            {
                return customParams;
            }
            set
            {
                customParams = new Dictionary<string,object>(value);
            }
        }
        /// <summary>
        /// Implementations may throw FileSplittedException to say the file was split instead of
        /// parsed.
        /// </summary>
        internal abstract JObject ParseFile(IDictionary<string, object> parameters);
        public string BranchId { get; set; }
        public string Serie { get; set; }

        public BaseStandardCfdfProcessor() { CustomParams = new Dictionary<string, object>(); }
        protected override JObject GetQueryObject(out bool splittedFile)
        {
            JObject ret;
            //process every incoming file
            try
            {
                //analyze incoming file
                var useParams = CustomParams;
                try
                {
                    // Splitting is caught here and reported through splittedFile rather than as an
                    // error.
                    ret = ParseFile(useParams);
                    splittedFile = false;
                }
                catch (FileSplittedException)
                {
                    splittedFile = true;
                    return null;
                }

                //inserta BranchId de recibido en el config
                if (!string.IsNullOrWhiteSpace(BranchId) && (ret["datos_factura"] == null || ret["datos_factura"]["no_sucursal"] == null))
                {
                    // The branch is added only when datos_factura has no no_sucursal; a value
                    // coming from the file wins.
                    if (ret["datos_factura"] == null) ret.Add("datos_factura", new JObject());
                    ret["datos_factura"]["no_sucursal"] = BranchId;
                }
                //inserta Serie en el config en campo datos_factur en caso que no esté configurada previamente en datos_factura
                if (!string.IsNullOrWhiteSpace(Serie) && (ret["datos_factura"] == null || ret["datos_factura"]["Serie"] == null))
                {
                    // The "Serie" key is case-sensitive; an existing datos_factura.Serie is kept
                    // and never overwritten.
                    if (ret["datos_factura"] == null) ret.Add("datos_factura", new JObject());
                    ret["datos_factura"]["Serie"] = Serie;
                }
            }
            catch (BaseWorkflowException)
            {
                //relanzar errores del workflow
                throw;
            }
            catch (Exception ex)
            {
                //relanzar excepción como error de formato inválido
                // Anything else thrown while parsing or adding fields becomes a format error,
                // which the base handler files as a permanent error.
                throw new InvoiceFormatException("Formato incorrecto.", ex);
            }

            // A query with no "method" cannot be routed by the service, and DoProcessing reads
            // this field.
            Contract.Assert(ret["method"] != null, "No se ha establecido el método de llamada al servicio");

            return ret;
        }
        protected override zalleTec.Connector.Services.IServiceProxy GetService()
        {
            // Any context other than Cancellation gets the invoice service.
            ServicesEnum service = (Context == ProcessorContext.Cancellation) ?
                ServicesEnum.CfdfCancellation :
                ServicesEnum.CfdfInvoice;
            return Factory_TS.CreateServiceProxy(service);
        }
    }
}
