/*
 * Builds file processors and service proxies for the connector from registries filled at start-up
 * by reflection and an XML file. Initialize must run first: LoadProcessors scans the loaded
 * assemblies for concrete IProcessor types, indexes them by their ProcessorAttribute id, and
 * registers only the ones the XML names, into an invoice registry or a cancellation registry.
 * CreateProcessorForFile then matches a file name against the registry for the given context and
 * wires the chosen processor with settings, a logger and a file namer. All static state is guarded
 * by one lock object, and the single log writer is created lazily and shared by every logger.
 */
using zalleTec.Connector.Logs;
using zalleTec.Connector.Processors;
using zalleTec.Utilities.Names;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using zalleTec.Utilities.Registry;
using System.Xml;
using System.IO;
using zalleTec.Connector.Services;

namespace zalleTec.Connector
{
    /// <summary>
    /// Implementación por default, no localizada
    /// </summary>
    public class Factory_TS
    {
        public const string CUSTOM_DIR = "personalizados";
        /// <summary>
        /// Resolves to a folder named personalizados beside the assembly that holds this class, so
        /// the custom configuration travels with the deployed binaries.
        /// </summary>
        public static readonly string CUSTOM_CONFIG_DIR =
            Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), CUSTOM_DIR);

        /// <summary>
        /// LoadProcessors reads only this path, and start-up fails if the file is absent instead of
        /// falling back to attribute defaults.
        /// </summary>
        public static readonly string CUSTOM_CONFIG_FILE_PATH= Path.Combine(CUSTOM_CONFIG_DIR, "cgf.xml");

        /// <summary>
        /// Both registries are replaced as a whole by Initialize, and callers reach them through
        /// the locked properties below.
        /// </summary>
        static IMatchRegistry<IProcessor> invoiceProcessors;
        static IMatchRegistry<IProcessor> cancellationProcessors;
        static ILogWriter logWriter ;

        /// <summary>
        /// Guards every static field here. A C# lock is reentrant on the same thread, so
        /// CreateProcessorForFile can call the locked properties and CreateLogger while it already
        /// holds the lock.
        /// </summary>
        static object lockObj = new object();
        public static IMatchRegistry<IProcessor> InvoiceProcessors
        {
            get
            {
                lock (lockObj)
                {
                    return invoiceProcessors;
                }
            }
            set
            {
                lock (lockObj)
                {
                    invoiceProcessors = value;
                }
            }
        }
        public static IMatchRegistry<IProcessor> CancellationProcessors
        {
            get
            {
                lock(lockObj)
                {
                    return cancellationProcessors;
                }
            }
            set
            {
                lock (lockObj)
                {
                    cancellationProcessors = value;
                }
            }
        }

        /// <summary>
        /// Must run before CreateProcessorForFile, since the registries stay null until then. The
        /// out arguments bind directly to the static fields, so the new registries are assigned in
        /// place while LoadProcessors holds the lock. Start-up fails when the XML registers no
        /// processor in either context, but one empty context alone is accepted.
        /// </summary>
        public static void Initialize()
        {
            LoadProcessors(out invoiceProcessors, out cancellationProcessors);
            if (InvoiceProcessors.Count == 0 && CancellationProcessors.Count == 0)
                throw new Exception("No se han registrado procesadores, por favor verifique su configuración.");

            // This first call creates the shared log writer, using the log folder configured at
            // this moment.
            GetLogWriter().SaveLog(string.Format("Starting at {0}", DateTime.Now.ToShortTimeString()));
            Config.Settings.ResetDebugModeValue();
        }

        public static IProcessor CreateProcessorForFile(string file, ProcessorContext context)
        {
            lock (lockObj)
            {
                // Only the file name takes part in the match, so the same name in different
                // folders gets the same kind of processor.
                var fileName = Path.GetFileName(file); 
                IProcessor proc;
                switch (context)
                {
                    case ProcessorContext.Invoice:
                        proc = InvoiceProcessors.GetMatchFor(fileName);
                        break;
                    case ProcessorContext.Cancellation:
                        proc = CancellationProcessors.GetMatchFor(fileName);
                        break;
                    default:
                        throw new Exception(string.Format("Unknown processor context: '{0}'", context));
                }

                // A name that matches no registered pattern still yields a processor, so callers
                // never receive null.
                if (proc == null)
                    proc = new UnkownFileProcessor();

                proc.Context = context;
                proc.Cfg = Config.Settings.CreateCopy();
                // Each processor gets a new Logger, and all of them write through the one shared
                // log writer.
                proc.Logger = CreateLogger();
                proc.Namer = CreateFileNameGenerator();

                return proc;
            }
        }

        public static ILogWriter GetLogWriter()
        {
            lock (lockObj)
            {
                // Lazy creation under the lock gives one writer for the whole process. LogDir is
                // read only at creation, so later changes to that setting do not move the log.
                if (logWriter == null)
                {
                    logWriter = new LogWriter_TS();
                    logWriter.LogDir = Config.Settings.Default.LogDir;
                }

                return logWriter;
            }
        }

        public static ILogger CreateLogger()
        {
            lock (lockObj)
            {
                return new Logger(GetLogWriter());
            }
        }

        public static IFileNameGenerator CreateFileNameGenerator()
        {
            lock (lockObj)
            {
                return new FileNameGenerator();
            }
        }

        /// <summary>
        /// Takes no lock because it touches no static field, and each call returns a new proxy.
        /// Both CFDF services use the same URL setting, while the portal uses its own. An unlisted
        /// enum value throws.
        /// </summary>
        public static Services.IServiceProxy CreateServiceProxy(Services.ServicesEnum serviceId)
        {
            Services.IServiceProxy proxy = null;

            switch (serviceId)
            {
                case Services.ServicesEnum.CfdfInvoice:
                    proxy = new CfdfInvoiceService();
                    proxy.ServiceUrl = Config.Settings.Default.CFDFServiceURL;
                    break;
                case Services.ServicesEnum.CfdfCancellation:
                    proxy = new CfdfCancellationService();
                    proxy.ServiceUrl = Config.Settings.Default.CFDFServiceURL;
                    break;
                case Services.ServicesEnum.PortalInvoice:
                    proxy = new PortalService();
                    proxy.ServiceUrl = Config.Settings.Default.PortalServiceURL;
                    break;
                default:
                    throw new Exception(string.Format("Unknown Service: '{0}'", serviceId.ToString()));
            }

            return proxy;
        }

        #region Helper Methods
        /// <summary>
        /// Fills two new registries from the custom XML. The file needs a
        /// Configuracion/Procesadores root, optionally with a restringir boolean attribute. The
        /// root holds Procesador elements, each with an id, optional override attributes and an
        /// Ajustes list of Propiedad elements keyed by nombre.
        /// </summary>
        private static void LoadProcessors(out IMatchRegistry<IProcessor> invProcs, out IMatchRegistry<IProcessor> cancelProcs)
        {
            lock (lockObj)
            {
                invProcs = new MatchRegistry_TS<IProcessor>();
                cancelProcs = new MatchRegistry_TS<IProcessor>();

                bool applyOverrides = true;
                var ifaceType = typeof(IProcessor);
                var attrType = typeof(ProcessorAttribute);
                var typeContainers = new Dictionary<string, ProcessorTypeContainer>();

                var xmlDoc = new XmlDocument();
                XmlNode root_cfgCustom = null;
                XmlNodeList registrationNodes;
                //checa si se tiene un archivo de configuracion con procesadores custom
                string configFile = CUSTOM_CONFIG_FILE_PATH;
                if (File.Exists(configFile))
                {
                    xmlDoc.Load(configFile);
                    root_cfgCustom = xmlDoc.SelectSingleNode("/Configuracion/Procesadores");
                    //checa si se deben ignorar los procesadores estandar
                    var attr = root_cfgCustom.Attributes["restringir"];
                    if (attr != null)
                        applyOverrides = !bool.Parse(attr.Value);
                }
                else
                {
                    throw new Exception("Archivo de configuración personalizada no encontrado.");
                }

                //Crea un diccionario de procesadores custom, o standars dependiendo de lo asignado
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    // Every non-abstract implementer must carry ProcessorAttribute or start-up
                    // throws, even if the XML never names that type. When two types share an Id,
                    // the one scanned later replaces the earlier entry.
                    foreach (var t in assembly.GetTypes())
                    {
                        if (t.IsAbstract)
                            continue;

                        if (t.GetInterfaces().Contains(ifaceType))
                        {
                            var attrs = t.GetCustomAttributes(attrType, true);
                            ProcessorAttribute attr = (attrs.Length > 0) ? (ProcessorAttribute)attrs[0] : null;
                            if (attr != null)
                                typeContainers[attr.Id] = new ProcessorTypeContainer { ProcessorType = t, ProcessorAttr = attr };
                            else
                                throw new Exception(string.Format("{0} is missing in non-abstract class '{1}' which implements interface '{2}'",
                                    attrType.Name, t.Name, ifaceType.Name));
                        }
                    }
                }

                //Carga en el registro los procesadores indicados en el archivo de configuración
                registrationNodes = root_cfgCustom.SelectNodes("Procesador");
                foreach (XmlNode reg in registrationNodes)
                {
                    // The XML id selects a type by its attribute Id, and an id that no type
                    // declares stops the whole load.
                    string id = reg.Attributes["id"].Value;
                    if (!typeContainers.ContainsKey(id))
                        throw new Exception(string.Format("Procesador '{0}' no encontrado", id));

                    var type = typeContainers[id].ProcessorType;
                    // The cached attribute is cloned before SetOverrides changes it, so the class
                    // values stay intact for any later registration of the same id. For example,
                    // regExp and priority on the element replace the pattern and priority declared
                    // on the class.
                    var attribs = typeContainers[id].ProcessorAttr.Clone().SetOverrides(reg);
                    var propertiesNodes = reg.SelectNodes("Ajustes/Propiedad");

                    // crea una lista con los procesadores 
                    IMatchRegistry<IProcessor> processors;
                    // The context after overrides decides the registry, so the XML can move a
                    // processor from invoices to cancellations.
                    switch (attribs.Context)
                    {
                        case ProcessorContext.Invoice:
                            processors = invProcs;
                            break;
                        case ProcessorContext.Cancellation:
                            processors = cancelProcs;
                            break;
                        default:
                            throw new Exception(string.Format("Unknown processorOverrides context: '{0}'", attribs.Context));
                    }

                    // registrar sin configurar sus propiedades
                    if (propertiesNodes.Count == 0)
                    {
                        processors.Add(type, false, attribs.Id, attribs.FileRegEx, (int)attribs.Priority);
                    }
                    // registrar con sus propiedades configuradas
                    else
                    {
                        var propValues = new Dictionary<string, object>();
                        var customParamsValue = new Dictionary<string, object>();

                        // A writable CustomParams property of type Dictionary<string, object>
                        // turns on catch-all mode, in which setting names that match no property
                        // are collected in that dictionary instead of failing.
                        var customParamsProp = type.GetProperty("CustomParams");

                        bool isCustomParams = (customParamsProp != null) && customParamsProp.CanWrite &&
                            (customParamsProp.PropertyType == customParamsValue.GetType());

                        if (isCustomParams)
                        {
                            propValues["CustomParams"] = customParamsValue;
                        }

                        // Values are kept as the element's text and passed to the ReflectionNode
                        // unconverted. For instance, nombre OutputExtension with text .json on
                        // CyrorixProcessor lands in propValues as the string ".json".
                        foreach (XmlNode propNode in propertiesNodes)
                        {
                            string propName = propNode.Attributes["nombre"].Value;
                            var prop = type.GetProperty(propName);

                            if (prop == null)
                            {
                                if (isCustomParams)
                                    customParamsValue[propNode.Attributes["nombre"].Value] = propNode.InnerText;
                                else
                                    throw new Exception(string.Format("El parámetro '{0}' no se reconoce para '{1}'", propName, type.Name));
                            }
                            else
                            {
                                // A property that exists but is read-only counts as a
                                // configuration error and is not redirected to CustomParams.
                                if (!prop.CanWrite)
                                    throw new Exception(string.Format("No se puede establecer la propiedad '{0}' al procesador '{1}'", propName, type.Name));

                                propValues[propNode.Attributes["nombre"].Value] = propNode.InnerText;
                            }
                        }

                        // When settings exist, a ReflectionNode carrying the property values is
                        // registered instead of the bare type used in the branch above.
                        var node = new ReflectionNode<IProcessor>(type, attribs.Id, attribs.FileRegEx, (int)attribs.Priority);
                        node.Properties = propValues;
                        processors.Add(node);
                    }

                    var test = processors[attribs.Id];
                }
            }
        }
        #endregion

        /// <summary>
        /// Pairs a discovered type with its attribute so the XML pass can clone and override the
        /// attribute for each registration.
        /// </summary>
        class ProcessorTypeContainer 
        {
            public Type ProcessorType { get; set; }
            public ProcessorAttribute ProcessorAttr { get; set; }
        }
    }

    
}
