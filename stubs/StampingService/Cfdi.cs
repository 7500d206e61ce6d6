// Stand-in for the remote stamping web service, written from what the connector sends and reads.
// This file holds the document model and writes it out as a stamped CFDI 3.3 XML.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace StampingService
{
    /// <summary>A request that lacks what its method needs (reply retcode 101).</summary>
    public class MissingDataException : Exception
    {
        public MissingDataException(string message) : base(message) { }
    }

    /// <summary>One transferred or withheld tax of a concept.</summary>
    internal sealed class Tax
    {
        public string Impuesto = "002";      // 001 ISR, 002 IVA, 003 IEPS
        public string TipoFactor = "Tasa";   // Tasa, Cuota, Exento
        public decimal? Tasa;
        public decimal? Base;                 // null: the concept's Importe - Descuento
        public decimal? Importe;              // null: Base * Tasa
    }

    internal sealed class Line
    {
        public string ClaveProdServ = "01010101", NoIdentificacion, ClaveUnidad = "H87", Unidad, Descripcion;
        public decimal Cantidad = 1, ValorUnitario, Importe, Descuento;
        public List<Tax> Traslados = new List<Tax>(), Retenciones = new List<Tax>();
    }

    internal sealed class PayrollItem
    {
        public string Tipo, Clave, Concepto;
        public decimal Gravado, Exento;
        public decimal Importe => Gravado + Exento;
    }

    internal sealed class Payroll
    {
        public string FechaPago, FechaInicialPago, FechaFinalPago, NumDiasPagados, RegistroPatronal, Banco;
        /// <summary>nomina12:Receptor attributes, in schema order.</summary>
        public List<KeyValuePair<string, string>> Receptor = new List<KeyValuePair<string, string>>();
        public List<PayrollItem> Percepciones = new List<PayrollItem>(), Deducciones = new List<PayrollItem>(), OtrosPagos = new List<PayrollItem>();
        public decimal TotalPercepciones => Percepciones.Sum(p => p.Importe);
        public decimal TotalDeducciones => Deducciones.Sum(p => p.Importe);
        public decimal TotalOtrosPagos => OtrosPagos.Sum(p => p.Importe);
    }

    /// <summary>A CFDI 3.3 being stamped: filled from a request, then <see cref="Seal"/> computes it.</summary>
    internal sealed class Cfdi
    {
        const string NsCfdi = "http://www.sat.gob.mx/cfd/3";
        const string NsXsi = "http://www.w3.org/2001/XMLSchema-instance";
        const string NsTfd = "http://www.sat.gob.mx/TimbreFiscalDigital";
        const string NsNomina = "http://www.sat.gob.mx/nomina12";
        /// <summary>
        /// The two certificate numbers and the provider RFC below are fixed values in this stub, so
        /// every document carries the same ones. A real stamp carries the numbers of the issuer's
        /// certificate and of the certifying provider's certificate, and that provider's RFC.
        /// </summary>
        const string NoCertificado = "00001000000000000001";
        const string NoCertificadoSat = "00001000000000000002";
        const string RfcProvCertif = "SSS010101AAA";

        public string TipoDeComprobante = "I", Serie, Folio, Fecha, Moneda = "MXN", FormaPago = "99", MetodoPago = "PUE",
            LugarExpedicion = "01000", CondicionesDePago;
        public string EmisorRfc, EmisorNombre, RegimenFiscal = "601";
        public string ReceptorRfc, ReceptorNombre, UsoCFDI = "G03", ReceptorEmail;
        public List<Line> Conceptos = new List<Line>();
        public Payroll Nomina;

        public decimal SubTotal, Descuento, TotalTraslados, TotalRetenciones, Total;
        public string Uuid, FechaTimbrado, Sello, SelloSat;

        public bool IsPayroll => Nomina != null;
        public string SerieFolio => string.IsNullOrEmpty(Serie) ? Folio : Serie + "-" + Folio;

        static decimal R2(decimal v) => Math.Round(v, 2, MidpointRounding.AwayFromZero);
        internal static string Money(decimal v) => v.ToString("0.00", CultureInfo.InvariantCulture);
        static string Qty(decimal v) => v.ToString("0.######", CultureInfo.InvariantCulture);
        static string Rate(decimal v) => v.ToString("0.000000", CultureInfo.InvariantCulture);

        /// <summary>Computes amounts and totals, then gives the document its UUID, dates and seals.</summary>
        public void Seal(DateTime now)
        {
            foreach (var c in Conceptos)
            {
                c.Importe = R2(c.Cantidad * c.ValorUnitario);
                c.Descuento = Math.Min(R2(c.Descuento), c.Importe);
                foreach (var t in c.Traslados.Concat(c.Retenciones))
                {
                    t.Base = R2(t.Base ?? c.Importe - c.Descuento);
                    if (t.TipoFactor == "Exento") { t.Tasa = null; t.Importe = null; }
                    else t.Importe = R2(t.Importe ?? t.Base.Value * (t.Tasa ?? 0));
                }
            }
            SubTotal = Conceptos.Sum(c => c.Importe);
            Descuento = Conceptos.Sum(c => c.Descuento);
            TotalTraslados = Conceptos.SelectMany(c => c.Traslados).Sum(t => t.Importe ?? 0);
            TotalRetenciones = Conceptos.SelectMany(c => c.Retenciones).Sum(t => t.Importe ?? 0);
            Total = SubTotal - Descuento + TotalTraslados - TotalRetenciones;

            Fecha = Fecha ?? now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            FechaTimbrado = now.ToString("yyyy-MM-ddTHH:mm:ss", CultureInfo.InvariantCulture);
            Uuid = Guid.NewGuid().ToString().ToUpperInvariant();
            // Not a real digital seal (there is no certificate here): a digest of the main data, so
            // that it changes with the document as a seal would.
            Sello = Digest(string.Join("|", "", "", "3.3", Serie, Folio, Fecha, FormaPago, NoCertificado, Money(SubTotal),
                Money(Descuento), Moneda, Money(Total), TipoDeComprobante, MetodoPago, LugarExpedicion, EmisorRfc,
                ReceptorRfc, UsoCFDI, "", ""));
            // Like Sello, the SAT seal here is a SHA-256 digest of the stamp's string, built from
            // the fixed provider values. A real TimbreFiscalDigital carries the certifying
            // provider's digital signature instead.
            SelloSat = Digest(string.Join("|", "", "", "1.1", Uuid, FechaTimbrado, RfcProvCertif, Sello, NoCertificadoSat, "", ""));
        }

        public static string Digest(string text)
        {
            using (var sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(text)));
        }

        public string ToXml()
        {
            var ms = new MemoryStream();
            var settings = new XmlWriterSettings { Encoding = new UTF8Encoding(false), Indent = true };
            using (var w = XmlWriter.Create(ms, settings))
            {
                w.WriteStartDocument();
                w.WriteStartElement("cfdi", "Comprobante", NsCfdi);
                w.WriteAttributeString("xmlns", "xsi", null, NsXsi);
                string schemas = NsCfdi + " http://www.sat.gob.mx/sitio_internet/cfd/3/cfdv33.xsd";
                if (IsPayroll)
                {
                    w.WriteAttributeString("xmlns", "nomina12", null, NsNomina);
                    schemas += " " + NsNomina + " http://www.sat.gob.mx/sitio_internet/cfd/nomina/nomina12.xsd";
                }
                w.WriteAttributeString("xsi", "schemaLocation", NsXsi, schemas);
                Attr(w, "Version", "3.3");
                Attr(w, "Serie", Serie);
                Attr(w, "Folio", Folio);
                Attr(w, "Fecha", Fecha);
                Attr(w, "Sello", Sello);
                Attr(w, "FormaPago", FormaPago);
                Attr(w, "NoCertificado", NoCertificado);
                Attr(w, "CondicionesDePago", CondicionesDePago);
                Attr(w, "SubTotal", Money(SubTotal));
                if (Descuento > 0) Attr(w, "Descuento", Money(Descuento));
                Attr(w, "Moneda", Moneda);
                Attr(w, "Total", Money(Total));
                Attr(w, "TipoDeComprobante", TipoDeComprobante);
                Attr(w, "MetodoPago", MetodoPago);
                Attr(w, "LugarExpedicion", LugarExpedicion);

                w.WriteStartElement("cfdi", "Emisor", NsCfdi);
                Attr(w, "Rfc", EmisorRfc);
                Attr(w, "Nombre", EmisorNombre);
                Attr(w, "RegimenFiscal", RegimenFiscal);
                w.WriteEndElement();

                w.WriteStartElement("cfdi", "Receptor", NsCfdi);
                Attr(w, "Rfc", ReceptorRfc);
                Attr(w, "Nombre", ReceptorNombre);
                Attr(w, "UsoCFDI", UsoCFDI);
                w.WriteEndElement();

                w.WriteStartElement("cfdi", "Conceptos", NsCfdi);
                foreach (var c in Conceptos) WriteConcept(w, c);
                w.WriteEndElement();

                WriteDocumentTaxes(w);

                w.WriteStartElement("cfdi", "Complemento", NsCfdi);
                if (IsPayroll) WritePayroll(w);
                w.WriteStartElement("tfd", "TimbreFiscalDigital", NsTfd);
                w.WriteAttributeString("xsi", "schemaLocation", NsXsi,
                    NsTfd + " http://www.sat.gob.mx/sitio_internet/cfd/TimbreFiscalDigital/TimbreFiscalDigitalv11.xsd");
                Attr(w, "Version", "1.1");
                Attr(w, "UUID", Uuid);
                Attr(w, "FechaTimbrado", FechaTimbrado);
                Attr(w, "RfcProvCertif", RfcProvCertif);
                Attr(w, "SelloCFD", Sello);
                Attr(w, "NoCertificadoSAT", NoCertificadoSat);
                Attr(w, "SelloSAT", SelloSat);
                w.WriteEndElement();
                w.WriteEndElement(); // Complemento

                w.WriteEndElement(); // Comprobante
                w.WriteEndDocument();
            }
            return Encoding.UTF8.GetString(ms.ToArray());
        }

        static void Attr(XmlWriter w, string name, string value)
        {
            if (!string.IsNullOrEmpty(value)) w.WriteAttributeString(name, value);
        }

        static void WriteConcept(XmlWriter w, Line c)
        {
            w.WriteStartElement("cfdi", "Concepto", NsCfdi);
            Attr(w, "ClaveProdServ", c.ClaveProdServ);
            Attr(w, "NoIdentificacion", c.NoIdentificacion);
            Attr(w, "Cantidad", Qty(c.Cantidad));
            Attr(w, "ClaveUnidad", c.ClaveUnidad);
            Attr(w, "Unidad", c.Unidad);
            Attr(w, "Descripcion", c.Descripcion);
            Attr(w, "ValorUnitario", Money(c.ValorUnitario));
            Attr(w, "Importe", Money(c.Importe));
            if (c.Descuento > 0) Attr(w, "Descuento", Money(c.Descuento));
            if (c.Traslados.Count + c.Retenciones.Count > 0)
            {
                w.WriteStartElement("cfdi", "Impuestos", NsCfdi);
                WriteTaxList(w, "Traslados", "Traslado", c.Traslados, true);
                WriteTaxList(w, "Retenciones", "Retencion", c.Retenciones, true);
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        static void WriteTaxList(XmlWriter w, string listName, string itemName, List<Tax> taxes, bool withBase)
        {
            if (taxes.Count == 0) return;
            w.WriteStartElement("cfdi", listName, NsCfdi);
            foreach (var t in taxes)
            {
                w.WriteStartElement("cfdi", itemName, NsCfdi);
                if (withBase) Attr(w, "Base", Money(t.Base ?? 0));
                Attr(w, "Impuesto", t.Impuesto);
                if (withBase || itemName == "Traslado")
                {
                    Attr(w, "TipoFactor", t.TipoFactor);
                    if (t.Tasa.HasValue) Attr(w, "TasaOCuota", Rate(t.Tasa.Value));
                }
                if (t.Importe.HasValue) Attr(w, "Importe", Money(t.Importe.Value));
                w.WriteEndElement();
            }
            w.WriteEndElement();
        }

        /// <summary>The document-level Impuestos node sums the concepts' taxes by kind and rate.</summary>
        void WriteDocumentTaxes(XmlWriter w)
        {
            var traslados = Conceptos.SelectMany(c => c.Traslados).Where(t => t.TipoFactor != "Exento")
                .GroupBy(t => new { t.Impuesto, t.TipoFactor, t.Tasa })
                .Select(g => new Tax { Impuesto = g.Key.Impuesto, TipoFactor = g.Key.TipoFactor, Tasa = g.Key.Tasa, Importe = g.Sum(t => t.Importe ?? 0) })
                .ToList();
            var retenciones = Conceptos.SelectMany(c => c.Retenciones)
                .GroupBy(t => t.Impuesto)
                .Select(g => new Tax { Impuesto = g.Key, Importe = g.Sum(t => t.Importe ?? 0) })
                .ToList();
            if (traslados.Count + retenciones.Count == 0) return;

            w.WriteStartElement("cfdi", "Impuestos", NsCfdi);
            if (retenciones.Count > 0) Attr(w, "TotalImpuestosRetenidos", Money(TotalRetenciones));
            if (traslados.Count > 0) Attr(w, "TotalImpuestosTrasladados", Money(TotalTraslados));
            WriteTaxList(w, "Retenciones", "Retencion", retenciones, false);
            WriteTaxList(w, "Traslados", "Traslado", traslados, false);
            w.WriteEndElement();
        }

        void WritePayroll(XmlWriter w)
        {
            var n = Nomina;
            w.WriteStartElement("nomina12", "Nomina", NsNomina);
            Attr(w, "Version", "1.2");
            Attr(w, "TipoNomina", "O");
            Attr(w, "FechaPago", n.FechaPago);
            Attr(w, "FechaInicialPago", n.FechaInicialPago);
            Attr(w, "FechaFinalPago", n.FechaFinalPago);
            Attr(w, "NumDiasPagados", n.NumDiasPagados);
            if (n.Percepciones.Count > 0) Attr(w, "TotalPercepciones", Money(n.TotalPercepciones));
            if (n.Deducciones.Count > 0) Attr(w, "TotalDeducciones", Money(n.TotalDeducciones));
            if (n.OtrosPagos.Count > 0) Attr(w, "TotalOtrosPagos", Money(n.TotalOtrosPagos));

            if (!string.IsNullOrEmpty(n.RegistroPatronal))
            {
                w.WriteStartElement("nomina12", "Emisor", NsNomina);
                Attr(w, "RegistroPatronal", n.RegistroPatronal);
                w.WriteEndElement();
            }

            w.WriteStartElement("nomina12", "Receptor", NsNomina);
            foreach (var kv in n.Receptor) Attr(w, kv.Key, kv.Value);
            w.WriteEndElement();

            if (n.Percepciones.Count > 0)
            {
                w.WriteStartElement("nomina12", "Percepciones", NsNomina);
                Attr(w, "TotalSueldos", Money(n.TotalPercepciones));
                Attr(w, "TotalGravado", Money(n.Percepciones.Sum(p => p.Gravado)));
                Attr(w, "TotalExento", Money(n.Percepciones.Sum(p => p.Exento)));
                foreach (var p in n.Percepciones)
                {
                    w.WriteStartElement("nomina12", "Percepcion", NsNomina);
                    Attr(w, "TipoPercepcion", p.Tipo);
                    Attr(w, "Clave", p.Clave);
                    Attr(w, "Concepto", p.Concepto);
                    Attr(w, "ImporteGravado", Money(p.Gravado));
                    Attr(w, "ImporteExento", Money(p.Exento));
                    w.WriteEndElement();
                }
                w.WriteEndElement();
            }

            if (n.Deducciones.Count > 0)
            {
                decimal isr = n.Deducciones.Where(d => d.Tipo == "002").Sum(d => d.Importe);
                w.WriteStartElement("nomina12", "Deducciones", NsNomina);
                Attr(w, "TotalOtrasDeducciones", Money(n.TotalDeducciones - isr));
                if (isr > 0) Attr(w, "TotalImpuestosRetenidos", Money(isr));
                WritePayrollItems(w, "Deduccion", "TipoDeduccion", n.Deducciones);
                w.WriteEndElement();
            }

            if (n.OtrosPagos.Count > 0)
            {
                w.WriteStartElement("nomina12", "OtrosPagos", NsNomina);
                WritePayrollItems(w, "OtroPago", "TipoOtroPago", n.OtrosPagos);
                w.WriteEndElement();
            }

            w.WriteEndElement(); // Nomina
        }

        /// <summary>Deductions and other payments: type, key, concept and one amount each.</summary>
        static void WritePayrollItems(XmlWriter w, string itemName, string typeAttr, List<PayrollItem> items)
        {
            foreach (var i in items)
            {
                w.WriteStartElement("nomina12", itemName, NsNomina);
                Attr(w, typeAttr, i.Tipo);
                Attr(w, "Clave", i.Clave);
                Attr(w, "Concepto", i.Concepto);
                Attr(w, "Importe", Money(i.Importe));
                w.WriteEndElement();
            }
        }
    }
}
