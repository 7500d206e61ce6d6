/*
 * Builds an isolated environment for one test: a new temporary root with six subfolders, a local
 * stamping server on a free port, a copy of the settings pointed at those folders and that server
 * and then stored as the live settings, and a processor configuration file written before the
 * factory is initialized. Drop writes an input file, queues it on a new facade and waits until the
 * worker has moved it. Completion results from the facade and errors from the notifier are
 * collected in two lists. Dispose unsubscribes, stops the server and restores any configuration
 * file that existed before the test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Xunit;
using zalleTec.Connector;
using zalleTec.Connector.Config;
using zalleTec.Connector.Logs;
using zalleTec.Connector.Services;

// The factory, the settings and the notifier are static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace zalleTec.Tests
{
    /// <summary>
    /// Folders, settings and a stamping stand-in on a free loopback port, with processors
    /// registered from the given cgf.xml body, as the program joins them.
    /// </summary>
    public sealed class TestEnv : IDisposable
    {
        /// <summary>
        /// Full paths of the temporary root and its subfolders, set once by the constructor.
        /// </summary>
        public string Root, In, Out, Orig, Err, Logs, Cancel;
        public StampingService.Server Service;
        /// <summary>
        /// Both lists are filled from worker-thread callbacks, so every add locks the list; tests
        /// should read them after Drop or WaitFor has returned.
        /// </summary>
        public readonly List<Exception> Errors = new List<Exception>();
        public readonly List<IServiceResult> Results = new List<IServiceResult>();
        /// <summary>
        /// Text of the configuration file found before the test, or null if there was none; Dispose
        /// writes it back only when it is non-null.
        /// </summary>
        private readonly string savedCgf;

        /// <summary>
        /// Default body of the Procesadores element, registering four processor ids.
        /// </summary>
        public const string StandardProcessors =
            "<Procesador id=\"standard-cfdf-csv\" /><Procesador id=\"standard-cfdf-cfd32\" />" +
            "<Procesador id=\"standard-ignorenfile-processor\" /><Procesador id=\"cancellation-cfdf-csv\" />";

        public TestEnv(string processors = StandardProcessors, Action<Settings> configure = null)
        {
            // A random name under the temporary path gives each environment its own root, so files
            // left by an earlier test are not seen.
            Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "zt-" + Path.GetRandomFileName())).FullName;
            In = Dir("entrada"); Out = Dir("salida"); Orig = Dir("originales"); Err = Dir("errores");
            Logs = Dir("logs"); Cancel = Dir("cancelaciones");

            // The server starts before the settings are built, because both service URLs are set
            // to its Url.
            Service = new StampingService.Server(StampingService.Server.FindFreePort()) { Log = null };
            Service.Start();

            // Starts from a copy of the live settings, so any property not set here keeps its
            // current value. The configure callback runs after these defaults, so a test can
            // override any of them before Set stores and saves the copy.
            var s = Settings.CreateCopy();
            s.MonitoredDir = In; s.OutputDir = Out; s.OrigInvoiceStoreDir = Orig; s.ErrorStoreDir = Err;
            s.LogDir = Logs; s.CancellationInputDir = Cancel;
            s.CFDFAccountId = s.CFDFUser = s.CFDFPassword = "demo";
            s.PortalRFC = "AAA010101AAA"; s.PortalUser = s.PortalPassword = "demo";
            s.CFDFServiceURL = s.PortalServiceURL = Service.Url;
            s.SmtpServer = "127.0.0.1"; s.SmtpPort = 2525; s.SmtpUser = "conector@example.com"; s.SmtpPassword = "x"; s.SmtpSSL = false;
            s.SmtpServer2 = ""; s.SmtpPort2 = 0;
            s.NotificationEmail = "avisos@example.com";
            s.ErrorEmailNotif = false; s.ErrorScreenNotif = 0; s.SuccessScreenNotif = 0; s.AutoSendInvoiceToClient = 0;
            s.GetPdf = true; s.FilterIfPreviouslyProcessed = false; s.InputNameFilterRegex = ""; s.InputContentFilterRegex = "";
            s.FileNameFormat = "<rfc_cliente>(<serie><folio>)<fecha: dd-MM-yyyy>";
            s.RecursivelyWatchMonitoredDir = s.OutputKeepDirStructureFromInput = false;
            s.OrigStoreKeepDirStructureFromInput = s.ErrorStoreKeepDirStructureFromInput = false;
            s.CustomFileEncoding = 0;
            configure?.Invoke(s);
            Settings.Set(s);
            // The factory's log writer is pointed at the test log folder, which LogText reads.
            Factory_TS.GetLogWriter().LogDir = Logs;

            // Any existing configuration file is saved before it is overwritten, so Dispose can
            // restore it.
            if (File.Exists(Factory_TS.CUSTOM_CONFIG_FILE_PATH)) savedCgf = File.ReadAllText(Factory_TS.CUSTOM_CONFIG_FILE_PATH);
            Directory.CreateDirectory(Factory_TS.CUSTOM_CONFIG_DIR);
            File.WriteAllText(Factory_TS.CUSTOM_CONFIG_FILE_PATH,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><Configuracion><Procesadores>" + processors + "</Procesadores></Configuracion>");
            // Initialize runs after the file is written, so the processors it registers come from
            // the body given to this constructor.
            Factory_TS.Initialize();

            // Subscribed last and removed in Dispose; otherwise errors raised during later tests
            // would also land in this instance's list.
            Notifier.ErrorNotification += OnError;
        }

        private string Dir(string name) { return Directory.CreateDirectory(Path.Combine(Root, name)).FullName; }

        private void OnError(Exception ex, ProcessingLog log, bool isFatal) { lock (Errors) Errors.Add(ex); }

        /// <summary>
        /// Writes the file under the input (or cancellation) folder and hands it to the facade, as
        /// the monitor does, then waits until the worker has moved it away.
        /// </summary>
        public string Drop(string relativePath, string content, ProcessorContext context = ProcessorContext.Invoice)
        {
            // Files for the Invoice context go under In, and files for any other context go under
            // Cancel.
            var path = Path.Combine(context == ProcessorContext.Invoice ? In : Cancel, relativePath);
            // relativePath may name subfolders, and these are created before the file is written.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
            // Each call uses a new facade with its own queue and worker; only this call's
            // completions are added to Results.
            var facade = new ProcessorFacade_TS();
            facade.ProcessingCompletted += (result, log) => { lock (Results) Results.Add(result); };
            facade.ProcessFile(path, DateTime.Now, context);
            // Returns when the file is gone from its input path or after 30 seconds; a timeout
            // raises nothing, so tests must check the folders themselves.
            WaitFor(() => !File.Exists(path));
            return path;
        }

        /// <summary>
        /// Polls every 50 ms until the condition holds or the deadline passes, then always sleeps
        /// another 200 ms so that work following the move can finish; with the default 30 seconds
        /// that is about 600 polls at most.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds = 30)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!condition() && DateTime.Now < until) Thread.Sleep(50);
            Thread.Sleep(200);
        }

        public string[] Files(string dir) { return Directory.GetFiles(dir, "*", SearchOption.AllDirectories); }

        public string LogText()
        {
            // The log file name is today's date in yyyy-MM-dd form followed by -ic.log.
            // FileShare.ReadWrite lets the file be read while the writer still holds its stream
            // open.
            var log = Path.Combine(Logs, DateTime.Now.ToString("yyyy-MM-dd") + "-ic.log");
            using (var r = new StreamReader(new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return r.ReadToEnd();
        }

        public void Dispose()
        {
            Notifier.ErrorNotification -= OnError;
            Service.Dispose();
            // When no file existed before the test, the one written by the constructor is left in
            // place.
            if (savedCgf != null) File.WriteAllText(Factory_TS.CUSTOM_CONFIG_FILE_PATH, savedCgf);
        }
    }
}
