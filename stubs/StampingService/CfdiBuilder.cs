// Stand-in for the remote stamping web service, written from what the connector sends and reads.
// This file turns the connector's requests (nueva_factura, nuevo_recibo, nomina2cfdi, cfd2cfdi and the
// portal's xmldata) into a Cfdi. Field names follow the connector's processors; they are looked up
// without regard to case, because the processors spell some of them differently ("Serie"/"serie",
// "ValorUnitario"/"valorUnitario", "Rfc"/"rfc").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using Newtonsoft.Json.Linq;

namespace StampingService
{
    internal static class Json
    {
        public static JToken Get(JObject o, params string[] names)
        {
            if (o == null) return null;
            foreach (var n in names)
            {
                var t = o.GetValue(n, StringComparison.OrdinalIgnoreCase);
                if (t != null && t.Type != JTokenType.Null) return t;
            }
            return null;
        }

        /// <summary>A non-blank scalar value, trimmed, or null.</summary>
        public static string Str(JObject o, params string[] names)
        {
            var v = Get(o, names) as JValue;
            if (v == null) return null;
            var s = Convert.ToString(v.Value, CultureInfo.InvariantCulture)?.Trim();
            return string.IsNullOrEmpty(s) ? null : s;
        }

        public static decimal? Num(JObject o, params string[] names) => ParseNum(Str(o, names));

        public static decimal? ParseNum(string s)
        {
            if (s == null) return null;
            s = s.Replace("$", "").Replace(",", "").Replace(" ", "");
            return decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : (decimal?)null;
        }

        public static JObject Obj(JObject o, params string[] names) => Get(o, names) as JObject;

        /// <summary>An array, or the array inside an object such as {"Percepcion":[...]}, or null.</summary>
        public static JArray Arr(JObject o, string name, string innerName = null)
        {
            var t = Get(o, name);
            if (t is JObject inner && innerName != null) t = Get(inner, innerName);
            if (t is JObject single) return new JArray(single);
            return t as JArray;
        }

        public static bool Flag(JObject o, string name, bool dflt = false)
        {
            var s = Str(o, name);
            if (s == null) return dflt;
            return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("si", StringComparison.OrdinalIgnoreCase);
        }
    }

    internal static class CfdiBuilder
    {
        static readonly Regex RfcPattern = new Regex(@"^[A-ZÑ&]{3,4}[0-9]{6}[A-Z0-9]{3}$");

        /// <summary>SAT c_Banco codes for the banks a payroll is usually paid through.</summary>
        static readonly Dictionary<string, string> Banks = new Dictionary<string, string>
        {
            {"002", "BANAMEX"}, {"006", "BANCOMEXT"}, {"009", "BANOBRAS"}, {"012", "BBVA BANCOMER"},
            {"014", "SANTANDER"}, {"019", "BANJERCITO"}, {"021", "HSBC"}, {"030", "BAJIO"},
            {"036", "INBURSA"}, {"042", "MIFEL"}, {"044", "SCOTIABANK"}, {"058", "BANREGIO"},
            {"059", "INVEX"}, {"060", "BANSI"}, {"062", "AFIRME"}, {"072", "BANORTE"},
            {"127", "AZTECA"}, {"137", "BANCOPPEL"}, {"166", "BANSEFI"},
        };

        /// <summary>The bank name for nombreBanco: the catalog name of a code, else the value as given.</summary>
        public static string BankName(string bank)
        {
            if (string.IsNullOrWhiteSpace(bank)) return "";
            bank = bank.Trim();
            if (bank.All(char.IsDigit) && Banks.TryGetValue(bank.PadLeft(3, '0'), out var name)) return name;
            return bank;
        }

        static string Pad(string code, int width) =>
            code != null && code.Length < width && code.All(char.IsDigit) ? code.PadLeft(width, '0') : code;

