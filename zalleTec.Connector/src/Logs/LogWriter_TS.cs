using System;
using System.IO;
using System.Reflection;

namespace zalleTec.Connector.Logs
{
    // Escritura de logs segura entre hilos
    public class LogWriter_TS : ILogWriter
    {
        // Valor por omisión
        private const string DEFAULT_LOG_BASENAME = "ic.log";

        ///<summary>Directorio o file path, donde debe ir el log</summary>
        private string logDir;
        /// <summary>
        /// Every accessor locks on this, the same monitor the stream methods use, so nested calls
        /// from one thread re-enter and do not deadlock.
        /// </summary>
        public string LogDir
        {
            get { lock (this) { return logDir; } }
            set { lock (this) { this.logDir = value; } }
        }

        ///<summary>LogFileBaseName, el dato base para generar el nombre del archivo LOG.  El nombre final que se generará es: DateInPath-BASE</summary>
        private string logFileBaseName;
        public string LogFileBaseName
        {
            get { lock (this) { return logFileBaseName; } }
            set { lock (this) { this.logFileBaseName = value; } }
        }


        ///<summary>CurrentLogPath, indica la ruta de archivo que se está utilizando actualmente para el log</summary> 
        private string currentLogPath;
        public string CurrentLogPath
        {
            get { lock (this) { return currentLogPath; } }
            protected set { lock (this) { this.currentLogPath = value; } }
        }


        ///<summary>AutoOpenLogStream, a true, con el proceso de escritura del log, si este no se encuentra abierto, lo abrirá de forma automática</summary>                    
        private bool autoOpenLogstream;
        public bool AutoOpenLogStream
        {
            get { lock (this) { return autoOpenLogstream; } }
            set { lock (this) { this.autoOpenLogstream = value; } }
        }


        ///<summary>AutoCloseLogStream, al encendido de cambiar el archivo donde se escribe el log, cerrará este</summary>  
        private bool autoCloseLogStream;
        public bool AutoCloseLogStream
        {
            get { lock (this) { return autoCloseLogStream; } }
            // Turning auto close on closes the open stream at once; turning it off leaves the
            // stream as it is.
            set { lock (this) { this.autoCloseLogStream = value; if (value) CloseLogStream(); } }
        }


        ///<summary>logStream, este proceso es en donde se bufferea el archiov de log</summary>                    
        private StreamWriter logStream;
        protected StreamWriter LogStream
        {
            get
            {
                lock (this)
                {
                    // The path depends on today's date, so each access checks whether the day has
                    // changed since the file was opened.
                    string desireLogPath = ComputeCurrentLogPath();

                    // Si el archivo ya estaba abierto y la fecha cambió, reabrir archivo
                    if (logStream != null && desireLogPath != CurrentLogPath)
                        OpenLogStream(desireLogPath);

                    // Si no estaba abierto el archivo, abrirlo automáticamente
                    if (logStream == null && AutoOpenLogStream)
                        OpenLogStream(desireLogPath);

                    return logStream;
                }
            }
        }

        ///<summary>Constructor</summary>
        public LogWriter_TS()
        {
            // Logs go next to the executing assembly unless LogDir is changed after construction.
            this.LogDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            this.LogFileBaseName = DEFAULT_LOG_BASENAME;
            this.CurrentLogPath = "";                        
            // No se debe de auto cerrar porque cada vez que se cierra, se vuelve a abrir a la siguiente llamada, y tarda mucho esto
            this.AutoOpenLogStream = true;
            // Auto close is set after auto open so the stream is closed from the start; the first
            // write opens it lazily.
            this.AutoCloseLogStream = false;
        }

        /// <summary>
        /// Obtener el path de log actual.
        /// </summary>
        /// <returns>Ruta de archivo.</returns>
        protected string ComputeCurrentLogPath()
        {
            lock (this)
            {
                // Example: on 2024-03-05 with the default base name this gives
                // "2024-03-05-ic.log"; it uses local time.
                string fileName = string.Format("{0}-{1}", DateTime.Now.ToString("yyyy-MM-dd"), LogFileBaseName);
                return Path.Combine(LogDir, fileName);
            }
        }

        /// <summary>
        /// Guardar log
        /// </summary>
        public void SaveLog(object log)
        {
            lock(this)
            {
                if (log != null)
                {
                    // If AutoOpenLogStream is false and no stream is open, LogStream returns null
                    // and nothing is written. With AutoCloseLogStream on, the stream is closed
                    // again after each write.
                    LogStream?.WriteLine(log.ToString());
                    if (AutoCloseLogStream)
                        CloseLogStream();
                }
            }
        }


        ///<summary>Vuelve a abrir el log, en caso de que no se encuentre abierto</summary>
        public void OpenLogStream()
        {
            lock (this)
            {
                OpenLogStream(ComputeCurrentLogPath());
            }           
        }

        /// <summary>
        /// Abrir un log stream a un path.
        /// </summary>
        protected void OpenLogStream(string path)
        {
            lock (this)
            {
                // Cerrar el stream actual, si es que está abierto
                CloseLogStream();
                // Append mode keeps earlier entries when the same day's file is opened again, and
                // AutoFlush writes each line at once.
                this.logStream = new StreamWriter(path, append: true);
                this.logStream.AutoFlush = true;
                // CurrentLogPath is set only after the open succeeds; if the open throws, the old
                // stream is already closed and logStream stays null.
                CurrentLogPath = path;
            }
        }

        /// <summary>
        /// Cerrar log stream.
        /// </summary>
        protected void CloseLogStream()
        {
            lock (this)
            {
                if (logStream != null)
                {
                    logStream.Close();
                    logStream = null;
                }
            }
        }
    }
}
