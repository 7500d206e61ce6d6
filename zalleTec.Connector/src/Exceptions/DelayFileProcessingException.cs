/*
 * Workflow exception that carries no message or extra data.
 */
namespace zalleTec.Connector.Exceptions
{
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
	class DelayFileProcessingException : BaseWorkflowException
	{
		public DelayFileProcessingException()
		{}
	}
}
