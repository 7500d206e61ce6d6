using System;
using System.Collections.Generic;
using System.Linq;
using zalleTec.Connector.Services;
using zalleTec.Connector.Logs;
using LumenWorks.Framework.IO.Csv;
using zalleTec.Connector.Config;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace zalleTec.Connector.Processors
{
	/// <summary>
	/// Encargado de procesar archivos de cancelación en formato CSV 
	/// </summary>
	[Processor("cancellation-cfdf-csv",
			  @"(?i).*\.csv$", false,
			  ProcessorPriority.Standard,
			  ProcessorContext.Cancellation)]
	public class CancellationCfdfCsvProcessor : BaseStandardCfdfProcessor
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public CancellationCfdfCsvProcessor()
		{
			ProcessingCompletted += CancellationCfdfCsvProcessor_ProcessingCompletted;
		}

		/// <summary>
		/// A warning mail goes out only when the call itself succeeded but some folios failed or
		/// were not found; a full success sends nothing.
		/// </summary>
		void CancellationCfdfCsvProcessor_ProcessingCompletted(IServiceResult result,
															   ProcessingLog log)
		{
			var serviceResult = (ICancellationServiceResult)result;

			var canSendWarnNotif = serviceResult.IsOk &&
									(serviceResult.FoliosNotOk.Count > 0 ||
										serviceResult.NotFoundInvoiceFolios.Count > 0 ||
										serviceResult.NotFoundPayrollFolios.Count > 0);		

			if (canSendWarnNotif)
			{
				// Enviar a mailer por notificación de aviso.
				//
				Notifier.NotifyCancellationResult(serviceResult, log);
			}
		}

		/// <summary>
		/// Crear el objeto JSON necesario para pedir la cancelación al servicio
		/// utilizando un archivo, en este caso en el formato CSV.
		/// </summary>
		/// <param name="parameters">Las propiedades del proveedor de servicios.</param>
		/// <returns>El objeto JSON.</returns>
		internal override JObject ParseFile(IDictionary<string, object> parameters)
		{
			JObject obj = CreateResultObject(parameters);

			obj["method"] = @"cancelarCFDI";

			// Load results
			LoadCsv(ProcessingFileStream, ref obj);

			// Fix metadata
			FixMetadata(ref obj);

			return obj;
		}

		/// <summary>
		/// Cargar archivo CSV.
		/// </summary>
		/// <param name="stream">El stream donde se encuentra el archivo a cargar</param>
		/// <param name="result">El objeto JSON resultado a modificar.</param>
		protected void LoadCsv(System.IO.Stream stream, ref JObject result)
		{
			var encoding = Settings.Default.FileEncoding;

			// Create reader
			var reader		  = new StreamReader(stream, encoding);
			// The first CSV row is read as headers, and those names become the JSON keys of each
			// cancellation.
			var csvReader     = new CsvReader(reader,true);
			var columnHeaders = csvReader.GetFieldHeaders();

			// Short rows yield null fields, which the blank check below skips instead of throwing.
			csvReader.MissingFieldAction = MissingFieldAction.ReplaceByNull;

			// Iterate per record
			JArray array = result.GetOrCreate<JArray>(@"cancelaciones");

			while (csvReader.ReadNextRecord())
			{
				JObject obj = new JObject();

				// Blank or whitespace fields are left out, so a cancellation object holds only the
				// columns that carry a value.
				for (int i = 0; i < columnHeaders.Length; i++)
				{
					if (!string.IsNullOrWhiteSpace(csvReader[i]))
						obj.Add(columnHeaders[i],csvReader[i]);
				}

				array.Add(obj);
			}
		}

		/// <summary>
		/// Corrección de metadatos.
		/// </summary>
		/// <param name="result">El objeto JSON a modificar directamente</param>
		private void FixMetadata(ref JObject result)
		{
			// Only the first record is searched, and an empty file makes First null.
			var targetArray = result[@"cancelaciones"].First.ToArray();

			for (int i = 0; i < targetArray.Length; i++)
			{
				var props = (JProperty)targetArray[i];

				if (props.Name.StartsWith(@"<"))
				{
					var propName = props.Name;

					if (propName.EndsWith(@">"))
						propName = propName.Substring(1, propName.Length-2);
					else
						propName = propName.Substring(1);

					// The property is removed before it is copied, so the first cancellation keeps
					// only the real per-row fields.
					props.Remove();

					result.SetNonEmptyValue(propName, props.Value, null, true, true);
				}
			}
		}
	}
}
