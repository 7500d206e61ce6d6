/*
 * Service proxy for CFDI issuance that turns replies into an InvoiceServiceResult. Nested Request
 * and Response classes hold JSON property names as PROP_NAME constants. SetMissingSettings adds
 * request flags from Settings for the PDF, sending the invoice to the client, the server's
 * auto-mail setting and the payroll bank name. CheckResponse rejects OK replies that have no data,
 * and ParseResponse copies whichever optional result fields are present.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using zalleTec.Connector.Config;

namespace zalleTec.Connector.Services
{
	/// <summary>
	/// Proxy para emisión de comprobantes CFDi.
	/// </summary>
	internal class CfdfInvoiceService : BaseCfdfServiceProxy
	{
		/// <summary>
		/// Each nested class names one request property through PROP_NAME, and related names are
		/// grouped, e.g. payroll perception and deduction fields under nomina.
		/// </summary>
		public class Request : BaseCfdfServiceProxy.Request
		{
			public class InvoiceData
			{
				public const string PROP_NAME = "datos_factura";
			}

			public class ExtraData
			{
				public const string PROP_NAME = "datos_extra";
			}

			public class ClientData
			{
				public const string PROP_NAME = "cliente";
			}

			public class PayrollData
			{
				public const string PROP_NAME = "nomina";

				public class EmployeeNumber
				{
					public const string PROP_NAME = "NumEmpleado";
				}

				public class Perceptions
				{
					public const string PROP_NAME = "percepciones";

					public class PerceptionType
					{
						public const string PROP_NAME = "TipoPercepcion";
					}

					public class PerceptionKey
					{
						public const string PROP_NAME = "ClavePercepcion";
					}

					public class PerceptionConcept
					{
						public const string PROP_NAME = "ConceptoPercepcion";
					}

					public class PerceptionTaxedImport
					{
						public const string PROP_NAME = "ImporteGravadoPercepcion";
					}

					public class PerceptionExemptImport
					{
						public const string PROP_NAME = "ImporteExentoPercepcion";
					}
				}

				public class Deductions
				{
					public const string PROP_NAME = "deducciones";

					public class DeductionType
					{
						public const string PROP_NAME = "TipoDeduccion";
					}

					public class DeductionKey
					{
						public const string PROP_NAME = "ClaveDeduccion";
					}

					public class DeductionConcept
					{
						public const string PROP_NAME = "ConceptoDeduccion";
					}

					public class DeductionTaxedImport
					{
						public const string PROP_NAME = "ImporteGravadoDeduccion";
					}

					public class DeductionExemptImport
					{
						public const string PROP_NAME = "ImporteExentoDeduccion";
					}
				}

				public class Incapabilities
				{
					public const string PROP_NAME = "incapacidades";
				}

				public class ExtraHours
				{
					public const string PROP_NAME = "horasExtras";
				}

			}

			public class Concepts
			{
				public const string PROP_NAME = "conceptos";

				public class ExtraData
				{
					public const string PROP_NAME = "datos_extra";
				}
			}

			public class GetPdf
			{
				public const string PROP_NAME = "getPdf";
			}

			public class SendInvoiceToReceiver
			{
				public const string PROP_NAME = "enviarFactura";
			}

			public class GetAutoEmailCfg
			{
				public const string PROP_NAME = "getCfgAutoEmail";
			}

			/// <summary>
			/// Besides the property name, this class holds the two accepted version values.
			/// </summary>
			public class CfdVersion
			{
				public const string PROP_NAME = "xml_version";

				public const string V3_2 = "3.2";
				public const string V2_2 = "2.2";
			}

			public class LoadXmlFromDb
			{
				public const string PROP_NAME = "create_cfd_from_db";
			}

			public class IncludeStamps
			{
				public const string PROP_NAME = "include_stamps";
			}

			public class XmlData
			{
				public const string PROP_NAME = "xml_data";
			}

			public class BankName
			{
				public const string PROP_NAME = "getNombreBanco";
			}
		}

		/// <summary>
		/// The new modifier hides the base Response and Result so these names are added, while
		/// inherited members such as Result.Code stay reachable.
		/// </summary>
		public new class Response : BaseCfdfServiceProxy.Response
		{
			public new class Result : BaseCfdfServiceProxy.Response.Result
			{
				public class Data
				{
					public const string PROP_NAME = "data";
				}

				public class Pdf64
				{
					public const string PROP_NAME = "pdfBase64";
				}

				public class ClientEmail
				{
					public const string PROP_NAME = "client_email";
				}

				public class EmailResult
				{
					public const string PROP_NAME = "email_result";
				}

				public class EmailError
				{
					public const string PROP_NAME = "email_error";
				}

				public class AutoEmailCfg
				{
					public const string PROP_NAME = "auto_email_cgf";
				}

				public class BankName
				{
					public const string PROP_NAME = "nombreBanco";
				}
			}
		}

		/// <summary>
		/// Token in Settings.FileNameFormat that makes requests ask for the payroll bank name.
		/// </summary>
		public const string WILDCARD_PAYROLL_BANK = "<banco>";

		/// <summary>
		/// Base settings are applied first; the flags below are then added from cfg.
		/// </summary>
		protected override void SetMissingSettings(JObject queryObj, Settings cfg)
		{
			base.SetMissingSettings(queryObj, cfg);

			// Obtener el PDF, según la configuración.
			//
			queryObj.SetNonEmptyValue("getPdf",cfg.GetPdf, null, true, false);

			// No always sets enviarFactura false, and Yes sets it true only for
			// TrySendFromServerFirst. UseServerConfig forces false for ConnectorOnly and always
			// asks for the server's auto-mail setting, which ParseResponse reads back as
			// InvoiceSendServerCfg.
			switch (cfg.AutoSendInvoiceToClient)
			{
				case (int)SendInvoiceToClientOptionsEnum.No:
					// No enviar la factura al cliente.
					//
					queryObj.SetNonEmptyValue("enviarFactura",false, null, true, false);
					break;

				case (int)SendInvoiceToClientOptionsEnum.Yes:
					// Enviar según la configuración de envío local.
					//
					queryObj.SetNonEmptyValue("enviarFactura", cfg.SendInvoiceFromOptions == (int)SendInvoiceFromOptionsEnum.TrySendFromServerFirst, null, true, false);
					break;

				case (int)SendInvoiceToClientOptionsEnum.UseServerConfig:
					// Si el envío no está habilitado en las opciones, no enviar.
					//
					if (cfg.SendInvoiceFromOptions == (int)SendInvoiceFromOptionsEnum.ConnectorOnly)
					{
						queryObj.SetNonEmptyValue("enviarFactura",false, null, true, false);
					}

					// Obtener el parámetro de configuración de envío.
					//
					queryObj.SetNonEmptyValue("getCfgAutoEmail", true, null, true, false);
					break;

				default:
					// An unrecognized AutoSendInvoiceToClient value stops the request instead of
					// sending it without an enviarFactura decision.
					throw new Exception(
							string.Format("Unknown value '{0}' for SendInvoiceToClientOptionsEnum",
										  cfg.AutoSendInvoiceToClient));
			}

			// Nombre de archivo
			if (cfg.FileNameFormat.Contains(WILDCARD_PAYROLL_BANK))
			{
				// Obtener el nombre del banco con el que se le pagará al trabajador
				// via nómina, por cada trabajador (y su respectiva nómina).
				//
				queryObj.SetNonEmptyValue("getNombreBanco", true, null, true, true);
			}
		}

		/// <summary>
		/// The base overload fills the common fields first; each optional field is then copied only
		/// when present, so absent fields keep their defaults, and email_result and auto_email_cgf
		/// are converted to bool.
		/// </summary>
		protected override IServiceResult ParseResponse(string response, JObject queryObj)
		{
			var respObj = CreateResponseObject(response, queryObj);

			var invoiceServiceResult = new InvoiceServiceResult();

			ParseResponse(response, respObj, queryObj, invoiceServiceResult);

			JToken result = respObj[@"result"];
	
			if (result[@"data"]!=null)
				invoiceServiceResult.XmlData =
					result[@"data"].ToString();

			if (result[@"pdfBase64"]!=null)
				invoiceServiceResult.PdfBase64Data =
					result[@"pdfBase64"].ToString();

			if (result[@"client_email"]!=null)
				invoiceServiceResult.ClientEmail =
					result[@"client_email"].ToString();
			
			if (result[@"email_result"]!=null)
				invoiceServiceResult.InvoiceSentToClient =
					result[@"email_result"].Value<bool>();

			if (result[@"email_error"]!=null)
				invoiceServiceResult.InvoiceSendToClientError =
					result[@"email_error"].ToString();

			if (result[@"auto_email_cgf"]!=null)
				invoiceServiceResult.InvoiceSendServerCfg =
					result[@"auto_email_cgf"].Value<bool>();

			if (result[@"nombreBanco"]!=null)
				invoiceServiceResult.BankName =
					result[@"nombreBanco"].ToString();

			return invoiceServiceResult;
		}

		protected override void CheckResponse(string response, JObject respObj,
											  JObject queryObj)
		{
			base.CheckResponse(response, respObj, queryObj);

			// The OK-without-data check below applies to every method, not just nueva_factura.
			bool isNuevaFactura = (queryObj[@"method"].ToString() == @"nueva_factura");

			// Habría que evitar que esto ocurriera en el servicio web.
			//
			if (respObj[@"result"][@"retcode"].Value<int>() == Response.Result.Code.OK &&
				respObj[@"result"][@"data"] == null)
			{
				// This exception carries the service and raw response, which
				// Notifier.NotifySupport puts into the support mail.
				throw new Exceptions.InvalidServerResponseException(this, response,
					@"Respuesta del servidor no válida.");
			}
		}

		/// <summary>
		/// A new list is built on every call, so callers can change it without affecting later
		/// calls.
		/// </summary>
		protected override IList<TicketTypesEnum> GetSupportedTicketTypes()
		{
			return new List<TicketTypesEnum>
			{
				TicketTypesEnum.Invoice,
				TicketTypesEnum.Receipt,
				TicketTypesEnum.Payroll
			};
		}
	}
}
