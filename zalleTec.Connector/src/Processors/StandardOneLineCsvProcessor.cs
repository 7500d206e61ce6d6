/*
 * Splits a CSV file with a header row into one JSON file per data record, then ends processing by
 * throwing FileSplittedException. ParseFile passes the open stream to LoadCsv. LoadCsv reads each
 * record and pairs it with the header line as two pipe-joined strings, which it hands to Parse.
 * Parse builds a JSON object holding the configured map_* strings plus a "nomina" object of
 * header/value pairs. LoadCsv then writes that object to a new name taken from the shared
 * SplitFileNamer.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using LumenWorks.Framework.IO.Csv;
using System.IO;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;
using zalleTec.Connector.Exceptions;
using zalleTec.Utilities.Names;

namespace zalleTec.Connector.Processors
{
    [Processor("standard-one-line-csv-splitter", @"(?i).*\.csv", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
    public class StandardOneLineCsvProcessor : BaseStandardCfdfProcessor
    {
        //SPLIT OPTIONS
        private zalleTec.Utilities.Names.FileNameGenerator splitFileNamer;

        public string RegimenFiscal { get; set; }
        /// <summary>
        /// When null, each split file keeps the input file's extension. Otherwise this value is
        /// appended exactly as given, so it must include its own dot.
        /// </summary>
        public string OutputExtension {get;set;}

        /// <summary>
        /// Each map_* value is copied unchanged, under its own name, into every JSON object that
        /// Parse returns.
        /// </summary>
        public string map_datos_factura { get; set; }
        public string map_conceptos { get; set; }
        public string map_nomina { get; set; }
        public string map_receptor { get; set; }
        public string map_emisor { get; set; }
        public string map_percepciones { get; set; }
        public string map_deducciones { get; set; }
        public string map_otrospagos { get; set; }
        public string map_horas_extra { get; set; }
        public string map_child_percepciones_separacion { get; set; }
        public string map_child_percepciones { get; set; }
        public string map_child_deducciones { get; set; }
        public string map_child_otrospagos { get; set; }

        /// <summary>
        /// Created and configured on first access, then reused for every record. LoadCsv sets a new
        /// prototype path before each GenerateName call.
        /// </summary>
        protected zalleTec.Utilities.Names.FileNameGenerator SplitFileNamer
        {
            get
            {
                if (splitFileNamer == null)
                {
                    splitFileNamer = new zalleTec.Utilities.Names.FileNameGenerator();
                    splitFileNamer.IncludeSequencelessFileName = true;
                    splitFileNamer.StampDate = false;
                    splitFileNamer.FileNameFormat =
                        "({base_name}){sequence_sep}{sequence}{extension}";
                }

                return splitFileNamer;
            }
        }

        //PROCESS

        internal override JObject ParseFile(IDictionary<string, object> parameters)
        {
            var result = CreateResultObject(parameters);
            // LoadCsv writes the split files and finishes by throwing FileSplittedException once
            // all records are read, so the return below is not reached on that path.
            LoadCsv(ProcessingFileStream, ref result);
            return result;
        }

        protected void LoadCsv(Stream stream, ref JObject result)
        {
            // Input path without its extension: C:\in\nom.csv gives C:\in\nom.
            String fileName = Path.Combine(Path.GetDirectoryName(ProcessingFile), Path.GetFileNameWithoutExtension(ProcessingFile));

            var SrReading = new StreamReader(ProcessingFileStream, Cfg.FileEncoding);
            var namGen = new FileNameGenerator();
            var lines = new List<string>();
            Int32 i = 0;
            Int32 j = 0;


            var CsvReading = new CsvReader(SrReading, true);
            CsvReading.MissingFieldAction = MissingFieldAction.ReplaceByEmpty;
            // The header names joined with '|' become the first line passed to Parse for every
            // record.
            var headers = string.Join("|", CsvReading.GetFieldHeaders());

            while (CsvReading.ReadNextRecord())
            {
                // i counts records and j stays 0. With the example path and no OutputExtension,
                // the records are named C:\in\nom_p0_n0.csv, C:\in\nom_p1_n0.csv, and so on.
                outputAux = fileName + String.Format("_p{0}_n{1}{2}", i++, j, OutputExtension == null ? Path.GetExtension(ProcessingFile) : OutputExtension);


                SplitFileNamer.SetPrototypePath(outputAux);

                // The candidate name goes through SplitFileNamer with EnsureEnum.FileDoNotExists
                // to produce the actual output path.
                var currentOutputFile = SplitFileNamer.GenerateName(null, EnsureEnum.FileDoNotExists);

                lines.Add(headers);
                // The array is sized by the character count of the joined header text, not the
                // field count. Slots past the record's fields stay null and join as empty values,
                // which Parse never reads because it loops only over the header count.
                var row = new string[headers.Length];

                CsvReading.CopyCurrentRecordTo(row);

                lines.Add(string.Join("|", row));
                File.WriteAllText(currentOutputFile, Parse(lines).ToString(), Cfg.FileEncoding);
                // Clearing keeps lines at exactly the header plus one record for the next Parse
                // call.
                lines.Clear();
            }
            // Thrown after the last record, and also when the file has no data rows, in which case
            // no split file is written.
            throw new FileSplittedException();
        }
        
        /// <summary>
        /// Expects line[0] to hold the pipe-joined headers and line[1] the pipe-joined values, in
        /// matching positions.
        /// </summary>
        protected JObject Parse(List<string> line){
            JObject resultado;
            resultado = new JObject();
            resultado["method"] = "nomina2cfdi";
            resultado["xform2cfdi33"] = true;
            resultado["map_datos_factura"] = map_datos_factura;
            resultado["map_conceptos"] = map_conceptos;
            resultado["map_nomina"] = map_nomina;
            resultado["map_receptor"] = map_receptor;
            resultado["map_emisor"] = map_emisor;
            resultado["map_percepciones"] = map_percepciones; //Mapeo de parámetros que se mandan
            resultado["map_deducciones"] = map_deducciones;
            resultado["map_otrospagos"] = map_otrospagos;
            resultado["map_horas_extra"] = map_horas_extra;
            resultado["map_child_percepciones_separacion"] = map_child_percepciones_separacion;
            resultado["map_child_percepciones"] = map_child_percepciones;
            resultado["map_child_deducciones"] = map_child_deducciones;
            resultado["map_child_otrospagos"] = map_child_otrospagos;


            //mapeo de CSV a Json
            string header = line[0];
            string value = line[1];
            var headerList = new List<string>(header.Split('|'));
            var valueList = new List<string>(value.Split('|'));


            JObject nominaParams = new JObject();
            JObject parentChilds = new JObject();

            //Regex para quitar los indices de la cabecera
            var indexedHeaderRegex = new Regex("([a-z_A-Z]+)(\\d+)");

            for (int i = 0; i < headerList.Count; i++)
            {
                string baseName = indexedHeaderRegex.Match(headerList[i]).Groups[1].Value;
                string indexDigits = indexedHeaderRegex.Match(headerList[i]).Groups[2].Value;

                // Empty values are skipped entirely, so they neither appear in the output nor use
                // up an index.
                if (!(valueList[i] == ""))
                {
                    if (baseName.Length > 0 && indexDigits.Length > 0)
                    {
                        // Indexed headers are renumbered per base name in the order their values
                        // are non-empty. For example, percepcion3 and percepcion7 with values
                        // become percepcion1 and percepcion2.
                        if (parentChilds[baseName] != null)
                        {
                            parentChilds[baseName] = parentChilds.Value<int?>(baseName) + 1;
                        }
                        else
                            parentChilds.Add(baseName, 1);

                        
                        nominaParams.Add(baseName + parentChilds[baseName], valueList[i]);
                    }
                    else
                        //Agregar valores en el orden de parámetro
                        nominaParams.Add(headerList[i], valueList[i]);                    
                }                    
            }
            resultado["nomina"] = nominaParams;
            return resultado;
        }
    }
}
