/*
 * Declares a BaseWorkflowException subtype that carries no message or data of its own, so only its
 * type sets it apart.
 */
using System.Reflection;

namespace zalleTec.Connector.Exceptions
{
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    class IgnoreFileException : BaseWorkflowException
    {

        #region Constructors
        public IgnoreFileException() {}
        #endregion

    }
}
