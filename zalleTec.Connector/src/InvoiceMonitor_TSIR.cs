/*
 * Watches two folders for new files and hands each one to ProcessorFacade_TS.ProcessFile, tagging
 * files from the monitored folder as Invoice and those from the cancellation input folder as
 * Cancellation. Starting enables both watchers and then processes the files already present;
 * stopping disables them and cancels the facade. fswLocker guards watcher setup and state, while
 * processingLocker makes every ProcessFile call, and the cancel, run one at a time. A watcher
 * error disposes both watchers, waits two seconds and starts again without raising status events.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using zalleTec.Connector.Core;
using zalleTec.Connector.Config;
using zalleTec.Connector.Processors;

namespace zalleTec.Connector
{
    public class InvoiceMonitor_TSIR
    {
        /// <summary>
        /// Handlers attach to whichever facade exists when they subscribe; assigning a new
        /// ProcessorFacade later leaves them on the old one.
        /// </summary>
        public event Processors.ProcessingComplettedEventHandler ProcessingCompletted
        {
            add { ProcessorFacade.ProcessingCompletted += value; }
            remove { ProcessorFacade.ProcessingCompletted -= value; }
        }
        public event MonitorStatusChangedEventHandler StatusChanged;

        /// <summary>
        /// Created by the constructor; DoStart, DoStop and fsw_Created all call through it, so it
        /// must not be null when they run.
        /// </summary>
        public ProcessorFacade_TS ProcessorFacade { get; set; }

        /// <summary>
        /// DoStart and DoStop take fswLocker before processingLocker, and fsw_Created takes only
        /// processingLocker; keep that order to avoid a deadlock.
        /// </summary>
        private object fswLocker = new object();
        private object processingLocker = new object();

        private FileSystemWatcher fswInvoice;
        private FileSystemWatcher fswCancellation;
        /// <summary>
        /// Once set it is never cleared, so in debug mode only the first watcher error in the
        /// monitor's lifetime is reported.
        /// </summary>
        private bool sfwErrorFlag = false;

        public InvoiceMonitor_TSIR()
        {
            ProcessorFacade = new ProcessorFacade_TS();
        }

        /// <summary>
        /// Returns immediately. Files already waiting are processed on a worker task, so Running is
        /// raised only after that backlog is done. A start that fails, for example on a missing
        /// folder, is reported as a fatal error.
        /// </summary>
        public void StartAsync()
        {
            Factory_TS.Initialize(); //Actualiza los tipos de servicios y sus configuraciones
            // The continuation runs only when the start faults; it reports the first inner
            // exception as fatal, with no log.
            Task.Factory.StartNew(() => DoStart(true))
                .ContinueWith(t => Notifier.NotifyError(t.Exception.InnerException, null, true), TaskContinuationOptions.OnlyOnFaulted);
        }

        public void StopAsync()
        {
            Task.Factory.StartNew(() => DoStop(true));
        }

        /// <summary>
        /// StartAsync calls this with true and fsw_Error with false, so a restart after a watcher
        /// error raises no Running event.
        /// </summary>
        protected void DoStart(bool notifyStatusChange)
        {
            lock (fswLocker)
            {
                // If the monitor is already running, this return also skips the status step below,
                // so Running is not raised again.
                if (IsRunning) return;

                #region fswInvoice

                if (fswInvoice == null)
                {
                    fswInvoice = new FileSystemWatcher(Config.Settings.Default.MonitoredDir);
                    fswInvoice.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName;
                    fswInvoice.IncludeSubdirectories = false;
                    fswInvoice.Created += new FileSystemEventHandler(fsw_Created);
                    fswInvoice.Error += new ErrorEventHandler(fsw_Error);
                }

                // The path is read from settings on every start, so a reused watcher follows a
                // changed folder.
                fswInvoice.Path = Config.Settings.Default.MonitoredDir;
                // Events are enabled before the scan, so a file created while existing files are
                // being processed still raises Created.
                fswInvoice.EnableRaisingEvents = true;
                fswInvoice.IncludeSubdirectories = Config.Settings.Default.RecursivelyWatchMonitoredDir;                
                // With recursive watching the scan covers all subfolders, otherwise only the top
                // folder, which matches IncludeSubdirectories.
                var so = (Config.Settings.Default.RecursivelyWatchMonitoredDir) ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly;

                var filesInvoice = Directory.GetFiles(Config.Settings.Default.MonitoredDir, "*.*", so);
                // Each existing file is processed under processingLocker with no received time, so
                // Created handlers wait until that file is done.
                foreach (string file in filesInvoice)
                {
                    //Procesa archivos existentes
                    lock (processingLocker)
                    {
                        ProcessorFacade.ProcessFile(file);
                    }
                }

                #endregion

                #region fswCancellation

                if (fswCancellation == null)
                {
                    fswCancellation = new FileSystemWatcher(Config.Settings.Default.MonitoredDir);
                    fswCancellation.NotifyFilter = NotifyFilters.FileName;
                    fswCancellation.IncludeSubdirectories = false;
                    fswCancellation.Created += new FileSystemEventHandler(fsw_Created);
                    fswCancellation.Error += new ErrorEventHandler(fsw_Error);
                }

                // The cancellation watcher is built on the monitored folder and then moved here;
                // it never watches subfolders and reports only file-name changes.
                fswCancellation.Path = Config.Settings.Default.CancellationInputDir;
                fswCancellation.EnableRaisingEvents = true;
                fswCancellation.IncludeSubdirectories = false;
                so = SearchOption.TopDirectoryOnly;

                var filesCancellation = Directory.GetFiles(Config.Settings.Default.CancellationInputDir, "*.*", so);
                foreach (string file in filesCancellation)
                {
                    //Procesa archivos existentes
                    lock (processingLocker)
                    {
                        ProcessorFacade.ProcessFile(file, context: ProcessorContext.Cancellation);
                    }
                }

                #endregion
            }

            if (notifyStatusChange)
                OnStatusChanged(MonitorStatusEnum.Running);
        }

        /// <summary>
        /// The watchers are disabled but kept, so the next DoStart reuses them and IsRunning reads
        /// false.
        /// </summary>
        protected void DoStop(bool notifyStatusChange)
        {
            lock (fswLocker)
            {
                if (fswInvoice != null)
                    fswInvoice.EnableRaisingEvents = false;

                if (fswCancellation != null)
                    fswCancellation.EnableRaisingEvents = false;

                // Because processingLocker is taken first, Cancel waits for any file already being
                // processed to finish.
                lock (processingLocker)
                {                    
                    ProcessorFacade.Cancel();
                }
            }

            if (notifyStatusChange)
                OnStatusChanged(MonitorStatusEnum.Stopped);
        }

        /// <summary>
        /// Only the invoice watcher decides this; a null watcher, as after fsw_Error disposes it,
        /// counts as stopped.
        /// </summary>
        protected bool IsRunning
        {
            get
            {
                lock (fswLocker)
                {
                    return (fswInvoice != null && fswInvoice.EnableRaisingEvents == true);
                }
            }
        }

        protected void OnStatusChanged(MonitorStatusEnum newStatus)
        {
            if (StatusChanged != null)
                StatusChanged(this, newStatus);
        }

        /// <summary>
        /// Both watchers share this handler, and the sender shows which one fired. The whole step
        /// holds processingLocker, so files are processed one at a time.
        /// </summary>
        private void fsw_Created(object sender, FileSystemEventArgs e)
        {            
            lock (processingLocker)
            {
                ProcessorContext cntx = ProcessorContext.Invoice;

                if (sender == fswCancellation)
                {
                    cntx = ProcessorContext.Cancellation;
                }

                // A new folder in the monitored tree is expanded to every file beneath it, each
                // given DateTime.Now as its received time. A folder in the cancellation input is
                // ignored, and that watcher does not ask for directory events anyway.
                if (Directory.Exists(e.FullPath))
                {
                    //Procesa directorios nuevos
                    if (cntx == ProcessorContext.Invoice) //No está permitido crear directorios por cancelación en la bandeja de salida
                    {
                        var files = Directory.GetFiles(e.FullPath, "*.*", SearchOption.AllDirectories);
                        foreach (var file in files)
                            ProcessorFacade.ProcessFile(file, received: DateTime.Now, context: cntx);
                    }
                }
                else
                { 
                    //Procesa archivos nuevos
                    ProcessorFacade.ProcessFile(e.FullPath, received: DateTime.Now, context: cntx);
                }
            }
        }

        /// <summary>
        /// Runs under fswLocker. DoStop and DoStart lock it again, which works because a C# lock
        /// can be re-entered by the thread that already holds it.
        /// </summary>
        private void fsw_Error(object sender, ErrorEventArgs e)
        {            
            lock (fswLocker)
            {
                if (Config.Settings.Debug)
                {
                    if (!sfwErrorFlag) //Notifica el error sólo 1 vez
                    {
                        var ex = e.GetException();
                        Notifier.NotifyError(String.Format("FSW Error: {0}\n\nDetails:\n{1}\n\nTrace:\n{2}", ex.GetType().Name, ex.ToString(), ex.StackTrace));
                        sfwErrorFlag = true;
                    }
                }

                #region Reset FSWs

                // With both watchers set to null, DoStart creates new ones and rescans both
                // folders, processing whatever files are present at that moment.
                DoStop(false);

                if (fswInvoice != null)
                {
                    fswInvoice.Dispose();
                    fswInvoice = null;
                }

                if (fswCancellation != null)
                {
                    fswCancellation.Dispose();
                    fswCancellation = null;
                }

                System.Threading.Thread.Sleep(2000); //Aparece un error si inmediatamente se vuelve a crear un FWS nuevo
                // Passing false keeps the restart silent, so neither a Stopped nor a Running event
                // is raised.
                DoStart(false);

                #endregion
            }
        }
    }
}
