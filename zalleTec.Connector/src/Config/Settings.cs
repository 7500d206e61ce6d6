/*
 * Holds the connector's per-user settings through ApplicationSettingsBase: each property reads and
 * writes a named entry, and its attribute gives the default as text, which is converted to the
 * property type. One synchronized instance is the live copy. CreateCopy fills a new, unwrapped
 * instance with every value, callers edit that copy, and Set writes each value back into the live
 * instance and saves it. GetConfigErrors checks the folders, mail values and file name format of
 * an instance and collects errors by setting name. A debug flag is read separately from
 * appSettings and cached.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net.Mail;
using System.Reflection;
using System.Text;
using zalleTec.Connector.Processors;

namespace zalleTec.Connector.Config
{
    /// <summary>
    /// User settings of the connector, persisted per user. Default is the live copy; processors
    /// work on copies made by CreateCopy, and Set copies a changed copy back and saves it.
    /// </summary>
    public sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Kinds of error returned by GetConfigErrors, listed per setting name.
        /// </summary>
        public enum ErrorTypeEnum { InvalidFolder, Required, Invalid, FolderAecessForbidden }

        /// <summary>
        /// Synchronized wraps the instance so that its members lock when accessed, which lets
        /// several threads use Default; copies made by CreateCopy are not wrapped.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());
        public static Settings Default { get { return defaultInstance; } }

        /// <summary>
        /// Null until Debug is first read, and reset to null by ResetDebugModeValue.
        /// </summary>
        private static bool? debug;
        /// <summary>
        /// Read from the "Debug" key of the program's appSettings and cached until
        /// ResetDebugModeValue.
        /// </summary>
        public static bool Debug
        {
            get
            {
                if (!debug.HasValue)
                {
                    bool value;
                    // A missing key or text that does not parse gives false. For example, "True"
                    // and "true" give true, while "1" gives false, because bool.TryParse only
                    // accepts true or false text.
                    debug = bool.TryParse(ConfigurationManager.AppSettings["Debug"], out value) && value;
                }
                return debug.Value;
            }
        }

        public static void ResetDebugModeValue()
        {
            // RefreshSection makes the next read come from the configuration file on disk, and
            // clearing the cache makes the next Debug read go through that path again.
            ConfigurationManager.RefreshSection("appSettings");
            debug = null;
        }

        public static Settings CreateCopy()
        {
            // The new instance starts with the attribute defaults, and the loop then overwrites
            // every property with the live value of the same name.
            var copy = new Settings();
            foreach (SettingsProperty p in Default.Properties)
                copy[p.Name] = Default[p.Name];
            return copy;
        }

        public static void Set(Settings settings)
        {
            // Uses the same property list as CreateCopy, so a copy made there maps back one to
            // one; Save then persists the user-scoped values.
            foreach (SettingsProperty p in Default.Properties)
                Default[p.Name] = settings[p.Name];
            Default.Save();
        }

        #region Read-only values
        public string AppName { get { return "Conector zalleTec"; } }
        /// <summary>
        /// GetEntryAssembly can return null, for example when the process was started from
        /// unmanaged code, so the version of this assembly is used instead.
        /// </summary>
        public string AppVersion { get { return (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version.ToString(); } }
        public string zalleTecEmail { get { return "soporte@stamping.example"; } }
        /// <summary>
        /// A value of 0 selects Encoding.Default; any other value is passed to GetEncoding as a
        /// code page number, for example 65001 for UTF-8, and a number it does not know makes it
        /// throw.
        /// </summary>
        public Encoding FileEncoding { get { return CustomFileEncoding == 0 ? Encoding.Default : Encoding.GetEncoding(CustomFileEncoding); } }
        #endregion

        #region Validation
        /// <summary>
        /// Errors by setting name; the names are the ones FrmSetup maps to its controls.
        /// </summary>
        public Dictionary<string, List<ErrorTypeEnum>> GetConfigErrors()
        {
            // Only names that have an error get a key, so an empty dictionary means the settings
            // passed every check.
            var errors = new Dictionary<string, List<ErrorTypeEnum>>();
            // Creates the list for a name on its first error and appends to it after that.
            Action<string, ErrorTypeEnum> add = (name, error) =>
            {
                if (!errors.ContainsKey(name)) errors[name] = new List<ErrorTypeEnum>();
                errors[name].Add(error);
            };

            // The two input folders only have to exist; the output, store and log folders must
            // also accept the write-and-delete probe.
            CheckFolder("MonitoredDir", MonitoredDir, false, add);
            CheckFolder("CancellationInputDir", CancellationInputDir, false, add);
            CheckFolder("OutputDir", OutputDir, true, add);
            CheckFolder("OrigInvoiceStoreDir", OrigInvoiceStoreDir, true, add);
            CheckFolder("ErrorStoreDir", ErrorStoreDir, true, add);
            CheckFolder("LogDir", LogDir, true, add);

            if (string.IsNullOrWhiteSpace(SmtpServer)) add("SmtpServer", ErrorTypeEnum.Required);
            if (string.IsNullOrWhiteSpace(SmtpUser)) add("SmtpUser", ErrorTypeEnum.Required);
            if (string.IsNullOrWhiteSpace(SmtpPassword)) add("SmtpPassword", ErrorTypeEnum.Required);
            // The port must lie between 1 and 65535. The default of 25 passes and 0 fails. The
            // secondary server's values are not checked here.
            if (SmtpPort <= 0 || SmtpPort > 65535) add("SmtpPort", ErrorTypeEnum.Invalid);

            if (string.IsNullOrWhiteSpace(NotificationEmail)) add("NotificationEmail", ErrorTypeEnum.Required);
            else
            {
                // MailAddressCollection.Add accepts a comma-separated list, so several addresses
                // pass; a malformed address throws FormatException.
                try { new MailAddressCollection().Add(NotificationEmail); }
                catch (FormatException) { add("NotificationEmail", ErrorTypeEnum.Invalid); }
            }

            // Only the pass or fail result of the format validator is used; the detailed messages
            // it returns are discarded.
            List<string> formatErrors;
            // Empty or whitespace-only text is reported as Required; anything else must pass the
            // processor's output format validation.
            if (string.IsNullOrWhiteSpace(FileNameFormat)) add("FileNameFormat", ErrorTypeEnum.Required);
            else if (!BaseStandardProcessor.ValidateOutputFileFormat(FileNameFormat, out formatErrors)) add("FileNameFormat", ErrorTypeEnum.Invalid);

            return errors;
        }

        private static void CheckFolder(string name, string path, bool written, Action<string, ErrorTypeEnum> add)
        {
            // The checks run in order and stop at the first failure, so each folder gets at most
            // one error: Required, then InvalidFolder, then FolderAecessForbidden.
            if (string.IsNullOrWhiteSpace(path)) { add(name, ErrorTypeEnum.Required); return; }
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0 || !Directory.Exists(path)) { add(name, ErrorTypeEnum.InvalidFolder); return; }
            if (!written) return;
            try
            {
                // A random file name avoids overwriting an existing file; the probe is created and
                // deleted at once.
                var probe = Path.Combine(path, Path.GetRandomFileName());
                File.WriteAllText(probe, "");
                File.Delete(probe);
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException)
            {
                // Only access and I/O failures are mapped here; any other exception from the probe
                // leaves GetConfigErrors.
                add(name, ErrorTypeEnum.FolderAecessForbidden);
            }
        }
        #endregion

        #region Folders
        /// <summary>
        /// Folder paths default to empty, which GetConfigErrors reports as Required.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string MonitoredDir { get { return (string)this["MonitoredDir"]; } set { this["MonitoredDir"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string OutputDir { get { return (string)this["OutputDir"]; } set { this["OutputDir"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string OrigInvoiceStoreDir { get { return (string)this["OrigInvoiceStoreDir"]; } set { this["OrigInvoiceStoreDir"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string ErrorStoreDir { get { return (string)this["ErrorStoreDir"]; } set { this["ErrorStoreDir"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string LogDir { get { return (string)this["LogDir"]; } set { this["LogDir"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string CancellationInputDir { get { return (string)this["CancellationInputDir"]; } set { this["CancellationInputDir"] = value; } }
        /// <summary>
        /// These defaults are given as text such as "False" and are converted to the property's
        /// bool type.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool RecursivelyWatchMonitoredDir { get { return (bool)this["RecursivelyWatchMonitoredDir"]; } set { this["RecursivelyWatchMonitoredDir"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OutputKeepDirStructureFromInput { get { return (bool)this["OutputKeepDirStructureFromInput"]; } set { this["OutputKeepDirStructureFromInput"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OrigStoreKeepDirStructureFromInput { get { return (bool)this["OrigStoreKeepDirStructureFromInput"]; } set { this["OrigStoreKeepDirStructureFromInput"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ErrorStoreKeepDirStructureFromInput { get { return (bool)this["ErrorStoreKeepDirStructureFromInput"]; } set { this["ErrorStoreKeepDirStructureFromInput"] = value; } }
        #endregion

        #region Service accounts
        [UserScopedSetting, DefaultSettingValue("")]
        public string CFDFAccountId { get { return (string)this["CFDFAccountId"]; } set { this["CFDFAccountId"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string CFDFUser { get { return (string)this["CFDFUser"]; } set { this["CFDFUser"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string CFDFPassword { get { return (string)this["CFDFPassword"]; } set { this["CFDFPassword"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string PortalRFC { get { return (string)this["PortalRFC"]; } set { this["PortalRFC"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string PortalUser { get { return (string)this["PortalUser"]; } set { this["PortalUser"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string PortalPassword { get { return (string)this["PortalPassword"]; } set { this["PortalPassword"] = value; } }
        /// <summary>
        /// The service URLs default to the hosted endpoints and can be redirected per user, for
        /// example to a local server.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("https://facturacion33.stamping.example/service.php")]
        public string CFDFServiceURL { get { return (string)this["CFDFServiceURL"]; } set { this["CFDFServiceURL"] = value; } }
        [UserScopedSetting, DefaultSettingValue("https://portalws.stamping.example/stamp.php")]
        public string PortalServiceURL { get { return (string)this["PortalServiceURL"]; } set { this["PortalServiceURL"] = value; } }
        #endregion

        #region Mail
        [UserScopedSetting, DefaultSettingValue("")]
        public string NotificationEmail { get { return (string)this["NotificationEmail"]; } set { this["NotificationEmail"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string CompanyName { get { return (string)this["CompanyName"]; } set { this["CompanyName"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string SmtpServer { get { return (string)this["SmtpServer"]; } set { this["SmtpServer"] = value; } }
        /// <summary>
        /// Defaults to the standard SMTP port 25, which passes the port range check.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("25")]
        public int SmtpPort { get { return (int)this["SmtpPort"]; } set { this["SmtpPort"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string SmtpUser { get { return (string)this["SmtpUser"]; } set { this["SmtpUser"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string SmtpPassword { get { return (string)this["SmtpPassword"]; } set { this["SmtpPassword"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SmtpSSL { get { return (bool)this["SmtpSSL"]; } set { this["SmtpSSL"] = value; } }
        /// <summary>
        /// Second SMTP account, which is empty by default (port 0) and not validated by
        /// GetConfigErrors.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string SmtpServer2 { get { return (string)this["SmtpServer2"]; } set { this["SmtpServer2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int SmtpPort2 { get { return (int)this["SmtpPort2"]; } set { this["SmtpPort2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string SmtpUser2 { get { return (string)this["SmtpUser2"]; } set { this["SmtpUser2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string SmtpPassword2 { get { return (string)this["SmtpPassword2"]; } set { this["SmtpPassword2"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SmtpSSL2 { get { return (bool)this["SmtpSSL2"]; } set { this["SmtpSSL2"] = value; } }
        #endregion

        #region Notifications and sending
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool ErrorEmailNotif { get { return (bool)this["ErrorEmailNotif"]; } set { this["ErrorEmailNotif"] = value; } }
        [UserScopedSetting, DefaultSettingValue("2")]
        public int ErrorScreenNotif { get { return (int)this["ErrorScreenNotif"]; } set { this["ErrorScreenNotif"] = value; } }
        [UserScopedSetting, DefaultSettingValue("3")]
        public int SuccessScreenNotif { get { return (int)this["SuccessScreenNotif"]; } set { this["SuccessScreenNotif"] = value; } }
        [UserScopedSetting, DefaultSettingValue("True")]
        public bool GetPdf { get { return (bool)this["GetPdf"]; } set { this["GetPdf"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int AutoSendInvoiceToClient { get { return (int)this["AutoSendInvoiceToClient"]; } set { this["AutoSendInvoiceToClient"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int SendInvoiceFromOptions { get { return (int)this["SendInvoiceFromOptions"]; } set { this["SendInvoiceFromOptions"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool OpenSendWindowForMaillessReceivers { get { return (bool)this["OpenSendWindowForMaillessReceivers"]; } set { this["OpenSendWindowForMaillessReceivers"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool SendInvoiceCopyToIssuer { get { return (bool)this["SendInvoiceCopyToIssuer"]; } set { this["SendInvoiceCopyToIssuer"] = value; } }
        #endregion

        #region Processing
        /// <summary>
        /// The same format text is the default, so an unchanged setting passes the FileNameFormat
        /// check.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("<rfc_cliente>(<serie><folio>)<fecha: dd-MM-yyyy>")]
        public string FileNameFormat { get { return (string)this["FileNameFormat"]; } set { this["FileNameFormat"] = value; } }
        /// <summary>
        /// An empty pattern is the default for both input filters.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("")]
        public string InputNameFilterRegex { get { return (string)this["InputNameFilterRegex"]; } set { this["InputNameFilterRegex"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string InputContentFilterRegex { get { return (string)this["InputContentFilterRegex"]; } set { this["InputContentFilterRegex"] = value; } }
        [UserScopedSetting, DefaultSettingValue("False")]
        public bool FilterIfPreviouslyProcessed { get { return (bool)this["FilterIfPreviouslyProcessed"]; } set { this["FilterIfPreviouslyProcessed"] = value; } }
        /// <summary>
        /// Read through FileEncoding; 0 means the system default encoding.
        /// </summary>
        [UserScopedSetting, DefaultSettingValue("0")]
        public int CustomFileEncoding { get { return (int)this["CustomFileEncoding"]; } set { this["CustomFileEncoding"] = value; } }
        [UserScopedSetting, DefaultSettingValue("0")]
        public int SystemStartOptions { get { return (int)this["SystemStartOptions"]; } set { this["SystemStartOptions"] = value; } }
        [UserScopedSetting, DefaultSettingValue("")]
        public string InstanceTitle { get { return (string)this["InstanceTitle"]; } set { this["InstanceTitle"] = value; } }
        #endregion
    }
}
