using zalleTec.Connector.Config;
using zalleTec.Connector.Exceptions;
using zalleTec.Connector.Logs;
using zalleTec.Connector.Processors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using zalleTec.Connector.Services;
using System.Diagnostics.Contracts;
using System.Diagnostics;
using System.IO;
using zalleTec.Utilities.Names;
using System.Text.RegularExpressions;
using System.Security.Cryptography;

namespace zalleTec.Connector.Processors
{
    public abstract class BaseProcessor : IProcessor
    {
        private ProcessingComplettedEventHandler processingCompletted;
        string innerDir;
        protected string outputAux = null;
        string buffer = "";
        public BaseProcessor() { 
            UsedFlag = false; 
            OriginalFileBackupFormat = "{base_name}{sequence_sep}{sequence}{extension}"; 
        }
        protected abstract bool DoProcessing();

        public bool HandleError(Exception ex)
        {
            bool ret = true;
            if (ex is BaseTransientException)
            {
                ServiceConnectionException scEx = ex as ServiceConnectionException;
                if (scEx != null && scEx.Phase == ConnectionPhaseEnum.Response)
                {
                    Logger.CurrentLog.Messages.Add("Verifique que el comprobante o recibo quedó registrado en su sistema en la nube de zalleTec. De no ser así, proceda a procesarlo nuevamente.");
                    HandlePermanentError(ex);
                    ret = true;
                }
                else
                {
                    HandleTransientError(ex);
                    ret = false;
                }
            }
            else if (ex is FileHandlingException)
            {
                HandleFatalError(ex);
                ret = true;
            }
            else if (ex is InvalidAccountCredentialException)
            {
                InvalidAccountCredentialException credentialEx = (InvalidAccountCredentialException)ex;
                if (credentialEx.UsingCgfCredentials)
                {
                    HandleFatalError(ex);
                    ret = false;
                }
                else
                {
                    HandlePermanentError(ex);
                    ret = true;
                }
            }
            else if (ex is BaseInvoiceFileException)
            {
                HandlePermanentError(ex);
                if (ex is InvalidServerResponseException) Notifier.NotifySupport(ex as InvalidServerResponseException, this.Logger.CurrentLog, Cfg);
            }
            else if (ex is ServiceProtocolException)
            {
                HandleFatalError(ex);
                try
                {
                    ProcessingFileStream.Close();
                } catch(Exception)
                {
                }
                Notifier.NotifySupport(ex as ServiceProtocolException, this.Logger.CurrentLog, Cfg);
            }
            else
            {
                if (Config.Settings.Debug) HandleFatalError(ex);
                else HandlePermanentError(ex);
            }
            return ret;
        }

        protected void HandlePermanentError(Exception ex)
        {
            try
            {
                this.ProcessingStatusOK = false;
                Logger.CurrentLog.Exceptions.Add(ex);
                StoreOriginalFile(ProcessingStatusOK);
                Notifier.NotifyError(ex, this.Logger.CurrentLog, false);
                Logger.SaveCurrentLog();
            }
            catch (Exception tEx)
            {
                HandleFatalError(tEx);
            }
        }

        protected void HandleTransientError(Exception ex)
        {
            try
            {
                Logger.CurrentLog.Exceptions.Add(ex);
                Notifier.NotifyError(ex, this.Logger.CurrentLog, false);
                Logger.SaveCurrentLog();
                System.Threading.Thread.Sleep(60000);
            }
            catch (Exception tEx)
            {
                HandleFatalError(tEx);
            }
        }

        protected void HandleFatalError(Exception ex)
        {
            Logger.CurrentLog.Exceptions.Add(ex);
            bool devMode = true;
            #if !DEBUG
                devMode = false;
                Notifier.NotifyError(ex, this.Logger.CurrentLog, devMode);
            #else
                Notifier.NotifyError(ex, this.Logger.CurrentLog, devMode);
            #endif
            Logger.SaveCurrentLog();
        }

        #region IProcessor members

            public string OriginalFileBackupFormat { get;  set; }

            public event ProcessingComplettedEventHandler ProcessingCompletted 
            {
                add
                {

                    ProcessingComplettedEventHandler orig;
                    ProcessingComplettedEventHandler comp;
                    do
                    {
                        orig = this.processingCompletted;
                        comp = (ProcessingComplettedEventHandler)Delegate.Combine(orig, value);
                    } while (orig != 
                        System.Threading.Interlocked.CompareExchange(ref 
                            this.processingCompletted, comp, orig));
                }
                remove
                {
                    ProcessingComplettedEventHandler orig;
                    ProcessingComplettedEventHandler comp;
                    do
                    {
                        orig = this.processingCompletted;
                        comp = (ProcessingComplettedEventHandler)Delegate.Remove(orig, value);
                    } while (orig != 
                        System.Threading.Interlocked.CompareExchange(ref 
                            this.processingCompletted, comp, orig));
                }
            }
            public ProcessorContext Context { get; set; }
            public Config.Settings Cfg { get; set; }
            public ILogger Logger { get; set; }

