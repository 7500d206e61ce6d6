/*
 * Sends a JSON query to a remote service as a form-encoded POST and turns the JSON reply into a
 * service result or a typed exception. BaseServiceProxy owns the transport: DoCall encodes the
 * query, retries opening the request stream, reads the whole reply and, in debug mode, writes the
 * request and response to a file. Both Call implementations set the log's ticket type and the
 * Account and User properties from the query. They then run DoCall and ParseResponse, which parses
 * and validates through CreateResponseObject, and map the return code to a result or an exception.
 * PortalService reads a params-wrapped protocol, while BaseCfdfServiceProxy fills missing
 * credentials from Settings, checks supported ticket types and can recover JSON embedded in
 * surrounding text.
 */
using zalleTec.Connector.Config;
using zalleTec.Connector.Logs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Linq;
using zalleTec.Connector.Exceptions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web;

namespace zalleTec.Connector.Services
{
    /// <summary>
    /// Account and User are overwritten on every Call, so an instance only reflects the most recent
    /// request.
    /// </summary>
    internal abstract class BaseServiceProxy : IServiceProxy
    {
        /// <summary>
        /// Number of tries DoCall makes to open the request stream: with 5, the first four
        /// WebExceptions are swallowed and the fifth is rethrown.
        /// </summary>
        private const int REQUEST_ATTEMPT_LIMIT = 5;

        public abstract IServiceResult Call(JObject queryObj, ProcessingLog log, Settings cgf);
        /// <summary>
        /// PortalService's implementation calls CreateResponseObject first, so fields are read only
        /// from a reply that has already been parsed and validated.
        /// </summary>
        protected abstract IServiceResult ParseResponse(string response, JObject queryObj);
        protected abstract JObject CreateResponseObject(string response, JObject queryObj);

        public string ServiceUrl { get; set; }
        public string Account { get; protected set; }
        public string User { get; protected set; }

        /// <summary>
        /// Invocar servicio.
        /// </summary>
        protected virtual string DoCall(object queryObj, ProcessingLog log)
        {
            // debugFilePath stays empty unless Settings.Debug is on. Both debug branches use it,
            // so the response is appended to the same file the request was written to.
            string respText, debugDirPath, debugFilePath = "";

            // Codificar datos de la petición
            string q = "q=" + HttpUtility.UrlEncode(queryObj.ToString());
            // The query travels as a single form field named q holding the URL-encoded JSON text.
            // ContentLength is set from this UTF-8 byte count, so exactly these bytes must be
            // written.
            byte[] datosPeticion = Encoding.UTF8.GetBytes(q);

            // Guardar XML de petición para fines de debug (GUARDAR ANTES DE INVOCAR SERVICIO PARA QUE SE QUEDE GUARDADO SÍ O SÍ)
            if (Settings.Debug)
            {
                // The Debug folder sits beside the monitored directory, not inside it. For
                // MonitoredDir data/in, GetDirectoryName gives data, and the file becomes
                // data/Debug/lastQuery.txt.
                debugDirPath = Path.Combine(Path.GetDirectoryName(Settings.Default.MonitoredDir), "Debug");
                debugFilePath = Path.Combine(debugDirPath, "lastQuery.txt");
                string lastQueryDebug = string.Format("{0}?{1}\n\n{2}", this.ServiceUrl, q, queryObj.ToString());

                if (!Directory.Exists(debugDirPath)) Directory.CreateDirectory(debugDirPath);
                // WriteAllText replaces the file, so it holds only the latest request and, after
                // the call, its response. It is written before sending so it survives a failed
                // call.
                File.WriteAllText(debugFilePath, lastQueryDebug, Encoding.UTF8);
            }
            
            // Invocar servicio
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(ServiceUrl);
            request.Method = "POST";
            request.ContentType = "application/x-www-form-urlencoded";
            request.ContentLength = datosPeticion.LongLength;
            // Timeout bounds GetRequestStream and GetResponse at 600000 ms (10 minutes).
            // ReadWriteTimeout bounds each stream read or write at 300000 ms (5 minutes).
            request.Timeout = 600000; // Tiempo de espera de 10 minutos
            request.ReadWriteTimeout = 300000;
            DateTime requestStartTime = DateTime.MinValue, responseStartTime = DateTime.MinValue;

            // Obtener flujo de entrada de la petición
            try
            {
                Stream dataStream = null;
                int attempt = 0;
                // Only opening the stream is retried, and only on WebException. Any other
                // exception leaves the loop at once and is wrapped by the outer catch. The loop
                // ends either with a stream or by rethrowing on the last attempt.
                while (dataStream == null && attempt < REQUEST_ATTEMPT_LIMIT)
                {
                    try
                    {
                        attempt++;
                        // The start time is reset on each attempt, so the elapsed time reported on
                        // failure covers only the last attempt plus the write.
                        requestStartTime = DateTime.Now;
                        dataStream = request.GetRequestStream();
                    }
                    catch (WebException wex)
                    {
                        if (attempt >= REQUEST_ATTEMPT_LIMIT)
                            throw wex;
                    }
                }

                // Escribir la colección en el flujo de salida
                dataStream.Write(datosPeticion, 0, datosPeticion.Length);
                dataStream.Close();
            }
            catch (Exception ex)
            {
                TimeSpan requestTime = DateTime.Now - requestStartTime;
                // A failure while connecting or writing the body becomes a
                // ServiceConnectionException. It is tagged with the Request phase and the elapsed
                // time, and carries the original error inside.
                throw new ServiceConnectionException(ConnectionPhaseEnum.Request, null, requestTime, ex);
            }

            // Obtener flujo de entrada de la respuesta
            try
            {
                responseStartTime = DateTime.Now;
                // HttpWebRequest throws WebException for error status codes. Such replies land in
                // the catch below as Response-phase connection errors and are never parsed.
                using (var response = (HttpWebResponse)request.GetResponse())
                    respText = new StreamReader(response.GetResponseStream()).ReadToEnd();
            }
            catch (Exception ex)
            {
                TimeSpan responseTime = DateTime.Now - responseStartTime;
                throw new ServiceConnectionException(ConnectionPhaseEnum.Response, null, responseTime, ex);
            }

            // ProcessedDate is stamped only after a complete reply has been read. A null log is
            // simply skipped here.
            if (log != null) log.ProcessedDate = DateTime.Now;

            // Guardar XML de respuesta a loggear
            if (Settings.Debug)
            {
                // After a separator line, the reply is appended pretty-printed when it parses as a
                // JSON object and raw otherwise, so the debug file shows request and reply
                // together.
                string debugText = "\n\n-------------------------------------------------------------------------------------\n\n";
                
                try
                {
                    debugText += JObject.Parse(respText).ToString();
                }
                catch { debugText += respText; }

                File.AppendAllText(debugFilePath, debugText, Encoding.UTF8);
            }

            return respText;
        }
    }