        static string Rfc(string rfc, string what)
        {
            if (rfc == null) throw new MissingDataException("Falta el RFC del receptor (" + what + ").");
            rfc = rfc.Trim().ToUpperInvariant();
            if (!RfcPattern.IsMatch(rfc)) throw new MissingDataException("El RFC del receptor no es válido: '" + rfc + "'.");
            return rfc;
        }

        static string TaxCode(string s)
        {
            switch ((s ?? "").Trim().ToUpperInvariant())
            {
                case "ISR": case "1": case "001": return "001";
                case "IEPS": case "3": case "003": return "003";
                default: return "002";
            }
        }

        static string TipoComprobante(string s, string dflt)
        {
            switch ((s ?? "").Trim().ToUpperInvariant())
            {
                case "I": case "INGRESO": return "I";
                case "E": case "EGRESO": return "E";
                case "T": case "TRASLADO": return "T";
                case "P": case "PAGO": return "P";
                case "N": case "NOMINA": case "NÓMINA": return "N";
                default: return dflt;
            }
        }

        /// <summary>Header data common to every kind: serie, folio, payment, currency and place.</summary>
        static void ReadHeader(Cfdi c, JObject df)
        {
            c.Serie = Json.Str(df, "Serie");
            c.Folio = Json.Str(df, "folio_interno", "Folio");
            var moneda = Json.Str(df, "Moneda");
            if (moneda != null && Regex.IsMatch(moneda, "^[A-Z]{3}$")) c.Moneda = moneda;
            var metodo = Json.Str(df, "MetodoPago", "metodoDePago");
            if (metodo == "PPD" || metodo == "PUE") c.MetodoPago = metodo;
            var forma = Json.Str(df, "FormaPago");
            if (forma != null && Regex.IsMatch(forma, "^[0-9]{2}$")) c.FormaPago = forma;
            else if (metodo != null && Regex.IsMatch(metodo, "^[0-9]{2}$")) c.FormaPago = metodo; // CFD 3.2 put the form code in metodoDePago
            var lugar = Json.Str(df, "LugarExpedicion");
            if (lugar != null && Regex.IsMatch(lugar, "^[0-9]{5}$")) c.LugarExpedicion = lugar;
            var regimen = Json.Str(df, "RegimenFiscal");
            if (regimen != null && Regex.IsMatch(regimen, "^[0-9]{3}$")) c.RegimenFiscal = regimen;
            c.CondicionesDePago = Json.Str(df, "CondicionesDePago");
        }

        /// <summary>standard-raw-csv sends the file itself, base64 in "RAW", in the standard CSV layout:
        /// header and values of datos_factura, header and values of cliente, then the concepts' header
        /// and one row per concept. Its fields are added to the request where it lacks them.</summary>
        public static JObject FromRaw(JObject q)
        {
            var raw = Json.Str(q, "RAW");
            if (raw == null) return q;
            string text;
            try { text = Encoding.UTF8.GetString(Convert.FromBase64String(raw)); }
            catch (FormatException) { throw new MissingDataException("'RAW' no está en base64."); }
            var lines = text.Replace("\r", "").Split('\n').Where(l => l.Trim().Length > 0).Select(l => l.Split(',')).ToList();
            if (lines.Count < 6) throw new MissingDataException("'RAW' no tiene datos_factura, cliente y conceptos (" + lines.Count + " líneas).");
            JObject Row(string[] head, string[] values)
            {
                var o = new JObject();
                for (int i = 0; i < head.Length && i < values.Length; i++)
                    if (values[i].Trim().Length > 0) o[head[i].Trim()] = values[i].Trim();
                return o;
            }
            if (q["datos_factura"] == null) q["datos_factura"] = Row(lines[0], lines[1]);
            if (q["cliente"] == null) q["cliente"] = Row(lines[2], lines[3]);
            if (q["conceptos"] == null) q["conceptos"] = new JArray(lines.Skip(5).Select(l => Row(lines[4], l)));
            return q;
        }