            public IFileNameGenerator Namer { get; set; }

            public string InnerInputFileDir
            {
                get
                {
                    if (innerDir == null)
                    {
                        string monDir = null;
                        switch (Context)
                        {
                            case ProcessorContext.Invoice:
                                monDir = Cfg.MonitoredDir;
                                break;
                            case ProcessorContext.Cancellation:
                                monDir = Cfg.CancellationInputDir;
                                break;
                            default:
                                throw new Exception(string.Format("Unknown processon context '{0}'", Context));
                        }
                        //quita la parte de directorio en común entre el directorio principal y la ruta del archivo que se está procesando para preservar el ára del input directory
                        innerDir = Path.GetDirectoryName(ProcessingFile).Remove(0, monDir.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar).Length);
                        //quita la barra inicial en caso de que exista
                        if (innerDir.Length > 0) innerDir = innerDir.Remove(0, 1);
                    }
                    return innerDir;
                }
            }

            public string ProcessingFile { get; set; }
            public Stream ProcessingFileStream { get; set; }
            public DateTime? ReceivedAt { get; set; }

            public bool UsedFlag { get; set; }

            public bool ProcessingStatusOK { get; set; }

            public virtual bool ProcessFile(string file, Stream stream, DateTime? received)
            {
                try
                {
                    //establecer posición del stream a cero en caso de que se haya movido al crear un lector previamente
                    stream.Position = 0;
                    if (this.UsedFlag) throw new Exception("The processor instance can not be reused.");
                    UsedFlag = true;
                    InitializeProcessingData(file, stream, received);
                    //si aplca filtro a través del nombre
                    if (!string.IsNullOrWhiteSpace(this.Cfg.InputNameFilterRegex))
                    {
                        if (Regex.Match(Path.GetFileName(file), this.Cfg.InputNameFilterRegex).Success) return true;
                    }
                    //si aplica filtro mediante el contenido
                    if (!string.IsNullOrWhiteSpace(this.Cfg.InputContentFilterRegex))
                    {
                        //leer contenido
                        StreamReader reader = new StreamReader(stream);
                        String contentsString = reader.ReadToEnd();

                        String filterRegex = this.Cfg.InputContentFilterRegex;

                        if (Regex.Match(contentsString, filterRegex).Success) return true;

                        stream.Position = 0;
                    }

                    if (this.Cfg.FilterIfPreviouslyProcessed)
                    {
                        string fileName = Path.GetFileName(file);
                        string storeRelativeDirAux;
                        bool filteredAux = false;
                        
                        //Revisa si está en los archivos originales almacenados

                        //prepara la ruta del archivo almacenado
                        if (this.Cfg.OrigStoreKeepDirStructureFromInput) storeRelativeDirAux = this.InnerInputFileDir;
                        else storeRelativeDirAux = "";
                        this.outputAux = Path.Combine(this.Cfg.OrigInvoiceStoreDir, storeRelativeDirAux, fileName);
                        ///si existe registra que fué filtrado pero continúa el procesamiento
                        if (File.Exists(this.outputAux)) filteredAux = true;
                        else
                        {
                            if (this.Cfg.ErrorStoreKeepDirStructureFromInput) storeRelativeDirAux = this.InnerInputFileDir;
                            else storeRelativeDirAux = "";
                            outputAux = Path.Combine(this.Cfg.ErrorStoreDir, storeRelativeDirAux, fileName);

                            this.Namer.FileNameFormat = this.OriginalFileBackupFormat;
                            var allFilesWithSequenceAux = this.Namer.GetFilesSequence(this.outputAux);
                            
                            MD5 hasher = MD5.Create();
                            string streamHash = GetFileHash(stream, hasher);
                            //busca en el directorio de archivos con error si existe alguno con el mismo contenido
                            foreach (string storedFile in allFilesWithSequenceAux)
                            {
                                using (Stream storedStream = new FileStream(storedFile, FileMode.Open, FileAccess.Read))
                                {
                                    if (streamHash == GetFileHash(storedStream, hasher))
                                    {
                                        filteredAux = true;
                                        break;
                                    }
                                }
                                    
                            }
                            stream.Position = 0;
                            
                        }
                        if (filteredAux) return true;
                    }
                    stream.Position = 0;
                    return DoProcessing();
                }
                catch (DelayFileProcessingException)
                {
                    return false;
                }
                catch (IgnoreFileException)
                {
                    return true;
                }
                catch (Exception ex)
                {
                    return HandleError(ex);
                }
                finally
                {
                    //cerrando el stream en caso de que el extractor no lo haya hecho
                    //en este punto no nos debería de interesar el posible error que pudiera dar a esta altura
                    try
                    {
                        stream.Close();
                    }
                    catch { };
                }
            }

