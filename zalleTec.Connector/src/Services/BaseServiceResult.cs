/*
 * Holds the outcome of one service call: the query sent, the response, transaction id, return
 * code, ticket type and success flag. DoProcessing calls the subclass's SaveData for every query
 * method except "nuevo_recibo".
 */
using zalleTec.Connector.Processors;
using Newtonsoft.Json.Linq;

namespace zalleTec.Connector.Services
{
    abstract class BaseServiceResult : IServiceResult
    {
        public JObject QueryObject { get; set; }
        public string QueryString { get { return QueryObject.ToString(); } }
        public JObject ResponseObject { get; set; }
        public string ResponseString { get; set; }
        public string IdTransaction { get; set; }

        public int ReturnCode { get; set; }

        public TicketTypesEnum TicketType { get; set; }

        public bool IsOk { get; set; }
        public string Error { get; set; }

        public abstract void SaveData(BaseStandardProcessor processor);
    }
}
