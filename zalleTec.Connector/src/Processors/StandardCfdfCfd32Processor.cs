using System;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.IO;
using System.Text;
using zalleTec.Connector.Services;
using zalleTec.Connector.Config;


namespace zalleTec.Connector.Processors
{
	/// <summary>
	/// Procesador único de flujo Standard que procesa comprobantes de versión 3.2
	/// </summary>
	[Processor("standard-cfdf-cfd32", @"(?i).*\.xml$", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
	public class StandardCfdfCfd32Processor : BaseStandardCfdfProcessor
	{
		public bool LoadFromDb { get; protected set; }
		public bool IncludeStamps { get; protected set; }

		/// <summary>
		/// Genera un JObject que luego se convierte en el JSON del string que se enviará al servicio
		/// </summary>
		/// <param name="parameters"></param>
		/// <returns></returns>
		internal override JObject ParseFile(IDictionary<string,object> parameters)
		{
			
			Encoding encodingToUse = Settings.Default.FileEncoding;

			StreamReader reader = new System.IO.StreamReader(this.ProcessingFileStream, encodingToUse);
			string rawData = reader.ReadToEnd();

			// The method is always "cfd2cfdi"; the version key only decides which XML version is
			// reported.
			parameters.Add("method", "cfd2cfdi");

			// Matching is case-sensitive: 3.2 files use "version" and 3.3 files "Version". If both
			// appear, "3.3" wins; if neither appears, "xml_version" is not set.
			if (rawData.Contains("version=\"3.2\""))
				parameters.Add("xml_version", "3.2");

			if (rawData.Contains("Version=\"3.3\""))
				parameters["xml_version"] = "3.3";

			// Add throws if the caller already passed any of these keys.
			parameters.Add("create_cfd_from_db", LoadFromDb);
			parameters.Add("include_stamps", IncludeStamps);
			parameters.Add("xml_data", rawData);

			JObject resultObj = CreateResultObject(parameters);

			return resultObj;			
		}
	}
}