    internal class PortalService : BaseServiceProxy
    {
        /* VALORES */
        public const int CODE_ERROR = -1;
        public const int CODE_OK = 1;
        public const string MSG_INVALID_USER = "Usuario invalido.";

        /* CAMPOS/PARAMETROS */
        public const string ID_PROP = "id";
        public const string ACCOUNT_PROP = "RFC";
        public const string USER_PROP = "user";
        public const string PASSWORD_PROP = "pass";
        public const string TICKET_TYPE_PROP = "method";
        public const string TICKET_TYPE_INVOICE = "cfd2cfdi";
        public const string PARAMS_PROP = "params";
        public const string XML_PROP = "xmldata";

        /* RESULTADOS*/
        public const string RETURN_CODE_PROP = "retcode";
        public const string RETURN_DATA_PROP = "data";
        public const string RETURN_ERROR_PROP = "error";
        public const string RESULT_PROP = "result";


        /// <summary>
        /// log must not be null here, since TicketType is set on it directly. Only method cfd2cfdi
        /// is recognised; any other value is recorded as Unknown, but the call still goes ahead.
        /// </summary>
        public override IServiceResult Call(JObject queryObj, ProcessingLog log, Settings cgf)
        {
            // Establecer tipo de ticket
            switch(queryObj[TICKET_TYPE_PROP].ToString())
            {
                case TICKET_TYPE_INVOICE:
                    log.TicketType = TicketTypesEnum.Invoice;
                    break;
                default:
                    log.TicketType = TicketTypesEnum.Unknown;
                    break;
            }

            // Establecer datos principales
            Account = queryObj[PARAMS_PROP][ACCOUNT_PROP].ToString();
            User = queryObj[PARAMS_PROP][USER_PROP].ToString();

            // Invocar operación
            string response = DoCall(queryObj, log);

            // Parsear respuesta
            IServiceResult result = ParseResponse(response, queryObj);

            // Devolver o lanzar excepción
            switch (result.ReturnCode)
            {
                // Code 1 returns the result. Code -1 with the exact text 'Usuario invalido.'
                // becomes an InvalidAccountCredentialException built with true. Every other error
                // or code becomes an InvoiceProcessingException carrying the code and the server
                // message.
                case CODE_OK:
                    return result;

                case CODE_ERROR:
                    switch (result.Error)
                    {
                        case MSG_INVALID_USER:
                            throw new InvalidAccountCredentialException(true, "Credenciales no válidas.");

                        default:
                            throw new InvoiceProcessingException(result.ReturnCode, result.Error);
                    }
                
                default:
                    throw new InvoiceProcessingException(result.ReturnCode, result.Error);
            }
        }

