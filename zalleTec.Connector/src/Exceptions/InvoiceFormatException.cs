/*
 * Invoice-file exception with a default message and an optional inner exception.
 */
using System;

namespace zalleTec.Connector.Exceptions
{
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
	class InvoiceFormatException : BaseInvoiceFileException
	{
		public InvoiceFormatException(string msg = @"Formato incorrecto." ,Exception innerEx = null)
			: base(msg,innerEx)
		{}
	}
}
