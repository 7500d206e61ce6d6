/*
 * Turns a CSV file into one JObject describing an invoice, receipt or payroll document. The first
 * two-line pair becomes datos_factura. The second pair decides the document type and supplies the
 * client, the first concept or the payroll data, and the rest of the stream is read according to
 * that type. For invoices whose second pair has a UsoCFDI column, each remaining pair is tagged by
 * its column names, stored as separator-joined strings and rescanned by one loader per node. After
 * loading, columns named in square brackets move into datos_extra, and columns named in angle
 * brackets are lifted out of datos_factura onto the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using LumenWorks.Framework.IO.Csv;
using Newtonsoft.Json.Linq;
using zalleTec.Utilities;
using zalleTec.Connector.Services;
using zalleTec.Connector.Processors;

namespace zalleTec.Connector.Processors
{
    /// <summary>
    /// Registered under "standard-cfdf-csv" for file names that end in ".csv" in any letter case,
    /// so "A.CSV" matches as well as "a.csv".
    /// </summary>
    [Processor("standard-cfdf-csv", @"(?i).*\.csv$", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
    public class StandardCfdfCsvProcessor : BaseStandardCfdfProcessor
    {
        // Joins the cells of the 3.3 header/body lines; a control character that CSV text does
        // not hold, so a value with ";" or "," stays one cell.
        private const char DataLineSeparator = '\u001F';

        internal override JObject ParseFile(IDictionary<string, object> parameters)
        {
            JObject result = CreateResultObject(parameters);

            LoadCsv(ProcessingFileStream, ref result);
            FixExtraData(ref result);
            FixMetadata(ref result);

            return result;
        }

        /// <summary>
        /// Expects the file as header/value line pairs. Pair one is the general invoice data, pair
        /// two decides the document type, and what follows depends on that type. One StreamReader
        /// serves the whole file, so each later reader continues exactly where the previous step
        /// stopped.
        /// </summary>
        protected void LoadCsv(Stream stream, ref JObject result)
        {
            StreamReader reader = new StreamReader(stream, Cfg.FileEncoding);
            string[] headers;

            //leer conceptos
            JArray concepts = new JArray();
            // Added before any concept is read, so every branch below, and FixExtraData later,
            // finds the array in the result even when it stays empty.
            result.Add("conceptos", concepts);

            //leer datos generales
            JObject header;
            // ReadLine returns null at the end of the stream, and concatenating null gives an
            // empty string, so a missing line is parsed as empty text rather than passed on as
            // null.
            GetOneLineObject(reader.ReadLine() + "\n" + reader.ReadLine(), out header);
            result.Add("datos_factura", header);

            //leer el tipo de comprobante
            headers = GetOneLineObject(reader.ReadLine() + "\n" + reader.ReadLine(), out header);
            // Only the header names of the second pair choose the branch; see GuessTicketType for
            // which column wins. GuessTicketType returns only these three values, so the switch
            // needs no default.
            switch (GuessTicketType(headers))
            {
                case TicketTypesEnum.Receipt:
                    // Receipt: the second pair is itself the first concept, and the remaining
                    // lines are more concepts that reuse its header names. LoadConcepts therefore
                    // receives those names and treats every remaining line as data.
                    result["method"] = "nuevo_recibo";
                    concepts.Add(header);
                    LoadConcepts(reader, concepts, headers);
                    break;

                case TicketTypesEnum.Invoice:
                    // Invoice: the second pair describes the client.
                    result["method"] = "nueva_factura";
                    result["cliente"] = header;
                    // A UsoCFDI column selects the line-pair format, in which every later pair is
                    // tagged by LoadConcepts33 and distributed by the node loaders. Otherwise the
                    // rest of the file is one plain CSV table, whose first remaining line is the
                    // header row for all concepts.
                    if (version33(headers))
                    {
                        List<string> dataLines = new List<string>();
                        ((JObject)result["datos_factura"]).Add("Version", "3.3");
                        // Reads the rest of the file, fills concepts and returns the tagged lines,
                        // which each loader below scans again from the start. The loaders only
                        // read the list, so their order here fixes only the property order in
                        // datos_factura and Complementos.
                        dataLines = LoadConcepts33(reader, concepts);

                        JObject impuestos = cargarNodoImpues33(dataLines);
                        // Impuestos is added only when at least one totals line or document-level
                        // tax line was found.
                        if (impuestos.Count > 0)
                            ((JObject)result["datos_factura"]).Add("Impuestos", impuestos);

                        // Each complement becomes its own single-key object in this array, in the
                        // fixed order Pagos, ComercioExterior, Nomina, INE, for example
                        // [{"Pagos":{"Pago":[...]}},{"INE":{...}}].
                        JArray complementos = new JArray();

                        JObject cfdiRelacionado = cargarNodoCfdiRelacionado(dataLines);
                        if (cfdiRelacionado.Count > 0)
                            ((JObject)result["datos_factura"]).Add("CfdiRelacionados", cfdiRelacionado);

                        
                        //Complemento Pagos
                        JArray dataPagos = new JArray();
                        dataPagos = cargarNodoPagos33(dataLines);
                        // The payment array the loader returns is wrapped twice, as Pagos.Pago.
                        if (dataPagos.HasValues)
                        {
                            JObject pagosNode = new JObject();
                            JObject complNodePag = new JObject();
                            pagosNode.Add("Pago",dataPagos);
                            complNodePag.Add("Pagos", pagosNode); 
                            complementos.Add(complNodePag);
                        }
                        //Complemento Comercio
                        JObject comercio = new JObject();
                        comercio = cargarNodoComercio33(dataLines);
                        JObject complNodeCom;
                        if (comercio.HasValues)
                        {
                            complNodeCom = new JObject();
                            complNodeCom.Add("ComercioExterior", comercio);
                            complementos.Add(complNodeCom);
                        }
                        //Complemento Nomina
                        JObject nomina = new JObject();
                        nomina = cargarNodoNomina33(dataLines);
                        if (nomina.HasValues)
                        {
                            complNodeCom = new JObject();
                            complNodeCom.Add("Nomina", nomina);
                            complementos.Add(complNodeCom);
                        }
                        //Complemento Ine
                        JObject ine = new JObject();
                        ine = cargarNodoIne33(dataLines);
                        if (ine.HasValues)
                        {
                            complNodeCom = new JObject();
                            complNodeCom.Add("INE", ine);
                            complementos.Add(complNodeCom);
                        }

                        // Complementos is set only when at least one complement had content, so
                        // its absence means none was found.
                        if (complementos.HasValues)
                            result["Complementos"] = complementos;
                    }
                    else
                        LoadConcepts(reader, concepts);
                    break;

                case TicketTypesEnum.Payroll:
                    result["method"] = "nomina2cfdi";
                    // Payroll: the second pair holds the payroll data. LoadRemainingPayrollData
                    // extends it later in place through this same JObject reference.
                    JObject payrollData = header;
                    result["nomina"] = payrollData;
                    // The pair after the payroll data is read as the one concept of a payroll
                    // file.
                    GetOneLineObject(reader.ReadLine() + "\n" + reader.ReadLine(), out header);
                    concepts.Add(header);
                    // Everything after the concept pair is one CSV table with its own header row.
                    LoadRemainingPayrollData(reader, payrollData);
                    break;
            }
        }

        /// <summary>
        /// Moves each column written as "[name]" or "[name" out of datos_factura into a top-level
        /// datos_extra object, and out of each concept into that concept's own datos_extra. For
        /// example, a concept column "[Ref]" with value 7 ends up as datos_extra.Ref = 7 on that
        /// concept. A datos_extra object is created only when something was moved.
        /// </summary>
        private void FixExtraData(ref JObject result)
        {
            JObject extraData = new JObject();
            string extraDataKey;

            //pasar datos extra a campo esclusivo, por cabecera
            foreach (JProperty prop in result["datos_factura"].ToArray())
            {
                // The loop runs over a ToArray snapshot, which is what lets prop.Remove below run
                // inside the loop without changing the sequence being enumerated.
                if (prop.Name.StartsWith("["))
                {
                    extraDataKey = prop.Name;
                    // The closing "]" is optional: "[Ref]" and "[Ref" both give "Ref". Two columns
                    // that reduce to the same key make JObject.Add throw.
                    if (extraDataKey.EndsWith("]"))
                        extraDataKey = extraDataKey.Substring(1, extraDataKey.Length - 2);
                    else
                        extraDataKey = extraDataKey.Substring(1);
                    prop.Remove();
                    extraData.Add(extraDataKey, prop.Value);
                }
            }

            if (extraData.HasValues)
                result.Add("datos_extra", extraData);

            //por concepto
            foreach (JObject conc in result["conceptos"])
            {
                // A fresh object for each concept, so extra data never mixes between concepts. The
                // cast in the loop header needs every entry of conceptos to be a JObject, which
                // holds for all branches of LoadCsv.
                extraData = new JObject();
                foreach (JProperty prop in conc.Properties().ToArray())
                {
                    if (prop.Name.StartsWith("["))
                    {
                        extraDataKey = prop.Name;
                        if (extraDataKey.EndsWith("]"))
                            extraDataKey = extraDataKey.Substring(1, extraDataKey.Length - 2);
                        else
                            extraDataKey = extraDataKey.Substring(1);
                        prop.Remove();
                        extraData.Add(extraDataKey, prop.Value);
                    }
                }
                if (extraData.HasValues)
                    conc.Add("datos_extra", extraData);
            }
        }

        /// <summary>
        /// Lifts each datos_factura column written as "&lt;name&gt;" or "&lt;name" out of
        /// datos_factura and passes it to SetNonEmptyValue on the result under the bare name; for
        /// example, "&lt;serie&gt;" is passed as key "serie". Because it runs last, these keys are
        /// applied after everything LoadCsv put on the result.
        /// </summary>
        private void FixMetadata(ref JObject result)
        {
            JProperty prop;
            string propName;

            foreach (var p in result["datos_factura"].ToArray())
            {
                // The children of a JObject are JProperty instances, which this cast relies on.
                prop = (JProperty)p;

                if (prop.Name.StartsWith("<"))
                {
                    propName = prop.Name;
                    if (propName.EndsWith(">"))
                        propName = propName.Substring(1, propName.Length - 2);
                    else
                        propName = propName.Substring(1);
                    prop.Remove();
                    result.SetNonEmptyValue(propName, prop.Value);
                }
            }
        }
        
        /// <summary>
        /// Parses a small CSV text, normally a header line and a value line joined by "\n". Returns
        /// one JObject for the first data record, plus the header names. Empty or whitespace cells
        /// are left out of the object, so its keys are only the filled columns; LoadConcepts33
        /// depends on this to keep its name and value lists aligned.
        /// </summary>
        protected string[] GetOneLineObject(string csvContent, out JObject jObj, string[] headers = null)
        {
            // When the caller supplies names, the text has no header row and its first line is the
            // record.
            bool hasHeader = headers == null;
            CsvReader csv = new CsvReader(new StringReader(csvContent), hasHeader);
            csv.MissingFieldAction = MissingFieldAction.ReplaceByNull;
            // The loop below covers the FieldCount columns, not headers.Length. A value line
            // shorter than that gets null cells through ReplaceByNull, and the blank check skips
            // them.
            int dataCount = csv.FieldCount;
            headers = headers ?? csv.GetFieldHeaders();
            // Only one record is read; any further lines in the text are ignored.
            csv.ReadNextRecord();
            
            jObj = new JObject();
            for (int i = 0; i < dataCount; i++)
            {
                if (!string.IsNullOrWhiteSpace(csv[i]))
                    jObj[headers[i]] = csv[i];
            }

            return headers;
        }

        private TicketTypesEnum GuessTicketType(string[] headers)
        {
            // Payroll is checked first, so a file that has both NumEmpleado and rfc is treated as
            // payroll. The client's "Rfc" is matched in any letter case.
            if (headers.Contains("NumEmpleado"))
                return TicketTypesEnum.Payroll;
            else if (headers.Contains("rfc", StringComparer.OrdinalIgnoreCase))
                return TicketTypesEnum.Invoice;

            // A file with neither column is a receipt.
            return TicketTypesEnum.Receipt;
        }

        /// <summary>
        /// An exact, case-sensitive match on UsoCFDI; a column named "usocfdi" sends the file down
        /// the plain LoadConcepts path.
        /// </summary>
        private bool version33(string[] headers)
        {
            if (headers.Contains("UsoCFDI"))
                return true;

            return false;
        }

        /// <summary>
        /// Reads each remaining line as one concept. Without names, the first remaining line is
        /// taken as the header row; with names, as for receipts, every line is data. A concept
        /// without a filled Descripcion gets an empty one, so that key is always present.
        /// </summary>
        private void LoadConcepts(StreamReader reader, JArray concepts, string[] headers = null)
        {
            bool hasHeader = headers == null;
            // Wraps the shared StreamReader rather than the underlying stream, so reading resumes
            // right after the lines LoadCsv already took. StreamReader reads ahead into its
            // buffer, so opening the raw stream again would skip data.
            CsvReader csv = new CsvReader(reader, hasHeader);
            csv.MissingFieldAction = MissingFieldAction.ReplaceByNull;
            headers = headers ?? csv.GetFieldHeaders();
            JObject concept;

            while (csv.ReadNextRecord())
            {
                concept = new JObject();
                // Walks the header count, not the record's width; missing trailing cells come back
                // null and are skipped.
                for (int i = 0; i < headers.Length; i++)
                    if (!string.IsNullOrWhiteSpace(csv[i]))
                        concept[headers[i]] = csv[i];

                //complementar elementos requeridos
                if (concept["Descripcion"] == null)
                    concept["Descripcion"] = "";

                concepts.Add(concept);
            }
        }



        /// <summary>
        /// Reads the rest of the stream as header/value line pairs. It tags each pair by the
        /// columns it contains and stores it as two strings joined with DataLineSeparator. Tags
        /// come from an if/else chain in which the first matching column test wins. At the end it
        /// builds the concept array from those lines and returns them for the node loaders.
        /// </summary>
        private List<string> LoadConcepts33(StreamReader reader, JArray concepts)
        {
            List<string> dataLines = new List<string>();
            // Stays true until the document totals line is seen. It decides whether a tax line
            // belongs to the current concept or to the document.
            bool trasladosFirst = true;
            
            while (true)
            {
                List<string> headerList = new List<string>();
                List<string> bodyList = new List<string>();
                JObject header;
                string[] headers;

                //leer encabezado
                string headerLine = reader.ReadLine();

                ///solucion provisional por comillas o saltos de linea dentro del archivo
                // Only a line that ends with "..." goes on in the next line, so an ellipsis inside
                // a value is kept.
                if((headerLine != null)&&(headerLine.EndsWith("...")))
                {
                    // For example, "ABC..." followed by the line "DEF" gives "ABCDEF". Only one
                    // following line is joined, so a joined line that again ends in "..." keeps
                    // those dots.
                    headerLine = headerLine.Substring(0, headerLine.Length - 3);
                    headerLine += reader.ReadLine();
                }

                // The value line gets the same single-line continuation as the header line.
                string bodyLine = reader.ReadLine();
                
                if ((bodyLine != null) && (bodyLine.EndsWith("...")))
                {
                    bodyLine = bodyLine.Substring(0, bodyLine.Length - 3);
                    bodyLine += reader.ReadLine();
                }

                //leer el header

                headers = GetOneLineObject(headerLine + "\n" + bodyLine, out header);
                // This is the loop's only exit. At the end of the stream both reads return null
                // and the text is just "\n", and the loop depends on that text giving no header
                // names. A pair whose values are all blank still has header names; it only skips
                // the store below.
                if (headers.Length == 0)
                    break;

                // Iterates the parsed object, so only filled columns reach headerList and
                // bodyList, each name at the same index as its value.
                foreach (var heads in header)
                {
                    // Two header names and one value that arrive in a mangled form are replaced by
                    // the spellings given here; cargarNodoNomina33 compares against "Año".
                    if (heads.Key == "A¤o")
                        headerList.Add("Año");
                    else if (heads.Key == "Antig�edad")
                        headerList.Add("Antigüedad");
                    else
                        headerList.Add(heads.Key);

                    if (heads.Value.ToString() == "Pago de n�mina")
                        bodyList.Add("Pago de nómina");
                    else
                        bodyList.Add(heads.Value.ToString());

                }

                //Complemento Divisa
                
                if(headerList.Contains("ClaveProdServ"))
                {
                    // Concept line. The branches are tried in this order and the first hit decides
                    // the tag, so a line with ClaveProdServ is a concept whatever other columns it
                    // has.
                    bodyList.Insert(0, "conceptos");
                }
                //Complemento Impuestos nodo concepto
                else if (headerList.Contains("tipo_impuesto"))
                {
                    // The value of the first filled column, expected to be the tax kind, picks the
                    // tag. Example: names [tipo_impuesto, Base] with values [traslado, 100], seen
                    // before the totals line, end up as names [Base] and values
                    // [concepto_Traslados, 100] after the insert and the removal below.
                    if(bodyList[0] == "traslado")
                    {
                        // Tax lines that come before the document totals line belong to the
                        // last concept; tax lines after it belong to the document-level
                        // Impuestos node. The order of lines in the file therefore decides where
                        // each tax goes.
                        if (trasladosFirst)
                            bodyList.Insert(1, "concepto_Traslados");
                        else
                            bodyList.Insert(1, "impuesto_Traslados");
                    }
                        
                    if(bodyList[0] == "retencion")
                    {
                        if (trasladosFirst)
                            bodyList.Insert(1, "concepto_Retenciones");
                        else
                            bodyList.Insert(1, "impuesto_Retenciones");
                    }
                            
                    // Drops the tax-kind column from both lists. The tag is left at index 0 of the
                    // values, the same place the other branches insert it.
                    headerList.RemoveAt(0);
                    bodyList.RemoveAt(0);
                }
                //Complemento Concepto Parte
                else if (headerList.Contains("clave_parte"))
                {
                    // Part of the concept that comes before it.
                    bodyList.Insert(0, "Parte");
                }
                //Complemento Impuesto Nodo Traslados
                // Totals of withholdings alone come after the concepts' withholding lines; payroll
                // deductions, which also carry TotalImpuestosRetenidos, have no such lines before.
                else if (headerList.Contains("TotalImpuestosTrasladados") || (headerList.Contains("TotalImpuestosRetenidos") &&
                    dataLines.Exists(line => line.StartsWith("concepto_Retenciones"))))
                {
                    bodyList.Insert(0, "Impuestos");
                    // From here on, traslado and retencion lines go to the document-level
                    // Impuestos node instead of the last concept.
                    trasladosFirst = false;
                }
                //Complemento Pagos
                else if (headerList.Contains("FormaDePagoP")|| headerList.Contains("TipoCambioP"))
                {
                    // One payment; the docto_relacionado lines that follow are attached to it.
                    bodyList.Insert(0, "pagos");
                }
                else if (headerList.Contains("TipoCambioDR") || headerList.Contains("MetodoDePagoDR"))
                {
                    // Needs a pagos line earlier in the file, because cargarNodoPagos33 attaches
                    // this line to the last payment.
                    bodyList.Insert(0, "docto_relacionado");
                }
                //Complemento Comercio Externo
                else if (headerList.Contains("TipoOperacion") || headerList.Contains("ClaveDePedimento"))
                {
                    // Top-level foreign-trade attributes.
                    bodyList.Insert(0, "CCE");
                }
                else if (headerList.Contains("Calle")||headerList.Contains("CodigoPostal"))
                {
                    // Address lines: a Curp column marks the issuer and a NumRegIdTrib column the
                    // receiver; any other address belongs to the last recipient.
                    if (headerList.Contains("Curp"))
                        bodyList.Insert(0, "cce_emisor");
                    else if (headerList.Contains("NumRegIdTrib"))
                        bodyList.Insert(0, "cce_receptor");
                    else
                        bodyList.Insert(0, "cce_dest_domicilio");
                }
                else if (headerList.Contains("NumRegIdTrib"))
                {
                    // Tax-ID lines without an address: ResidenciaFiscal marks an owner, Nombre a
                    // recipient, and anything else the receiver.
                    if (headerList.Contains("ResidenciaFiscal"))
                        bodyList.Insert(0, "cce_propietario");
                    else if (headerList.Contains("Nombre"))
                        bodyList.Insert(0, "cce_destinatario");
                    else
                        bodyList.Insert(0, "cce_receptor");
                }
                else if (headerList.Contains("NoIdentificacion")|| headerList.Contains("FraccionArancelaria"))
                {
                    // Goods line; the cce_desc_esp lines after it attach to it.
                    bodyList.Insert(0, "cce_mercancias");
                }
                else if (headerList.Contains("Marca")||headerList.Contains("Modelo"))
                {
                    // Needs a cce_mercancias line before it.
                    bodyList.Insert(0, "cce_desc_esp");
                }
                //Nomina
                else if(headerList.Contains("TipoNomina"))
                {
                    // Top-level payroll attributes.
                    bodyList.Insert(0, "nomina");
                }
                else if (headerList.Contains("RegistroPatronal") || headerList.Contains("RfcPatronOrigen"))
                {
                    bodyList.Insert(0, "nomina_emisor");
                }
                else if (headerList.Contains("NumSeguridadSocial") || headerList.Contains("NumEmpleado"))
                {
                    // These tests come after the foreign-trade ones, so a line that has both
                    // NumEmpleado and NumRegIdTrib is tagged by the NumRegIdTrib branch above
                    // instead.
                    bodyList.Insert(0, "nomina_receptor");
                }
                else if (headerList.Contains("RfcLabora")|| headerList.Contains("PorcentajeTiempo"))
                {
                    bodyList.Insert(0, "nomina_rec_subContrata");
                }
                else if (headerList.Contains("TotalSueldos")|| headerList.Contains("TotalGravado"))
                {
                    bodyList.Insert(0, "nomina_percepciones");
                }
                else if (headerList.Contains("IngresoAcumulable") && headerList.Contains("IngresoNoAcumulable"))
                {
                    // Both income columns are required. A TotalUnaExhibicion or TotalParcialidad
                    // column marks retirement; otherwise the line is a separation.
                    if (headerList.Contains("TotalUnaExhibicion") || headerList.Contains("TotalParcialidad"))
                        bodyList.Insert(0, "nomina_perc_jubilacion");
                    else
                        bodyList.Insert(0, "nomina_perc_separacion");
                }
                else if (headerList.Contains("TipoPercepcion"))
                {
                    // A single perception; the nomina_horas lines after it attach to it.
                    bodyList.Insert(0, "nomina_percepcion");
                }
                else if (headerList.Contains("TipoHoras"))
                {
                    bodyList.Insert(0, "nomina_horas");
                }
                else if (headerList.Contains("TotalOtrasDeducciones"))
                {
                    bodyList.Insert(0, "nomina_deducciones");
                }
                else if (headerList.Contains("TipoDeduccion"))
                {
                    bodyList.Insert(0, "nomina_deduccion");
                }
                else if (headerList.Contains("TipoOtroPago"))
                {
                    bodyList.Insert(0, "nomina_otros");
                }
                else if (headerList.Contains("TipoIncapacidad"))
                {
                    bodyList.Insert(0, "nomina_incapacidades");
                }
                //INE
                else if (headerList.Contains("TipoProceso"))
                {
                    // Top-level INE attributes. The ine_entidad and ine_contabilidad lines follow,
                    // each child after its parent.
                    bodyList.Insert(0, "ine");
                }
                else if (headerList.Contains("ClaveEntidad"))
                {
                    bodyList.Insert(0, "ine_entidad");
                }
                else if (headerList.Contains("IdContabilidad"))
                {
                    bodyList.Insert(0, "ine_contabilidad");

                }
                else if (headerList.Contains("TipoRelacion"))
                {
                    // The last test in the chain, so a TipoRelacion line that also has any column
                    // tested earlier is tagged by that earlier branch.
                    bodyList.Insert(0, "CfdiRelacionados");
                }

                // Each header/body pair is stored as two DataLineSeparator-joined strings: first
                // the header, starting with "indicador", then the body, starting with its tag. The
                // loaders rely on this pairing.
                if (headerList.Count > 0)
                {
                    // Only pairs with at least one filled cell are stored. A pair that matched no
                    // branch is stored too, but its value string starts with its first value
                    // instead of a tag, so no loader picks it up unless that value equals a tag.
                    headerList.Insert(0, "indicador");
                    dataLines.Add(string.Join(DataLineSeparator.ToString(), headerList));
                    dataLines.Add(string.Join(DataLineSeparator.ToString(), bodyList));
                }
            }

            // Concepts are built only after all pairs are read. The returned array is the same
            // concepts instance that was passed in, which is why the return value is not used
            // here.
            cargarNodoConcep33(dataLines, concepts);

            return dataLines;
        }

        /// <summary>
        /// Rebuilds the document-level Impuestos node by scanning all stored lines. Each
        /// "indicador" line sets the current names, and each tagged value line maps names[i] to
        /// values[i] from index 1, which skips "indicador" and the tag. The totals line fills the
        /// node's own keys; each impuesto_Traslados or impuesto_Retenciones line adds one object to
        /// a Traslados or Retenciones array created on first use.
        /// </summary>
        protected JObject cargarNodoImpues33(List<string> lines)
        {
            JObject impuestos = new JObject();
            List<string> headerComplImp = new List<string>();
            List<string> bodyComplImp= new List<string>();

            foreach (var lin in lines)
            {
                var items = lin.Split(DataLineSeparator);
                switch (items.First())
                {
                    case "indicador":
                        headerComplImp = new List<string>(items);
                        break;
                    case "Impuestos":
                        bodyComplImp = new List<string>(items);
                        for (var i = 1; i < headerComplImp.Count; i++)
                        {
                            // JObject.Add throws on a repeated name, so the file may hold only one
                            // totals line.
                            impuestos.Add(headerComplImp[i],bodyComplImp[i]);
                        }
                        break;
                    case "impuesto_Traslados":
                        bodyComplImp = new List<string>(items);
                        JObject trasladosImp = new JObject();
                        for (var i = 1; i < headerComplImp.Count; i++)
                        {
                            trasladosImp.Add(headerComplImp[i], bodyComplImp[i]);
                        }
                        if (trasladosImp.HasValues)
                        {
                            if (impuestos["Traslados"] == null)
                                impuestos["Traslados"] = new JArray();
                            JArray traslados = (JArray)impuestos["Traslados"];
                            traslados.Add(trasladosImp);
                        }
                        break;
                    case "impuesto_Retenciones":
                        bodyComplImp = new List<string>(items);
                        JObject retenImp = new JObject();
                        for (var i = 1; i < headerComplImp.Count; i++)
                        {
                            retenImp.Add(headerComplImp[i], bodyComplImp[i]);
                        }
                        if (retenImp.HasValues)
                        {
                            if (impuestos["Retenciones"] == null)
                                impuestos["Retenciones"] = new JArray();
                            JArray retenciones = (JArray)impuestos["Retenciones"];
                            retenciones.Add(retenImp);
                        }
                        break;
                }
            }

            return impuestos;
        }

        /// <summary>
        /// Builds the Pago array. Each pagos line starts a new payment object, and each
        /// docto_relacionado line is appended to the DoctoRelacionado array of the most recent
        /// payment. Example: the lines pagos, docto, docto, pagos give two payments, the first with
        /// two documents and the second with none.
        /// </summary>
        protected JArray cargarNodoPagos33(List<string> lines)
        {
            JArray complementoPagos = new JArray();
            List<string> headerComplImp = new List<string>();
            List<string> bodyComplImp = new List<string>();
            JObject pago = new JObject();

            foreach (var lin in lines)
            {
                var items = lin.Split(DataLineSeparator);
                switch (items.First())
                {
                    case "indicador":
                        headerComplImp = new List<string>(items);
                        break;
                    case "pagos":
                        bodyComplImp = new List<string>(items);
                        pago = new JObject();
                        for (var i = 1; i < headerComplImp.Count; i++)
                        {
                            pago.Add(headerComplImp[i], bodyComplImp[i]);
                        }
                        if(pago.HasValues)
                            complementoPagos.Add(pago);
                        break;
                    case "docto_relacionado":
                        bodyComplImp = new List<string>(items);
                        JObject doctoRelacion = new JObject();
                        for (var i = 1; i < headerComplImp.Count; i++)
                        {
                            doctoRelacion.Add(headerComplImp[i], bodyComplImp[i]);
                        }
                        if (doctoRelacion.HasValues)
                        {
                            // Precondition: a pagos line must come first. With an empty array,
                            // Last is null and the indexer below throws.
                            pago = (JObject)complementoPagos.Last;
                            if (pago["DoctoRelacionado"] == null)
                                pago["DoctoRelacionado"] =new JArray();
                            JArray doctosRelacionados = (JArray)pago["DoctoRelacionado"];
                            doctosRelacionados.Add(doctoRelacion);
                        }
                        break;
                }
            }

            return complementoPagos;
        }

        /// <summary>
        /// Assembles ComercioExterior. CCE lines give the node's own attributes. Issuer and
        /// receiver lines split their columns between the party and its Domicilio. Owner and
        /// recipient lines each add an array entry, and address and description lines attach to the
        /// last recipient or goods entry. The parts are appended after the attributes, in the order
        /// Emisor, Propietario, Receptor, Destinatario, Mercancias, and only when non-empty.
        /// </summary>
        protected JObject cargarNodoComercio33(List<string> lines)
        {
            //arreglos y objetos temporales para armar el complemento
            JObject comercioNode = new JObject();
            JObject emisor = new JObject();
            JArray propietario = new JArray();
            JObject receptor = new JObject();
            JArray destinatario = new JArray();
            JArray mercancia = new JArray();

            List<string> headerComplCE = new List<string>();
            List<string> bodyComplCE = new List<string>();

            //iteracion en busqueda de lineas del comercio exterior
            foreach (var lin in lines)
            {
                var items = lin.Split(DataLineSeparator);
                switch (items.First())
                {
                    case "indicador":
                        headerComplCE = new List<string>(items);
                        break;
                    case "CCE":
                        bodyComplCE = new List<string>(items);
                        for (var i = 1; i < headerComplCE.Count; i++)
                        {
                            comercioNode.Add(headerComplCE[i], bodyComplCE[i]);
                        }
                        break;
                    case "cce_emisor":
                        bodyComplCE = new List<string>(items);
                        JObject tempNodeem = new JObject();
                        for (var i = 1; i < headerComplCE.Count; i++)
                        {
                            // Curp stays on the issuer itself, and every other column of the line
                            // goes into its Domicilio. Only one cce_emisor line fits, because
                            // JObject.Add throws on a repeated name.
                            if (headerComplCE[i] == "Curp")
                                emisor.Add(headerComplCE[i], bodyComplCE[i]);
                            else
                                tempNodeem.Add(headerComplCE[i], bodyComplCE[i]);
                        }
                        if (tempNodeem.HasValues)
                            emisor.Add("Domicilio", tempNodeem);
                        break;
                    case "cce_propietario":
                        bodyComplCE = new List<string>(items);
                        JObject tempNodepr = new JObject();
                        for (var i = 1; i < headerComplCE.Count; i++)
                        {
                            tempNodepr.Add(headerComplCE[i], bodyComplCE[i]);
                        }
                        if (tempNodepr.HasValues)
                            propietario.Add(tempNodepr);
                        break;

                    case "cce_receptor":
                        bodyComplCE = new List<string>(items);
                        JObject tempNoderec = new JObject();
                        for (var i = 1; i < headerComplCE.Count; i++)
                        {
                            // The same split as for the issuer, with NumRegIdTrib as the only
                            // column kept on the receiver.
                            if (headerComplCE[i] == "NumRegIdTrib")
                                receptor.Add(headerComplCE[i], bodyComplCE[i]);
                            else
                                tempNoderec.Add(headerComplCE[i], bodyComplCE[i]);

                        }
                        if (tempNoderec.HasValues)
                            receptor.Add("Domicilio", tempNoderec);
                        break;

                    case "cce_destinatario":
                        bodyComplCE = new List<string>(items);
                        JObject tempNodedest = new JObject();
                        for (var i = 1; i < headerComplCE.Count; i++)
                        {
                            tempNodedest.Add(headerComplCE[i], bodyComplCE[i]);
                        }
                        if (tempNodedest.HasValues)
                            destinatario.Add(tempNodedest);
                        break;

                    case "cce_dest_domicilio":
                        bodyComplCE = new List<string>(items);
                        JObject tempNodedir = new JObject();
                        for (var i = 1; i < headerComplCE.Count; i++)
                        {
                            tempNodedir.Add(headerComplCE[i], bodyComplCE[i]);
                        }
                        if (tempNodedir.HasValues)
                        {
                            tempNodedest = new JObject();
                            // The address joins the Domicilio array of the most recent recipient.
                            if (destinatario.Count > 0)
                                tempNodedest = (JObject)destinatario.Last;
                            if (tempNodedest["Domicilio"] == null)
                                tempNodedest["Domicilio"] = new JArray();
                            JArray dondedireccion = (JArray)tempNodedest["Domicilio"];
                            dondedireccion.Add(tempNodedir);
                        }
                        break;

                    case "cce_mercancias":
                        bodyComplCE = new List<string>(items);
                        JObject tempNodeme = new JObject();
                        for (var i = 1; i < headerComplCE.Count; i++)
                        {
                            tempNodeme.Add(headerComplCE[i], bodyComplCE[i]);
                        }
                        if (tempNodeme.HasValues)
                            mercancia.Add(tempNodeme);
                        break;

                    case "cce_desc_esp":
                        bodyComplCE = new List<string>(items);
                        JObject tempNodeds = new JObject();
                        for (var i = 1; i < headerComplCE.Count; i++)
                        {
                            tempNodeds.Add(headerComplCE[i], bodyComplCE[i]);
                        }
                        if (tempNodeds.HasValues)
                        {
                            // Needs an earlier cce_mercancias line, because the description is
                            // added to the last goods entry.
                            tempNodeme = (JObject)mercancia.Last;
                            if (tempNodeme["DescripcionesEspecificas"] == null)
                                tempNodeme["DescripcionesEspecificas"] = new JArray();
                            JArray donded = (JArray)tempNodeme["DescripcionesEspecificas"];
                            donded.Add(tempNodeds);
                        }
                        break;
                }
            }
            if (emisor.HasValues)
                comercioNode.Add("Emisor", emisor);

            if (propietario.HasValues)
                comercioNode.Add("Propietario", propietario);

            if (receptor.HasValues)
                comercioNode.Add("Receptor", receptor);

            if (destinatario.HasValues)
                comercioNode.Add("Destinatario", destinatario);

            if (mercancia.HasValues)
                comercioNode.Add("Mercancias", mercancia);

            return comercioNode;
        }

        /// <summary>
        /// Assembles Nomina from the tagged lines. The single-object parts (issuer, receiver,
        /// perception totals, retirement, separation, deduction totals) collect the columns of
        /// their lines. The per-item parts (subcontracting, perception, deduction, disability,
        /// other payment) add one array entry per line, and overtime lines attach to the last
        /// perception. The parts are nested at the end, each only when non-empty.
        /// </summary>
        protected JObject cargarNodoNomina33(List<string> lines)
        {
            JObject nominaNode = new JObject();
            JObject emisorNode = new JObject();
            JObject origencuota = new JObject();
            JArray subcontratacion = new JArray();
            JObject receptorNode = new JObject();
            JObject percepcionNode = new JObject();
            JObject percJubNode = new JObject();
            JObject percSepNode = new JObject();
            JArray percepcionArr = new JArray();
            JObject deduccionNode = new JObject();
            JArray deduccionArr = new JArray();
            JArray incapacidadArr = new JArray();
            JArray otrosPagosArr = new JArray();

            List<string> headerComplNom = new List<string>();
            List<string> bodyComplNom = new List<string>();

            foreach (var lin in lines)
            {
                var items = lin.Split(DataLineSeparator);
                switch (items.First())
                {
                    case "indicador":
                        headerComplNom = new List<string>(items);
                        break;
                    case "nomina":
                        bodyComplNom = new List<string>(items);
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            nominaNode.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        break;
                    case "nomina_emisor":
                        bodyComplNom = new List<string>(items);
                        origencuota =new JObject();
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            // OrigenRecurso and MontoRecursoPropio go into a nested EntidadSNCF
                            // object; all other issuer columns stay on the issuer.
                            if (headerComplNom[i] == "OrigenRecurso" || headerComplNom[i] == "MontoRecursoPropio")
                                origencuota.Add(headerComplNom[i], bodyComplNom[i]);
                            else
                                emisorNode.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        if (origencuota.HasValues)
                            emisorNode.Add("EntidadSNCF", origencuota);
                        break;
                    case "nomina_receptor":
                        bodyComplNom = new List<string>(items);
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            receptorNode.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        break;
                    case "nomina_rec_subContrata":
                        bodyComplNom = new List<string>(items);
                        JObject tempSubcon = new JObject();
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            tempSubcon.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        if (tempSubcon.HasValues)
                            subcontratacion.Add(tempSubcon);
                        break;
                    case "nomina_percepciones":
                        bodyComplNom = new List<string>(items);
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            percepcionNode.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        break;
                    case "nomina_perc_jubilacion":
                        bodyComplNom = new List<string>(items);
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            percJubNode.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        break;
                    case "nomina_perc_separacion":
                        bodyComplNom = new List<string>(items);
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            percSepNode.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        break;
                    case "nomina_percepcion":
                        bodyComplNom = new List<string>(items);
                        JObject tempNodeperc = new JObject();
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            tempNodeperc.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        if (tempNodeperc.HasValues)
                            percepcionArr.Add(tempNodeperc);
                        break;
                    case "nomina_horas":
                        bodyComplNom = new List<string>(items);
                        JObject tempNodehoras = new JObject();
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            tempNodehoras.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        if (tempNodehoras.HasValues)
                        {
                            // An overtime line must follow a nomina_percepcion line, whose
                            // HorasExtra array it joins.
                            tempNodeperc = (JObject)percepcionArr.Last;
                            if (tempNodeperc["HorasExtra"] == null)
                                tempNodeperc["HorasExtra"] = new JArray();
                            JArray horasExtra = (JArray)tempNodeperc["HorasExtra"];
                            horasExtra.Add(tempNodehoras);
                        }
                        break;
                    case "nomina_deducciones":
                        bodyComplNom = new List<string>(items);
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            deduccionNode.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        break;
                    case "nomina_deduccion":
                        bodyComplNom = new List<string>(items);
                        JObject tempNodededu = new JObject();
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            tempNodededu.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        if (tempNodededu.HasValues)
                            deduccionArr.Add(tempNodededu);
                        break;
                    case "nomina_incapacidades":
                        bodyComplNom = new List<string>(items);
                        JObject tempNodeInc = new JObject();
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            tempNodeInc.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        if (tempNodeInc.HasValues)
                            incapacidadArr.Add(tempNodeInc);
                        break;
                    case "nomina_otros":
                        bodyComplNom = new List<string>(items);
                        JObject tempNodeotros = new JObject();
                        JObject subsidioNode = new JObject();
                        JObject compSaldosNode = new JObject();
                        for (var i = 1; i < headerComplNom.Count; i++)
                        {
                            // Example: the columns [TipoOtroPago, SubsidioCausado, SaldoAFavor]
                            // give {TipoOtroPago, SubsidioAlEmpleo:{SubsidioCausado},
                            // CompensacionSaldosAFavor:{SaldoAFavor}}.
                            if (headerComplNom[i] == "SubsidioCausado")
                                subsidioNode.Add(headerComplNom[i], bodyComplNom[i]);
                            else if (headerComplNom[i] == "SaldoAFavor"|| headerComplNom[i] == "Año"|| headerComplNom[i] == "RemanenteSalFav")
                                compSaldosNode.Add(headerComplNom[i], bodyComplNom[i]);
                            else
                                tempNodeotros.Add(headerComplNom[i], bodyComplNom[i]);
                        }
                        if (subsidioNode.HasValues)
                            tempNodeotros.Add("SubsidioAlEmpleo", subsidioNode);
                        if(compSaldosNode.HasValues)
                            tempNodeotros.Add("CompensacionSaldosAFavor", compSaldosNode);

                        if (tempNodeotros.HasValues)
                            otrosPagosArr.Add(tempNodeotros);
                        break;
                }
            }

            if (emisorNode.HasValues)
                nominaNode.Add("Emisor", emisorNode);
            // Subcontracting is attached to the receiver before the receiver's emptiness test, so
            // subcontracting lines alone still produce a Receptor.
            if (subcontratacion.HasValues)
                receptorNode.Add("SubContratacion", subcontratacion);
            if (receptorNode.HasValues)
                nominaNode.Add("Receptor", receptorNode);
            //percepiones
            if (percJubNode.HasValues)
                percepcionNode.Add("JubilacionPensionRetiro", percJubNode);
            if (percSepNode.HasValues)
                percepcionNode.Add("SeparacionIndemnizacion", percSepNode);
            if (percepcionArr.HasValues)
                percepcionNode.Add("Percepcion", percepcionArr);
            // Perceptions appear when the totals, the retirement or separation data, or any single
            // perception had content.
            if (percepcionNode.HasValues)
                nominaNode.Add("Percepciones", percepcionNode);
            //deducciones
            if (deduccionArr.HasValues)
                deduccionNode.Add("Deduccion", deduccionArr);
            if (deduccionNode.HasValues)
                nominaNode.Add("Deducciones", deduccionNode);
            //Otros pagos
            if (otrosPagosArr.HasValues)
                nominaNode.Add("OtrosPagos", otrosPagosArr);
            //incapacidades
            if (incapacidadArr.HasValues)
                nominaNode.Add("Incapacidades", incapacidadArr);


            return nominaNode;
        }

        /// <summary>
        /// Builds INE. The ine line gives the node's attributes, each ine_entidad line adds an
        /// Entidad entry, and each ine_contabilidad line joins the Contabilidad array of the last
        /// entry, so it must follow an entity line.
        /// </summary>
        protected JObject cargarNodoIne33(List<string> lines)
        {

            JObject ineNode = new JObject();
            JArray entidadNode = new JArray();
            List<string> headerComplIne = new List<string>();
            List<string> bodyComplIne = new List<string>();

            foreach (var lin in lines)
            {
                var items = lin.Split(DataLineSeparator);
                switch (items.First())
                {
                    case "indicador":
                        headerComplIne = new List<string>(items);
                        break;
                    case "ine":
                        bodyComplIne = new List<string>(items);
                        for (var i = 1; i < headerComplIne.Count; i++)
                        {
                            ineNode.Add(headerComplIne[i], bodyComplIne[i]);
                        }
                        break;
                    case "ine_entidad":
                        bodyComplIne = new List<string>(items);
                        JObject tempNode = new JObject();
                        for (var i = 1; i < headerComplIne.Count; i++)
                        {
                            tempNode.Add(headerComplIne[i], bodyComplIne[i]);
                        }
                        if (tempNode.HasValues)
                            entidadNode.Add(tempNode);
                        break;
                    case "ine_contabilidad":
                        bodyComplIne = new List<string>(items);
                        JObject tempCont = new JObject();
                        for (var i = 1; i < headerComplIne.Count; i++)
                        {
                            tempCont.Add(headerComplIne[i], bodyComplIne[i]);
                        }
                        if (tempCont.HasValues)
                        {
                            tempNode = (JObject)entidadNode.Last;
                            if (tempNode["Contabilidad"] == null)
                                tempNode["Contabilidad"] = new JArray();
                            JArray contabilidad = (JArray)tempNode["Contabilidad"];
                            contabilidad.Add(tempCont);
                        }
                        break;
                }
            }
            if (entidadNode.HasValues)
                ineNode.Add("Entidad", entidadNode);

            return ineNode;
        }

        /// <summary>
        /// Reads related-document lines by position: the first filled cell becomes a key of the
        /// node, and the second goes into a nested CfdiRelacionado object. Example: names
        /// [TipoRelacion, X] with values [a, b] give
        /// {"TipoRelacion":"a","CfdiRelacionado":{"X":"b"}}. A line needs at least two filled
        /// cells, or index 2 is out of range.
        /// </summary>
        protected JObject cargarNodoCfdiRelacionado(List<string> lines)
        {
            JObject datacfdiRel = new JObject();
            List<string> headerCfdir = new List<string>();
            List<string> bodyCdir = new List<string>();

            foreach (var lin in lines)
            {
                var items = lin.Split(DataLineSeparator);
                switch (items.First())
                {
                    case "indicador":
                        headerCfdir = new List<string>(items);
                        break;
                    case "CfdiRelacionados":
                        bodyCdir = new List<string>(items);
                        // Unlike Add, the indexer replaces an existing key, so repeated lines
                        // don't throw.
                        datacfdiRel[headerCfdir[1]] = bodyCdir[1];

                        bodyCdir = new List<string>(items);
                        JObject tempCrls = new JObject();
                        tempCrls.Add(headerCfdir[2], bodyCdir[2]);
                        if (tempCrls.HasValues)
                        {
                            // Only the first related document is kept. A later line of this kind
                            // sets its column-1 key again, to its own value.
                            if (datacfdiRel["CfdiRelacionado"] == null)
                                datacfdiRel["CfdiRelacionado"] = new JObject(tempCrls);
                        }
                        break;

                }
            }

            return datacfdiRel;
        }


        /// <summary>
        /// Reads the remaining payroll table, which has its own header row. Columns whose names
        /// start with "column", in any letter case, separate the groups in each record. Group 1
        /// goes to percepciones, 2 to deducciones, 3 to incapacidades and 4 to horasExtras, each
        /// array made on first use. Example: headers [A, B, column1, C, column2] put A and B into a
        /// percepciones entry and C into a deducciones entry.
        /// </summary>
        private void LoadRemainingPayrollData(StreamReader reader, JObject payrollData)
        {
            CsvReader csv;
            JObject row = new JObject();
            JArray perceptions = null;
            JArray deductions = null;
            JArray disabilities = null;
            JArray extraHours = null;
            bool hasHeader = true;
            csv = new CsvReader(reader, hasHeader);
            csv.MissingFieldAction = MissingFieldAction.ReplaceByNull;
            string[] headers = csv.GetFieldHeaders();

            while (csv.ReadNextRecord())
            {
                // Group numbering starts again at 1 for each record.
                int groupIndex = 1;
                foreach (var header in headers)
                {
                    // At a separator, the collected row is stored for the current group if it has
                    // any filled cell. The group number advances either way, so a blank group
                    // still keeps its position.
                    if (header.ToLower().StartsWith("column"))
                    {
                        //crear object en el array correspondiente
                        if (row.Count > 0)
                        {
                            switch (groupIndex)
                            {
                                case 1:
                                    if (payrollData["percepciones"] == null)
                                    {
                                        perceptions = new JArray();
                                        payrollData["percepciones"] = perceptions;
                                    }
                                    perceptions.Add(row);
                                    break;
                                case 2:
                                    if (payrollData["deducciones"] == null)
                                    {
                                        deductions = new JArray();
                                        payrollData["deducciones"] = deductions;
                                    }
                                    deductions.Add(row);
                                    break;
                                case 3:
                                    if (payrollData["incapacidades"] == null)
                                    {
                                        disabilities = new JArray();
                                        payrollData["incapacidades"] = disabilities;
                                    }
                                    disabilities.Add(row);
                                    break;
                                case 4:
                                    if (payrollData["horasExtras"] == null)
                                    {
                                        extraHours = new JArray();
                                        payrollData["horasExtras"] = extraHours;
                                    }
                                    extraHours.Add(row);
                                    break;
                            }
                            // A new object for each stored row keeps the array entries separate.
                            row = new JObject();
                        }
                        groupIndex++;
                    }
                    else
                    {
                        // Cells are read by header name; blank cells are left out of the row.
                        if (!string.IsNullOrWhiteSpace(csv[header]))
                            row[header] = csv[header];
                    }
                }
            }
        }
        
        /// <summary>
        /// Builds concept objects from the tagged lines. Each conceptos line starts a new concept
        /// appended to concepts. Each concepto_Traslados, concepto_Retenciones and Parte line
        /// attaches to the last concept, under Impuestos.Traslados, Impuestos.Retenciones or Parte
        /// arrays created on first use, so these child lines need a concept line before them.
        /// </summary>
        protected JArray cargarNodoConcep33(List<string> lines, JArray concepts)
        {
            //arreglos y objetos temporales para armar el complemento
            JObject conceptDivisaNode = new JObject();
            List<string> headerComplDiv = new List<string>();
            List<string> bodyComplDiv = new List<string>();

            foreach (var lin in lines)
            {
                var items = lin.Split(DataLineSeparator); 
                switch (items.First())
                {
                    case "indicador":
                        headerComplDiv = new List<string>(items);
                        break;
                    case "conceptos":
                        bodyComplDiv = new List<string>(items);
                        conceptDivisaNode = new JObject();
                        for (var i = 1; i < headerComplDiv.Count; i++)
                        {
                            // Numero_CuentaPredial is nested as CuentaPredial.Numero; for example,
                            // the value 123 becomes {"CuentaPredial":{"Numero":"123"}}.
                            if (headerComplDiv[i]== "Numero_CuentaPredial")
                            {
                                conceptDivisaNode["CuentaPredial"] = new JObject();
                                ((JObject)conceptDivisaNode["CuentaPredial"]).Add("Numero", bodyComplDiv[i]);
                            }
                            else
                                conceptDivisaNode.Add(headerComplDiv[i], bodyComplDiv[i]);
                        }
                        if (conceptDivisaNode.HasValues)
                            concepts.Add(conceptDivisaNode);
                        break;
                    case "concepto_Traslados":
                        bodyComplDiv = new List<string>(items);
                        JObject conceptImpuTrasNode = new JObject();
                        for (var i = 1; i < headerComplDiv.Count; i++)
                        {
                            conceptImpuTrasNode.Add(headerComplDiv[i], bodyComplDiv[i]);
                        }
                        if (conceptImpuTrasNode.HasValues)
                        {
                            conceptDivisaNode = (JObject)concepts.Last;
                            if (conceptDivisaNode["Impuestos"] == null)
                                conceptDivisaNode["Impuestos"] = new JObject();
                            if (conceptDivisaNode["Impuestos"]["Traslados"] == null)
                                conceptDivisaNode["Impuestos"]["Traslados"] = new JArray();
                            JArray conceptTraslados = (JArray)conceptDivisaNode["Impuestos"]["Traslados"];
                            conceptTraslados.Add(conceptImpuTrasNode);
                        }
                        break;
                    case "concepto_Retenciones":
                        bodyComplDiv = new List<string>(items);
                        JObject conceptImpuRetenNode = new JObject();
                        for (var i = 1; i < headerComplDiv.Count; i++)
                        {
                            conceptImpuRetenNode.Add(headerComplDiv[i], bodyComplDiv[i]);
                        }
                        if (conceptImpuRetenNode.HasValues)
                        {
                            conceptDivisaNode = (JObject)concepts.Last;
                            if (conceptDivisaNode["Impuestos"] == null)
                                conceptDivisaNode["Impuestos"] = new JObject();
                            if (conceptDivisaNode["Impuestos"]["Retenciones"] == null)
                                conceptDivisaNode["Impuestos"]["Retenciones"] = new JArray();
                            JArray conceptRetenciones = (JArray)conceptDivisaNode["Impuestos"]["Retenciones"];
                            conceptRetenciones.Add(conceptImpuRetenNode);
                        }
                        break;
                    case "Parte":
                        bodyComplDiv = new List<string>(items);
                        JObject conceptParte = new JObject();
                        for (var i = 1; i < headerComplDiv.Count; i++)
                        {
                            // ClaveProdServ_Parte is stored as ClaveProdServ inside the part. A
                            // header named ClaveProdServ would have tagged the line as a concept.
                            if (headerComplDiv[i] == "ClaveProdServ_Parte")
                                conceptParte.Add("ClaveProdServ", bodyComplDiv[i]);
                            else
                                conceptParte.Add(headerComplDiv[i], bodyComplDiv[i]);
                        }
                        if (conceptParte.HasValues)
                        {
                            conceptDivisaNode = (JObject)concepts.Last;
                            if (conceptDivisaNode["Parte"] == null)
                                conceptDivisaNode["Parte"] = new JArray();
                            JArray parteConcepto = (JArray)conceptDivisaNode["Parte"];
                            parteConcepto.Add(conceptParte);
                        }
                        break;
                }
            }
            return concepts;
        }
    }
}
