/*
 * Turns an invoice file into a request object: the whole processing stream is read as text,
 * re-encoded as UTF-8 and stored Base64-encoded under "RAW", beside the method name
 * "nueva_factura".
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.XPath;
using System.IO;

namespace zalleTec.Connector.Processors.Standard
{
    /// <summary>
    /// The (?i) flag makes the pattern match file names ending in ".raw" in any letter case, such
    /// as "A.RAW".
    /// </summary>
    [Processor("standard-raw-csv", @"(?i).*\.raw$", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
    internal class BaseStandardRawCSV : BaseStandardCfdfProcessor
    {
        #region CfdfProcessor Members
        internal override JObject ParseFile(IDictionary<string, object> parameters)
        {
            var result = CreateResultObject(parameters);
            result["method"] = "nueva_factura";

            var encoding = Config.Settings.Default.FileEncoding;
            var reader = new StreamReader(ProcessingFileStream, encoding);
            // The text read with the configured encoding is sent as UTF-8, so accented text survives.
            byte[] bytes = Encoding.UTF8.GetBytes(reader.ReadToEnd());
            // Base64 lets the raw bytes travel as a plain JSON string.
            result.Add("RAW", Convert.ToBase64String(bytes));
            return result;
        }
        #endregion        
    }
}
