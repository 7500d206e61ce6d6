/*
 * Builds a portal request by passing portal credentials from Cfg to a subclass's ParseFile, and
 * sends it through the portal invoice service proxy.
 */
using System;
using System.Collections.Generic;
using zalleTec.Connector.Config;
using zalleTec.Connector.Exceptions;
using zalleTec.Connector.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.Contracts;

namespace zalleTec.Connector.Processors
{
	/// <summary>
	/// Base para el procesador de archivo estándar (generado por el portal web) del cliente.
	/// </summary>
	[ContractClass(typeof(BaseStandardPortalProcessorContract))]
	abstract public class BaseStandardPortalProcessor : BaseStandardProcessor
	{
		internal abstract JObject ParseFile(IDictionary<string, object> parameters);

		#region BaseStandardProcessor Implementation

		/// <summary>
		/// A FileSplittedException sets splittedFile to true and returns null; any other failure,
		/// including reading settings, is rethrown as InvoiceFormatException with the original as
		/// inner exception.
		/// </summary>
		protected override JObject GetQueryObject(out bool splittedFile)
		{
			JObject obj;

			try
			{
				var parameters = new Dictionary<string, object>();
				// The request id is always 0 here.
				parameters["id"] = 0;
				parameters["RFC"] = Cfg.PortalRFC;
				parameters["user"] = Cfg.PortalUser;
				parameters["pass"] = Cfg.PortalPassword;

				try
				{
					obj = ParseFile(parameters);
					splittedFile = false;
				}
				catch (FileSplittedException)
				{
					splittedFile = true;
					return null;
				}

			}
			catch (Exception ex)
			{
				throw new InvoiceFormatException(@"Formato incorrecto.", ex);
			}

			return obj;
		}

		protected override IServiceProxy GetService()
		{
			return Factory_TS.CreateServiceProxy(ServicesEnum.PortalInvoice);
		}

		#endregion

		#region Code Contracts

		/// <summary>
		/// Code Contracts pairs this class with the base through ContractClassFor.
		/// </summary>
		[ContractClassFor(typeof(BaseStandardPortalProcessor))]
		abstract class BaseStandardPortalProcessorContract : BaseStandardPortalProcessor
		{
			internal override JObject ParseFile(IDictionary<string, object> parameters)
			{
				return null;
			}
		}

		#endregion
	}
}