        protected override IServiceResult ParseResponse(string response, JObject queryObj)
        {
            JObject respObj = CreateResponseObject(response, queryObj);
            JToken result = respObj[RESULT_PROP];

            // CreateResponseObject has already ensured that result and retcode exist, and that
            // data exists for code 1, so these reads succeed. XmlData is null when the reply has
            // no data, as on errors.
            return new InvoiceServiceResult
            {
                TicketType = TicketTypesEnum.Invoice,
                IdTransaction = respObj[ID_PROP].ToString(),
                QueryObject = queryObj,
                ResponseString = response,
                ResponseObject = respObj,
                ReturnCode = (int)result[RETURN_CODE_PROP],
                IsOk = (int)result[RETURN_CODE_PROP] == CODE_OK,
                XmlData = result[RETURN_DATA_PROP] != null ? result[RETURN_DATA_PROP].ToString() : null,
                Error = result[RETURN_ERROR_PROP] != null ? result[RETURN_ERROR_PROP].ToString() : null
            };
        }

        protected override JObject CreateResponseObject(string response, JObject queryObj)
        {
            JObject respObj;

            // Text that is not a JSON object is reported as InvalidServerResponseException with
            // the parse error as inner exception.
            try { respObj = JObject.Parse(response); }
            catch (Exception ex)
            {
                throw new InvalidServerResponseException(this, response, innerEx: ex);
            }

            try
            {
                // The reply must contain result.retcode. A code other than 1 must carry error, and
                // code 1 must carry data. A retcode that cannot be cast to int throws and is
                // wrapped by the general catch below.
                if (respObj[RESULT_PROP] == null ||
                    respObj[RESULT_PROP][RETURN_CODE_PROP] == null ||
                    ((int)respObj[RESULT_PROP][RETURN_CODE_PROP] != CODE_OK && respObj[RESULT_PROP][RETURN_ERROR_PROP] == null) ||
                    ((int)respObj[RESULT_PROP][RETURN_CODE_PROP] == CODE_OK && respObj[RESULT_PROP][RETURN_DATA_PROP] == null)
                    )
                    throw new InvalidServerResponseException(this, response);
            }
            catch (InvalidServerResponseException ex) { throw ex; }
            catch (Exception ex)
            {
                // The catch above rethrows validation failures unchanged, so only unexpected
                // errors such as bad casts are wrapped here.
                throw new InvalidServerResponseException(this, response, innerEx: ex);
            }

            return respObj;
        }
    }

    /// <summary>
    /// Servicios para procesamiento de CFDI
    /// </summary>
    internal abstract class BaseCfdfServiceProxy : BaseServiceProxy
    {
        /// <summary>
        /// The nested classes hold the request's JSON property names and allowed values, so callers
        /// write Request.Account.PROP_NAME instead of raw strings.
        /// </summary>
        public class Request
        {
            public class Id
            {
                public const string PROP_NAME = "id_transaccion";
            }

            public class Account
            {
                public const string PROP_NAME = "cuenta";
            }

            public class User
            {
                public const string PROP_NAME = "user";
            }

            public class Password
            {
                public const string PROP_NAME = "password";
            }

            public class Method
            {
                public const string PROP_NAME = "method";
                public const string Invoice = "nueva_factura";
                public const string Payroll = "nomina2cfdi";
                public const string Receipt = "nuevo_recibo";
                public const string Cfd2Cfdi = "cfd2cfdi";
                public const string Cancellation = "cancelarCFDI";

                /// <summary>
                /// Both cfd2cfdi and nueva_factura map to Invoice. Any other value throws a plain
                /// Exception, including a different letter case, because the string switch is
                /// case-sensitive.
                /// </summary>
                public static TicketTypesEnum GetTicketType(string methodValue)
                {
                    switch (methodValue)
                    {
                        case Cfd2Cfdi:
                        case Invoice: return TicketTypesEnum.Invoice;
                        case Payroll: return TicketTypesEnum.Payroll;
                        case Receipt: return TicketTypesEnum.Receipt;
                        case Cancellation: return TicketTypesEnum.Cancellation;
                        default: throw new Exception(string.Format("Unknown method value '{0}'", methodValue));
                    }
                }
            }
        }

