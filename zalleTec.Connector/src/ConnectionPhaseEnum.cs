/*
 * Marks which side of a connection exchange applies: request or response.
 */
namespace zalleTec.Connector
{
    public enum ConnectionPhaseEnum
    {
        Request,
        Response
    }
}
