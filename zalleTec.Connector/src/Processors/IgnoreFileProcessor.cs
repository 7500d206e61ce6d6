/*
 * Claims files ending in .ignoreme, case-insensitively, at low priority in the invoice context,
 * and never processes them.
 */
using zalleTec.Connector.Exceptions;

namespace zalleTec.Connector.Processors
{
	/// <summary>
	/// Procesador para ignorar archivos
	/// </summary>
	[Processor("standard-ignorenfile-processor",
			  @"(?i).*\.ignoreme$",false,
			  ProcessorPriority.Low,
			  ProcessorContext.Invoice)]
	public class IgnoreFileProcessor : BaseProcessor
	{
		#region BaseProcessor Implementation

		protected override bool DoProcessing()
		{
			// Every call throws, so DoProcessing never returns a result.
			throw new IgnoreFileException();
		}

		#endregion
	}
}
