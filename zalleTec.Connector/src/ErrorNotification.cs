/*
 * Callback type that takes an exception, its processing log, and a fatal flag.
 */
using System;
using zalleTec.Connector.Logs;

namespace zalleTec.Connector
{
    public delegate void ErrorNotification(Exception ex, ProcessingLog log, bool isFatal);
}
