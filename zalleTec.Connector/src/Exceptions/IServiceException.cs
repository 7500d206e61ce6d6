/*
 * Contract for exceptions that expose, and allow setting, the service proxy involved.
 */
using zalleTec.Connector.Services;
using System.Reflection;

namespace zalleTec.Connector.Exceptions
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    interface IServiceException
    {
        IServiceProxy Service { get; set; }
    }
}