        public class Response
        {
            public class Result
            {
                public const string PROP_NAME = "result";

                public class Code
                {
                    /// <summary>
                    /// Values the server sends in result.retcode. Call maps each one to a result or
                    /// to a specific exception.
                    /// </summary>
                    public const string PROP_NAME = "retcode";
                    public const int OK = 1;
                    public const int Error = -1;
                    public const int ProtocolError = 5;
                    public const int InvalidAccountOrCredentials = 10;
                    public const int ResponseNotReceived = 100;
                    public const int StampError = 101;
                }

                public class Error
                {
                    public const string PROP_NAME = "error";
                }
            }
        }

        /// <summary>
        /// Devuelve los tipos de ticket que el protocolo de comunicación
        /// soporta.
        /// </summary>
        protected abstract IList<TicketTypesEnum> GetSupportedTicketTypes();

        /// <summary>
        /// Invocar procesamiento de documento
        /// </summary>
        public override IServiceResult Call(JObject queryObj, ProcessingLog log, Settings cfg)
        {
            // Revisar tipos de ticket soportado
            TicketTypesEnum ticType = Request.Method.GetTicketType(queryObj[Request.Method.PROP_NAME].ToString());
            // The ticket type is checked before defaults are applied or any request is made. An
            // unknown method throws from GetTicketType, and a type the derived proxy does not list
            // throws here.
            IList<TicketTypesEnum> ticTypes = GetSupportedTicketTypes();

            if (ticTypes.Contains(ticType)) log.TicketType = ticType;
            else throw new Exception(string.Format("Unsupported ticket type {0} for service proxy {1}", ticType, this.GetType().Name));

            // Establecer datos default
            SetMissingSettings(queryObj, cfg);
            // Unlike PortalService, account and user are read from the top level of the query,
            // after SetMissingSettings may have filled them from the settings.
            Account = queryObj[Request.Account.PROP_NAME].ToString();
            User = queryObj[Request.User.PROP_NAME].ToString();

            // Invocar operación
            string response = DoCall(queryObj, log);

            // Parsear respuesta
            IServiceResult result = ParseResponse(response, queryObj);

            bool usingCgfCredentials;

            switch (result.ReturnCode)
            {
                case Response.Result.Code.OK:
                    return result;

                case Response.Result.Code.InvalidAccountOrCredentials:
                    // Code 10: the flag is true only when the query's account, user and password
                    // all equal the configured ones. For example, a query that supplied its own
                    // password gives false.
                    usingCgfCredentials = cfg.CFDFAccountId == queryObj[Request.Account.PROP_NAME].ToString() &&
                        cfg.CFDFUser == queryObj[Request.User.PROP_NAME].ToString() &&
                        cfg.CFDFPassword == queryObj[Request.Password.PROP_NAME].ToString();
                    throw new InvalidAccountCredentialException(usingCgfCredentials, "Credenciales no válidas.");

                case Response.Result.Code.ResponseNotReceived:
                    // Code 100 maps to the transient exception family, and the server code is kept
                    // in the exception's Code.
                    throw new ExternalServerException(result.ReturnCode, result.Error);

                case Response.Result.Code.ProtocolError:
                    // Code 5 stores this proxy in the exception, so the handler knows which
                    // service answered with an unexpected protocol.
                    throw new ServiceProtocolException(this, result.Error);

                case Response.Result.Code.Error:
                case Response.Result.Code.StampError:
                    throw new InvoiceProcessingException(result.ReturnCode, result.Error);

                default:
                    // Codes not listed above surface as a plain Exception with the server text in
                    // debug mode, and as InvoiceProcessingException otherwise.
                    if (Settings.Debug) throw new Exception(result.Error);
                    else throw new InvoiceProcessingException(result.ReturnCode, result.Error);
            }
        }

        /// <summary>
        /// Establecer configuración por omisión de los campos que no
        /// fueron captuados.
        /// </summary>
        protected virtual void SetMissingSettings(JObject queryObj, Settings cfg)
        {
            // Each default is added only when the property is absent, so values already in the
            // query win. Null, empty or whitespace-only settings are skipped: a blank CFDFUser
            // leaves user missing, and the User read in Call then throws. id defaults to the
            // number 0.
            queryObj.SetNonEmptyValue(Request.Id.PROP_NAME, 0, overrideIfExists: false);
            queryObj.SetNonEmptyValue(Request.Account.PROP_NAME, cfg.CFDFAccountId, overrideIfExists: false);
            queryObj.SetNonEmptyValue(Request.User.PROP_NAME, cfg.CFDFUser, overrideIfExists: false);
            queryObj.SetNonEmptyValue(Request.Password.PROP_NAME, cfg.CFDFPassword, overrideIfExists: false);
        }

