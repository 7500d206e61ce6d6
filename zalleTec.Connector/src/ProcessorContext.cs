/*
 * Tells a processor whether a file came from invoice or cancellation input.
 */
namespace zalleTec.Connector
{
    public enum ProcessorContext
    {
        Invoice,
        Cancellation,
    }
}