        /// <summary>nueva_factura and nuevo_recibo: datos_factura, cliente and conceptos.</summary>
        public static Cfdi FromInvoice(JObject q, bool receipt)
        {
            var c = new Cfdi();
            var df = Json.Obj(q, "datos_factura");
            ReadHeader(c, df);
            c.TipoDeComprobante = TipoComprobante(Json.Str(df, "TipoDeComprobante"), "I");

            var cli = Json.Obj(q, "cliente", "Receptor");
            if (cli == null && !receipt) throw new MissingDataException("Falta 'cliente' (datos del receptor).");
            if (cli != null || Json.Str(df, "rfc") != null)
            {
                c.ReceptorRfc = Rfc(Json.Str(cli, "Rfc") ?? Json.Str(df, "rfc"), "cliente.Rfc");
                c.ReceptorNombre = Json.Str(cli, "Nombre", "razon_social");
            }
            else
            {
                c.ReceptorRfc = "XAXX010101000";
                c.ReceptorNombre = "PUBLICO EN GENERAL";
            }
            c.UsoCFDI = Json.Str(cli, "UsoCFDI") ?? (receipt ? "D10" : "G03");
            c.ReceptorEmail = Json.Str(cli, "correo", "email");

            var conceptos = Json.Arr(q, "conceptos", "Concepto");
            if (conceptos == null || conceptos.Count == 0) throw new MissingDataException("Falta 'conceptos' (al menos un concepto).");
            int i = 0;
            foreach (var item in conceptos)
            {
                i++;
                if (!(item is JObject co)) throw new MissingDataException("El concepto " + i + " no es un objeto.");
                c.Conceptos.Add(ReadConcept(co, i, receipt ? "E48" : "H87"));
            }

            // Legacy layout: retentions given as document amounts (or rates when <= 1) in datos_factura.
            AddDocumentRetention(c, "002", Json.Num(df, "ret_iva"));
            AddDocumentRetention(c, "001", Json.Num(df, "ret_isr"));
            return c;
        }

        static Line ReadConcept(JObject co, int i, string claveUnidad)
        {
            var l = new Line
            {
                ClaveProdServ = Json.Str(co, "ClaveProdServ") ?? "01010101",
                NoIdentificacion = Json.Str(co, "NoIdentificacion"),
                ClaveUnidad = Json.Str(co, "ClaveUnidad") ?? claveUnidad,
                Unidad = Json.Str(co, "Unidad"),
                Descripcion = Json.Str(co, "Descripcion") ?? "Concepto " + i,
                Cantidad = Json.Num(co, "Cantidad") ?? 1,
                Descuento = Json.Num(co, "Descuento") ?? 0,
            };
            if (l.Cantidad <= 0) throw new MissingDataException("El concepto " + i + " tiene una Cantidad no válida.");
            var vu = Json.Num(co, "ValorUnitario");
            var importe = Json.Num(co, "Importe");
            if (vu == null && importe == null) throw new MissingDataException("Falta 'ValorUnitario' en el concepto " + i + ".");
            l.ValorUnitario = vu ?? importe.Value / l.Cantidad;

            var imp = Json.Obj(co, "Impuestos");
            if (imp != null)
            {
                // 3.3 layout: the concept carries its own Traslados / Retenciones.
                foreach (var t in Json.Arr(imp, "Traslados", "Traslado") ?? new JArray()) l.Traslados.Add(ReadTax((JObject)t));
                foreach (var t in Json.Arr(imp, "Retenciones", "Retencion") ?? new JArray()) l.Retenciones.Add(ReadTax((JObject)t));
            }
            else
            {
                // Legacy layout: "porcentaje_imp" is the rate (16 or 0.16); "Impuesto" is the tax
                // name or the tax amount per unit.
                var pct = Json.Num(co, "porcentaje_imp");
                var impuesto = Json.Str(co, "Impuesto");
                var perUnit = Json.ParseNum(impuesto);
                if (pct.HasValue)
                    l.Traslados.Add(new Tax { Impuesto = perUnit.HasValue ? "002" : TaxCode(impuesto), Tasa = pct > 1 ? pct / 100 : pct });
                else if (perUnit.HasValue && l.ValorUnitario != 0)
                    l.Traslados.Add(new Tax { Tasa = Math.Round(perUnit.Value / l.ValorUnitario, 6), Importe = Math.Round(perUnit.Value * l.Cantidad, 2) });
            }
            return l;
        }

