/*
 * Contract for a remote service: a settable URL, an account and a user, and one call that sends a
 * JSON query, with the log and settings, and returns a result.
 */
using zalleTec.Connector.Config;
using zalleTec.Connector.Logs;
using Newtonsoft.Json.Linq;

namespace zalleTec.Connector.Services
{
    public interface IServiceProxy
    {
        string ServiceUrl { get; set; }
        string Account { get; }
        string User { get; }

        IServiceResult Call(JObject query, ProcessingLog log, Settings cgf);
    }
}
