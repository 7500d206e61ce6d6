/*
 * Parses a payroll invoice JSON file and rewrites type codes in its Nomina complement using a text
 * catalog that is read once, when the type is first used. Type codes in Percepciones, Deducciones,
 * Incapacidades and OtrosPagos, and in each perception's HorasExtra, are translated by the
 * matching catalog section. Perceptions and deductions also get a key and a concept name looked up
 * in a second section. The functions in mergeMap make those per-item additions and can also sum
 * two items of one kind, though parsing only ever passes one. Finally, the call parameters,
 * including method nueva_factura, are added to the root where no property of that name exists.
 */
using zalleTec.Connector.Config;
using zalleTec.Connector.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace zalleTec.Connector.Processors
{
    [Processor("dalbero-cfdf-json", @"(?i).*\.json$", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
    public class DalberoCfdfJsonProcessor : BaseStandardCfdfProcessor
    {
        #region Constants

        private const string CATALOG_FILE_NAME = "dalbero_catalogo.txt";

        private const string INDICATOR_END = ":";

        private const string DEFAULT_CONCEPT = "-";

        private const string INDICATOR_PERCEPTION_TYPE = "TIPO_PERCEPCION" + INDICATOR_END;

        private const string INDICATOR_PERCEPTION_CONCEPT = "CONCEPTO_PERCEPCION" + INDICATOR_END;

        private const string INDICATOR_DEDUCTION_TYPE = "TIPO_DEDUCCION" + INDICATOR_END;

        private const string INDICATOR_DEDUCTION_CONCEPT = "CONCEPTO_DEDUCCION" + INDICATOR_END;

        private const string INDICATOR_INCAPABILITY_TYPE = "TIPO_INCAPACIDAD" + INDICATOR_END;

        private const string INDICATOR_OTROSPAGOS_TYPE = "TIPO_OTROSPAGOS" + INDICATOR_END;

        private const string INDICATOR_EXTRAHOUS_TYPE = "TIPO_HORAS_EXTRA" + INDICATOR_END;

        private const string PERCEPCION = "Percepcion";

        private const string DEDUCCION = "Deduccion";

        private const string INCAPACIDAD = "Incapacidad";

        private static readonly string CUSTOM_CONFIG_FILE_PATH = Path.Combine(Factory_TS.CUSTOM_CONFIG_DIR, CATALOG_FILE_NAME);

        private static readonly char[] SEPARATOR = new[] { '|' };

        #endregion

        #region Attributes

        /// <summary>
        /// Keyed by the TIPO_ catalog headers; given two items, it sums their amounts into the
        /// first, and given one null, it returns the other after any per-kind additions.
        /// </summary>
        private static Dictionary<string, Func<JObject, JObject, JObject>> mergeMap;

        /// <summary>
        /// Assigned only in the static constructor, so edits to the catalog file take effect only
        /// after the process restarts.
        /// </summary>
        private static IDictionary<string, IDictionary<string, string>> catalogs;

        #endregion

        #region Constructors

        static DalberoCfdfJsonProcessor()
        {
            catalogs = GetCatalogs();

            mergeMap = new Dictionary<string, Func<JObject, JObject, JObject>>();

            mergeMap[INDICATOR_OTROSPAGOS_TYPE] = (o1, o2) => o1 ?? o2;

            mergeMap[INDICATOR_PERCEPTION_TYPE] = (o1, o2) =>
            {
                JObject json = o1 ?? o2;
                string indicator = INDICATOR_PERCEPTION_CONCEPT;
                string val;
                // The concept is looked up by the already-translated type code in the
                // CONCEPTO_PERCEPCION section, falling back to "-". For example, with the entry
                // P01|001 under TIPO_PERCEPCION: and 001|Sueldo under CONCEPTO_PERCEPCION:, an
                // item typed P01 ends with TipoPercepcion and ClavePercepcion 001 and
                // ConceptoPercepcion Sueldo.
                if (!catalogs.ContainsKey(indicator) || !catalogs[indicator].TryGetValue(json["TipoPercepcion"].ToString(), out val))
                    val = DEFAULT_CONCEPT;
                json["ClavePercepcion"] = json["TipoPercepcion"];
                json["ConceptoPercepcion"] = val;
                if ((o1 != null) && (o2 != null))
                {
                    json["ImporteGravadoPercepcion"] = o1.Value<decimal>("ImporteGravadoPercepcion") + o2.Value<decimal>("ImporteGravadoPercepcion");
                    json["ImporteExentoPercepcion"] = o1.Value<decimal>("ImporteExentoPercepcion") + o2.Value<decimal>("ImporteExentoPercepcion");
                }

                return json;
            };

            mergeMap[INDICATOR_DEDUCTION_TYPE] = (o1, o2) =>
            {
                JObject json = o1 ?? o2;
                string indicator = INDICATOR_DEDUCTION_CONCEPT;
                string val;
                // Deductions go through the same steps with the CONCEPTO_DEDUCCION section.
                if (!catalogs.ContainsKey(indicator) || !catalogs[indicator].TryGetValue(json["TipoDeduccion"].ToString(), out val))
                    val = DEFAULT_CONCEPT;
                json["ClaveDeduccion"] = json["TipoDeduccion"];
                json["ConceptoDeduccion"] = val;
                if ((o1 != null) && (o2 != null))
                {
                    json["ImporteGravadoDeduccion"] = o1.Value<decimal>("ImporteGravadoDeduccion") + o2.Value<decimal>("ImporteGravadoDeduccion");
                    json["ImporteExentoDeduccion"] = o1.Value<decimal>("ImporteExentoDeduccion") + o2.Value<decimal>("ImporteExentoDeduccion");
                }

                return json;
            };

            // Incapacity and overtime items get no concept lookup; only their day, hour and amount
            // totals are combined, and only when two items are given.
            mergeMap[INDICATOR_INCAPABILITY_TYPE] = (o1, o2) =>
            {
                JObject json = o1 ?? o2;
                if ((o1 != null) && (o2 != null))
                {
                    json["DiasIncapacidad"] = o1.Value<decimal>("DiasIncapacidad") + o2.Value<decimal>("DiasIncapacidad");
                    json["DescuentoIncapacidad"] = o1.Value<decimal>("DescuentoIncapacidad") + o2.Value<decimal>("DescuentoIncapacidad");
                }
                return json;
            };

            mergeMap[INDICATOR_EXTRAHOUS_TYPE] = (o1, o2) =>
            {
                JObject json = o1 ?? o2;
                if ((o1 != null) && (o2 != null))
                {
                    json["Dias"] = o1.Value<decimal>("Dias") + o2.Value<decimal>("Dias");
                    json["HorasExtra"] = o1.Value<decimal>("HorasExtra") + o2.Value<decimal>("HorasExtra");
                    json["ImportePagado"] = o1.Value<decimal>("ImportePagado") + o2.Value<decimal>("ImportePagado");
                }
                return json;
            };
        }

        #endregion

        #region Methods

        /// <summary>
        /// Catalog format: a line ending in ':' opens a section, and later "key|value" lines go
        /// into it. Blank lines, lines without '|' and lines before any section are skipped, a
        /// repeated key keeps the last value, and a repeated header adds to the section it already
        /// opened.
        /// </summary>
        protected static IDictionary<string, IDictionary<string, string>> GetCatalogs()
        {
            var dict = new Dictionary<string, IDictionary<string, string>>();

            // A missing catalog file leaves the dictionary empty, and ProcessElements then changes
            // nothing.
            if (File.Exists(CUSTOM_CONFIG_FILE_PATH))
            {
                var lines = File.ReadAllLines(CUSTOM_CONFIG_FILE_PATH);

                string line, indicator = "";
                foreach (var val in lines)
                {
                    if ((line = val.Trim()) != string.Empty)
                    {
                        if (line.EndsWith(INDICATOR_END))
                        {
                            // The header keeps its trailing ':' so it matches the INDICATOR_
                            // constants directly.
                            indicator = line;
                            if (!dict.ContainsKey(indicator))
                                dict[indicator] = new Dictionary<string, string>();
                        }
                        else
                        {
                            // Splitting into at most two parts keeps any further '|' in the value,
                            // so "A|B|C" maps A to "B|C".
                            var parts = line.Split(SEPARATOR, 2);
                            if (parts.Length == 2 && dict.ContainsKey(indicator))
                                dict[indicator][parts[0].Trim()] = parts[1].Trim();
                        }
                    }
                }
            }

            return dict;
        }

        /// <exception cref="TimeoutException"></exception>
        internal override JObject ParseFile(IDictionary<string, object> parameters)
        {
            #region Procesamiento

            Encoding encoding = Settings.Default.FileEncoding;
            // Reads from the stream's current position with the configured encoding; the reader is
            // not disposed, so the stream stays open for its owner.
            StreamReader srs = new StreamReader(ProcessingFileStream, encoding);
            string res = srs.ReadToEnd();
            JObject json = JObject.Parse(res);
            // Only the first complement's Nomina object is rewritten; without it, the JSON passes
            // through unchanged apart from the added parameters.
            var jsonNomina = (JObject)json.SelectToken("Complementos[0].Nomina");
            if (jsonNomina != null)
            {
                // The collection keys are the singular names inside the plural containers, while
                // OtrosPagos sits directly on Nomina.
                ProcessElements((JObject)jsonNomina["Percepciones"], PERCEPCION, "TipoPercepcion", INDICATOR_PERCEPTION_TYPE);
                ProcessElements((JObject)jsonNomina["Deducciones"], DEDUCCION, "TipoDeduccion", INDICATOR_DEDUCTION_TYPE);
                ProcessElements((JObject)jsonNomina["Incapacidades"], INCAPACIDAD, "TipoIncapacidad", INDICATOR_INCAPABILITY_TYPE);
                ProcessElements(jsonNomina, "OtrosPagos", "TipoOtroPago", INDICATOR_OTROSPAGOS_TYPE);
            }

            // Add runs on the caller's dictionary, so the key stays in it afterwards, and a
            // dictionary that already holds "method" makes this call throw.
            parameters.Add("method", "nueva_factura");
            // Values already in the file win: a parameter is copied only when the root has no
            // property of that name.
            foreach (var item in parameters)
                if (json[item.Key] == null)
                    json.Add(new JProperty(item.Key, item.Value));

            #endregion

            return json;
        }

        /// <summary>
        /// Does nothing unless the catalog has a section for the indicator; codes missing from that
        /// section are kept as they are.
        /// </summary>
        protected void ProcessElements(JObject containerObj, string collectionKey, string replaceKey, string indicator)
        {
            if (catalogs.ContainsKey(indicator))
            {
                string convertedValue;
                var map = catalogs[indicator];
                var set = new JArray();
                foreach (JObject obj in containerObj.GetOrDefault<JArray>(collectionKey))
                {
                    var rawValue = obj.GetOrDefault(replaceKey, "").ToString();
                    convertedValue = map.TryGetValue(rawValue, out convertedValue) ? convertedValue : rawValue;

                    obj[replaceKey] = convertedValue;
                    // Each item passes through mergeMap alone, with null as the second argument,
                    // so no items are combined here.
                    set.Add(mergeMap[indicator](obj, null));

                    // Matches only the perception call, whose collection key is "Percepcion", so
                    // each perception's own HorasExtra list is translated with the overtime
                    // section.
                    if (collectionKey == PERCEPCION)
                    {
                        ProcessElements(obj, "HorasExtra", "TipoHoras", INDICATOR_EXTRAHOUS_TYPE);
                    }
                }

                // An empty result leaves the original collection in place.
                if (set.Count > 0)
                    containerObj[collectionKey] = set;
            }
        }
        #endregion
    }
}
