/*
 * Exception for rejected account credentials that records, in UsingCgfCredentials, whether the
 * failed attempt used the Cgf credentials, with a fixed Spanish default message.
 */
using System;

namespace zalleTec.Connector.Exceptions
{
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
  class InvalidAccountCredentialException : BaseProcessingException
  {
    #region Properties

    public bool UsingCgfCredentials { get; protected set; }

    #endregion

    #region Constructors

    public InvalidAccountCredentialException(bool usingCgfCredentials, string msg = "Credenciales no válidas.", Exception innerEx = null) :
      base(msg, innerEx)
    {
      this.UsingCgfCredentials = usingCgfCredentials;
    }

    #endregion
  }
}
