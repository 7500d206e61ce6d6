/*
 * Collects what happened to one processed file: its ticket type, reception and processing times,
 * the original, backup, stamped and PDF file paths, and its exceptions and messages. It turns all
 * of this into a single pipe-separated text record. Both lists are created on first access, so
 * callers never see them as null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using zalleTec.Connector.Services;

namespace zalleTec.Connector.Logs
{
    public class ProcessingLog
    {
        /// <summary>
        /// Sits between fields, and ToString also ends the record with one, giving nine fields and
        /// a trailing pipe.
        /// </summary>
        private const string RECORD_SEPARATOR = "|";
        private const string ERROR_SEPARATOR = "///";
        /// <summary>
        /// FFFF drops trailing zero digits of the fraction, so dates in the record vary in length.
        /// </summary>
        private const string DATE_FORMAT = "yyyy-MM-dd_HH:mm:ss.FFFF";

        public TicketTypesEnum TicketType { get; set; }
        public string OriginalFilePath { get; set; }
        public string OriginalFileBackup { get; set; }
        public string StampedInvoiceFile { get; set; }
        public string PdfFile { get; set; }
        public DateTime? ReceptionDate { get; set; }
        public DateTime? ProcessedDate { get; set; }

        private List<Exception> exceptions;
        public IList<Exception> Exceptions
        {
            get
            {
                if (exceptions == null)
                    exceptions = new List<Exception>();
                return exceptions;
            }
        }

        private List<String> messages;
        public List<String> Messages
        {
            get
            {
                if (messages == null)
                    messages = new List<String>();
                return messages;
            }
        }

        /// <summary>
        /// Returns OK when there are no exceptions. The Aggregate format puts the newer item first,
        /// so exceptions A, B, C become B///A and then C///B///A.
        /// </summary>
        public string GetErrorString()
        {
            if (this.Exceptions.Count == 0)
                return "OK";
            else
                return Exceptions.Select(ex => ParseException(ex))
                                 .Aggregate((s1, s2) => String.Format("{2}{1}{0}", s1, ERROR_SEPARATOR, s2));
        }
        
        /// <summary>
        /// Walks the inner-exception chain, for example (InvalidOperationException)failed &lt;=
        /// (IOException)disk; a null entry gives an empty string.
        /// </summary>
        private string ParseException(Exception ex)
        {
            if (ex == null)
                return "";
            else if (ex.InnerException == null)
                return String.Format("({0}){1}", ex.GetType().Name, ex.Message);
            else
                return String.Format("({0}){1} <= {2}", ex.GetType().Name, ex.Message, ParseException(ex.InnerException));
        }

        /// <summary>
        /// Empty values still emit their separator, so field positions stay fixed; the ticket type
        /// is written as its integer, for example Payroll as 3.
        /// </summary>
        public override string ToString()
        {
            var s = "";
            s += ((int)TicketType).ToString() + RECORD_SEPARATOR;
            s += (ReceptionDate.HasValue ? ReceptionDate.Value.ToString(DATE_FORMAT) : "") + RECORD_SEPARATOR;
            s += (ProcessedDate.HasValue ? ProcessedDate.Value.ToString(DATE_FORMAT) : "") + RECORD_SEPARATOR;
            s += (OriginalFilePath ?? "") + RECORD_SEPARATOR;
            s += (OriginalFileBackup ?? "") + RECORD_SEPARATOR;
            s += (StampedInvoiceFile ?? "") + RECORD_SEPARATOR;
            s += (PdfFile ?? "") + RECORD_SEPARATOR;
            s += GetErrorString() + RECORD_SEPARATOR;
            s += String.Join(ERROR_SEPARATOR, Messages) + RECORD_SEPARATOR;
            return s;
        }
    }
}
