// Stand-in for the LumenWorks.Framework.IO CSV reader (LumenWorks.Framework.IO.Csv.CsvReader),
// which NuGet does not serve here. It offers only the members that the connector's processors
// call, and hands the actual CSV tokenizing (quotes, escaped quotes, line breaks inside quotes,
// trimming, comments, blank lines) on to the served CsvHelper package (CsvHelper.CsvParser).
//
// Semantics kept for the callers:
// - Comma-delimited, '"' quotes with "" as the escaped quote, line breaks allowed inside quotes.
// - Spaces and tabs around a field are trimmed; the text inside quotes is kept as written.
// - Empty lines are skipped, and a line starting with '#' is a comment and skipped.
// - With hasHeaders, the first record is the header row and fixes FieldCount; a blank header cell
//   is named "Column" + its zero-based index. Without headers, FieldCount is the length of the
//   first record, and that record is still returned by the first ReadNextRecord.
// - Records may be shorter or longer than FieldCount; nothing throws on that. A field that the
//   current record does not have (a short record, an index past its end, no current record, or a
//   header name that does not exist) reads as null with MissingFieldAction.ReplaceByNull and as
//   "" with MissingFieldAction.ReplaceByEmpty. Fields past FieldCount that a long record does have
//   are still readable by index.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CsvHelper;
using CsvHelper.Configuration;

namespace LumenWorks.Framework.IO.Csv
{
    /// <summary>
    /// What a read of a field that the current record does not have returns.
    /// </summary>
    public enum MissingFieldAction
    {
        /// <summary>The missing field reads as null.</summary>
        ReplaceByNull,

        /// <summary>The missing field reads as an empty string.</summary>
        ReplaceByEmpty,
    }

    /// <summary>
    /// Forward-only CSV reader over a <see cref="TextReader"/>, one record at a time.
    /// </summary>
    public class CsvReader
    {
        private const string BlankHeaderPrefix = "Column";

        private readonly CsvParser _parser;
        private readonly bool _hasHeaders;

        private bool _initialized;
        private bool _pendingFirstRecord;
        private int _fieldCount;
        private string[] _headers = new string[0];
        private Dictionary<string, int> _headerIndexes =
            new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        private string[] _current;

        /// <summary>
        /// Creates a reader over <paramref name="reader"/>. When <paramref name="hasHeaders"/> is
        /// true, the first record is taken as the header row.
        /// </summary>
        public CsvReader(TextReader reader, bool hasHeaders)
        {
            if (reader == null)
                throw new ArgumentNullException(nameof(reader));

            _hasHeaders = hasHeaders;

            var config = new CsvConfiguration(CultureInfo.InvariantCulture)
            {
                Delimiter = ",",
                Quote = '"',
                Escape = '"',
                Mode = CsvMode.RFC4180,
                HasHeaderRecord = false,
                TrimOptions = TrimOptions.Trim,
                WhiteSpaceChars = new[] { ' ', '\t' },
                AllowComments = true,
                Comment = '#',
                IgnoreBlankLines = true,
                DetectColumnCountChanges = false,
                LineBreakInQuotedFieldIsBadData = false,
                // Ragged or odd input must never throw from here.
                BadDataFound = null,
                MissingFieldFound = null,
                HeaderValidated = null,
                ReadingExceptionOccurred = null,
            };

            _parser = new CsvParser(reader, config);
        }

        /// <summary>
        /// What a field the current record does not have reads as. Defaults to
        /// <see cref="Csv.MissingFieldAction.ReplaceByNull"/>.
        /// </summary>
        public MissingFieldAction MissingFieldAction { get; set; } = MissingFieldAction.ReplaceByNull;

        /// <summary>
        /// Number of fields: the header row's length with headers, else the first record's length.
        /// 0 when the input has no record at all.
        /// </summary>
        public int FieldCount
        {
            get
            {
                EnsureInitialized();
                return _fieldCount;
            }
        }

        /// <summary>
        /// The header names (empty when the reader was created without headers).
        /// </summary>
        public string[] GetFieldHeaders()
        {
            EnsureInitialized();
            return (string[])_headers.Clone();
        }

        /// <summary>
        /// Moves to the next record. Returns false at the end of the input.
        /// </summary>
        public bool ReadNextRecord()
        {
            EnsureInitialized();

            if (_pendingFirstRecord)
            {
                // The first record was read ahead to learn FieldCount; hand it out now.
                _pendingFirstRecord = false;
                return _current != null;
            }

            _current = ReadRawRecord();
            return _current != null;
        }

        /// <summary>
        /// Field of the current record at the zero-based <paramref name="field"/> index.
        /// </summary>
        public string this[int field]
        {
            get
            {
                if (field < 0)
                    throw new ArgumentOutOfRangeException(nameof(field), field, "Field index must not be negative.");

                if (_pendingFirstRecord || _current == null || field >= _current.Length)
                    return MissingValue();

                return _current[field];
            }
        }

        /// <summary>
        /// Field of the current record under the header named <paramref name="field"/>
        /// (case-insensitive; with repeated names, the first column wins).
        /// </summary>
        public string this[string field]
        {
            get
            {
                if (field == null)
                    throw new ArgumentNullException(nameof(field));

                EnsureInitialized();

                int index;
                if (!_headerIndexes.TryGetValue(field, out index))
                    return MissingValue();

                return this[index];
            }
        }

        /// <summary>
        /// Copies the current record's first <see cref="FieldCount"/> fields into
        /// <paramref name="array"/> from index 0; fields the record lacks are written as the
        /// <see cref="MissingFieldAction"/> value. Elements past FieldCount are left untouched.
        /// </summary>
        public void CopyCurrentRecordTo(string[] array)
        {
            if (array == null)
                throw new ArgumentNullException(nameof(array));

            int count = FieldCount;
            if (array.Length < count)
                throw new ArgumentException(
                    string.Format(CultureInfo.InvariantCulture,
                        "The array holds {0} elements but the record has {1} fields.", array.Length, count),
                    nameof(array));

            for (int i = 0; i < count; i++)
                array[i] = this[i];
        }

        private string MissingValue()
        {
            return MissingFieldAction == MissingFieldAction.ReplaceByEmpty ? string.Empty : null;
        }

        private string[] ReadRawRecord()
        {
            if (!_parser.Read())
                return null;

            return _parser.Record ?? new string[0];
        }

        private void EnsureInitialized()
        {
            if (_initialized)
                return;

            _initialized = true;

            string[] first = ReadRawRecord();
            if (first == null)
                return;

            if (_hasHeaders)
            {
                _headers = new string[first.Length];
                for (int i = 0; i < first.Length; i++)
                {
                    string name = first[i];
                    if (string.IsNullOrWhiteSpace(name))
                        name = BlankHeaderPrefix + i.ToString(CultureInfo.InvariantCulture);

                    _headers[i] = name;
                    if (!_headerIndexes.ContainsKey(name))
                        _headerIndexes.Add(name, i);
                }

                _fieldCount = _headers.Length;
            }
            else
            {
                _fieldCount = first.Length;
                _current = first;
                _pendingFirstRecord = true;
            }
        }
    }
}
