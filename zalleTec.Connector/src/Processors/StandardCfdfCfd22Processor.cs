/*
 * Passes an XML invoice through without parsing it: the whole file is read as text in the
 * configured encoding and added to the caller's parameters, together with a conversion method and
 * version. CreateResultObject then builds the request from those parameters.
 */
using System.Collections.Generic;
using System.Text;
using System.IO;
using zalleTec.Utilities;
using Newtonsoft.Json.Linq;
using zalleTec.Connector.Exceptions;

namespace zalleTec.Connector.Processors
{
    /// <summary>
    /// Standard 
    /// </summary>
    [Processor("standard-cfdf-cfd22", @"(?i).*\.xml$", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
    public class StandardCfdfCfd22Processor : BaseStandardCfdfProcessor {

        #region "Methods"
        internal override JObject ParseFile(IDictionary<string, object> parameters)
        {
            Encoding encoding = Config.Settings.Default.FileEncoding;
            StreamReader reader = new StreamReader(ProcessingFileStream, encoding);

            string xmlContent = reader.ReadToEnd();

            // Añadir metodo de timbrado
            parameters.Add("method", "cfd2cfdi");
            // Dictionary Add throws ArgumentException if the key already exists, and the caller's
            // dictionary is changed in place, so the same dictionary can't be passed in twice.
            parameters.Add("xml_version", "2.2");
            parameters.Add("xml_data", xmlContent);

            JObject result = this.CreateResultObject(parameters);

            return result;
        }
        #endregion
    }
}
