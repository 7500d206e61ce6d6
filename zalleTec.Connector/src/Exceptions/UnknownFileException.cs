/*
 * Invoice-file exception with a default message; the file argument is not passed to the base.
 */
using System;

namespace zalleTec.Connector.Exceptions
{
	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
	class UnknownFileException : BaseInvoiceFileException
	{
		public UnknownFileException(string file,
			string msg = @"No se como procesar el archivo.",
			Exception innerEx = null)
			: base(msg,innerEx)
		{}
	}
}
