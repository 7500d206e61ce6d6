using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using zalleTec.Utilities;
using zalleTec.Connector.Exceptions;
using System.IO.Compression;
using zalleTec.Utilities.Names;
using LumenWorks.Framework.IO.Csv;

namespace zalleTec.Connector.Processors
{
    /// <summary>
    /// Processor clase para dividir archivos de nominas
    /// que utilicen el modo de generación CFDF.
    /// 
    /// Asume que el archivo a procesar es un csv separado por comas
    /// y aprovecha el creador de objetos csv para llenar la proporción
    /// de datos que son tomadas del documento csv directamente.
    /// 
    /// Otros datos complementarios deben extraerse del metodo
    /// CustomizeRequestObject().
    /// </summary>
    [Processor("tressnodetails-splitter", @"(?i).*\.tnd$", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
    public class TressNoDetailsSplitterProcessor : StandardCfdfCsvProcessor {

        /// <summary>
        /// Name of the slot for perception exemptions; no line in this file reads or writes it.
        /// </summary>
        public const string KEY_PERCEPTION_EXEMPTIONS = "perception_exemptions";
        /// <summary>
        /// Key that holds the complement file's header line. Every other key is an employee number,
        /// so an employee numbered "__headers" would clash with it.
        /// </summary>
        public const string COMPLEMENT_DATA_HEADER_KEY = "__headers";
        /// <summary>
        /// Column name read from the complement CSV, also used as the property name written on each
        /// perception.
        /// </summary>
        public const string COMPLEMENT_PERC_EXEMPT_IMPORT = "ImporteExentoPercepcion";

        #region Fields
        /// <summary>
        /// File name generator utility
        /// </summary>
        private FileNameGenerator splitFileNamer;

        /// <summary>
        /// Processing file source without any kind of custmization. It will
        /// fill tress information in the document.
        /// </summary>
        private string basePath;

        private Stream complementStream;

        private Dictionary<string, IList<string>> complementData;

        #endregion

        #region Properties

        /// <summary>
        /// Cadena de expresión regular que se buscara para el 
        /// disparador que determinar el momento donde se reiniciara
        /// la lectura para el proceso de división del archivo.
        /// </summary>
        public string SplitRegex { get; set; }

        /// <summary>
        /// Especifica una extensión diferente para separar el formato
        /// del archivo a procesar y el de los archivos resultantes.
        /// </summary>
        public string OutputExtension { get; set; }

        /// <summary>
        /// Appended to the processing file's name without its extension to locate the companion
        /// file, e.g. "payroll.tnd" with suffix "_exe.csv" gives "payroll_exe.csv" in the same
        /// folder.
        /// </summary>
        public string ComplementSuffix { get; set; }

        #endregion

        /// <summary>
        /// Generador del nombre de archivo de salida donde se devuelven
        /// los valores segmentados
        /// </summary>
        protected FileNameGenerator SplitFileNamer {
            get {
                // Created lazily and then reused for every split file of this processor instance.
                if (this.splitFileNamer == null) {
                    this.splitFileNamer = new FileNameGenerator();
                    this.splitFileNamer.IncludeSequencelessFileName = true;
                    this.splitFileNamer.StampDate = false;
                    // The base name is wrapped in parentheses, and the sequence is added only when
                    // a name is already taken.
                    this.splitFileNamer.FileNameFormat = "({base_name}){sequence_sep}{sequence}{extension}";
                }

                return this.splitFileNamer;
            }
        }

        /// <summary>
        /// One-based index of the current split, put into output names as "_p{n}". It is
        /// incremented even when the split fails, so numbers can skip.
        /// </summary>
        private int fileCount = 0;

        /// <summary>
        /// Running count of lines read from the source file, used only to report the line range of
        /// a failed split.
        /// </summary>
        private int lineNo = 0;

        /// <summary>
        /// Employee numbers of the successfully generated splits, in split order.
        /// </summary>
        private List<string> employeeNumbers = new List<string>();

        /// <summary>
        /// Método de redefinición para la división del archivo
        /// de nomina que incluya varios detalles en un mismo archivo
        /// reduciendo esta múltiplicidad a un solo detalle por archivo
        /// obteniendo con ello n archivos resultado del proceso de múltiplicar
        /// el número de detalles aplicando el principio de una sola nómina por arhivo.
        /// </summary>
        /// <param name="parameters"></param>
        /// <returns></returns>
        internal override JObject ParseFile(IDictionary<string, object> parameters)
        {
            // Open the complement data file to be used on the request object
            string complementPath = Path.Combine(
                    Path.GetDirectoryName(ProcessingFile),
                    Path.GetFileNameWithoutExtension(ProcessingFile) + this.ComplementSuffix
                );

            // Any failure to open the complement file, such as it not existing yet or being
            // locked, delays processing instead of failing it. The ReadWrite access also fails on
            // read-only files.
            try
            {
                this.complementStream = new FileStream(complementPath, FileMode.Open, FileAccess.ReadWrite);
            }
            catch
            {
                throw new DelayFileProcessingException();
            }

            // Disposing this reader also closes complementStream. StoreFile still receives that
            // stream afterwards.
            using (StreamReader cmpReader = new StreamReader(this.complementStream, Cfg.FileEncoding))
            {
                string lineStr;
                this.complementData = new Dictionary<string, IList<string>>();
                // The first line of the complement file is kept as the header. It is later
                // prepended to each employee's rows so CsvReader can resolve column names.
                this.complementData[COMPLEMENT_DATA_HEADER_KEY] = new List<string>() { cmpReader.ReadLine() };
                while ((lineStr = cmpReader.ReadLine()) != null)
                {
                    // Blank lines are skipped, but a non-blank line with no comma makes IndexOf
                    // return -1 and Substring throw.
                    if (String.IsNullOrWhiteSpace(lineStr)) continue;

                    // The first field, with quotes removed, is the employee number. Rows for the
                    // same employee keep their file order.
                    string index = lineStr.Substring(0, lineStr.IndexOf(',')).Replace("\"", "");
                    if (!this.complementData.ContainsKey(index)) this.complementData[index] = new List<string>();
                    this.complementData[index].Add(lineStr);
                }

                this.basePath = Path.Combine(
                    Path.GetDirectoryName(ProcessingFile),
                    Path.GetFileNameWithoutExtension(ProcessingFile)
                );

                // This reader is left undisposed, so ProcessingFileStream stays open for the base
                // class.
                StreamReader reader = new StreamReader(ProcessingFileStream, Cfg.FileEncoding);
                List<string> lines = new List<string>();

                while ((lineStr = reader.ReadLine()) != null)
                {
                    // A line matching SplitRegex starts a new payroll. The lines gathered so far
                    // are flushed first, so the matching line becomes the first line of the next
                    // group.
                    if (Regex.IsMatch(lineStr, this.SplitRegex)) this.Flush(ref lines, parameters);
                    lines.Add(lineStr);

                    this.lineNo++;
                }

                // Flushes the final group, which no later split line would trigger.
                this.Flush(ref lines, parameters);

                this.StoreFile(complementPath, this.complementStream, processingOk: true);

                // Thrown on every path once splitting is done, so the caller does not process the
                // original file as one request.
                throw new FileSplittedException();
            }
        }

        /// <summary>
        /// Método de volcado de la lineas leidas a un archivo de texto
        /// en modo de escritura para aprovechar el procesamiento llevado a cabo
        /// por el StandardCfdfCsvProcessor donde se extraen los valores a partir
        /// de un archivo de texto, como punto de partida, la carga del documento.
        /// Se lleva a cabo la emisión del timbre y se segmenta el documento.
        /// </summary>
        /// <param name="lines"></param>
        protected void Flush(ref List<string> lines, IDictionary<string, object> parameters)
        {
            // Nothing is done for an empty group, as happens when the very first line matches
            // SplitRegex.
            if (lines.Count > 0)
            {
                this.fileCount++;

                // Remfill commas to omitted fields
                for (int c = 0; c < lines.Count; c++)
                {
                    // Lines starting "0,," get a leading comma, shifting their fields one column
                    // right to match the CSV layout.
                    if (lines[c].StartsWith("0,,")) lines[c] = "," + lines[c];
                }
                
                // Aprovechamiento del procesador generico de archivos csv-cfdf
                StandardCfdfCsvProcessor helper = new StandardCfdfCsvProcessor();
                // The group is rejoined with "\n", so original CRLF line endings are not kept.
                helper.ProcessingFileStream = this.GenerateStreamFromString(String.Join("\n", lines));
                helper.Cfg = this.Cfg;

                JObject requestObj;
                string emp;
                try
                {
                    requestObj = helper.ParseFile(parameters);
                    emp = this.CustomizeRequestObject(ref requestObj);
                    this.AdditionalRequestCustomization(ref requestObj);

                    //Add employe number for file attachment.
                    this.employeeNumbers.Add(emp);
                }
                catch (Exception err)
                {
                    // A failed employee is logged and skipped; the other splits go on. CR and LF
                    // are stripped so the entry stays on one log line.
                    this.Logger.SaveLog(String.Format(
                        "Err: Ha ocurrido un error al intentar generar el archivo de nomina {6} contenido en '{0}', \n" +
                        "línea {1} a la {2}|({3}) <= {4}|{5}",
                        this.ProcessingFile, this.lineNo - lines.Count, this.lineNo, err.GetType().Name,
                        err.Message, err.ToString(), this.fileCount
                    ).Replace("\n", "").Replace("\r", ""));

                    // lines is reset here too, so the next group does not start with the failed
                    // one's lines.
                    lines = new List<string>();
                    return;
                }

                // Example: base "C:\in\nom", split 3, employee 1042 and no OutputExtension on
                // "nom.tnd" give "C:\in\nom_p3_n1042.tnd".
                this.outputAux = this.basePath + String.Format("_p{0}_n{1}{2}", this.fileCount, emp,
                    this.OutputExtension ?? Path.GetExtension(this.ProcessingFile)
                );

                this.SplitFileNamer.SetPrototypePath(this.outputAux);
                string outputFile = this.SplitFileNamer.GenerateName();
                // Writes the request JSON as a new file. The name generator avoids overwriting a
                // file with the same name.
                File.WriteAllText(outputFile, requestObj.ToString(), this.Cfg.FileEncoding);

                // Because lines is passed by ref, this replaces the caller's list so the next
                // group starts empty.
                lines = new List<string>();
            }
        }

        /// <summary>
        /// Método de adaptación del objeto JSON a enviar al 
        /// servidor de timbrado para que la validación por parte
        /// de se haga correctamente.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>Número de Empleado</returns>
        protected string CustomizeRequestObject(ref JObject obj)
        {
            // A missing array falls back to a new empty JArray, which is detached: items added to
            // it do not reach obj.
            JArray percepciones = (JArray)obj.SelectToken(
                    String.Format("{0}.{1}", "nomina", "percepciones")
                ) ?? new JArray();
            
            JArray deducciones = (JArray)obj.SelectToken(
                    String.Format("{0}.{1}", "nomina", "deducciones")
                ) ?? new JArray();

            // Selects the TipoPercepcion and TipoDeduccion properties themselves, through Parent
            // of each value, so their values can be rewritten in place.
            var query = (from percepcion in percepciones
                        let TipoPercepcion = percepcion["TipoPercepcion"]
                        where TipoPercepcion != null
                        select new { percepcion, TipoPercepcion }
                ).Select(c => c.TipoPercepcion.Parent).Union(

                    (from deduccion in deducciones
                    let TipoDeduccion = deduccion["TipoDeduccion"]
                    where TipoDeduccion != null
                    select new { deduccion, TipoDeduccion }
                    ).Select(c => c.TipoDeduccion.Parent));

            List<JContainer> typeProperties = query.ToList();

            foreach(JContainer typeProperty in typeProperties) {
                var p = (JProperty)typeProperty;
                // Keeps only digits, e.g. "P-001" becomes "001".
                p.Value = Regex.Replace( p.Value.ToString() , "[^0-9]", "");
            }

            // Get value for store attachment file
            string employeeNumber = (obj.SelectToken(String.Format("{0}.{1}",
                "nomina", "NumEmpleado")
            ) ?? "").ToString();

            // Employees with no rows in the complement file keep their perceptions unchanged.
            if (!String.IsNullOrEmpty(employeeNumber) && this.complementData.ContainsKey(employeeNumber)) {
                string complementStr = String.Format("{0}\n{1}", 
                    this.complementData[COMPLEMENT_DATA_HEADER_KEY][0],
                    String.Join("\n", this.complementData[employeeNumber])
                );

                bool headers = true;
                CsvReader csv = new CsvReader(new StringReader(complementStr), headers);
                csv.MissingFieldAction = MissingFieldAction.ReplaceByNull;

                int count = 0;
                string value;
				// Complement rows are matched to perceptions by position. The n-th row for the
				// employee fills the n-th perception, and extra rows on either side are ignored.
				while (count < percepciones.Count() && csv.ReadNextRecord()) {
                    // ReplaceByNull makes a missing column come back as null, so those perceptions
                    // are skipped instead of throwing.
                    if( (value = csv[COMPLEMENT_PERC_EXEMPT_IMPORT]) != null ) 
                        percepciones[count][COMPLEMENT_PERC_EXEMPT_IMPORT] = value;
                    
                    count++;
                }
            }

            // Los dato svan en negativo el signo se debe remover
            // los importes exentos de un concepto en el archivo de percepciones
            // son reportados en el clutter del mismo como un concepto de exencion
            // en el archivo de percepciones!!!...
            foreach (JObject dedu in deducciones.ToList() )
            {
                // Set to zero before being copied below, so a converted subsidy's exempt amount is
                // always "0".
                dedu["ImporteExentoDeduccion"] = 0;

                // Deductions with key 53 are moved into perceptions with the "-" signs removed
                // from amounts, e.g. "-150.00" becomes "150.00".
                if (((dedu["ClaveDeduccion"] ?? "").ToString()) == "53" /** Aplicación de Subsidio */)
                {

                    JObject percx = new JObject();
                    percx.SetNonEmptyValue("TipoPercepcion", dedu["TipoDeduccion"]);
                    percx.SetNonEmptyValue("ClavePercepcion", dedu["ClaveDeduccion"]);
                    percx.SetNonEmptyValue("ConceptoPercepcion", dedu["ConceptoDeduccion"]);
                    percx.SetNonEmptyValue("ImporteGravadoPercepcion", 
                        ((dedu["ImporteGravadoDeduccion"]).ToString().Replace("-", ""))
                    );

                    percx.SetNonEmptyValue(COMPLEMENT_PERC_EXEMPT_IMPORT,
                        ((dedu["ImporteExentoDeduccion"]).ToString().Replace("-", "")) 
                    );

                    percepciones.Add(percx);
                    dedu.Remove();
                }

            }

            // En el caso de que exista percepciones con tipo percepcion en blanco
            // deja de ser considerada
            foreach(JObject perce in percepciones.ToList())
            {
                // Runs after the subsidy conversion, so converted items with an empty
                // TipoDeduccion are dropped here too.
                if (String.IsNullOrWhiteSpace(((perce["TipoPercepcion"] ?? "").ToString()))) perce.Remove();
            }

            return employeeNumber;
        }

        public Stream GenerateStreamFromString(string s)
        {
            // Ownership of the stream passes to the caller. The writer is not disposed so the
            // stream stays open, and Position is reset so reading starts at the first byte.
            var stream = new MemoryStream();
            var writer = new StreamWriter(stream, this.Cfg.FileEncoding);
            writer.Write(s);
            writer.Flush();
            stream.Position = 0;

            return stream;
        }

        public void AdditionalRequestCustomization(ref JObject obj)
        {
            // These are removed after customization, so the detail arrays built above never reach
            // the written request.
            List<JToken> toremove = new List<JToken>() {
                obj.SelectToken(String.Format("{0}.{1}", "nomina", "percepciones")),
                
                obj.SelectToken(String.Format("{0}.{1}", "nomina", "deducciones")),

                obj.SelectToken(String.Format("{0}.{1}", "nomina", "incapacidades")),

                obj.SelectToken(String.Format("{0}.{1}", "nomina", "horasExtras"))
            };

            foreach (JToken t in toremove)
            {
                // Removes the whole "percepciones" etc. property from "nomina", not just its
                // value.
                if (t != null) t.Parent.Remove();
            }

            return;
        }

    }
}
