/*
 * Extends standard CSV invoice parsing by moving cliente.id into datos_extra.idCliente and by
 * treating bracketed text in datos_factura.comentarios as a cancellation command. When a command
 * is found, the command is removed from the comment and a two-line cancellation hint file is
 * written to the cancellation input directory. The parsed JSON is then saved as .json next to the
 * processing file, and FileSplittedException is thrown instead of returning it.
 */
using zalleTec.Connector.Config;
using zalleTec.Connector.Exceptions;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;

namespace zalleTec.Connector.Processors
{
  [Processor("beldetro-cfdf-csv", @"(?i).*\.csv$", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
  public class BeldetroCfdfCsvProcessor : StandardCfdfCsvProcessor
  {
    #region Constants

    private const string EXTRA_DATA_CLIENT_ID = "idCliente";

    #endregion

    #region Methods

    /// <exception cref="TimeoutException"></exception>
    internal override JObject ParseFile(IDictionary<string, object> parameters)
    {
      #region Processing

      JObject json = base.ParseFile(parameters);

      var token = json.SelectToken("cliente.id");
      if (token != null)
      {
        // The id property is removed from cliente, so it appears only under datos_extra, as a
        // string.
        token.Parent.Remove();
        json.GetOrCreate<JObject>("datos_extra")[EXTRA_DATA_CLIENT_ID] = token.ToString();
      }

      token = json.SelectToken("datos_factura.comentarios");
      if (token != null)
      {
        if (ProcessCancellationCommand(ref token, json))
          throw new Exceptions.FileSplittedException();
      }

      #endregion

      return json;
    }

    /// <summary>
    /// Only the first '[' counts: "Pago [F-10] enero" gives the command "F-10" and the comment
    /// "Pago  enero". With no ']' after it, everything after '[' is the command, so "Nota [F-10"
    /// gives "F-10" and "Nota".
    /// </summary>
    private bool ProcessCancellationCommand(ref JToken token, JObject json)
    {
      String text = token.ToString();
      int index = text.IndexOf('[');
      if (index >= 0)
      {
        int closeIndex = text.IndexOf(']', index);
        String command;
        if (closeIndex > index)
        {
          command = text.Substring(index + 1, closeIndex - index - 1).Trim();
          text = text.Remove(index, closeIndex - index + 1).Trim();
        }
        else
        {
          command = text.Substring(index + 1).Trim();
          text = text.Remove(index).Trim();
        }

        //NOTE: Update value of JToken
        (token.Parent as JProperty).Value = text;

        #region Create cancellation file hint

        String cancelDataFileName = Path.GetFileName(ProcessingFile);
        String tmpCancelDataFile = Path.Combine(Settings.Default.CancellationInputDir, cancelDataFileName);
        Namer.SetPrototypePath(tmpCancelDataFile);
        File.WriteAllLines(Namer.GenerateName(), new string[] { "folio", command }, Settings.Default.FileEncoding);

        #endregion

        #region Save file part 1: Processed data

        Namer.SetPrototypePath(ProcessingFile);
        Namer.Extension = ".json";
        using (var sw = new StreamWriter(Namer.GenerateName()))
          json.WriteTo(new Newtonsoft.Json.JsonTextWriter(sw));
        #endregion

        return true;
      }
      else
        return false;
    }

    #endregion
  }
}