        static Tax ReadTax(JObject t)
        {
            var factor = Json.Str(t, "TipoFactor") ?? "Tasa";
            var rate = Json.Num(t, "TasaOCuota", "tasa");
            return new Tax
            {
                Impuesto = TaxCode(Json.Str(t, "Impuesto")),
                TipoFactor = factor,
                Tasa = rate > 1 ? rate / 100 : rate,
                Base = Json.Num(t, "Base"),
            };
        }

        /// <summary>A document-level retention becomes a concept-level one (as CFDI 3.3 wants): a rate
        /// applies to every concept, an amount goes whole to the first concept.</summary>
        static void AddDocumentRetention(Cfdi c, string impuesto, decimal? value)
        {
            if (!value.HasValue || value <= 0 || c.Conceptos.Count == 0) return;
            if (value <= 1)
                foreach (var l in c.Conceptos) l.Retenciones.Add(new Tax { Impuesto = impuesto, Tasa = value });
            else
            {
                var first = c.Conceptos[0];
                var baseAmount = Math.Round(first.Cantidad * first.ValorUnitario - first.Descuento, 2);
                first.Retenciones.Add(new Tax
                {
                    Impuesto = impuesto,
                    Tasa = baseAmount > 0 ? Math.Round(value.Value / baseAmount, 6) : 0,
                    Importe = value,
                });
            }
        }

