/*
 * Runs queued file processing on one background task at a time. Callers enqueue a file with its
 * received time and context, and the first enqueue starts a worker that drains the queue in FIFO
 * order. For each unit the worker opens the file, hands it to a processor that Factory_TS creates
 * for that name and context, and relays the processor's completion event through
 * ProcessingCompletted. The queue, Worker and Cts are changed only under objLocker, and
 * publicLocker serializes the public calls. Automatic closing of the log stream is switched off on
 * every enqueue and switched back on only by Cancel.
 */
using zalleTec.Connector.Logs;
using zalleTec.Connector.Processors;
using zalleTec.Connector.Services;
using zalleTec.Utilities;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace zalleTec.Connector
{
    public class ProcessorFacade_TS
    {
        /// <summary>
        /// One queued request; the same instance goes back into the queue when it is enqueued again
        /// after an attempt.
        /// </summary>
        protected class ProcessUnit
        {
            public String File { get; set; }

            public DateTime? ReceivedTime { get; set; }

            public ProcessorContext Context { get; set; }
        }

        #region Events

        public event ProcessingComplettedEventHandler ProcessingCompletted;

        #endregion

        #region Attributes

        /// <summary>
        /// Guards the queue, Worker and Cts; the worker also holds it while a file is processed, so
        /// an enqueue blocks until that file is done.
        /// </summary>
        private object objLocker = new object();

        /// <summary>
        /// Serializes ProcessFile and Cancel, so a Cancel that is waiting for the worker holds back
        /// new enqueues until it finishes.
        /// </summary>
        private object publicLocker = new object();

        #endregion

        #region Properties

        private Task Worker { get; set; }

        private CancellationTokenSource Cts { get; set; }

        private Queue<ProcessUnit> PendingToProcess { get; set; }

        #endregion

        #region Constructors

        public ProcessorFacade_TS()
        {
            PendingToProcess = new Queue<ProcessUnit>();
        }

        #endregion

        #region Methods

        public void ProcessFile(string file, DateTime? received = null, ProcessorContext context = ProcessorContext.Invoice)
        {
            lock (publicLocker)
            {
                DoProcessFile(file, received, context);
            }
        }

        public void Cancel()
        {
            lock (publicLocker)
            {
                DoCancel();
            }
        }

        protected void DoProcessFile(string file, DateTime? received, ProcessorContext context)
        {
            lock (objLocker)
            {
                ProcessUnit processUnit = new ProcessUnit();
                processUnit.File = file;
                processUnit.ReceivedTime = received;
                processUnit.Context = context;
                DoProcessFile(processUnit);
            }
        }

        /// <summary>
        /// Starts a worker only when none is running; otherwise the running worker reaches this
        /// unit in FIFO order.
        /// </summary>
        protected void DoProcessFile(ProcessUnit processUnit)
        {
            lock (objLocker)
            {
                Factory_TS.GetLogWriter().AutoCloseLogStream = false;

                PendingToProcess.Enqueue(processUnit);

                if (Worker == null)
                {
                    Cts = new CancellationTokenSource();
                    Worker = Task.Factory.StartNew(() => Worker_Main(Cts.Token), Cts.Token);
                }
            }
        }

        /// <summary>
        /// Empties the queue and signals cancellation under the lock, then waits outside it so the
        /// worker can take objLocker, see the request and return; exceptions from the wait are
        /// swallowed.
        /// </summary>
        protected void DoCancel()
        {
            lock (objLocker)
            {
                PendingToProcess.Clear();

                if (Cts != null)
                {
                    Cts.Cancel();
                }
            }

            //NOTE: Clear resources.
            try
            {
                Worker.Wait();
            }
            catch
            {
                //NOTE: Nothing to do
            }

            // The worker returns on cancellation without clearing its own fields, so they are
            // reset here and log stream auto-closing is restored.
            lock (objLocker)
            {
                if (Cts != null)
                {
                    Worker = null;
                    Cts = null;
                }

                Factory_TS.GetLogWriter().AutoCloseLogStream = true;
            }
        }

        /// <summary>
        /// Takes one unit per pass; it returns when it sees cancellation, or breaks after clearing
        /// Worker and Cts when the queue is empty or processing throws.
        /// </summary>
        private void Worker_Main(CancellationToken ct)
        {
            FileStream fs;
            bool hasToRetry;
            ProcessUnit processUnit;
            IProcessor processor;

            while (true)
            {
                fs = null;
                hasToRetry = false;
                processor = null;

                lock (objLocker)
                {
                    if (ct.IsCancellationRequested)
                        return;

                    // Clearing Worker and Cts under the same lock that found the queue empty lets
                    // the next enqueue start a fresh worker instead of relying on one that is
                    // about to end.
                    if (PendingToProcess.Count == 0)
                    {
                        #region If no more files to process, it offers the opportunity to not exit this worker
                        Worker = null;
                        Cts = null;

                        break;
                        #endregion
                    }

                    processUnit = PendingToProcess.Dequeue();
                }

                //NOTE: Adquiriendo bloqueo exclusivo
                //      (ninguna otra instancia puede usar el archivo)
                try
                {
                    // A file that no longer exists is dropped without being requeued; an open
                    // failure is swallowed and leaves fs null, so no processor runs for that unit
                    // in this pass.
                    if (File.Exists(processUnit.File))
                    {
                        fs = new FileStream(processUnit.File, FileMode.Open, FileAccess.ReadWrite);
                    }
                    else
                    {
                        continue;
                    }
                }
                catch (Exception)
                {
                }

                lock (objLocker)
                {
                    // Checked again because cancellation may have arrived while the file was being
                    // opened outside the lock.
                    if (ct.IsCancellationRequested)
                    {
                        if (fs != null) fs.Close();
                        return;
                    }

                    if (fs != null)
                    {
                        #region Process file using this worker
                        try
                        {
                            try
                            {
                                processor = Factory_TS.CreateProcessorForFile(processUnit.File, processUnit.Context);
                                // Each processor's results are forwarded to whoever is subscribed
                                // to this facade at the moment the processor raises them.
                                processor.ProcessingCompletted += (service_result, log) =>
                                {
                                    if (ProcessingCompletted != null)
                                        ProcessingCompletted(service_result, log);
                                };

                                Contract.Assert(processor != null);
                                hasToRetry = processor.ProcessFile(processUnit.File, fs, processUnit.ReceivedTime);
                            }
                            catch (Exception ex)
                            {
                                Notifier.NotifyError(ex, log: null, isFatal: true);
                                // Any processing exception is reported as critical and ends the
                                // worker loop; the next queued file starts a new worker.
                                Worker = null;
                                Cts = null;
                                break;
                            }
                        }
                        finally
                        {
                            processor = null;
                            // The stream is closed whether processing returned or threw, before
                            // the lock is released.
                            fs.Close();
                        }
                        #endregion
                    }

                    if (!hasToRetry)
                        //NOTE: Try again to process this file
                        DoProcessFile(processUnit);
                }
            }
        }

        #endregion
    }
}
