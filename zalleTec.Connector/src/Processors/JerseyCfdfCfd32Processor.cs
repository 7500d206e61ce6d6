/*
 * Extends the standard 3.2 invoice processing by adding extra fields to the JSON request before it
 * is sent to the service. OnBeforeCallService parses the outgoing "xml_data" for serie, folio and
 * concept nodes, then stores the results of GetInvoiceExtraData and GetConceptExtraData under
 * "datos_factura" and "conceptos". Database connection settings come from the static
 * CustomSettings, which reads the custom configuration XML on first use and shares the cached
 * values across all instances.
 */
using Newtonsoft.Json.Linq;
using zalleTec.Connector.Services;
using System.Xml.Serialization;
using System.Xml;
using System.Data.SqlClient;
using zalleTec.Utilities.CFD;

namespace zalleTec.Connector.Processors
{
	/// <summary>
	/// Procesador Jersey que agrega datos extra a Comprobantes de la versión 3.2
	/// </summary>
	[Processor("jersey-cfdf-cfd32", @"(?i).*\.xml$", false, ProcessorPriority.Standard, ProcessorContext.Invoice)]
	public class JerseyCfdfCfd32Processor : StandardCfdfCfd32Processor
	{
		private static JerseySettings _customSettings;

		/// <summary>
		/// On first read, loads Factory_TS.CUSTOM_CONFIG_FILE_PATH. The DatabaseServer node and its
		/// DbInstance, DbUser and DbPassword children must exist; otherwise a null node is
		/// dereferenced and the read throws.
		/// </summary>
		private static JerseySettings CustomSettings
		{
			get
			{
				if (_customSettings == null)
				{
					JerseySettings settings = new JerseySettings();

					XmlDocument settingsDoc = new XmlDocument();
					settingsDoc.Load(Factory_TS.CUSTOM_CONFIG_FILE_PATH);

					XmlNode jerseyDbSettingsNode = settingsDoc.SelectSingleNode("/Configuracion/Jersey/DatabaseServer");

					settings.DbInstance = jerseyDbSettingsNode["DbInstance"].InnerText;
					settings.DbUser = jerseyDbSettingsNode["DbUser"].InnerText;
					settings.DbPassword = jerseyDbSettingsNode["DbPassword"].InnerText;

					// DatabaseNames and each of its children are optional. Any missing name keeps
					// the constructor default, so a file without this node yields "Route" and
					// "ROUTEADM".
					jerseyDbSettingsNode = settingsDoc.SelectSingleNode("/Configuracion/Jersey/DatabaseNames");

					if (jerseyDbSettingsNode != null)
					{
						if (jerseyDbSettingsNode["DbRoute"] != null)
							settings.DbRouteName = jerseyDbSettingsNode["DbRoute"].InnerText;

						if (jerseyDbSettingsNode["DbRouteAdm"] != null)
							settings.DbRouteAdmName = jerseyDbSettingsNode["DbRouteAdm"].InnerText;
					}

					// The cache is assigned only after every value is read, so a load that throws
					// leaves it null and the next read retries.
					_customSettings = settings;
				}

				return _customSettings;
			}

			// Replacing the cache skips the file read; assigning null forces a reload on the next
			// get.
			set
			{
				_customSettings = value;
			}
		}

		/// <summary>
		/// Works on the request object in place through the ref parameter. Serie and folio are read
		/// first because both extra-data lookups are keyed on them.
		/// </summary>
		protected override void OnBeforeCallService(ref JObject result)
		{
			// The outgoing "xml_data" value is always parsed as version 3.2, whatever version the
			// file has.
			CfdParser parser = new CfdParser(result["xml_data"].ToString(), CfdVersionEnum.Cfd32);
            string serie = parser.GetSerie();
            string folio = parser.GetFolio();
		    XmlNodeList concepts = parser.GetConcepts();
			result["datos_factura"] = GetInvoiceExtraData(serie, folio);
			result["conceptos"] = GetConceptExtraData(serie, folio, concepts);
		}

	    protected override void OnPreProcessServiceResult(ref IServiceResult serviceResult)
	    {
	    }

		protected JObject GetInvoiceExtraData(string serie, string folio)
		{
			JObject retVal = new JObject();

			using (SqlConnection dbConnection = new SqlConnection(JerseyCfdfCfd32Processor.CustomSettings.ConnectionStringForRouteAdmDb()))
			{
			}

			return retVal;
		}

		protected JArray GetConceptExtraData(string serie, string folio, XmlNodeList concepts)
		{
			JArray retVal = new JArray();

            return retVal;
		}

	    class JerseySettings
		{
			public string DbInstance { get; set; }

			public string DbUser { get; set; }

			public string DbPassword { get; set; }

			public string DbRouteName { get; set; }

			public string DbRouteAdmName { get; set; }

			public JerseySettings()
			{
				this.DbRouteName = "Route";
				this.DbRouteAdmName = "ROUTEADM";
			}

			public string ConnectionStringForRouteDb()
			{
				return GetConnectionString(this.DbRouteName);
			}

			public string ConnectionStringForRouteAdmDb()
			{
				return GetConnectionString(this.DbRouteAdmName);
			}

			/// <summary>
			/// Builds a SQL Server login string. For example, instance "srv", database "ROUTEADM"
			/// and user "u" give "Server=srv;Database=ROUTEADM;User Id=u;Password=…;".
			/// </summary>
			private string GetConnectionString(string dbName)
			{
				return  string.Format("Server={0};Database={1};User Id={2};Password={3};", this.DbInstance, dbName, this.DbUser, this.DbPassword);
			}
		}
	}
}
