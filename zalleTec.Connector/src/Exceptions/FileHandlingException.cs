/*
 * Defines an exception that records the path of the file being handled, alongside the message and
 * optional inner exception passed to BaseProcessingException.
 */
using System;

namespace zalleTec.Connector.Exceptions
{
    [global::System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    class FileHandlingException : BaseProcessingException
    {
        public string File { get; protected set; }

        #region Constructors
        public FileHandlingException(string file, string msg, Exception innerEx = null) :
            base(msg, innerEx) {
            this.File = file;
        }
        #endregion
    }
}
