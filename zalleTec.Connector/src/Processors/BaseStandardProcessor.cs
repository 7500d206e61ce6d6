using zalleTec.Connector.Config;
using zalleTec.Connector.Exceptions;
using zalleTec.Connector.Logs;
using zalleTec.Connector.Processors;
using System;
using System.Collections.Generic;
using System.Linq;
using zalleTec.Connector.Services;
using System.Diagnostics.Contracts;
using System.Diagnostics;
using System.IO;
using zalleTec.Utilities.Names;
using System.Text.RegularExpressions;
using System.Security.Cryptography;
using Newtonsoft.Json.Linq;

namespace zalleTec.Connector.Processors
{
    public abstract class BaseStandardProcessor : BaseProcessor
    {
        /// <summary>
        /// Wildcard formats available
        /// </summary>
        public static readonly Dictionary<string, string> InvoiceFileFormatWildcards =     
            new Dictionary<string,string> {
                    {"fecha", @"<fecha(:.*?)?>"},
                    {"rfc_emisor", "<rfc_emisor>"},
                    {"rfc_cliente", "<rfc_cliente>"},
                    {"folio", "<folio>"},
                    {"serie", "<serie>"},
                    {"nombre_original", "<nombre_original>"},
                    {"banco", "<banco>"}
                    };

        protected abstract JObject GetQueryObject(out bool splittedFile);
        protected abstract IServiceProxy GetService();
        public string OutputFileNameFormat
        {
            get { return Cfg.FileNameFormat; }
            set { Cfg.FileNameFormat = value; }
        }
        /// <summary>
        /// Determines if a file naming format is valid on zalleTec. 
        /// </summary>
        /// <param name="format">the format pattern</param>
        /// <param name="errors">list of error messages explaining why format is invalid</param>
        /// <returns>if format is valid.</returns>
        public static bool ValidateOutputFileFormat(string format, out List<string> errors)
        {
            // Works on a copy so stripping wildcards never changes the caller's format string.
            string candidateStr = format;
            bool valid = true;
            errors = new List<string>();

            //verifica si hay dos \ seguidos en el formato
            //configuración para indicar subdirectorios
            if (candidateStr.Contains(@"\\"))
            {
                // Two backslashes in a row would leave an empty subdirectory name, so the whole
                // format is rejected.
                valid = false;
            }
            else
            {
                //quita los item válidos
                //quita las barras invertidas para evitar problemas con los wildcards
                candidateStr = candidateStr.Replace(@"\", "");
                //wildcards
                foreach (KeyValuePair<string, string> wildcard in InvoiceFileFormatWildcards)
                {
                    // Each wildcard is removed by its regex; "fecha" also accepts an optional
                    // ":pattern", so "<fecha:yyyyMMdd>" is removed completely and its colon is not
                    // checked.
                    candidateStr = Regex.Replace(candidateStr, wildcard.Value, "");
                }

                //revisa que no haya caracteres inválidos para Windows
                char[] invalidChars = Path.GetInvalidFileNameChars();
                // Whatever remains after removing backslashes and wildcards must be plain
                // file-name characters.
                if (candidateStr.Any(c => invalidChars.Contains(c))) valid = false;

            }
            // Only one message is ever added, so the list holds zero or one entry.
            if (valid == false) errors.Add("El formato contiene caracteres no válidos para el nombre de un archivo.");
            return (errors.Count == 0);
        }

        protected override bool DoProcessing()
        {
            // Without a reception time from the caller, the file's creation time is logged
            // instead.
            Logger.CurrentLog.ReceptionDate = ReceivedAt ?? File.GetCreationTime(ProcessingFile);

            //instantiate the service connector of type configured in config
            IServiceProxy serviceConn = GetService();
            // A concrete processor must always supply a proxy; null here is a programming error,
            // not bad input.
            Contract.Assert(serviceConn != null);

            bool splittedFile;
            // A split file yields a null query object and is never sent; its parts are processed
            // as files of their own.
            JObject queryObj = GetQueryObject(out splittedFile);

            if (!splittedFile)
            {
                // Skipped when the query object is null, but the debug write and the "method"
                // lookup below still need an object.
                if (queryObj != null)
                    queryObj.Add("conector3.3", true);
                // In debug mode the outgoing JSON is queued for appending to the original file
                // when it is stored.
                if (Config.Settings.Debug)
                    WriteToOrigFileOnStoring(queryObj.ToString());
                // Hooks run before the call and before the result is handled, so subclasses can
                // change the query or replace the result.
                OnBeforeCallService(ref queryObj);
                var conRes = serviceConn.Call(queryObj, Logger.CurrentLog, this.Cfg);
                //procesar respuesta del servicio
                OnPreProcessServiceResult(ref conRes);
                //process the result
                if (queryObj["method"].ToString() != "nuevo_recibo")
                    conRes.SaveData(this);
                //store original file where needed
                StoreOriginalFile(conRes.IsOk);

                // The log is saved before subscribers are notified, so handlers see it already
                // persisted.
                Logger.SaveCurrentLog();
                OnProcessingCompletted(conRes, Logger.CurrentLog);
            }
            else
            {
                //skip completly this parsing, but store the file without any actioin
                StoreOriginalFile(true);
                // The split original is filed as successful and logged as an aggregation, with no
                // service call.
                Logger.CurrentLog.TicketType = TicketTypesEnum.Aggregation;
                Logger.SaveCurrentLog();
            }

            // A fresh log is started so the next file's entries are kept apart from this one.
            Logger.CreateNewLog();
            return true;
        }

        protected virtual void OnBeforeCallService(ref JObject queryObj)
        {

        }

        protected virtual void OnPreProcessServiceResult(ref IServiceResult serviceResult)
        {

        }

        /// <summary>
        /// Builds a flat JSON object, one property per entry; a duplicate key throws from
        /// JObject.Add.
        /// </summary>
        protected JObject CreateResultObject(IDictionary<string, object> properties)
        {
            JObject result = new JObject();
            foreach (var prop in properties) result.Add(new JProperty(prop.Key, prop.Value));
            return result;
        }
    }
}
