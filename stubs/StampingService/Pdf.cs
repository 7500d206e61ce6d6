// Stand-in for the remote stamping web service, written from what the connector sends and reads.
// This file renders the small PDF returned in pdfBase64: a hand-written PDF 1.4 with one page of
// text lines, kept to 7-bit ASCII. The connector writes the file from the bytes as received.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace StampingService
{
    internal static class Pdf
    {
        const int MaxConceptLines = 25;

        public static byte[] Render(Cfdi c)
        {
            var lines = new List<string>
            {
                (c.IsPayroll ? "Recibo de nomina" : "Factura") + " - CFDI 3.3 (tipo " + c.TipoDeComprobante + ")",
                "",
                "Emisor:   " + c.EmisorRfc + "  " + c.EmisorNombre,
                "Receptor: " + c.ReceptorRfc + "  " + c.ReceptorNombre,
                "Serie-Folio: " + (c.SerieFolio ?? "-"),
                "UUID: " + c.Uuid,
                "Fecha: " + c.Fecha + "   Timbrado: " + c.FechaTimbrado,
                "",
                "Conceptos:",
            };
            foreach (var l in c.Conceptos.Take(MaxConceptLines))
                lines.Add(string.Format(CultureInfo.InvariantCulture, "  {0} x {1} @ {2} = {3}",
                    l.Cantidad.ToString("0.######", CultureInfo.InvariantCulture), l.Descripcion,
                    Cfdi.Money(l.ValorUnitario), Cfdi.Money(l.Importe)));
            if (c.Conceptos.Count > MaxConceptLines)
                lines.Add("  ... y " + (c.Conceptos.Count - MaxConceptLines) + " concepto(s) mas");
            lines.Add("");
            lines.Add("Subtotal: " + Cfdi.Money(c.SubTotal));
            if (c.Descuento > 0) lines.Add("Descuento: " + Cfdi.Money(c.Descuento));
            if (c.TotalTraslados > 0) lines.Add("Impuestos trasladados: " + Cfdi.Money(c.TotalTraslados));
            if (c.TotalRetenciones > 0) lines.Add("Impuestos retenidos: " + Cfdi.Money(c.TotalRetenciones));
            lines.Add("Total: " + Cfdi.Money(c.Total) + " " + c.Moneda);

            var content = new StringBuilder("BT\n/F1 10 Tf\n14 TL\n50 750 Td\n");
            foreach (var line in lines) content.Append('(').Append(Escape(line)).Append(") Tj T*\n");
            content.Append("ET\n");
            string stream = content.ToString();

            var objects = new[]
            {
                "<< /Type /Catalog /Pages 2 0 R >>",
                "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
                "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
                "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
                "<< /Length " + stream.Length + " >>\nstream\n" + stream + "endstream",
            };

            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (int i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length); // ASCII only, so characters and bytes count alike
                pdf.Append(i + 1).Append(" 0 obj\n").Append(objects[i]).Append("\nendobj\n");
            }
            int xref = pdf.Length;
            pdf.Append("xref\n0 ").Append(objects.Length + 1).Append('\n');
            pdf.Append("0000000000 65535 f \n");
            foreach (var o in offsets) pdf.Append(o.ToString("D10", CultureInfo.InvariantCulture)).Append(" 00000 n \n");
            pdf.Append("trailer\n<< /Size ").Append(objects.Length + 1).Append(" /Root 1 0 R >>\n");
            pdf.Append("startxref\n").Append(xref).Append("\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }

        /// <summary>Accents are dropped and the string delimiters escaped, leaving printable ASCII.</summary>
        static string Escape(string s)
        {
            var sb = new StringBuilder();
            foreach (char ch in (s ?? "").Normalize(NormalizationForm.FormD))
            {
                if (CharUnicodeInfo.GetUnicodeCategory(ch) == UnicodeCategory.NonSpacingMark) continue;
                if (ch == '(' || ch == ')' || ch == '\\') sb.Append('\\').Append(ch);
                else if (ch >= 32 && ch < 127) sb.Append(ch);
                else sb.Append('?');
            }
            return sb.ToString();
        }
    }
}
