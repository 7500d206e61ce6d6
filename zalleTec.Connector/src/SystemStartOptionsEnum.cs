/*
 * Start options are bit flags, so AutoRun and StartMinimized combine into 3.
 */
using System;

namespace zalleTec.Connector
{
    [Flags]
    public enum SystemStartOptionsEnum
    {
        AutoRun = 1,
        StartMinimized = 2
    }
}
