/*
 * Callback that receives a service call's result together with its ProcessingLog.
 */
using zalleTec.Connector.Services;
using zalleTec.Connector.Logs;

namespace zalleTec.Connector.Processors
{
    public delegate void ProcessingComplettedEventHandler(IServiceResult result, ProcessingLog log);
}
