namespace zalleTec.Connector.Processors
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics.Contracts;
	using System.IO;
	using System.Linq;
	using Newtonsoft.Json;
	using Newtonsoft.Json.Linq;
	using zalleTec.Connector.Exceptions;
	using zalleTec.Utilities.Names;

	/// <summary>
	/// Provides methods to process and parse pipe-delimited text files that represent digital receipts for payroll.
	/// </summary>
	[Processor("hc-nomina-txt", @"(?i).*\.txt$", true, ProcessorPriority.Standard, ProcessorContext.Invoice)]
	public class HcPayrollTxtProcessor : BaseStandardCfdfProcessor
	{
		private const char SEPARATOR = '|';

		private const string ID_RECEIPT_DATA = "CABFACT";
		private const string ID_PAYROLL_DATA = "CNOMINA";
		private const string ID_PD_DATA = "CNOMINADP";
		private const string ID_INCAPACITY_DATA = "CNOMINAIN";
		private const string ID_EXTRA_HOURS_DATA = "CNOMINAHE";

		/// <summary>
		/// This counts the part files written by this instance and numbers them from 1.
		/// </summary>
		private int invCount = 0;

		protected FileNameGenerator SplitFileNamer
		{
			get
			{
				// The name generator is created on first use with no date stamp, so part names
				// depend only on the base name and sequence.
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
		private FileNameGenerator splitFileNamer;
		/// <inheritdoc />
		internal override JObject ParseFile(IDictionary<String, object> parameters)
		{
			StreamReader reader = new StreamReader(ProcessingFileStream, Cfg.FileEncoding);

			List<String> batch = new List<String>();

			// We need to check if our file was splitted into several invoices.
			bool isSplit = false;

			// Lines are buffered per receipt. A receipt starts at each CABFACT line, so a file
			// with one receipt is parsed directly and a file with several is split.
			while (!reader.EndOfStream)
			{
				// Trimming before the tag checks lets indented or padded lines still match CABFACT
				// and the other tags.
				String line = reader.ReadLine().Trim();

				// We will omit blank lines.
				if (line == String.Empty) { continue; }

				// We are reading the beginning of a new invoice, so we need to postpone this
				// invoice parse.
				if (batch.Count > 0 && line.StartsWith(ID_RECEIPT_DATA))
				{
					// Once set, this file is never parsed itself. Only its split parts are
					// processed later.
					isSplit = true;

					SaveLines(batch);
					batch.Clear();
				}

				batch.Add(line);
			}

			// We need to postpone files with multiple receipts.
			if (isSplit)
			{
				// The last receipt is still in the buffer when the stream ends and must be saved
				// here, or it would be lost.
				SaveLines(batch);

				// The exception is what signals that this file was split and not parsed. Nothing
				// is returned for it.
				throw new FileSplittedException();
			}

			// Without a CABFACT line before the first data line, the buffer still holds everything
			// and is parsed as one receipt.
			JObject obj = ParseLines(batch);

			// The caller's parameters are applied after the method name and the parsed data, once
			// per key.
			obj["method"] = "nomina2cfdi";
			foreach (KeyValuePair<String, object> item in parameters)
			{
				obj.SetNonEmptyValue(item.Key, item.Value, null, true, false);
			}

			return obj;
		}

		protected void SaveLines(IEnumerable<String> lines)
		{
			// For example, "C:\in\nomina.txt" becomes "C:\in\nomina_parte1.txt" for the first
			// part, then "_parte2" for the next.
			outputAux = Path.Combine(Path.GetDirectoryName(ProcessingFile), Path.GetFileNameWithoutExtension(ProcessingFile));
			outputAux += $"_parte{++invCount}{Path.GetExtension(ProcessingFile)}";

			SplitFileNamer.SetPrototypePath(outputAux);

			string outputPath = SplitFileNamer.GenerateName();
			File.WriteAllLines(outputPath, lines, Cfg.FileEncoding);
		}

		/// <summary>
		/// Parses an <see ref="JObject"/> from a loaded invoice list
		/// of strings.
		/// </summary>
		/// <param name="lines">List of strings.</param>
		/// <returns><c>JObject</c>.</returns>
		protected JObject ParseLines(IEnumerable<String> lines)
		{
			JObject root = new JObject();

			foreach (String line in lines)
			{
				// Split keeps empty fields, so column positions stay fixed. For example, "A||B"
				// gives ["A","","B"] and the later indexes still line up.
				String[] values = line.Split(SEPARATOR);

				// The tag match is exact and case-sensitive. Lines with any other first field are
				// ignored without error.
				switch (values[0])
				{
					case ID_RECEIPT_DATA:
						ParseCABFACT(root, values);
						break;

					case ID_PAYROLL_DATA:
						ParseCNOMINA(root, values);
						break;

					case ID_PD_DATA:
						ParseCNOMINADP(root, values);
						break;

					case ID_INCAPACITY_DATA:
						ParseCNOMINAIN(root, values);
						break;

					case ID_EXTRA_HOURS_DATA:
						ParseCNOMINAHE(root, values);
						break;
				}
			}

			return root;
		}

		/// <summary>
		/// Parses a string array containing the values for
		/// a <b>CABFACT</b> identified line.
		/// </summary>
		/// <param name="obj">Root <c>JSON</c> object.</param>
		/// <param name="values">Array of values.</param>
		protected void ParseCABFACT(JObject obj, String[] values)
		{
			// The parsers read fixed indexes, so a line with too few fields throws
			// IndexOutOfRangeException rather than skipping the missing values.
			Contract.Assert(values[0].ToUpper().Trim() == ID_RECEIPT_DATA, $"Invalid {ID_RECEIPT_DATA} line.");

			JObject basicData = obj.GetOrCreate<JObject>("datos_factura");
			JObject receptor = obj.GetOrCreate<JObject>("nomina");
			JArray concepts = obj.GetOrCreate<JArray>("conceptos");
			// A receipt carries a single concept. Repeated CABFACT lines in one batch write into
			// the same first element.
			JObject concept = concepts.GetOrCreateFirst<JObject>();

			basicData.SetNonEmptyValue("Serie", values[1]);
			basicData.SetNonEmptyValue("folio_interno", values[2]);
			basicData.SetNonEmptyValue("SubTotal", values[5]);
			basicData.SetNonEmptyValue("Descuento", values[6]);
			basicData.SetNonEmptyValue("Total", values[7]);
			basicData.SetNonEmptyValue("MetodoPago", values[8]);

			concept.SetNonEmptyValue("Descripcion", values[9]);
			concept.SetNonEmptyValue("ValorUnitario", values[10]);
			// The unit value and the amount both come from field 10.
			concept.SetNonEmptyValue("Importe", values[10]);

			basicData.SetNonEmptyValue("RegimenFiscal", values[13]);
			basicData.SetNonEmptyValue("LugarExpedicion", values[14]);

			receptor.SetNonEmptyValue("rfc", values[15]);
			receptor.SetNonEmptyValue("nombre", values[16]);

			// The e-mail field is optional. A 17-field line ends at the receptor name.
			if (values.Length > 17) receptor.SetNonEmptyValue("correo", values[17]);
		}

		/// <summary>
		/// Parses a string array containing the values for
		/// a <b>CNOMINA</b> identified line.
		/// </summary>
		/// <param name="obj">Root <c>JSON</c> object.</param>
		/// <param name="values">Array of values.</param>
		protected void ParseCNOMINA(JObject obj, String[] values)
		{
			Contract.Assert(values[0].ToUpper().Trim() == ID_PAYROLL_DATA, $"Invalid {ID_PAYROLL_DATA} line.");
			JObject basicData = obj.GetOrCreate<JObject>("datos_factura");
			JObject nomina = obj.GetOrCreate<JObject>("nomina");

			nomina.SetNonEmptyValue("RegistroPatronal", values[1]);
			nomina.SetNonEmptyValue("NumEmpleado", values[2]);
			nomina.SetNonEmptyValue("CURP", values[3]);
			nomina.SetNonEmptyValue("TipoRegimen", values[4]);
			nomina.SetNonEmptyValue("NumSeguridadSocial", values[5]);
			nomina.SetNonEmptyValue("FechaPago", FormatDate(values[6]));
			nomina.SetNonEmptyValue("FechaInicialPago", FormatDate(values[7]));
			nomina.SetNonEmptyValue("FechaFinalPago", FormatDate(values[8]));
			nomina.SetNonEmptyValue("NumDiasPagados", values[9]);
			nomina.SetNonEmptyValue("FechaInicioRelLaboral", FormatDate(values[10]));
			nomina.SetNonEmptyValue("Antiguedad", values[11]);
			nomina.SetNonEmptyValue("Puesto", values[12]);
			nomina.SetNonEmptyValue("TipoContrato", values[13]);
			nomina.SetNonEmptyValue("TipoJornada", values[14]);
			nomina.SetNonEmptyValue("PeriodicidadPago", values[15]);
			nomina.SetNonEmptyValue("SalarioBaseCotApor", values[16]);
			nomina.SetNonEmptyValue("RiesgoPuesto", values[17]);
			nomina.SetNonEmptyValue("SalarioDiarioIntegrado", values[18]);
			basicData.SetNonEmptyValue("ret_isr", values[19]);
			basicData.SetNonEmptyValue("TotalGravadoPercepciones", values[20]);
			basicData.SetNonEmptyValue("TotalExentoPercepciones", values[21]);
			basicData.SetNonEmptyValue("TotalGravadoDeducciones", values[22]);
			basicData.SetNonEmptyValue("TotalExentoDeducciones", values[23]);
			nomina.SetNonEmptyValue("Departamento", values[24]);
			nomina.SetNonEmptyValue("CLABE", values[25]);
			nomina.SetNonEmptyValue("Banco", values[26]);
		}

		/// <summary>
		/// Parses a string array containing the values for
		/// a <b>CNOMINADP</b> identified line.
		/// </summary>
		/// <param name="obj">Root <c>JSON</c> object.</param>
		/// <param name="values">Array of values.</param>
		protected void ParseCNOMINADP(JObject obj, String[] values)
		{
			Contract.Assert(values[0].ToUpper().Trim() == ID_PD_DATA, $"Invalid {ID_PD_DATA} line.");

			JObject nomina = obj.GetOrCreate<JObject>("nomina");
			JArray array;

			String[] keys;

			// Depending on whether this line is a perception or deduction,
			// we will use a different keys and parse method.
			JObject item = new JObject();
			int count;

			// The discriminator is compared after upper-casing and trimming, so "p" and " D " are
			// accepted. Any other value rejects the whole receipt.
			switch (values[1].ToUpper().Trim())
			{
				case "P":
					array = nomina.GetOrCreate<JArray>("percepciones");

					keys = new[] {
						"TipoPercepcion",
						"ClavePercepcion",
						"ConceptoPercepcion",
						"ImporteGravadoPercepcion",
						"ImporteExentoPercepcion" };
					count = 5;

					break;

				case "D":
					array = nomina.GetOrCreate<JArray>("deducciones");

					keys = new[] {
						"TipoDeduccion",
						"ClaveDeduccion",
						"ConceptoDeduccion",
						"ImporteGravadoDeduccion",
						"ImporteExentoDeduccion" };
					count = 5;

					break;

				default:
					throw new InvoiceFormatException("Discriminador de percepción/deducción no válido.");
			}

			// Field values start at index 2, after the tag and the discriminator, so keys[i] pairs
			// with values[i + 2].
			for (int i = 0; i < count; i++)
			{
				item.SetNonEmptyValue(keys[i], values[i + 2]);
			}

			// Each line appends a new entry. Duplicates are kept, and the order follows the file.
			array.Add(item);
		}

		/// <summary>
		/// Parses a string array containing the values for
		/// a <b>CNOMINAIN</b> identified line.
		/// </summary>
		/// <param name="obj">Root <c>JSON</c> object.</param>
		/// <param name="values">Array of values.</param>
		protected void ParseCNOMINAIN(JObject obj, String[] values)
		{
			Contract.Assert(values[0].ToUpper().Trim() == ID_INCAPACITY_DATA, $"Invalid {ID_INCAPACITY_DATA} line.");

			JObject nomina = obj.GetOrCreate<JObject>("nomina");
			JArray incapacities = nomina.GetOrCreate<JArray>("incapacidades");

			JObject incap = new JObject();

			incap.SetNonEmptyValue("DiasIncapacidad", values[1]);
			incap.SetNonEmptyValue("TipoIncapacidad", values[2]);
			incap.SetNonEmptyValue("DescuentoIncapacidad", values[3]);

			incapacities.Add(incap);
		}

		/// <summary>
		/// Parses a string array containing the values for
		/// a <b>CNOMINAHE</b> identified line.
		/// </summary>
		/// <param name="obj">Root <c>JSON</c> object.</param>
		/// <param name="values">Array of values.</param>
		protected void ParseCNOMINAHE(JObject obj, String[] values)
		{
			Contract.Assert(values[0].ToUpper().Trim() == ID_EXTRA_HOURS_DATA, $"Invalid {ID_EXTRA_HOURS_DATA} line.");

			JObject nomina = obj.GetOrCreate<JObject>("nomina");
			// Extra-hours entries are appended to the same percepciones array that CNOMINADP "P"
			// lines fill, so the two kinds appear interleaved in file order.
			JArray percepciones = nomina.GetOrCreate<JArray>("percepciones");

			JObject hours = new JObject();

			hours.SetNonEmptyValue("Dias", values[1]);
			hours.SetNonEmptyValue("TipoHoras", values[2]);
			hours.SetNonEmptyValue("HorasExtra", values[3]);
			hours.SetNonEmptyValue("ImportePagado", values[4]);

			percepciones.Add(hours);
		}

		protected String FormatDate(String date, bool raiseError = false)
		{
			DateTime res;
			// The input is day, month, year with no separators. For example, "25122023" becomes
			// "2023-12-25". Empty or malformed text gives null unless raiseError is set.
			if (DateTime.TryParseExact(date, "ddMMyyyy", null, System.Globalization.DateTimeStyles.None, out res))
				return res.ToString("yyyy-MM-dd");

			if (raiseError)
				throw new FormatException("La fecha no cumple con el formato requerido");

			return null;
		}
	}
}
