// Stand-in for the remote stamping web service, written from what the connector sends and reads.
// This file is the HTTP side and the protocol: POST with form field q = JSON request, JSON reply.
// CFDF requests (CfdfInvoiceService / CfdfCancellationService) carry cuenta/user/password at the top
// level and get {"id_transaccion":..,"result":{"retcode":..}}; portal requests (PortalService) carry
// {"id":..,"method":"cfd2cfdi","params":{RFC,user,pass,xmldata}} and get {"id":..,"result":{..}}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StampingService
{
    /// <summary>The one account the service knows, for the CFDF protocol and for the portal.</summary>
    public sealed class Account
    {
        public string Id { get; set; } = "demo";
        public string User { get; set; } = "demo";
        public string Password { get; set; } = "demo";
        /// <summary>Issuer RFC of everything stamped through the CFDF account.</summary>
        public string Rfc { get; set; } = "AAA010101AAA";
        public string Name { get; set; } = "EMPRESA DEMO SA DE CV";
        public string PortalRfc { get; set; } = "AAA010101AAA";
        public string PortalUser { get; set; } = "demo";
        public string PortalPassword { get; set; } = "demo";
        /// <summary>Answered as auto_email_cgf; also decides sending when a request has no enviarFactura.</summary>
        public bool AutoEmail { get; set; }
    }

    /// <summary>What the service remembers of each stamped document, for cancellations.</summary>
    public sealed class StampRecord
    {
        public string Uuid { get; internal set; }
        public string IssuerRfc { get; internal set; }
        public string Serie { get; internal set; }
        public string Folio { get; internal set; }
        /// <summary>TipoDeComprobante: I, E, T, P or N.</summary>
        public string InvoiceType { get; internal set; }
        public bool IsPayroll { get; internal set; }
        public DateTime StampedAt { get; internal set; }
        public DateTime? CancelledAt { get; internal set; }
        public string SerieFolio => string.IsNullOrEmpty(Serie) ? Folio : Serie + "-" + Folio;
    }

    public sealed class Server : IDisposable
    {
        public const int OK = 1, Error = -1, ProtocolError = 5, InvalidCredentials = 10, StampError = 101;
        public const string PortalInvalidUser = "Usuario invalido.";

        static readonly Regex EmailPattern = new Regex(@"^[^@\s;,]+@[^@\s;,]+\.[^@\s;,]+$");
        static readonly UTF8Encoding Utf8 = new UTF8Encoding(false);

        readonly HttpListener listener = new HttpListener();
        readonly List<StampRecord> records = new List<StampRecord>();
        readonly Dictionary<string, int> folioCounters = new Dictionary<string, int>();
        Thread loop;
        volatile bool running;
        long lastTransaction;

        public int Port { get; }
        public string Url => "http://127.0.0.1:" + Port + "/";
        public Account Account { get; }
        /// <summary>Where the one line per request goes; null for silence.</summary>
        public TextWriter Log { get; set; } = Console.Out;

        public Server(int port, Account account = null)
        {
            Port = port;
            Account = account ?? new Account();
            listener.Prefixes.Add(Url);
        }

        /// <summary>A loopback port that was free a moment ago, for starting the server in tests.</summary>
        public static int FindFreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>A copy of what was stamped so far.</summary>
        public IList<StampRecord> Stamps { get { lock (records) return records.ToList(); } }

        public void Start()
        {
            if (running) return;
            listener.Start();
            running = true;
            loop = new Thread(Listen) { IsBackground = true, Name = "StampingService" };
            loop.Start();
        }

        public void Stop()
        {
            if (!running) return;
            running = false;
            try { listener.Stop(); } catch (ObjectDisposedException) { }
            loop?.Join(2000);
        }

        public void Dispose()
        {
            Stop();
            try { listener.Close(); } catch (ObjectDisposedException) { }
        }

        void Listen()
        {
            while (running)
            {
                HttpListenerContext ctx;
                try { ctx = listener.GetContext(); }
                catch (Exception) when (!running) { break; }
                catch (HttpListenerException) { continue; }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            try
            {
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Utf8)) body = reader.ReadToEnd();
                string q = FormValue(body, "q") ?? FormValue(ctx.Request.Url.Query.TrimStart('?'), "q");
                if (q == null && body.TrimStart().StartsWith("{")) q = body;
                byte[] reply = Utf8.GetBytes(Process(q, ctx.Request.HttpMethod));
                ctx.Response.StatusCode = 200;
                // No keep-alive, so that no client keeps a pooled connection to a server that a
                // test stops and starts again on the same port.
                ctx.Response.KeepAlive = false;
                ctx.Response.ContentType = "application/json; charset=utf-8";
                ctx.Response.ContentLength64 = reply.Length;
                ctx.Response.OutputStream.Write(reply, 0, reply.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception ex)
            {
                WriteLog("- - connection error: " + ex.Message);
                try { ctx.Response.Abort(); } catch { }
            }
        }

        static string FormValue(string form, string key)
        {
            foreach (var part in (form ?? "").Split('&'))
            {
                int eq = part.IndexOf('=');
                if (eq > 0 && WebUtility.UrlDecode(part.Substring(0, eq)) == key)
                    return WebUtility.UrlDecode(part.Substring(eq + 1));
            }
            return null;
        }

        void WriteLog(string line)
        {
            var log = Log;
            if (log == null) return;
            lock (log) { log.WriteLine(line); log.Flush(); }
        }

        /// <summary>Answers one request given as the JSON text of the q field.</summary>
        public string Process(string q, string httpMethod = "POST")
        {
            JObject req = null, reply;
            string method = null;
            if (q == null)
                reply = CfdfReply(null, Fail(ProtocolError, "Falta el parámetro 'q' con la petición JSON."));
            else
            {
                try { req = JObject.Parse(q); }
                catch (JsonException ex) { req = null; q = ex.Message; }
                if (req == null)
                    reply = CfdfReply(null, Fail(ProtocolError, "La petición no es JSON válido: " + q));
                else
                {
                    method = Json.Str(req, "method");
                    try { reply = req["params"] is JObject ? Portal(req, method) : Cfdf(req, method); }
                    catch (Exception ex) { reply = CfdfReply(req, Fail(Error, "Error interno del servicio: " + ex.Message)); }
                }
            }
            var result = (JObject)reply["result"];
            int code = (int)result["retcode"];
            string detail = code == OK ? (string)result["uuid_log"] : (string)result["error"];
            result.Remove("uuid_log");
            WriteLog(string.Format(CultureInfo.InvariantCulture, "{0:HH:mm:ss} {1} {2} {3}{4}",
                DateTime.Now, httpMethod, method ?? "-", code, detail == null ? "" : " " + detail));
            return reply.ToString(Newtonsoft.Json.Formatting.None);
        }

        static JObject Fail(int code, string error) => new JObject { ["retcode"] = code, ["error"] = error };

        JObject CfdfReply(JObject req, JObject result)
        {
            // The connector sends id_transaccion 0 unless it has one; the service then assigns it.
            var sent = Json.Str(req, "id_transaccion");
            JToken id = sent != null && sent != "0" ? (JToken)sent : Interlocked.Increment(ref lastTransaction);
            return new JObject { ["id_transaccion"] = id, ["result"] = result };
        }

        // ---- CFDF protocol ---------------------------------------------------------------------------

        JObject Cfdf(JObject q, string method)
        {
            switch (method)
            {
                case "nueva_factura": case "nuevo_recibo": case "nomina2cfdi": case "cfd2cfdi": case "cancelarCFDI":
                    break;
                case null:
                    return CfdfReply(q, Fail(ProtocolError, "Falta 'method'."));
                default:
                    return CfdfReply(q, Fail(ProtocolError, "Método desconocido: '" + method + "'."));
            }
            if (Json.Str(q, "cuenta") != Account.Id || Json.Str(q, "user") != Account.User || Json.Str(q, "password") != Account.Password)
                return CfdfReply(q, Fail(InvalidCredentials, "Cuenta, usuario o contraseña no válidos."));
            try
            {
                return CfdfReply(q, method == "cancelarCFDI" ? Cancel(q) : Stamp(q, method));
            }
            catch (MissingDataException ex)
            {
                return CfdfReply(q, Fail(StampError, ex.Message));
            }
        }

        JObject Stamp(JObject q, string method)
        {
            Cfdi c;
            switch (method)
            {
                case "nueva_factura": c = CfdiBuilder.FromInvoice(CfdiBuilder.FromRaw(q), receipt: false); break;
                case "nuevo_recibo": c = CfdiBuilder.FromInvoice(q, receipt: true); break;
                case "nomina2cfdi": c = CfdiBuilder.FromPayroll(q); break;
                default:
                    c = CfdiBuilder.FromCfdXml(Json.Str(q, "xml_data"), "xml_data");
                    c.ReceptorEmail = Json.Str(Json.Obj(q, "cliente"), "correo", "email");
                    break;
            }
            c.EmisorRfc = Account.Rfc;
            c.EmisorNombre = c.EmisorNombre ?? Account.Name;
            Register(c);

            var result = new JObject { ["retcode"] = OK, ["data"] = c.ToXml() };
            if (Json.Flag(q, "getPdf")) result["pdfBase64"] = Convert.ToBase64String(Pdf.Render(c));
            if (c.ReceptorEmail != null) result["client_email"] = c.ReceptorEmail;

            bool send = Json.Get(q, "enviarFactura") != null ? Json.Flag(q, "enviarFactura") : Account.AutoEmail;
            if (send)
            {
                // Nothing is mailed from here; the address is checked as a mailer would.
                var addresses = (c.ReceptorEmail ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()).ToList();
                string error = addresses.Count == 0 ? "El receptor no tiene correo electrónico."
                    : addresses.FirstOrDefault(a => !EmailPattern.IsMatch(a)) is string bad ? "Correo electrónico no válido: '" + bad + "'." : null;
                result["email_result"] = error == null;
                if (error != null) result["email_error"] = error;
            }
            if (Json.Flag(q, "getCfgAutoEmail")) result["auto_email_cgf"] = Account.AutoEmail;
            if (Json.Flag(q, "getNombreBanco") && c.Nomina != null) result["nombreBanco"] = CfdiBuilder.BankName(c.Nomina.Banco);
            result["uuid_log"] = c.SerieFolio + " " + c.Uuid;
            return result;
        }

        /// <summary>Gives the document a folio when it has none, seals it and remembers it.</summary>
        void Register(Cfdi c)
        {
            lock (records)
            {
                if (c.Folio == null)
                {
                    string key = c.EmisorRfc + "|" + c.Serie;
                    folioCounters.TryGetValue(key, out int n);
                    do n++; while (records.Any(r => r.IssuerRfc == c.EmisorRfc && r.Serie == c.Serie && r.Folio == n.ToString(CultureInfo.InvariantCulture)));
                    folioCounters[key] = n;
                    c.Folio = n.ToString(CultureInfo.InvariantCulture);
                }
                c.Seal(DateTime.Now);
                records.Add(new StampRecord
                {
                    Uuid = c.Uuid, IssuerRfc = c.EmisorRfc, Serie = c.Serie, Folio = c.Folio,
                    InvoiceType = c.TipoDeComprobante, IsPayroll = c.IsPayroll, StampedAt = DateTime.Now,
                });
            }
        }

        // ---- cancelarCFDI ----------------------------------------------------------------------------

        JObject Cancel(JObject q)
        {
            var entries = Json.Arr(q, "cancelaciones");
            if (entries == null || entries.Count == 0)
                throw new MissingDataException("Falta 'cancelaciones' (al menos un UUID o folio a cancelar).");

            var folios = new JArray();
            var notFoundInvoices = new JArray();
            var notFoundPayrolls = new JArray();
            var cancelled = new List<StampRecord>();
            var now = DateTime.Now;

            lock (records)
            {
                foreach (var item in entries)
                {
                    // CancellationCfdfCsvProcessor sends one object per CSV row, keyed by the CSV headers.
                    var e = item as JObject ?? new JObject { ["UUID"] = item };
                    string uuid = Json.Str(e, "UUID", "folio_fiscal", "foliofiscal");
                    string serie = Json.Str(e, "serie");
                    string folio = Json.Str(e, "folio", "folio_interno");
                    string tipo = Json.Str(e, "tipo", "tipo_comprobante", "TipoDeComprobante", "invoiceType");
                    if (uuid == null && folio == null)
                    {
                        folios.Add(new JObject { ["UUID"] = "", ["status"] = 0, ["error"] = "La cancelación no indica UUID ni folio." });
                        continue;
                    }

                    var found = records.Where(r => r.IssuerRfc == Account.Rfc && (uuid != null
                        ? string.Equals(r.Uuid, uuid, StringComparison.OrdinalIgnoreCase)
                        : serie != null ? r.Serie == serie && r.Folio == folio : r.SerieFolio == folio || r.Folio == folio)).ToList();
                    if (found.Count == 0)
                    {
                        bool payroll = tipo != null && Regex.IsMatch(tipo, "^(N|n[oó]mina|payroll)$", RegexOptions.IgnoreCase);
                        (payroll ? notFoundPayrolls : notFoundInvoices).Add(uuid ?? (serie == null ? folio : serie + "-" + folio));
                        continue;
                    }

                    var rec = found.FirstOrDefault(r => r.CancelledAt == null) ?? found[0];
                    var entry = new JObject
                    {
                        ["UUID"] = rec.Uuid,
                        ["aditionalData"] = new JObject { ["folio"] = rec.SerieFolio, ["invoiceType"] = rec.InvoiceType },
                    };
                    if (rec.CancelledAt != null)
                    {
                        entry["status"] = 0;
                        entry["error"] = "El comprobante ya había sido cancelado el " +
                            rec.CancelledAt.Value.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture) + ".";
                    }
                    else
                    {
                        rec.CancelledAt = now;
                        cancelled.Add(rec);
                        entry["status"] = 1;
                        entry["error"] = "";
                    }
                    folios.Add(entry);
                }
            }

            var result = new JObject
            {
                ["retcode"] = OK,
                ["folios"] = folios,
                ["notFoundInternalFolios"] = new JObject { ["invoices"] = notFoundInvoices, ["payrolls"] = notFoundPayrolls },
            };
            if (cancelled.Count > 0)
            {
                string fecha = now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
                string acuse = Acuse(cancelled, fecha);
                result["acuse"] = acuse;
                result["fecha"] = fecha;
                result["signature"] = Cfdi.Digest(acuse);
            }
            result["uuid_log"] = cancelled.Count + " cancelado(s), " + (folios.Count - cancelled.Count) + " con error, " +
                (notFoundInvoices.Count + notFoundPayrolls.Count) + " no encontrado(s)";
            return result;
        }

        string Acuse(List<StampRecord> cancelled, string fecha)
        {
            var ms = new MemoryStream();
            using (var w = XmlWriter.Create(ms, new XmlWriterSettings { Encoding = Utf8, Indent = true }))
            {
                w.WriteStartDocument();
                w.WriteStartElement("Acuse");
                w.WriteAttributeString("Fecha", fecha);
                w.WriteAttributeString("RfcEmisor", Account.Rfc);
                foreach (var r in cancelled)
                {
                    w.WriteStartElement("Folios");
                    w.WriteElementString("UUID", r.Uuid);
                    if (!string.IsNullOrEmpty(r.SerieFolio)) w.WriteElementString("SerieFolio", r.SerieFolio);
                    w.WriteElementString("TipoDeComprobante", r.InvoiceType);
                    w.WriteElementString("EstatusUUID", "201");
                    w.WriteEndElement();
                }
                w.WriteEndElement();
                w.WriteEndDocument();
            }
            return Utf8.GetString(ms.ToArray());
        }

        // ---- portal protocol -------------------------------------------------------------------------

        JObject Portal(JObject q, string method)
        {
            var p = (JObject)q["params"];
            JObject result;
            if (method != "cfd2cfdi")
                result = Fail(ProtocolError, method == null ? "Falta 'method'." : "Método desconocido: '" + method + "'.");
            else if (!string.Equals(Json.Str(p, "RFC"), Account.PortalRfc, StringComparison.OrdinalIgnoreCase) ||
                     Json.Str(p, "user") != Account.PortalUser || Json.Str(p, "pass") != Account.PortalPassword)
                result = Fail(Error, PortalInvalidUser);
            else
            {
                try
                {
                    var c = CfdiBuilder.FromCfdXml(Json.Str(p, "xmldata"), "params.xmldata");
                    c.EmisorRfc = Account.PortalRfc.ToUpperInvariant();
                    c.EmisorNombre = c.EmisorNombre ?? Account.Name;
                    Register(c);
                    result = new JObject { ["retcode"] = OK, ["data"] = c.ToXml(), ["uuid_log"] = c.SerieFolio + " " + c.Uuid };
                }
                catch (MissingDataException ex)
                {
                    // PortalService knows only 1 and -1; any other error text is a processing error.
                    result = Fail(Error, ex.Message);
                }
            }
            // JSON-RPC style: the reply carries the request's id back.
            return new JObject { ["id"] = q["id"] ?? 0, ["result"] = result };
        }
    }
}