            private string GetFileHash(Stream stream, HashAlgorithm hasher)
            {
                byte[] hashAux = hasher.ComputeHash(stream);
                StringBuilder hashAuxStrBuilder = new StringBuilder();
                for (int i = 0; i < hashAux.Length; i++)
                {
                    hashAuxStrBuilder.Append(hashAux[i].ToString("x2"));
                }
                return hashAuxStrBuilder.ToString();
            }

            protected void OnProcessingCompletted(IServiceResult result, ProcessingLog log)
            {
                if (this.processingCompletted != null)
                    this.processingCompletted(result, log);
            }

        #endregion


            protected virtual void InitializeProcessingData(string file, Stream stream, DateTime? received)
            {
                ProcessingFile = file;
                ProcessingFileStream = stream;
                ReceivedAt = received;
                Logger.CurrentLog.OriginalFilePath = file;
                    if (!this.Cfg.FilterIfPreviouslyProcessed)
                    {
                        this.OriginalFileBackupFormat = "{base_name}{sequence_sep}{sequence}{extension}";
                        Namer.SequenceStep = 1;
                    }

                outputAux = null;
            }


            /// <summary>
            /// Guarda el archivo original en el directorio de almacenamiento en dependencia de si se pudo realizar el procesamiento o no
            /// </summary>
            /// <param name="processingOk"></param>
        protected void StoreOriginalFile(bool processingOk)
        {
            StoreFile(ProcessingFile, ProcessingFileStream, processingOk);
        }

        /// <summary>
        /// Almacena un archivo de respaldo de los procesado en algún destino
        /// </summary>
        /// <param name="filePath">Ruta del archivo que será moviddo</param>
        /// <param name="fileStream">Stream del archivo que será copiado</param>
        /// <param name="processingOk">si el procesamiento del archivo fué correcto</param>
        protected void StoreFile(string filePath, Stream fileStream, bool processingOk)
        {

            string fileName = Path.GetFileNameWithoutExtension(filePath) + Path.GetExtension(filePath);
            string storeRelativeDirAux;
            if (processingOk)
            {
                outputAux = Cfg.OrigInvoiceStoreDir;
                if (Cfg.OrigStoreKeepDirStructureFromInput) storeRelativeDirAux = InnerInputFileDir;
                else storeRelativeDirAux = "";
            }
            else
            {
                outputAux = Cfg.ErrorStoreDir;
                if (Cfg.ErrorStoreKeepDirStructureFromInput) storeRelativeDirAux = InnerInputFileDir;
                else storeRelativeDirAux = "";
            }
            outputAux = Path.Combine(outputAux, storeRelativeDirAux, fileName);

            Namer.SetPrototypePath(outputAux);
            Namer.FileNameFormat = this.OriginalFileBackupFormat;
            outputAux = Namer.GenerateName(this.ReceivedAt, EnsureEnum.FileDoNotExists);
            try
            {

                if (Config.Settings.Debug)
                    //agreagando el registro en el momento del guardado
                    if (!string.IsNullOrEmpty(buffer))
                    {
                        var buffertmp = Encoding.UTF8.GetBytes(buffer);
                        buffertmp = Encoding.Convert(Encoding.UTF8, Encoding.Default, buffertmp);
                        fileStream.Write(buffertmp, 0, buffertmp.Length);
                    }


                if (!Directory.Exists(Path.GetDirectoryName(outputAux)))
                    Directory.CreateDirectory(Path.GetDirectoryName(outputAux));


                fileStream.Close();
                fileStream = null;
                File.Move(filePath, outputAux);
                Logger.CurrentLog.OriginalFileBackup = outputAux;
            }
            catch (Exception ex)
            {
                throw new FileHandlingException(filePath, string.Format("No se pudo mover el archivo '{0}' para '{1}'",
                            filePath, outputAux), ex);
            }

        }



        /// <summary>
        /// Registra en un buffer un contenido el cual será escrito en el archivo cuando se almacene ya sass por proceso correcto o incorrecto.
        /// Esto debería ser usado siempre para la comprobación en línea de comandos de archivos json.
        /// Se agregó de esta manera porque sino el archivo original no puede ser escrito por no haber sido cerrado el lector de stream que es de solo lectura.
        /// </summary>
        /// <param name="str">El texto a añadir</param>
        protected void WriteToOrigFileOnStoring(string str)
        {
            //aggWhat to write in orignal file when is stored.
            //for example the json ticket genereted with file parser, and was tested on serve, including webfacturacion and more data than simple server connection.
            buffer += str;
        }
    }
}
