/*
 * Turns the cancellation service's JSON reply into a CancellationServiceResult. ParseResponse
 * builds the response object and lets the base overload fill the shared fields. It then reads the
 * acknowledgement, signature and date under "result", builds one CancellationFolio per "folios"
 * entry, and collects the internal folios reported as not found, split into invoices and payrolls.
 * Each property is copied only when present, so missing keys leave the result's defaults. The
 * nested Request and Response classes hold the JSON property names, and Cancellation is the only
 * ticket type the service reports.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace zalleTec.Connector.Services
{
	/// <summary>
	/// Servicio de Timbrado y manejo de Comprobantes Fiscales Digitales
	/// </summary>
	internal class CfdfCancellationService : BaseCfdfServiceProxy
	{

		protected override IServiceResult ParseResponse(string response, JObject queryObj)
		{
			JObject respObj = CreateResponseObject(response, queryObj);

			CancellationServiceResult result = new CancellationServiceResult();

			ParseResponse(response, respObj, queryObj, result);

			JToken myToken,additionalData;
			JArray array;
			// Every later lookup reads from this token, so a reply without "result" makes the
			// first lookup throw.
			JToken resultObj = respObj["result"];

			if ((myToken = resultObj[CfdfCancellationService.Response.Result.SatAck.PROP_NAME]) != null)
				result.AckXmlData = myToken.ToString();

			if ((myToken = resultObj[CfdfCancellationService.Response.Result.Signature.PROP_NAME]) != null)
				result.Signature = myToken.ToString();

			if ((myToken = resultObj[CfdfCancellationService.Response.Result.DateString.PROP_NAME]) != null)
				result.DateString = myToken.ToString();

			// The "as JArray" check means a "folios" value that is missing or not an array skips
			// the loop without error.
			if ((array = resultObj[CfdfCancellationService.Response.Result.Folios.PROP_NAME] as JArray) != null)
				foreach (JToken item in array)
			{
				CancellationFolio folio = new CancellationFolio();

				if ((myToken = item[CfdfCancellationService.Response.Result.Folios.Error.PROP_NAME]) != null)
					folio.Error = myToken.ToString();

				// Value<int> converts the token, so a status that cannot be read as an integer
				// throws.
				if ((myToken = item[CfdfCancellationService.Response.Result.Folios.Status.PROP_NAME]) != null)
					folio.Status = myToken.Value<int>();

				if ((myToken = item[CfdfCancellationService.Response.Result.Folios.Uuid.PROP_NAME]) != null)
					folio.Uuid = myToken.ToString();

				// The nested object uses the wire spelling "aditionalData". For example,
				// {"UUID":"X","status":201,"aditionalData":{"folio":"A-10","invoiceType":"I"}}
				// gives Uuid "X", Status 201, SerieFolio "A-10" and InvoiceType "I".
				if ((additionalData = item[CfdfCancellationService.Response.Result.Folios.AditionalData.PROP_NAME]) != null)
				{
					if ((myToken = additionalData[CfdfCancellationService.Response.Result.Folios.AditionalData.SerieFolio.PROP_NAME]) != null)
						folio.SerieFolio = myToken.ToString();

					if ((myToken = additionalData[CfdfCancellationService.Response.Result.Folios.AditionalData.InvoiceType.PROP_NAME]) != null)
						folio.InvoiceType = myToken.ToString();
				}

				// Every array entry is added, even one with no recognised keys, so Folios gets one
				// item per element of "folios".
				result.Folios.Add(folio);
			}

			// "notFoundInternalFolios" is an object holding separate arrays; each element is
			// stored as its string form.
			if ((myToken = resultObj[CfdfCancellationService.Response.Result.NotFound.PROP_NAME]) != null)
			{
				if ((array = myToken[CfdfCancellationService.Response.Result.NotFound.Invoices.PROP_NAME] as JArray) != null)
					foreach (JToken item in array)
						result.NotFoundInvoiceFolios.Add(item.ToString());

				if ((array = myToken[CfdfCancellationService.Response.Result.NotFound.Payrolls.PROP_NAME] as JArray) != null)
					foreach (JToken item in array)
						result.NotFoundPayrollFolios.Add(item.ToString());
			}

			return result;
		}

		/// <summary>
		/// The base checks run first. The cast then requires "result" to be a JSON object with a
		/// "retcode" readable as an integer; otherwise this method throws.
		/// </summary>
		protected override void CheckResponse(string response, JObject respObj, JObject queryObj)
		{
			base.CheckResponse(response, respObj, queryObj);

			JObject resultObj = (JObject)respObj["result"];
			int retCode = resultObj["retcode"].Value<int>();

			if (retCode == Response.Result.Code.OK)
			{
			}
		}

		/// <summary>
		/// Only Cancellation is listed, which tells the base proxy which ticket type this service
		/// handles.
		/// </summary>
		protected override IList<TicketTypesEnum> GetSupportedTicketTypes()
		{
			return new List<TicketTypesEnum>()
			{
				TicketTypesEnum.Cancellation
			};
		}

		public class Request : BaseCfdfServiceProxy.Request
		{
			public class Cancellations
			{
				public const string PROP_NAME = "cancelaciones";
			}
		}

		public class Response
		{
			public class Result
			{
				public const string PROP_NAME = "result";
				/// <summary>
				/// Inherits the shared result codes, such as OK, so they can be reached through
				/// this service's Response path.
				/// </summary>
				public class Code : BaseCfdfServiceProxy.Response.Result.Code { }
				public class SatAck
				{
					public const string PROP_NAME = "acuse";
				}
				public class Signature
				{
					public const string PROP_NAME = "signature";
				}
				public class DateString
				{
					public const string PROP_NAME = "fecha";
				}
				public class Error
				{
					public const string PROP_NAME = "error";
				}
				public class Folios
				{
					public const string PROP_NAME = "folios";
					public class Uuid
					{
						public const string PROP_NAME = "UUID";
					}
					public class Status
					{
						public const string PROP_NAME = "status";
					}
					public class Error
					{
						public const string PROP_NAME = "error";
					}

					/// <summary>
					/// The misspelling matches the key the service sends, so the constant must keep
					/// it to match.
					/// </summary>
					public class AditionalData
					{
						public const string PROP_NAME = "aditionalData";

						public class SerieFolio
						{
							public const string PROP_NAME = "folio";
						}
						public class InvoiceType
						{
							public const string PROP_NAME = "invoiceType";
						}
					}

				}
				public class NotFound
				{
					public const string PROP_NAME = "notFoundInternalFolios";

					public class Invoices
					{
						public const string PROP_NAME = "invoices";
					}
					public class Payrolls
					{
						public const string PROP_NAME = "payrolls";
					}
				}
			}
		}
	}
}