        /// <summary>nomina2cfdi: the employee and amounts come from "nomina" (and datos_factura /
        /// conceptos where the processor sends them).</summary>
        public static Cfdi FromPayroll(JObject q)
        {
            var nom = Json.Obj(q, "nomina");
            if (nom == null) throw new MissingDataException("Falta 'nomina' (datos del empleado).");
            var df = Json.Obj(q, "datos_factura") ?? new JObject();

            var c = new Cfdi { TipoDeComprobante = "N", UsoCFDI = "P01", FormaPago = "99", MetodoPago = "PUE" };
            ReadHeader(c, df);
            c.FormaPago = "99";
            c.MetodoPago = "PUE";
            c.Moneda = "MXN";
            c.Serie = c.Serie ?? Json.Str(nom, "Serie");
            c.Folio = c.Folio ?? Json.Str(nom, "folio_interno", "Folio");
            c.ReceptorRfc = Rfc(Json.Str(nom, "rfc", "RfcReceptor"), "nomina.rfc");
            c.ReceptorNombre = Json.Str(nom, "nombre", "NombreReceptor");
            c.ReceptorEmail = Json.Str(nom, "correo", "email");

            var n = new Payroll
            {
                FechaPago = Json.Str(nom, "FechaPago") ?? DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                NumDiasPagados = Json.Str(nom, "NumDiasPagados") ?? "1",
                RegistroPatronal = Json.Str(nom, "RegistroPatronal"),
                Banco = Json.Str(nom, "Banco"),
            };
            n.FechaInicialPago = Json.Str(nom, "FechaInicialPago") ?? n.FechaPago;
            n.FechaFinalPago = Json.Str(nom, "FechaFinalPago") ?? n.FechaPago;
            void R(string attr, params string[] keys)
            {
                var v = Json.Str(nom, keys);
                if (v != null) n.Receptor.Add(new KeyValuePair<string, string>(attr, v));
            }
            R("Curp", "CURP");
            R("NumSeguridadSocial", "NumSeguridadSocial");
            R("FechaInicioRelLaboral", "FechaInicioRelLaboral");
            R("Antigüedad", "Antiguedad", "Antigüedad");
            R("TipoContrato", "TipoContrato");
            R("TipoJornada", "TipoJornada");
            var regimen = Pad(Json.Str(nom, "TipoRegimen"), 2);
            if (regimen != null) n.Receptor.Add(new KeyValuePair<string, string>("TipoRegimen", regimen));
            R("NumEmpleado", "NumEmpleado");
            R("Departamento", "Departamento");
            R("Puesto", "Puesto");
            R("RiesgoPuesto", "RiesgoPuesto");
            R("PeriodicidadPago", "PeriodicidadPago");
            var banco = Pad(Json.Str(nom, "Banco"), 3);
            if (banco != null) n.Receptor.Add(new KeyValuePair<string, string>("Banco", banco));
            R("CuentaBancaria", "CLABE", "CuentaBancaria");
            R("SalarioBaseCotApor", "SalarioBaseCotApor");
            R("SalarioDiarioIntegrado", "SalarioDiarioIntegrado");

            foreach (var t in Json.Arr(nom, "percepciones", "Percepcion") ?? new JArray())
            {
                var p = t as JObject;
                // HcPayrollTxtProcessor appends its overtime rows (TipoHoras...) to "percepciones";
                // they are detail of a perception, not a perception of their own.
                if (p == null || Json.Str(p, "TipoPercepcion") == null) continue;
                n.Percepciones.Add(new PayrollItem
                {
                    Tipo = Pad(Json.Str(p, "TipoPercepcion"), 3),
                    Clave = Json.Str(p, "ClavePercepcion", "Clave") ?? Pad(Json.Str(p, "TipoPercepcion"), 3),
                    Concepto = Json.Str(p, "ConceptoPercepcion", "Concepto") ?? "Percepción",
                    Gravado = Json.Num(p, "ImporteGravadoPercepcion", "ImporteGravado") ?? 0,
                    Exento = Json.Num(p, "ImporteExentoPercepcion", "ImporteExento") ?? 0,
                });
            }
            foreach (var t in Json.Arr(nom, "deducciones", "Deduccion") ?? new JArray())
            {
                var d = t as JObject;
                if (d == null || Json.Str(d, "TipoDeduccion") == null) continue;
                var importe = Json.Num(d, "Importe");
                n.Deducciones.Add(new PayrollItem
                {
                    Tipo = Pad(Json.Str(d, "TipoDeduccion"), 3),
                    Clave = Json.Str(d, "ClaveDeduccion", "Clave") ?? Pad(Json.Str(d, "TipoDeduccion"), 3),
                    Concepto = Json.Str(d, "ConceptoDeduccion", "Concepto") ?? "Deducción",
                    Gravado = importe ?? Json.Num(d, "ImporteGravadoDeduccion") ?? 0,
                    Exento = importe.HasValue ? 0 : Json.Num(d, "ImporteExentoDeduccion") ?? 0,
                });
            }
            foreach (var t in Json.Arr(nom, "otrosPagos", "OtroPago") ?? new JArray())
            {
                var o = t as JObject;
                if (o == null || Json.Str(o, "TipoOtroPago") == null) continue;
                n.OtrosPagos.Add(new PayrollItem
                {
                    Tipo = Pad(Json.Str(o, "TipoOtroPago"), 3),
                    Clave = Json.Str(o, "Clave") ?? Pad(Json.Str(o, "TipoOtroPago"), 3),
                    Concepto = Json.Str(o, "Concepto") ?? "Otro pago",
                    Exento = Json.Num(o, "Importe") ?? 0,
                });
            }

            if (n.Percepciones.Count == 0 && n.OtrosPagos.Count == 0)
            {
                // No itemised perceptions: one perception for the amount of the concepts, or the totals sent.
                decimal? amount = null;
                var conceptos = Json.Arr(q, "conceptos");
                if (conceptos != null && conceptos.Count > 0)
                    amount = conceptos.OfType<JObject>().Sum(co =>
                        Json.Num(co, "Importe") ?? (Json.Num(co, "ValorUnitario") ?? 0) * (Json.Num(co, "Cantidad") ?? 1));
                amount = amount ?? Json.Num(nom, "TotalPercepciones") ?? Json.Num(df, "SubTotal") ?? Json.Num(nom, "SubTotal");
                if (amount == null)
                    throw new MissingDataException("Faltan las percepciones del recibo (nomina.percepciones, conceptos o SubTotal).");
                n.Percepciones.Add(new PayrollItem { Tipo = "001", Clave = "001", Concepto = "Sueldos, Salarios Rayas y Jornales", Gravado = amount.Value });
                if (n.Deducciones.Count == 0)
                {
                    var otras = Json.Num(nom, "TotalDeducciones") ?? Json.Num(df, "Descuento") ?? 0;
                    if (otras > 0) n.Deducciones.Add(new PayrollItem { Tipo = "004", Clave = "004", Concepto = "Otros", Gravado = otras });
                }
            }
            // CFD 3.2 payrolls sent the ISR as a document retention; CFDI 3.3 wants it as deduction 002.
            var isr = Json.Num(df, "ret_isr");
            if (isr > 0 && !n.Deducciones.Any(d => d.Tipo == "002"))
                n.Deducciones.Add(new PayrollItem { Tipo = "002", Clave = "002", Concepto = "ISR", Gravado = isr.Value });

            c.Nomina = n;
            c.Conceptos.Add(new Line
            {
                ClaveProdServ = "84111505",
                ClaveUnidad = "ACT",
                Descripcion = "Pago de nómina",
                ValorUnitario = n.TotalPercepciones + n.TotalOtrosPagos,
                Descuento = n.TotalDeducciones,
            });
            return c;
        }

