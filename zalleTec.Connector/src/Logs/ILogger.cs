/*
 * Keeps a current ProcessingLog and saves it, or any other log, through its writer.
 */
namespace zalleTec.Connector.Logs
{
    public interface ILogger
    {
        ProcessingLog CurrentLog { get; }
        ILogWriter Writer { get; }

        void SaveCurrentLog(bool createNewLog = false);
        void CreateNewLog();
        void SaveLog(object log);
    }
}