        /// <summary>
        /// Procesar respuesta del servidor.
        /// </summary>
        protected virtual void ParseResponse(string response, JObject respObj, JObject queryObj, BaseServiceResult result)
        {
            // Fills a result object that the caller creates. Derived classes implement the
            // abstract two-argument ParseResponse and can use this to set the common fields. Error
            // is left unchanged when the reply has none.
            JToken respResult = respObj[Response.Result.PROP_NAME];
            result.IdTransaction = respObj[Request.Id.PROP_NAME].ToString();
            result.QueryObject = queryObj;
            result.ResponseString = response;
            result.ResponseObject = respObj;
            // The ticket type comes from the request's method, not from the reply.
            result.TicketType = Request.Method.GetTicketType(queryObj[Request.Method.PROP_NAME].ToString());
            result.ReturnCode = (int)respResult[Response.Result.Code.PROP_NAME];
            result.IsOk = result.ReturnCode == Response.Result.Code.OK;
            if (respResult[Response.Result.Error.PROP_NAME] != null) result.Error = respResult[Response.Result.Error.PROP_NAME].ToString();
        }

        protected override JObject CreateResponseObject(string response, JObject queryObj)
        {
            JObject json = null;

            // Intentar convertir directamente
            try { json = JObject.Parse(response); }
            catch (Exception ex)
            {
                // Si se debe devolver el error de la respuesta
                if (Settings.Debug)
                    throw new InvalidServerResponseException(this, response, innerEx: ex);

                // Ajustar buscando object padre de las respuestas: 
                // '...DUMMY...{"result":{...}}...DUMMY2...{"result":{...}}...' || '... {\"result\":{...}} ...' || '... {"result":{...}} ...'
                int posInicio = 0, posFinal = response.LastIndexOf('}');

                // Outside debug mode, each candidate runs from a '{' to the last '}' in the
                // response. With no '}' (posFinal is -1), or a '}' only at the first character, no
                // search runs and json stays null.
                if (posInicio < posFinal)
                    while (true)
                    {
                        // Tries successively later opening braces. For 'xx{"result":{...}}yy' the
                        // first '{' already yields a valid object; if a candidate fails to parse,
                        // the next '{' after it is tried.
                        int posDummyInicio = response.IndexOf('{', posInicio);

                        if (posDummyInicio >= 0 && posDummyInicio < posFinal)
                        {
                            string dummy = response.Substring(posDummyInicio, posFinal - posDummyInicio + 1);

                            try { json = JObject.Parse(dummy); }
                            catch (Exception) { /* Seguir intentando hasta encontrar un JSON bien formado */ }
                        }

                        // The search moves one character past the brace just tried. It stops on
                        // success, when no '{' remains, or when the start reaches the last '}'.
                        posInicio = posDummyInicio + 1;

                        //Salir si ya encontró o no se encontró nada y finaliza la búsqueda
                        if (json != null || posDummyInicio < 0 || posInicio >= posFinal) break;
                    }

                // Validar que no se haya encontrado ninguna respuesta válida
                if (json == null)
                    throw new InvalidServerResponseException(this, response, innerEx: ex);
            }

            try
            {
                // The full original response text, not the extracted substring, is what goes into
                // any exception raised from validation.
                CheckResponse(response, json, queryObj);
            }
            catch (InvalidServerResponseException ex) { throw ex; }
            catch (Exception ex)
            {
                throw new InvalidServerResponseException(this, response, innerEx: ex);
            }

            return json;
        }

        /// <summary>
        /// Requires result.retcode and, for any code other than 1, result.error. Unlike
        /// PortalService, data is not required on success. A non-integer retcode throws here and is
        /// wrapped by CreateResponseObject.
        /// </summary>
        protected virtual void CheckResponse(string response, JObject respObj, JObject queryObj)
        {
            if (respObj["result"] == null ||
                respObj["result"]["retcode"] == null ||
                ((int)respObj["result"]["retcode"] != Response.Result.Code.OK && respObj["result"]["error"] == null))
                throw new InvalidServerResponseException(this, response);
        }
    }
}