        // ---- CFD XML (cfd2cfdi xml_data, portal xmldata) -------------------------------------------

        static string A(XmlElement e, string name)
        {
            if (e == null) return null;
            foreach (XmlAttribute a in e.Attributes)
                if (string.Equals(a.LocalName, name, StringComparison.OrdinalIgnoreCase))
                    return string.IsNullOrWhiteSpace(a.Value) ? null : a.Value.Trim();
            return null;
        }

        static IEnumerable<XmlElement> Children(XmlElement e, string name) =>
            e == null ? Enumerable.Empty<XmlElement>() :
            e.ChildNodes.OfType<XmlElement>().Where(x => string.Equals(x.LocalName, name, StringComparison.OrdinalIgnoreCase));

        static XmlElement Child(XmlElement e, string name) => Children(e, name).FirstOrDefault();

        /// <summary>A CFD (2.2, 3.2 or 3.3) XML made into a CFDI 3.3: serie, folio, receptor, concepts and taxes
        /// are taken from it. Its issuer name is kept; the issuer RFC is the caller's.</summary>
        public static Cfdi FromCfdXml(string xml, string field)
        {
            if (string.IsNullOrWhiteSpace(xml)) throw new MissingDataException("Falta '" + field + "' (XML del CFD a timbrar).");
            var doc = new XmlDocument { XmlResolver = null };
            try
            {
                using (var reader = XmlReader.Create(new System.IO.StringReader(xml.Trim().TrimStart('\uFEFF')),
                           new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }))
                    doc.Load(reader);
            }
            catch (XmlException ex)
            {
                throw new MissingDataException("'" + field + "' no es un XML válido: " + ex.Message);
            }
            var root = doc.DocumentElement;
            if (root == null || root.LocalName != "Comprobante")
                throw new MissingDataException("'" + field + "' no contiene un Comprobante.");

            var c = new Cfdi
            {
                Serie = A(root, "serie"),
                Folio = A(root, "folio"),
                TipoDeComprobante = TipoComprobante(A(root, "tipoDeComprobante"), "I"),
                CondicionesDePago = A(root, "condicionesDePago"),
            };
            var header = new JObject();
            foreach (var name in new[] { "Moneda", "MetodoPago", "FormaPago", "LugarExpedicion" })
                if (A(root, name) != null) header[name] = A(root, name);
            if (A(root, "metodoDePago") != null && header["MetodoPago"] == null) header["metodoDePago"] = A(root, "metodoDePago");
            var emisor = Child(root, "Emisor");
            header["RegimenFiscal"] = A(emisor, "RegimenFiscal") ?? A(Child(emisor, "RegimenFiscal"), "Regimen");
            ReadHeader(c, header);
            c.Serie = A(root, "serie");
            c.Folio = A(root, "folio");
            c.EmisorNombre = A(emisor, "nombre");

