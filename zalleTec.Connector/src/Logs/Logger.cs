namespace zalleTec.Connector.Logs
{
    /// <summary>
    /// Keeps the record of the file being processed and hands finished records to the writer.
    /// </summary>
    public class Logger : ILogger
    {
        private ProcessingLog currentLog = new ProcessingLog();
        public ProcessingLog CurrentLog { get { return currentLog; } }
        public ILogWriter Writer { get; private set; }

        public Logger(ILogWriter writer)
        {
            this.Writer = writer;
        }

        public void SaveCurrentLog(bool createNewLog = false)
        {
            SaveLog(CurrentLog);
            if (createNewLog) CreateNewLog();
        }

        public void CreateNewLog()
        {
            currentLog = new ProcessingLog();
        }

        public void SaveLog(object log)
        {
            Writer.SaveLog(log);
        }
    }
}
