/*
 * Contract for saving log objects under a directory and base file name, with flags that open and
 * close the stream automatically.
 */
namespace zalleTec.Connector.Logs
{
    public interface ILogWriter
    {
        string LogDir { get; set; }
        string LogFileBaseName { get; set; }
        string CurrentLogPath { get; }
        bool AutoOpenLogStream { get; set; }
        bool AutoCloseLogStream { get; set; }
        void SaveLog(object log);
    }
}
