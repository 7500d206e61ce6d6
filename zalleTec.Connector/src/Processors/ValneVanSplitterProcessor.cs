/*
 * Splits a payroll CSV file into one JSON request file per group, merging in data from a
 * complement file named after the input plus ComplementSuffix. If that file cannot be opened,
 * processing is deferred through DelayFileProcessingException. Its first line is kept as a header,
 * and every later row is grouped by its first field. Each group of main-file lines is parsed by a
 * separate StandardCfdfCsvProcessor, reshaped by CustomizeRequestObject using those rows, and
 * written out. The collected employee numbers go to a side file, and the method ends by throwing
 * FileSplittedException.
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
using System.Data;
using zalleTec.Connector.Exceptions;
using LumenWorks.Framework.IO.Csv;
using System.Linq;

namespace zalleTec.Connector.Processors
{
  /// <summary>
  /// ValneVan payroll splitter.
  /// </summary>
  [Processor("valnevan-splitter", @"(?i).*\.inkt$")]
  public class ValneVanSplitterProcessor : StandardCfdfCsvProcessor
  {
    public const string KEY_PERCEPTION_EXEMPTIONS = "perception_exemptions";

    private int fileCount = 0;
    public string SplitRegex { get; set; }
    public string OutputExtension { get; set; }
    public string ComplementSuffix { get; set; }

    public const string COMPLEMENT_DATA_HEADER_KEY = "__headers";
    public const string COMPLEMENT_PERC_EXEMPT_IMPORT = "ImporteExentoPercepcion";

    private FileNameGenerator splitFileNamer;
    private string basePath;
    private int lineNo = 0;
    private Stream complementStream;
    private Dictionary<string, IList<string>> complementData;

    private List<string> employeeNumbers = new List<string>();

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

    internal override JObject ParseFile(System.Collections.Generic.IDictionary<string, object> parameters)
    {
      //COMPLEMENTS:

      string complementFile = Path.Combine(Path.GetDirectoryName(ProcessingFile), Path.GetFileNameWithoutExtension(ProcessingFile) + ComplementSuffix);
      try
      {
        complementStream = new FileStream(complementFile, FileMode.Open, FileAccess.ReadWrite);
      }
      catch
      {
        throw new DelayFileProcessingException();
      }

      using (var compReader = new StreamReader(complementStream, this.Cfg.FileEncoding))
      {
        string compLine;

        complementData = new Dictionary<string, IList<string>>();

        // The header is stored under its own key so that CustomizeRequestObject can put it back in
        // front of one employee's rows for CSV parsing.
        complementData[COMPLEMENT_DATA_HEADER_KEY] = new List<string>() { compReader.ReadLine() };

        while ((compLine = compReader.ReadLine()) != null)
        {
          if (string.IsNullOrWhiteSpace(compLine)) continue;

          // The key is the text before the first comma with quotes removed, so the row
          // "1024",500.00 is filed under 1024. A non-blank row without a comma gives Substring a
          // length of -1, which throws.
          var employeeNumber = compLine.Substring(0, compLine.IndexOf(',')).Replace("\"", "");

          if (!complementData.ContainsKey(employeeNumber))
            complementData[employeeNumber] = new List<string>();

          complementData[employeeNumber].Add(compLine);
        }

        basePath = Path.Combine(Path.GetDirectoryName(ProcessingFile), Path.GetFileNameWithoutExtension(ProcessingFile));
        var reader = new StreamReader(this.ProcessingFileStream, this.Cfg.FileEncoding);

        FileNameGenerator fng = new FileNameGenerator();
        List<string> outputLines = new List<string>();

        string line;

        while ((line = reader.ReadLine()) != null)
        {
          // A matching line closes the previous group before it is added, so each group starts
          // with a matching line; any lines before the first match form a group of their own.
          if (Regex.IsMatch(line, SplitRegex))
            Flush(ref outputLines, parameters);
          outputLines.Add(line);
          this.lineNo++;
        }

        Flush(ref outputLines, parameters);

        //Guardar el archivo de complementos final
        // The complement file is stored only after every group has been flushed.
        StoreFile(complementFile, complementStream, processingOk: true);

        //Guardar los números de empleados en el archivo
        try
        {
          // Failures while writing the employee list are ignored by the empty catch, so the split
          // still ends with FileSplittedException.
          outputAux = Logger.CurrentLog.OriginalFilePath + ".employees.txt";
          this.SplitFileNamer.SetPrototypePath(this.outputAux);
          string newFileName = this.SplitFileNamer.GenerateName(null, EnsureEnum.Nothing, "{base_name}{sequence_sep}{sequence}{extension}");
          File.WriteAllLines(newFileName, employeeNumbers);
        }
        catch { }

        throw new FileSplittedException();
      }
    }

    protected void Flush(ref List<string> lines, System.Collections.Generic.IDictionary<string, object> parameters)
    {
      if (lines.Count > 0)
      {
        // The counter increases even when parsing fails, so the part numbers of written files can
        // have gaps.
        this.fileCount++;

        for (int i = 0; i < lines.Count; i++)
        {
          // "0,,A" becomes ",0,,A", moving its fields one column to the right.
          if (lines[i].StartsWith("0,,"))
            lines[i] = (",") + lines[i];
        }

        StandardCfdfCsvProcessor synchronProcessor = new StandardCfdfCsvProcessor();

        synchronProcessor.ProcessingFileStream = GenerateStreamFromString(string.Join("\n", lines));
        synchronProcessor.Cfg = Cfg;

        JObject result;
        string employeeNumber;
        try
        {
          result = synchronProcessor.ParseFile(parameters);
          employeeNumber = CustomizeRequestObject(ref result);
          employeeNumbers.Add(employeeNumber);
        }
        catch (Exception e)
        {
          // Line breaks are removed so the message is logged as one line. The group is then
          // dropped and the split continues without recording an employee number.
          Logger.SaveLog(string.Format("Err: Ha ocurrido un error al intentar generar el archivo de nomina {6} contenido en '{0}', \nlínea {1} a la {2}|({3}) <= {4}|{5}", ProcessingFile, this.lineNo - lines.Count, this.lineNo, e.GetType().Name, e.Message, e.ToString(), fileCount)
            .Replace("\n", "").Replace("\r", ""));
          lines = new List<string>();
          return;
        }

        // Part 3 of pay.inkt for employee 1024, with no OutputExtension, gives pay_p3_n1024.inkt,
        // a file that holds JSON text.
        this.outputAux = basePath + String.Format("_p{0}_n{2}{1}", fileCount, OutputExtension ?? Path.GetExtension(this.ProcessingFile), employeeNumber);

        this.SplitFileNamer.SetPrototypePath(this.outputAux);
        string fileName = this.SplitFileNamer.GenerateName();

        File.WriteAllText(fileName, result.ToString(), this.Cfg.FileEncoding);
        lines = new List<string>();
      }
    }

    /// <summary>
    /// Changes obj in place and returns its nomina.NumEmpleado, or an empty string when that is
    /// missing. A missing percepciones or deducciones array is replaced by a new array that is not
    /// yet part of obj.
    /// </summary>
    protected string CustomizeRequestObject(ref JObject obj)
    {
      var perceptions = (JArray)obj.SelectToken(string.Format("{0}.{1}", "nomina", "percepciones")) ?? new JArray();
      var deductions = (JArray)obj.SelectToken(string.Format("{0}.{1}", "nomina", "deducciones")) ?? new JArray();

      // Each type token's parent is its property, so the loop below can overwrite the property
      // values.
      var mergedPercAndDedSets = perceptions.Select(p => new { x = p, typeTk = p["TipoPercepcion"] })
                               .Where(c => c.typeTk != null)
                               .Select(c => c.typeTk.Parent)
                               .Union(deductions.Select(p => new { x = p, typeTk = p["TipoDeduccion"] })
                               .Where(c => c.typeTk != null)
                               .Select(c => c.typeTk.Parent))
                               .ToList();

      foreach (JProperty typeProperty in mergedPercAndDedSets)
        typeProperty.Value = System.Text.RegularExpressions.Regex.Replace(typeProperty.Value.ToString(), "[^0-9]", "");

      string empNumber = (obj.SelectToken(string.Format("{0}.{1}", "nomina", "NumEmpleado")) ?? "").ToString();
      if (!string.IsNullOrEmpty(empNumber) && complementData.ContainsKey(empNumber))
      {
        string compData = complementData[COMPLEMENT_DATA_HEADER_KEY] [0] +
                          "\n" +
                          string.Join("\n", complementData[empNumber]);

        // With the header in front, rows can be read by column name; missing fields become null
        // and leave the perception unchanged.
        var complementReader = new CsvReader(new StringReader(compData), true);
        complementReader.MissingFieldAction = MissingFieldAction.ReplaceByNull;
        int count = -1;
        int countPerceptions = perceptions.Count();

        // Rows are matched to perceptions by position, and reading stops when either runs out, so
        // 2 rows for 3 perceptions update only the first two.
        while (++count < countPerceptions && complementReader.ReadNextRecord())
        {
          string compVal;
          if ((compVal = complementReader[COMPLEMENT_PERC_EXEMPT_IMPORT]) != null)
            perceptions[count][COMPLEMENT_PERC_EXEMPT_IMPORT] = compVal;
        }
      }

      // A copy is iterated because converted deductions are removed from the array during the
      // loop.
      foreach (JObject deduction in deductions.ToList())
      {
        // Every deduction's exempt amount is set to 0 here, except a key-53 entry that has one,
        // so the converted perception keeps its own exempt amount.
        if ((deduction["ClaveDeduccion"] ?? "").ToString() != "53" || deduction["ImporteExentoDeduccion"] == null)
          deduction["ImporteExentoDeduccion"] = 0;
        if ((deduction["ClaveDeduccion"] ?? "").ToString() == "53")
        {
          JObject replacementPerc = new JObject();
          replacementPerc.SetNonEmptyValue("TipoPercepcion", deduction["TipoDeduccion"], excludeIfEmpty: true);
          replacementPerc.SetNonEmptyValue("ClavePercepcion", deduction["ClaveDeduccion"], excludeIfEmpty: true);
          replacementPerc.SetNonEmptyValue("ConceptoPercepcion", deduction["ConceptoDeduccion"], excludeIfEmpty: true);
          // The minus sign is dropped, so a deduction of -150.00 becomes a perception of 150.00.
          // The exempt amount on the next line always has a value, because the step above sets it
          // to 0 when it is missing.
          replacementPerc.SetNonEmptyValue("ImporteGravadoPercepcion", deduction["ImporteGravadoDeduccion"].ToString().Replace("-", ""), excludeIfEmpty: true);
          replacementPerc.SetNonEmptyValue(COMPLEMENT_PERC_EXEMPT_IMPORT, deduction["ImporteExentoDeduccion"].ToString().Replace("-", ""), excludeIfEmpty: true);
          // A payroll without perceptions gets the array here, so the converted entry is kept.
          if (perceptions.Parent == null)
            obj["nomina"]["percepciones"] = perceptions;
          perceptions.Add(replacementPerc);
          deduction.Remove();
        }
      }

      foreach (JObject p in perceptions.ToList())
      {
        if (string.IsNullOrWhiteSpace((p["TipoPercepcion"] ?? "").ToString()))
          p.Remove();
      }

      return empNumber;
    }

    public Stream GenerateStreamFromString(string s)
    {
      // The writer is flushed but not disposed, since disposing it would close the returned
      // stream; the position is reset so the reader starts at the beginning.
      var stream = new MemoryStream();
      var writer = new StreamWriter(stream, this.Cfg.FileEncoding);
      writer.Write(s);
      writer.Flush();
      stream.Position = 0;
      return stream;
    }
  }
}
