/*
 * Base type for exceptions that steer the file-processing workflow.
 */
using System;

namespace zalleTec.Connector.Exceptions
{
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
	abstract class BaseWorkflowException : Exception
	{}
}
