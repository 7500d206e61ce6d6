using Newtonsoft.Json.Linq;
using SpreadsheetLight;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using zalleTec.Utilities.Names;
using zalleTec.Connector.Exceptions;
namespace zalleTec.Connector.Processors
{
    /// <summary>
    /// Shared instance per the attribute; matches any .xlsx name regardless of case.
    /// </summary>
    [Processor("cyrorix-processor", @"(?i).*\.xlsx$", true, context: ProcessorContext.Invoice)]
    public class CyrorixProcessor : BaseStandardCfdfProcessor
    {
        private int fileCount = 0;

        // Joins the cells of a row; a control character that cell text cannot hold.
        private const char CellSeparator = '\u001F';
        string basePath;

        public string OutputExtension { get; set; }

        protected FileNameGenerator splitFileNamer;
        /// <summary>
        /// Built lazily once per instance with sequenceless names and no date stamp, so each split
        /// file is named from its prototype path.
        /// </summary>
        protected FileNameGenerator SplitFileNamer
        {
            get
            {
                if (splitFileNamer == null)
                {
                    splitFileNamer = new FileNameGenerator();
                    splitFileNamer.IncludeSequencelessFileName = true;
                    splitFileNamer.StampDate = false;
                    splitFileNamer.FileNameFormat = @"({base_name}){sequence_sep}{sequence}{extension}";
                }
                return splitFileNamer;
            }
        }
        /// <summary>
        /// Returns null because parsearArchivo writes every row as its own file and ends by
        /// throwing FileSplittedException.
        /// </summary>
        internal override JObject ParseFile(IDictionary<string, object> parameters)
        {
            basePath = Path.Combine(Path.GetDirectoryName(ProcessingFile), Path.GetFileNameWithoutExtension(ProcessingFile));
            // The instance is shared, so part numbers start again at 1 for each spreadsheet.
            fileCount = 0;
            parsearArchivo();
            return null;
        }
        /// <summary>
        /// Método para parsear un archivo
        /// </summary>
        protected void parsearArchivo()
        {
            
            SLDocument document = null;
            List<string> lineas = new List<string>();
            string headerLine = "";

            try{

                document = new SLDocument(ProcessingFileStream);
                int numcampos;

                // Cargar campos
                List<string> campos = new List<string>();
                List<string> valores = new List<string>();
                string aux;
                int i = 1;
                int j = 1;

                // Headers are read left to right in row 1 until the first blank cell, so a gap in
                // the header row truncates the columns.
                while (!string.IsNullOrWhiteSpace(aux = document.GetCellValueAsString(i, j++))){ campos.Add(aux.Trim()); }
                numcampos = campos.Count;
                // Cells are joined with CellSeparator, so a '|' in a header or value stays in its
                // own cell.
                headerLine = String.Join(CellSeparator.ToString(), campos.ToArray());

                // Cargar valores
                while (!(string.IsNullOrWhiteSpace(document.GetCellValueAsString(++i, 1))))
                {
                    // Only numcampos columns are read, so values under columns past the header gap
                    // are ignored.
                    for (int cont = 0; cont < numcampos; cont++) { valores.Add(document.GetCellValueAsString(i,cont + 1).Trim()); }
                    // Each flushed batch is exactly header plus one row, which ParseLines relies
                    // on via lineas[0] and lineas[1].
                    lineas.Add(headerLine);
                    lineas.Add(String.Join(CellSeparator.ToString(),valores.ToArray()));
                    Flush(lineas);
                    valores.Clear();
                }

                document.CloseWithoutSaving();
                // Thrown after all rows are written, so the caller sees the source as split
                // instead of processed normally.
                throw new FileSplittedException();

            }
            catch (IOException ioEx)
            {
                Console.WriteLine(ioEx.ToString());
                // The document is closed and the error passed on, so the file goes to the error
                // store as with the other splitters.
                if (document != null) document.CloseWithoutSaving();
                throw;
            }
        }

        protected void Flush(List<string> lineas)
        {
            // Incremented before naming, so parts are numbered from 1: the third row gives "_p3_n"
            // plus the extension.
            fileCount++;
            var json = ParseLines(lineas);

            //En este aspecto, no usamos el outputPathOverride que esta implementado en split-processor
            string ext = "";
            // ext is empty, so for "C:\in\pay.xlsx" with no OutputExtension the prototype is
            // "C:\in\pay_p1_n.json".
            outputAux = basePath + string.Format("_p{0}_n{1}{2}", fileCount, ext, OutputExtension ?? ".json");
            SplitFileNamer.SetPrototypePath(outputAux);

            string outFile = SplitFileNamer.GenerateName();
            File.WriteAllText(outFile, json.ToString(), Cfg.FileEncoding);
            // Cleared so the caller's list is empty for the next row.
            lineas.Clear();
        }
        /// <summary>
        /// Parsea el archivo a json
        /// </summary>
        protected JObject ParseLines(List<string> lineas){
            // One payroll-stamping request per row; header names become keys of the "nomina"
            // object.
            JObject json = new JObject();
            List<string> indicadores = new List<string>(lineas[0].Split(CellSeparator));
            List<string> info = new List<string>(lineas[1].Split(CellSeparator));

            //Asignar metodo
            json["method"] = "nomina2cfdi";
            json["xform2cfdi33"] = true;

            //Nomina
            JObject nomina = new JObject();
            for (int i = 0; i < indicadores.Count; i++)
            {
                // Empty cells are omitted, so a blank value never appears as an empty string key
                // value.
                if (info[i] != "")
                    nomina.Add(indicadores[i], info[i]);
            }

            json["nomina"] = nomina;
            return json;
        }
        /// <summary>
        /// Copies num_elem entries from index cont; each value is found by the header position of
        /// nombres[i], and a name not in indicadores gives index -1.
        /// </summary>
        protected JObject cargarNodo(List<string> indicadores, List<string> datos, List<string> nombres, List<string> campos, int cont, int num_elem)
        {
            JObject nodo = new JObject();
            for (int i = cont; i < cont + num_elem; i++)
            {
                nodo.Add(campos[i], datos[indicadores.IndexOf(nombres[i])]);
            }
                return nodo;
        }
        protected void cargarPorDefecto(JObject nodo, List<string> campos, List<string> datos, int cont, int num_elem)
        {
            for (int i = cont; i < cont + num_elem; i++)
                nodo.Add(campos[i], datos[i]);
        }
    }
}
