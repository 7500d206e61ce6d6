/*
 * Converts a fixed-width ISSSTE payroll text file into one JSON request object for the
 * "nomina2cfdi" method. ParseFile resets the shared receipt, employee and concept objects and the
 * four detail arrays. It then hands each non-blank line to a reader chosen by its position: the
 * first eight lines are header records with fixed column layouts, and every later line is a detail
 * record sorted by its three-letter prefix. Once every line is read, fixed values are added,
 * non-empty detail arrays are attached to the employee object, and the caller's parameters are
 * written onto the top level.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml.XPath;
using zalleTec.Utilities;
using zalleTec.Connector.Exceptions;

namespace zalleTec.Connector.Processors
{
  /// <summary>
  /// The pattern accepts file names ending in .issste in any letter case.
  /// </summary>
  [Processor("issste-payroll-txt", @"(?i).*\.issste$")]
  public class IssstePayrollTxtProcessor : BaseStandardCfdfProcessor
  {
    /// <summary>
    /// These fields hold the state of one ParseFile call. ParseFile recreates them and the line
    /// readers write into them, so those readers only work after ParseFile has set them up.
    /// </summary>
    protected JObject result;
    protected JObject receipt;
    protected JObject employee;
    protected JObject concept;
    protected JArray perceptions;
    protected JArray deductions;
    protected JArray incapabilities;
    protected JArray extraHours;

    internal override JObject ParseFile(System.Collections.Generic.IDictionary<string, object> parameters)
    {
      var reader = new StreamReader(this.ProcessingFileStream, this.Cfg.FileEncoding);

      // receipt, employee and concept are placed into result before any line is read, and the line
      // readers fill these same objects afterwards.
      receipt = new JObject();
      employee = new JObject();
      concept = new JObject();
      result = new JObject(
        new JProperty("method", "nomina2cfdi"),
        new JProperty("datos_factura", receipt),
        new JProperty("nomina", employee),
        new JProperty("conceptos", new JArray(concept))
      );

      perceptions = new JArray();
      deductions = new JArray();
      incapabilities = new JArray();
      extraHours = new JArray();

      // Only non-blank lines advance this counter, so a blank line between records does not change
      // which reader the next record goes to.
      int line = 1;
      string l;

      while (!reader.EndOfStream)
      {
        // Lines are trimmed before parsing, so the column offsets used by the readers count from
        // the first non-space character.
        if ((l = reader.ReadLine().Trim()) == string.Empty)
          continue;
        switch (line)
        {
          case 1:
            ParseLine1(l);
            break;
          case 2:
            ParseLine2(l);
            break;
          case 3:
            ParseLine3(l);
            break;
          case 4:
            ParseLine4(l);
            break;
          case 5:
            ParseLine5(l);
            break;
          case 6:
            ParseLine6(l);
            break;
          case 7:
            ParseLine7(l);
            break;
          case 8:
            ParseLine8(l);
            break;
          default:
            ParseDetail(l);
            break;
        }
        line++;
      }

      SetFixedValues();

      // Detail arrays are attached only when they hold entries, so a file without overtime records
      // produces no horasExtras key.
      if (perceptions.Count > 0) employee["percepciones"] = perceptions;
      if (deductions.Count > 0) employee["deducciones"] = deductions;
      if (incapabilities.Count > 0) employee["incapacidades"] = incapabilities;
      if (extraHours.Count > 0) employee["horasExtras"] = extraHours;

      // Caller parameters are written after parsing, at the top level of result beside method,
      // datos_factura, nomina and conceptos.
      foreach (var param in parameters)
      {
        result.SetNonEmptyValue(param.Key, param.Value, excludeIfEmpty: false);
      }

      return result;
    }

    protected void ParseLine1(string line)
    {
      // Columns 42 to 59 hold the payroll total, which is used three times: as the single
      // concept's unit value, as its amount and as the receipt subtotal.
      string total = line.EasySubstring(42, 18).Trim();
      concept.SetNonEmptyValue("ValorUnitario", total, excludeIfEmpty: true);
      concept.SetNonEmptyValue("Importe", total, excludeIfEmpty: true);
      receipt.SetNonEmptyValue("SubTotal", total, excludeIfEmpty: true);
      receipt.SetNonEmptyValue("Descuento", line.EasySubstring(60, 18).Trim(), excludeIfEmpty: true);
      receipt.SetNonEmptyValue("Total", line.EasySubstring(78, 18).Trim(), excludeIfEmpty: true);
      receipt.SetNonEmptyValue("folio_interno", line.EasySubstring(3, 20).Trim(), excludeIfEmpty: true);
      employee.SetNonEmptyValue("FechaPago", line.EasySubstring(23, 10).Trim(), excludeIfEmpty: true);
    }
    protected void ParseLine2(string line)
    {
      employee.SetNonEmptyValue("NumEmpleado", line.EasySubstring(3, 20).Trim(), excludeIfEmpty: true);
      employee.SetNonEmptyValue("rfc", line.EasySubstring(23, 13).Trim(), excludeIfEmpty: true);
      employee.SetNonEmptyValue("nombre", line.EasySubstring(36).Trim(), excludeIfEmpty: true);
    }
    protected void ParseLine3(string line)
    {
      employee.SetNonEmptyValue("calle", line.EasySubstring(3, 50).Trim(), excludeIfEmpty: true);
      // Each address field is a start and a length: the exterior number starts at 53 and spans 70
      // characters, so the neighbourhood starts at 123. The postal code takes whatever remains
      // from column 423.
      employee.SetNonEmptyValue("noExterior", line.EasySubstring(53, 70).Trim(), excludeIfEmpty: true);
      employee.SetNonEmptyValue("colonia", line.EasySubstring(123, 150).Trim(), excludeIfEmpty: true);
      employee.SetNonEmptyValue("municipio", line.EasySubstring(273, 50).Trim(), excludeIfEmpty: true);
      employee.SetNonEmptyValue("estado", line.EasySubstring(323, 50).Trim(), excludeIfEmpty: true);
      employee.SetNonEmptyValue("pais", line.EasySubstring(373, 50).Trim(), excludeIfEmpty: true);
      employee.SetNonEmptyValue("codigoPostal", line.EasySubstring(423).Trim(), excludeIfEmpty: true);
    }
    protected void ParseLine4(string line)
    {
    }
    protected void ParseLine5(string line)
    {
      receipt.SetNonEmptyValue("ret_isr", line.EasySubstring(8, 14).Trim(), excludeIfEmpty: true);
    }
    protected void ParseLine6(string line)
    {
    }
    protected void ParseLine7(string line)
    {
      concept.SetNonEmptyValue("Descripcion", line.EasySubstring(65, 150).Trim(), excludeIfEmpty: true);
    }
    protected void ParseLine8(string line)
    {
      employee.SetNonEmptyValue("CURP", line.EasySubstring(18, 18).Trim(), excludeIfEmpty: true);
      employee.SetNonEmptyValue("NumSeguridadSocial", line.EasySubstring(36, 18).Trim(), excludeIfEmpty: true);
      employee.SetNonEmptyValue("PeriodicidadPago", line.EasySubstring(378).Trim(), excludeIfEmpty: true);
    }
    /// <summary>
    /// These values are literals, written after every record is read, whatever the file contains.
    /// </summary>
    protected void SetFixedValues()
    {
      receipt.SetNonEmptyValue("MetodoPago", "CONT", excludeIfEmpty: false);
      receipt.SetNonEmptyValue("LugarExpedicion", "TIJUANA BC", excludeIfEmpty: false);
      receipt.SetNonEmptyValue("RegimenFiscal", "REGIMEN AUSENTE", excludeIfEmpty: false);
      employee.SetNonEmptyValue("TipoRegimen", 2, excludeIfEmpty: false);
      employee.SetNonEmptyValue("FechaInicialPago", "2000-01-01", excludeIfEmpty: false);
      employee.SetNonEmptyValue("FechaFinalPago", "2000-01-01", excludeIfEmpty: false);
      employee.SetNonEmptyValue("NumDiasPagados", 5, excludeIfEmpty: false);
    }
    protected void ParseDetail(string line)
    {
      JArray jArray;
      string[] propList;
      JObject jObject = new JObject();
      // The line is cut into six slices: the prefix at 0–2, then 7–9, 11–25, 26–125, 126–143 and
      // everything from 144. Each name in propList is paired with the slice one position after it,
      // which skips the prefix.
      List<string> list = new List<String> { line.EasySubstring(0, 3).Trim(), line.EasySubstring(7, 3).Trim(), line.EasySubstring(11, 15).Trim(), line.EasySubstring(26, 100).Trim(), line.EasySubstring(126, 18).Trim(), line.EasySubstring(144).Trim() };

      // The prefix is compared in upper case, so "noi" is accepted like "NOI".
      switch (list[0].ToUpper())
      {
        case "NOI":
          jArray = perceptions;
          propList = new string[] {
            "TipoPercepcion",
            "ClavePercepcion",
            "ConceptoPercepcion",
            "ImporteGravadoPercepcion",
            "ImporteExentoPercepcion" };
          break;
        case "NOD":
          jArray = deductions;
          propList = new string[] {
            "TipoDeduccion",
            "ClaveDeduccion",
            "ConceptoDeduccion",
            "ImporteGravadoDeduccion",
            "ImporteExentoDeduccion" };
          break;
        case "NOC":
          jArray = incapabilities;
          propList = new string[] {
           "DiasIncapacidad",
            "TipoIncapacidad",
            "DescuentoIncapacidad" };
          // Removing the 26–125 slice shifts the later ones down. For NOC the names then take
          // slices 7–9, 11–25 and 126–143, so DescuentoIncapacidad reads columns 126–143.
          list.RemoveAt(3);
          break;
        case "NOH":
          jArray = extraHours;
          propList = new string[] {
            "Dias",
            "TipoHoras",
            "HorasExtra",
            "ImportePagado" };
          // After the same removal, NOH maps Dias to 7–9, TipoHoras to 11–25, HorasExtra to
          // 126–143 and ImportePagado to the text from 144.
          list.RemoveAt(3);
          break;
        default:
          // An unknown prefix ends the whole parse with this exception, so no result object is
          // returned.
          throw new InvoiceFormatException(string.Format("Discriminador de percepción/deducción/incapacidad/horas-extra no válido: '{0}'.", list[0]));
      }

      for (int i = 0; i < propList.Length; i++)
        jObject.SetNonEmptyValue(propList[i], list[i+1], excludeIfEmpty: true);

      jArray.Add(jObject);
    }
  }
}
