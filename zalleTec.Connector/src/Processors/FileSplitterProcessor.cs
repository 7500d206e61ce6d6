/*
 * Cuts a text input file into part files, starting a new part at each line that matches
 * SplitRegex, and writes the parts next to the original. ParseFile always ends by throwing
 * FileSplittedException, which the inherited GetQueryObject turns into a split result, so
 * DoProcessing stores the original file without calling the service.
 */
using zalleTec.Connector.Config;
using zalleTec.Connector.Exceptions;
using zalleTec.Connector.Logs;
using System.Collections.Generic;

using zalleTec.Connector.Services;
using System.Diagnostics.Contracts;
using System.IO;
using LumenWorks.Framework.IO.Csv;
using zalleTec.Utilities.Names;
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;

namespace zalleTec.Connector.Processors
{
    [Processor("file-splitter", @"(?i).*\.txt$", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
    public class FileSplitterProcessor : BaseStandardCfdfProcessor
    {
        FileNameGenerator splitFileNamer;
        protected FileNameGenerator SplitFileNamer
        {
            get
            {
                if (splitFileNamer == null)
                {
                    splitFileNamer = new FileNameGenerator();
                    splitFileNamer.IncludeSequencelessFileName = true;
                    splitFileNamer.StampDate = false;
                    splitFileNamer.FileNameFormat = "({base_name}){sequence_sep}{sequence}{extension}";
                }
                return splitFileNamer;
            }
        }
        int fileCount = 0;
        string basePath;
        public string SplitRegex { get; set; }
        public string OutputExtension { get; set; }
        internal override JObject ParseFile(IDictionary<string, object> parameters)
        {
            basePath = Path.Combine(Path.GetDirectoryName(ProcessingFile), 
                Path.GetFileNameWithoutExtension(ProcessingFile));
            StreamReader reader = new StreamReader(ProcessingFileStream, Cfg.FileEncoding);
            List<string> lines = new List<string>();
            string line;
            while ((line = reader.ReadLine()) != null)
            {
                // A matching line closes the lines gathered so far and becomes the first line of
                // the next part; if the very first line matches, Flush gets an empty list and
                // writes nothing.
                if (Regex.IsMatch(line, SplitRegex))
                    Flush(ref lines);
                lines.Add(line);
            }
            // Writes the trailing part; an empty input file produces no part files but still
            // throws.
            Flush(ref lines);
            throw new FileSplittedException();

        }

        protected void Flush(ref List<string> lines)
        {
            if (lines.Count > 0)
            {
                // The pre-increment numbers parts from 1: for C:\in\ventas.txt with
                // OutputExtension null the first part is C:\in\ventas_parte1.txt, which
                // SplitFileNamer may then adjust with its sequence format.
                outputAux = basePath + string.Format("_parte{0}{1}",++fileCount, OutputExtension ?? Path.GetExtension(ProcessingFile));
                SplitFileNamer.SetPrototypePath(outputAux);
                var outputTemp = SplitFileNamer.GenerateName();
                File.WriteAllLines(outputTemp, lines, Cfg.FileEncoding);
                lines = new List<string>();
            }

        }
    }
}