            var receptor = Child(root, "Receptor");
            if (receptor == null) throw new MissingDataException("El XML no tiene Receptor.");
            c.ReceptorRfc = Rfc(A(receptor, "rfc"), "Receptor@rfc");
            c.ReceptorNombre = A(receptor, "nombre");
            c.UsoCFDI = A(receptor, "UsoCFDI") ?? "G03";

            int i = 0;
            foreach (var ce in Children(Child(root, "Conceptos"), "Concepto"))
            {
                i++;
                var l = new Line
                {
                    ClaveProdServ = A(ce, "ClaveProdServ") ?? "01010101",
                    NoIdentificacion = A(ce, "noIdentificacion"),
                    ClaveUnidad = A(ce, "ClaveUnidad") ?? "H87",
                    Unidad = A(ce, "unidad"),
                    Descripcion = A(ce, "descripcion") ?? "Concepto " + i,
                    Cantidad = Json.ParseNum(A(ce, "cantidad")) ?? 1,
                    Descuento = Json.ParseNum(A(ce, "Descuento")) ?? 0,
                };
                var vu = Json.ParseNum(A(ce, "valorUnitario"));
                var importe = Json.ParseNum(A(ce, "importe"));
                if (vu == null && importe == null) throw new MissingDataException("El concepto " + i + " del XML no tiene valorUnitario.");
                l.ValorUnitario = vu ?? importe.Value / (l.Cantidad == 0 ? 1 : l.Cantidad);
                var imp = Child(ce, "Impuestos");
                foreach (var t in Children(Child(imp, "Traslados"), "Traslado")) l.Traslados.Add(XmlTax(t));
                foreach (var t in Children(Child(imp, "Retenciones"), "Retencion")) l.Retenciones.Add(XmlTax(t));
                c.Conceptos.Add(l);
            }
            if (c.Conceptos.Count == 0) throw new MissingDataException("El XML no tiene conceptos.");

            // CFD 2.2/3.2 have taxes and discount only at document level: each transferred tax rate
            // applies to every concept, retentions (amounts) and the discount go to the first concept.
            if (c.Conceptos.All(l => l.Traslados.Count == 0 && l.Retenciones.Count == 0))
            {
                var docTaxes = Child(root, "Impuestos");
                foreach (var g in Children(Child(docTaxes, "Traslados"), "Traslado").Select(XmlTax).GroupBy(t => t.Impuesto))
                    foreach (var l in c.Conceptos)
                        l.Traslados.Add(new Tax { Impuesto = g.Key, TipoFactor = g.First().TipoFactor, Tasa = g.First().Tasa });
                foreach (var t in Children(Child(docTaxes, "Retenciones"), "Retencion"))
                    AddDocumentRetention(c, TaxCode(A(t, "impuesto")), Json.ParseNum(A(t, "importe")));
            }
            var descuento = Json.ParseNum(A(root, "descuento"));
            if (descuento > 0 && c.Conceptos.All(l => l.Descuento == 0)) c.Conceptos[0].Descuento = descuento.Value;
            return c;
        }

        static Tax XmlTax(XmlElement t)
        {
            var rate = Json.ParseNum(A(t, "TasaOCuota") ?? A(t, "tasa"));
            return new Tax
            {
                Impuesto = TaxCode(A(t, "impuesto")),
                TipoFactor = A(t, "TipoFactor") ?? "Tasa",
                Tasa = rate > 1 ? rate / 100 : rate,
                Base = Json.ParseNum(A(t, "Base")),
            };
        }
    }
}
