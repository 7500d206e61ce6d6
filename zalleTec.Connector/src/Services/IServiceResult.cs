/*
 * Common result of a service call: the query and the response as JSON objects and as strings, the
 * return code, transaction id, ticket type, success flag and error, plus SaveData, which takes the
 * processor that stores the output.
 */
using zalleTec.Connector.Processors;
using Newtonsoft.Json.Linq;

namespace zalleTec.Connector.Services
{
    public interface IServiceResult
    {
        JObject QueryObject { get; }
        string QueryString { get; }
        JObject ResponseObject { get; }
        string ResponseString { get; }
        int ReturnCode { get; }
        string IdTransaction { get; }
        TicketTypesEnum TicketType { get; }

        bool IsOk { get; }
        string Error { get; }

        void SaveData(BaseStandardProcessor processor);
    }
}
