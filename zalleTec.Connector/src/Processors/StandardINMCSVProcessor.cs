/*
 * Turns a three-line payroll CSV file into the JSON result object the processor returns. ParseFile
 * builds the result with CreateResultObject and hands the processing stream to LoadCsv, which
 * reads the first line as a header row, drops the second and parses the third as the single data
 * record. getTopHeaders turns the header row into a map from section name to column index, keeping
 * the four repeating group markers as lists of indexes. processData then reads each value at a
 * fixed offset from those indexes and builds the conceptos, datos_factura, method and nomina
 * entries that LoadCsv merges into the result.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using System.Xml.XPath;
using zalleTec.Utilities;
using LumenWorks.Framework.IO.Csv;

namespace zalleTec.Connector.Processors
{
    [Processor("standard-inm-csv-processor", @"(?i).*\.inm", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
    public class StandardInmCsvProcessor: BaseStandardCfdfProcessor
    {
        private string _regimenFiscal;
        /// <summary>
        /// Copied unchanged into datos_factura.RegimenFiscal of every record processData builds.
        /// The CSV never supplies it, so it must be set before parsing for the value to appear.
        /// </summary>
        public string RegimenFiscal
        {
            get { return _regimenFiscal; }
            set { _regimenFiscal = value; }
        }

        /// <summary>
        /// Reads from the ProcessingFileStream held by the base class. The parameters are used only
        /// by CreateResultObject.
        /// </summary>
        internal override JObject ParseFile(IDictionary<string, object> parameters)
        {
            var retObj = CreateResultObject(parameters);

            LoadCsv(ProcessingFileStream,ref retObj);

            return retObj;

        }

        protected void LoadCsv(Stream stream,ref JObject result)
        {
            // The configured encoding decides how header cells decode, and they are compared as
            // exact strings. Accented names such as "Percepción" therefore only match when that
            // encoding fits the file.
            StreamReader mainStream= new StreamReader(stream, Cfg.FileEncoding);
            JObject topHeader;
            JArray conceptos = new JArray(); //[item1,item2,item3]
            result.Add("conceptos", conceptos);

            // Reading order matters: line one is the header row, line two is read and dropped, and
            // line three is the only record parsed, so any later lines are ignored. A file with
            // fewer than three lines passes null to StringReader, which throws
            // ArgumentNullException.
            getTopHeaders(mainStream.ReadLine(),out topHeader);
            mainStream.ReadLine();
            // The receipt is merged into the result, so the values set by CreateResultObject stay
            // and its concept goes into the conceptos array added above.
            JObject receipt;
            processData(mainStream.ReadLine(),out receipt, topHeader);
            result.Merge(receipt);
        }

        protected string[] getTopHeaders(string csvContent, out JObject jObj)
        {
            CsvReader readerStrs = new CsvReader(new StringReader(csvContent), false);
            readerStrs.MissingFieldAction = MissingFieldAction.ReplaceByEmpty;
            // The column count bounds the scan below. Empty cells still count as columns, so
            // header indexes stay aligned with the data row.
            int total_columns = readerStrs.FieldCount;
            readerStrs.ReadNextRecord();
            jObj = new JObject();

            JArray percepciones = new JArray();
            JArray deducciones = new JArray();
            JArray incapacidad = new JArray();
            JArray horasExtras = new JArray();

            for (var i = 0; i < total_columns; i++)
            {
                // Blank cells are skipped, so only labelled columns are mapped. Each occurrence of
                // the four group names is collected as its own start index. Any other name maps to
                // one index, and a name seen twice keeps its last column. Example: cells ",Datos
                // del Recibo,,Percepción,,,,,Percepción" give "Datos del Recibo": 1 and
                // "Percepción": [3, 8].
                if (!string.IsNullOrWhiteSpace(readerStrs[i]))
                {

                    if (string.Equals(readerStrs[i], "Percepción"))
                    {
                        percepciones.Add(i);
                        continue;
                    }

                    if (string.Equals(readerStrs[i], "Deducción"))
                    {
                        deducciones.Add(i);
                        continue;
                    }

                    if (string.Equals(readerStrs[i], "Incapacidad"))
                    {
                        incapacidad.Add(i);
                        continue;
                    }

                    if (string.Equals(readerStrs[i], "Horas Extra"))
                    {
                        horasExtras.Add(i);
                        continue;
                    }

                    jObj[readerStrs[i]] = i;

                }
            }

            // The four group keys are always written, even as empty arrays, so the loops in
            // processData always have a list to enumerate.
            jObj["Percepción"] = percepciones;
            jObj["Deducción"] = deducciones;
            jObj["Incapacidad"] = incapacidad;
            jObj["Horas Extra"] = horasExtras;


            return new string[1];
        }
        
        protected string[] processData(string csvContent, out JObject jObj,JObject map)
        {
            CsvReader readerStrs = new CsvReader(new StringReader(csvContent), false);
            readerStrs.MissingFieldAction = MissingFieldAction.ReplaceByEmpty;
            int total_columns = readerStrs.FieldCount;
            readerStrs.ReadNextRecord();
            jObj = new JObject();

            JArray percepciones = new JArray();
            JArray deducciones = new JArray();
            JArray incapacidad = new JArray();
            JArray horasExtras = new JArray();

            int con_start,rece_start,per_start,ded_start,pay_start,rec_start,rece_address_start;

            // All seven section names must be in the header map: for a missing key GetValue
            // returns null and ToString throws. The stored value is an integer, so TryParse
            // succeeds; if it did not, the start would fall back to 0.
            int.TryParse(map.GetValue("Datos del Concepto").ToString(), out con_start);
            int.TryParse(map.GetValue("Datos del Recibo").ToString(), out rece_start);
            int.TryParse(map.GetValue("Percepciones").ToString(), out per_start);
            int.TryParse(map.GetValue("Deducciones").ToString(), out ded_start);
            int.TryParse(map.GetValue("Datos de la Nómina").ToString(), out pay_start);
            int.TryParse(map.GetValue("Datos del Receptor").ToString(), out rec_start);
            int.TryParse(map.GetValue("Domicilio").ToString(), out rece_address_start);

            var conceptos = new JObject();
            var detalles = new JObject();
            var nomina = new JObject();

            // Each value below is read at a fixed offset from its section start. Example: with
            // "Datos del Recibo" at column 10, serie is column 10 and folio_interno column 11,
            // while subTotal, valorUnitario and importe all come from column 22.
            conceptos["descripcion"] = readerStrs[con_start + 1];
            conceptos["valorUnitario"] = readerStrs[rece_start + 12];
            conceptos["importe"] = readerStrs[rece_start+12];

            //conceptos format [item1,item2,item3...]
            JArray conceptosList = new JArray();
            conceptosList.Add(conceptos);
            jObj["conceptos"] = conceptosList;

            detalles["folio_interno"] = readerStrs[rece_start + 1];
            detalles["serie"] = readerStrs[rece_start];
            detalles["RegimenFiscal"] = RegimenFiscal;
            detalles["LugarExpedicion"] = readerStrs[rece_start + 7];
            detalles["Moneda"] = readerStrs[rece_start + 4];
            detalles["metodoDePago"] = readerStrs[rece_start + 6];
            detalles["NumCtaPago"] = readerStrs[rece_start+8];
            detalles["condicionesDePago"] = readerStrs[rece_start+3];
            detalles["ret_isr"] = readerStrs[rece_start + 14];
            detalles["subTotal"] = readerStrs[rece_start + 12];
            detalles["total"] = readerStrs[rece_start + 16];
            detalles["descuento"] = readerStrs[rece_start + 13];
            detalles["totalGravadoPercepciones"] = readerStrs[per_start];
            detalles["totalExentoPercepciones"] = readerStrs[per_start+1];
            detalles["totalGravadoDeducciones"] = readerStrs[ded_start];
            detalles["totalExentoDeducciones"] = readerStrs[ded_start + 1];

            nomina["RegistroPatronal"] = readerStrs[pay_start];
            nomina["NumEmpleado"] = readerStrs[rec_start];
            nomina["CURP"] = readerStrs[pay_start+1];
            // TipoRegimen is the first column of the concept section, and the description is the
            // column after it.
            nomina["TipoRegimen"] = readerStrs[con_start];
            nomina["NumSeguridadSocial"] = readerStrs[pay_start+2];
            nomina["FechaPago"] = readerStrs[pay_start + 3];
            nomina["FechaInicialPago"] = readerStrs[pay_start + 4];
            nomina["FechaFinalPago"] = readerStrs[pay_start + 5];
            nomina["NumDiasPagados"] = readerStrs[pay_start + 6];
            nomina["Departamento"] = readerStrs[pay_start + 7];
            nomina["CLABE"] = readerStrs[pay_start + 8];
            nomina["Banco"] = readerStrs[pay_start + 9];
            nomina["FechaInicioRelLaboral"] = readerStrs[pay_start + 10];
            nomina["Antiguedad"] = readerStrs[pay_start + 11];
            nomina["Puesto"] = readerStrs[pay_start + 12];
            nomina["TipoContrato"] = readerStrs[pay_start + 13];
            nomina["TipoJornada"] = readerStrs[pay_start + 14];
            nomina["PeriodicidadPago"] = readerStrs[pay_start + 15];
            nomina["SalarioBaseCotApor"] = readerStrs[pay_start + 16];
            nomina["RiesgoPuesto"] = readerStrs[pay_start + 17];
            nomina["SalarioDiarioIntegrado"] = readerStrs[pay_start + 18];

            // Receiver data sits at offsets from the employee number: rfc at +1, nombre at +2 and
            // correo at +3.
            nomina["nombre"] = readerStrs[rec_start+2];
            nomina["rfc"] = readerStrs[rec_start+1];
            // Columns +4 and +5 after the Domicilio start are not read, so municipio begins at +6.
            nomina["calle"] = readerStrs[rece_address_start];
            nomina["noExterior"] = readerStrs[rece_address_start+1];
            nomina["noInterior"] = readerStrs[rece_address_start + 2];
            nomina["colonia"] = readerStrs[rece_address_start + 3];
            nomina["municipio"] = readerStrs[rece_address_start+6];
            nomina["estado"] = readerStrs[rece_address_start + 7];
            nomina["pais"] = readerStrs[rece_address_start+8];
            nomina["codigoPostal"] = readerStrs[rece_address_start+9];
            nomina["correo"] = readerStrs[rec_start+3];

            // Each Percepción index starts a five-column group: type, key, concept, taxed amount
            // and exempt amount. A group whose second column is blank counts as empty and is
            // skipped, so unused slots in the row produce no entry. Example: Percepción at column
            // 40 reads columns 40 to 44, unless column 41 is blank.
            foreach (JToken token in map["Percepción"])
            {
                var obj = new JObject();
                int start;
                int.TryParse(token.ToString(), out start);

                if (String.IsNullOrWhiteSpace(readerStrs[start + 1]))
                    continue;

                obj["TipoPercepcion"] = readerStrs[start];
                obj["ClavePercepcion"] = readerStrs[start + 1];
                obj["ConceptoPercepcion"] = readerStrs[start + 2];
                obj["ImporteGravadoPercepcion"] = readerStrs[start + 3];
                obj["ImporteExentoPercepcion"] = readerStrs[start + 4];

                percepciones.Add(obj); //Add obj to array
            }

            // Deductions use the same five-column layout and blank-key skip as perceptions.
            foreach (JToken token in map["Deducción"])
            {
                var obj = new JObject();
                int start;
                int.TryParse(token.ToString(), out start);

                if (String.IsNullOrWhiteSpace(readerStrs[start + 1]))
                    continue;

                obj["TipoDeduccion"] = readerStrs[start];
                obj["ClaveDeduccion"] = readerStrs[start + 1];
                obj["ConceptoDeduccion"] = readerStrs[start + 2];
                obj["ImporteGravadoDeduccion"] = readerStrs[start + 3];
                obj["ImporteExentoDeduccion"] = readerStrs[start + 4];

                deducciones.Add(obj); //Add obj to array
            }

            // Overtime groups span four columns, and the blank check is on the overtime type at
            // start + 1.
            foreach (JToken token in map["Horas Extra"])
            {
                var obj = new JObject();
                int start;
                int.TryParse(token.ToString(), out start);

                if (String.IsNullOrWhiteSpace(readerStrs[start + 1]))
                    continue;

                obj["DiasHorasExtra"] = readerStrs[start];
                obj["TipoHorasExtra"] = readerStrs[start + 1];
		        obj["HorasExtra"]  = readerStrs[start + 2];
		        obj["ImportePagadoHorasExtra"] = readerStrs[start + 3];

                horasExtras.Add(obj); //Add obj to array
            }

            // Incapacity groups span three columns and are skipped when the incapacity type at
            // start + 1 is blank.
            foreach (JToken token in map["Incapacidad"])
            {
                var obj = new JObject();
                int start;
                int.TryParse(token.ToString(), out start);

                if (String.IsNullOrWhiteSpace(readerStrs[start + 1]))
                    continue;

                obj["DiasIncapacidad"] = readerStrs[start];
			    obj["TipoIncapacidad"] = readerStrs[start + 1];
                obj["DescuentoIncapacidad"] = readerStrs[start + 2];

                incapacidad.Add(obj); //Add obj to array
            }

            // Perceptions and deductions are always written, possibly as empty arrays.
            // incapacidades and horasExtras appear only when at least one group was filled.
            nomina["percepciones"] = percepciones;
            nomina["deducciones"] = deducciones;

            

            if (incapacidad.Count() > 0)
            nomina["incapacidades"] = incapacidad;

            if (horasExtras.Count() > 0)
            nomina["horasExtras"] = horasExtras;

            jObj["datos_factura"] = detalles;
            // The method name is a fixed value, the same in every record this processor produces.
            jObj["method"] = "nomina2cfdi"; ;
            jObj["nomina"] = nomina;
            
            return new string[1];
        }
    }
}
