/*
 * Transient exception for a failed service connection that keeps the phase where it failed, and
 * builds a Spanish message naming that phase when no usable one is given.
 */
using System;

namespace zalleTec.Connector.Exceptions
{
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
  class ServiceConnectionException : BaseTransientException
  {
    #region Attributes

    private ConnectionPhaseEnum phase;

    #endregion

    #region Properties

    public ConnectionPhaseEnum Phase
    {
      get { return phase; }
      private set { phase = value; }
    }

    #endregion

    #region Constructors

    /// <summary>
    /// A blank or whitespace-only message counts as none, and any phase other than Request is
    /// reported as the response phase; a wait of 1.5 s appends the wait time with three decimals,
    /// directly after the period.
    /// </summary>
    public ServiceConnectionException(ConnectionPhaseEnum phase, string msg = null, TimeSpan? waitTime = null, Exception innerEx = null) :
      base(String.IsNullOrWhiteSpace(msg) ? String.Format("Error de conexión en la fase de {0}.{1}", (phase == ConnectionPhaseEnum.Request) ? "Petición" : "Respuesta",
                                                          waitTime.HasValue ? String.Format("Tiempo esperado: {0:F3} s.", waitTime.Value.TotalSeconds) : "") : msg, innerEx)
    {
      Phase = phase;
    }

    #endregion
  }
}
