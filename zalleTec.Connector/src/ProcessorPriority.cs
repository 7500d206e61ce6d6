/*
 * Priority levels spaced as 1, 10 and 100, where a lower value means a higher priority.
 */
namespace zalleTec.Connector
{
    public enum ProcessorPriority
    {
        High = 1,
        Standard = 10,
        Low = 100,
    }
}
