/*
 * Turns a fixed-width text invoice into the standard invoice request JSON. ParseFile reads the
 * processing stream, drops blank and marker lines, and hands the rest to ParseLines. ParseLines
 * stores each line in sourceData, either as a header label and value or, between the Detalle and
 * Totales markers, as a line item. transform2cfdfStd then maps sourceData, with the tax,
 * RegimenFiscal and sucursal properties, into datos_factura, cliente and conceptos. RegimenFiscal
 * must be set before parsing, and tax must be set too whenever there are line items.
 */
using System;
using System.Collections.Generic;
using System.IO;
using zalleTec.Connector.Exceptions;
using Newtonsoft.Json.Linq;

namespace zalleTec.Connector.Processors
{
    /// <summary>
    /// Sellerio SPF generic formato procesor
    /// </summary>
    [Processor("sellerio-cfdf-spf", @"(?i).*\.spf$", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
    public class SellerioCfdfSpfProcessor : StandardCfdfCsvProcessor
    {
        private JObject result;
        private StreamReader reader;

        /// <summary>
        /// Width of the label column: the first 14 characters of a header line form the key and the
        /// rest form the value.
        /// </summary>
        protected int limiterLenght = 14;
        protected int charsDelimiter = 14;

        /// <summary>
        /// Rebuilt on each ParseLines call; it holds the flat header pairs plus a "concepts" array,
        /// and is returned whole as datos_extra.
        /// </summary>
        protected JObject sourceData;

        /// <summary>
        /// A percentage held as text, for example "16", which gives a rate of 0.16.
        /// </summary>
        public string tax { get; set; }
        public string RegimenFiscal { get; set; }
        public string sucursal { get; set; }

        public SellerioCfdfSpfProcessor() { }

        internal override JObject ParseFile(IDictionary<string, object> parameters)
        {
            reader = new StreamReader(ProcessingFileStream, Cfg.FileEncoding);
            List<string> lines = new List<string>();

            // Reduce lines at once
            while (!this.reader.EndOfStream)
            {
                string line = reader.ReadLine();
                string marker = line.Trim();

                // Blank lines and the start and end marker lines are dropped before parsing. The
                // other lines are kept untrimmed, so the fixed-width columns keep their offsets.
                if (marker == string.Empty || marker == "XXXINICIO" || marker == "XXXFINDO") continue;
                lines.Add(line);
            }

            result = ParseLines(lines);
            // Added after the transform, whose result object has no "method" key of its own.
            result["method"] = "nueva_factura";

            return result;
        }

        protected JObject ParseLines(List<string> lines)
        {
            sourceData = new JObject();

            JArray concepts = new JArray();
            JObject concept = new JObject();

            bool details = false;
            string firstColumn, label, value;

            foreach (string line in lines)
            {
                // Shorter lines would make Substring(0, 14) throw, so they are skipped.
                if (line.Length < limiterLenght) continue;

                firstColumn = line.Substring(0, 3).Trim();
                // This check runs before the Detalle and Totales checks, but the "===" check runs
                // after them, so a separator line whose value column reads Detalle still switches
                // modes.
                if (firstColumn == "XXX" || firstColumn == "Num") continue;

                label = line.Substring(0, limiterLenght).Trim();
                value = line.Substring(limiterLenght).Trim();

                // Header lines that come after Totales are stored as label and value pairs again.
                if (value == "Detalle") { details = true; continue; }
                if (value == "Totales") { details = false; continue; }

                if (firstColumn == "===") continue;

                // A repeated label overwrites the earlier value.
                if (!details) { this.sourceData[label] = value; continue;}
                
                // Item columns are fixed: characters 8–13 are the quantity, 14–224 the
                // description, 225–242 the price, 243–256 the amount, and the rest the unit. A
                // detail line shorter than 257 characters makes Substring throw
                // ArgumentOutOfRangeException.
                concept = new JObject();
                concept["q"] =      line.Substring(8, 6).Trim();
                concept["desc"] =   line.Substring(14, 211).Trim();
                concept["precio"] = line.Substring(225, 18).Trim();
                concept["importe"] =    line.Substring(243, 14).Trim();
                concept["udm"] =    line.Substring(257).Trim();

                concepts.Add(concept);
            }
            
            sourceData["concepts"] = concepts;

            return this.transform2cfdfStd();
        }

        public JObject transform2cfdfStd()
        {
            JArray concepts = new JArray();
            foreach(JObject it in sourceData["concepts"])
            {
                var conc = new JObject();
                conc["Unidad"] = it["udm"];
                conc["Cantidad"] = it["q"];
                conc["Descripcion"] = it["desc"];
                conc["ValorUnitario"] = it["precio"];
                // Uses the unit price, not the amount or the quantity, parsed with the current
                // culture. For example, precio "100.00" with tax "16" gives 100 × 0.16 = 16.
                conc["Impuesto"] = (Double.Parse(it["precio"].ToString()) * (Double.Parse(tax.ToString()) / 100));
                conc["porcentaje_imp"] = tax;
                concepts.Add( conc );
            }

            JObject datos_factura = new JObject();
            datos_factura["RegimenFiscal"] = RegimenFiscal.Trim();
            // Gives "Localidad, Municipio". If either key is missing, its token is null and
            // ToString throws NullReferenceException.
            datos_factura["LugarExpedicion"] = ( sourceData["Localidad"].ToString()
                + ", " + sourceData["Municipio"].ToString()) ;
            datos_factura["Moneda"] = sourceData["Moneda"];
            datos_factura["TipoDeComprobante"] = 0; // Como de costumbre se requiere el cero principal
            // Strips angle brackets, so "<01>" becomes "01".
            datos_factura["MetodoPago"] = sourceData["MetodoPago"].ToString().Replace("<", "").Replace(">" , "");
            datos_factura["CondicionesDePago"]  = sourceData["Pago"];
            datos_factura["Serie"]  = sourceData["Serie"];
            datos_factura["folio_interno"]  = sourceData["Folio"];
            datos_factura["totalTrasladado"]  = sourceData["MontoImp1"];
            datos_factura["impuesto_extra"]  = sourceData["MontoImp2"];

            // NumCten = 0000...4 digits valid bank account
            if(sourceData["NroCtaPago"].ToString().Length == 4 && int.Parse(sourceData["NroCtaPago"].ToString()) > 0)
            {
                // Reached only when the value has exactly four characters and is positive: "1234"
                // passes, while "0000" and "12345" do not. Four non-digit characters make
                // int.Parse throw FormatException.
                datos_factura["NumCtaPago"]  = sourceData["NroCtaPago"];
            }

            // A null value is skipped, and so are "0" and "000". Non-numeric text makes int.Parse
            // throw.
            if (sucursal != null && int.Parse(sucursal) != 0) datos_factura["no_sucursal"] = sucursal;

            JObject cliente = new JObject();
            // A missing source key leaves a null value here rather than throwing.
            cliente["Nombre"] = sourceData["RNombre"]; /* Nombre*/
            cliente["Rfc"] = sourceData["RRFC"];  /* Rfc */
            cliente["calle"] = sourceData["RCalle"];  /* Dom Calle */
            cliente["colonia"] = sourceData["RColon"]; /* Colonia */
            cliente["municipio"] = sourceData["RMunic"];  /* Municipio */
            cliente["estado"] = sourceData["REdo"];  /* Estado */
            cliente["pais"] = sourceData["RPais"];  /* Codigo Pais Receptor */
            cliente["codigoPostal"] = sourceData["RCP"];  /* Codigo Postal*/
            cliente["email"] = sourceData["Ppers1"]; /* Correo ? */

            JObject result = new JObject();
            result["datos_factura"] = datos_factura;
            result["cliente"] = cliente;
            result["conceptos"] = concepts;
            result["createAddendaSELLERIO"] = true;
            result["datos_extra"] = sourceData;

            return result;
        }

        /// <summary>
        /// Always throws, so it never returns.
        /// </summary>
        protected void except(string msg)
        {
            throw new InvoiceFormatException(msg);
        }
    }
}
