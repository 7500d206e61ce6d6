/*
 * Splits a text file into several output files, one for each line whose first four characters
 * match SplitRegex. Lines whose first four characters match headerRegex are collected, and every
 * split line is written together with all the headers collected before it; other lines are
 * dropped. ParseFile never returns a result and ends by throwing FileSplittedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.XPath;
using System.Text.RegularExpressions;
using zalleTec.Utilities;
using zalleTec.Utilities.Names;
using zalleTec.Connector.Exceptions;
using LumenWorks.Framework.IO.Csv;

namespace zalleTec.Connector.Processors
{
  /// <summary>
  /// One-line splitter.
  /// </summary>
  [Processor("one-line-splitter", @"(?i).*\.csv$")]
  public class OneLineSplitterProcessor : BaseStandardCfdfProcessor
  {
    private int fileCount = 0;
    public string SplitRegex { get; set; }
    public string headerRegex { get; set; }
    public string OutputExtension { get; set; }

    private FileNameGenerator splitFileNamer;

    /// <summary>
    /// The namer is created on first use and then kept.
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
          splitFileNamer.FileNameFormat = "({base_name}){sequence_sep}{sequence}{extension}";
        }

        return splitFileNamer;
      }
    }
    private string basePath;
    internal override JObject ParseFile(System.Collections.Generic.IDictionary<string, object> parameters)
    {
      basePath = Path.Combine(Path.GetDirectoryName(ProcessingFile), Path.GetFileNameWithoutExtension(ProcessingFile));
      var reader = new StreamReader(this.ProcessingFileStream, this.Cfg.FileEncoding);
      FileNameGenerator fng = new FileNameGenerator();
      List<string> outputLines = new List<string>();
      List<string> headers = new List<string>();
      string line;
      string firstFour;
      while ((line = reader.ReadLine()) != null)
      {
        // A line of four characters or fewer is tested as an empty string.
        firstFour = line.Length > 4 ? line.Substring(0, 4) : "";
        if (Regex.IsMatch(firstFour, SplitRegex))
        {
          // Headers are never cleared, so a header found after a split line goes into every later
          // output but no earlier one.
          foreach (string header in headers)
          {
            outputLines.Add(header);
          }
          outputLines.Add(line);
          Flush(ref outputLines);
        }
        else if (Regex.IsMatch(firstFour, headerRegex))
          headers.Add(line);
      }

      Flush(ref outputLines);

      throw new FileSplittedException();
    }

    protected void Flush(ref List<string> lines)
    {
      if (lines.Count > 0)
      {
        // fileCount is incremented first, so numbering starts at 1: for /in/pay.csv with no
        // OutputExtension the prototype path is /in/pay_parte1.csv.
        this.outputAux = basePath + String.Format("_parte{0}{1}", ++fileCount, OutputExtension ?? Path.GetExtension(this.ProcessingFile));
        this.SplitFileNamer.SetPrototypePath(this.outputAux);
        string fileName = this.SplitFileNamer.GenerateName();

        System.IO.File.WriteAllLines(fileName, lines, this.Cfg.FileEncoding);
        // lines is passed by reference, so the caller's list is replaced with an empty one.
        lines = new List<string>();
      }
    }
  }
}
