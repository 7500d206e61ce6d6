/*
 * Contract for a file processor: context, settings, logger and namer are set from outside, one
 * file is processed from a stream, and completion is reported by an event.
 */
using System;
using System.IO;

namespace zalleTec.Connector.Processors
{
    public interface IProcessor
    {
        event ProcessingComplettedEventHandler ProcessingCompletted;
        ProcessorContext Context { get; set; }
        Config.Settings Cfg { get; set; }
        Connector.Logs.ILogger Logger { get; set; }
        Utilities.Names.IFileNameGenerator Namer { get; set; }
        bool ProcessFile(string file, Stream stream, DateTime? received);
    }
}
