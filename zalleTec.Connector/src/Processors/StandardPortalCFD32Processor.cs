/*
 * Reads the whole file as text in the configured encoding and wraps it, unparsed, as xmldata in a
 * cfd2cfdi request that also carries the portal id and credentials.
 */
using System.Collections.Generic;
using System.IO;
using zalleTec.Connector.Config;
using zalleTec.Connector.Services;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using zalleTec.Connector.Exceptions;

namespace zalleTec.Connector.Processors
{
	/// <summary>
	/// Procesador para archivos CFD 3.2 o 2.2 basado en archivos XML
	/// </summary>
	[Processor("standard-portal-cfd32",
			  @"(?i).*\.xml$",false,
			  ProcessorPriority.Standard,
			  ProcessorContext.Invoice)]
	public class StandardPortalCFD32Processor : BaseStandardPortalProcessor
	{
		internal override JObject ParseFile(IDictionary<string, object> parameters)
		{
			var encoding = Settings.Default.FileEncoding;

			// Load XML file
			//
			var reader = new StreamReader(ProcessingFileStream, encoding);

			var data = reader.ReadToEnd();

			// The parameters must hold id, RFC, user and pass; a missing key throws, and the base
			// processor turns that into InvoiceFormatException.
			var obj = new JObject(
				new JProperty("id", parameters[@"id"]),
				new JProperty(@"method", @"cfd2cfdi"),
				new JProperty(@"params",
					new JObject(
						new JProperty(@"RFC", parameters[@"RFC"]),
						new JProperty(@"user", parameters[@"user"]),
						new JProperty(@"pass", parameters[@"pass"]),
						new JProperty(@"xmldata", data)
					)
				)
			);

			return obj;
		}
	}
}
