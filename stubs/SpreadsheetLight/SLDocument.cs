// Stand-in for the SpreadsheetLight library (SpreadsheetLight.SLDocument), which NuGet does not
// serve here. It offers only the read-only members that the connector calls, and hands the work
// of opening the .xlsx package and reading its parts on to the served DocumentFormat.OpenXml
// package (Open XML SDK).
//
// Semantics kept for the callers:
// - new SLDocument(stream) reads the workbook from the stream's current position and selects the
//   first worksheet in workbook order. The stream is neither closed nor disposed.
// - GetCellValueAsString(row, column) takes 1-based row and column numbers on that worksheet.
//   Shared and inline strings come back as their text; numbers (and dates, which Excel stores as
//   numbers) as the text stored in the file, e.g. "1234.5"; formula cells as their cached result;
//   booleans as "TRUE"/"FALSE"; error cells as their code, e.g. "#N/A". An empty or missing cell,
//   or a row/column below 1, gives "".
// - CloseWithoutSaving() releases the document; nothing is ever written back.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace SpreadsheetLight
{
    /// <summary>
    /// A spreadsheet loaded for reading cell values of its first worksheet.
    /// </summary>
    public class SLDocument
    {
        // Cell text keyed by (row, column), both 1-based.
        private Dictionary<long, string> _cells = new Dictionary<long, string>();

        /// <summary>
        /// Loads the .xlsx workbook held in <paramref name="spreadsheetStream"/>.
        /// </summary>
        public SLDocument(Stream spreadsheetStream)
        {
            if (spreadsheetStream == null)
                throw new ArgumentNullException(nameof(spreadsheetStream));

            // Work on a private, seekable copy so the caller's stream is left open and untouched
            // apart from being read, and the package needs no seeking on it.
            using (var copy = new MemoryStream())
            {
                spreadsheetStream.CopyTo(copy);
                copy.Position = 0;

                using (SpreadsheetDocument document = SpreadsheetDocument.Open(copy, false))
                {
                    LoadFirstWorksheet(document);
                }
            }
        }

        /// <summary>
        /// Text of the cell at the 1-based <paramref name="rowIndex"/> and
        /// <paramref name="columnIndex"/> of the first worksheet; "" when empty or missing.
        /// </summary>
        public string GetCellValueAsString(int rowIndex, int columnIndex)
        {
            if (rowIndex < 1 || columnIndex < 1 || _cells == null)
                return string.Empty;

            string value;
            return _cells.TryGetValue(Key(rowIndex, columnIndex), out value) ? value : string.Empty;
        }

        /// <summary>
        /// Closes the document without writing anything back.
        /// </summary>
        public void CloseWithoutSaving()
        {
            _cells = null;
        }

        private static long Key(long row, long column)
        {
            return (row << 20) | column;
        }

        private void LoadFirstWorksheet(SpreadsheetDocument document)
        {
            WorkbookPart workbookPart = document.WorkbookPart;
            if (workbookPart == null || workbookPart.Workbook == null)
                return;

            Sheet firstSheet = workbookPart.Workbook.Sheets?.Elements<Sheet>().FirstOrDefault();
            string relationshipId = firstSheet?.Id?.Value;
            if (string.IsNullOrEmpty(relationshipId))
                return;

            var worksheetPart = workbookPart.GetPartById(relationshipId) as WorksheetPart;
            SheetData sheetData = worksheetPart?.Worksheet?.GetFirstChild<SheetData>();
            if (sheetData == null)
                return;

            List<string> sharedStrings = ReadSharedStrings(workbookPart);

            long rowNumber = 0;
            foreach (Row row in sheetData.Elements<Row>())
            {
                // A row without r= follows the previous one.
                rowNumber = row.RowIndex != null ? row.RowIndex.Value : rowNumber + 1;

                long columnNumber = 0;
                foreach (Cell cell in row.Elements<Cell>())
                {
                    long referencedRow;
                    long referencedColumn;
                    if (cell.CellReference != null &&
                        TryParseReference(cell.CellReference.Value, out referencedRow, out referencedColumn))
                    {
                        columnNumber = referencedColumn;
                    }
                    else
                    {
                        // A cell without r= follows the previous one in its row.
                        columnNumber++;
                    }

                    string text = CellText(cell, sharedStrings);
                    if (!string.IsNullOrEmpty(text))
                        _cells[Key(rowNumber, columnNumber)] = text;
                }
            }
        }

        private static List<string> ReadSharedStrings(WorkbookPart workbookPart)
        {
            var result = new List<string>();
            SharedStringTable table = workbookPart.SharedStringTablePart?.SharedStringTable;
            if (table == null)
                return result;

            foreach (SharedStringItem item in table.Elements<SharedStringItem>())
                result.Add(RichText(item));

            return result;
        }

        // Text of a shared-string item or inline string: its plain <t>, or its runs' <t> joined.
        // Phonetic guide text (<rPh>) is not part of the cell's value and is left out.
        private static string RichText(OpenXmlElement item)
        {
            var text = new StringBuilder();
            foreach (OpenXmlElement child in item.ChildElements)
            {
                if (child is Text)
                    text.Append(((Text)child).Text);
                else if (child is Run)
                {
                    foreach (Text runText in child.Elements<Text>())
                        text.Append(runText.Text);
                }
            }

            return text.ToString();
        }

        private static string CellText(Cell cell, List<string> sharedStrings)
        {
            CellValues type = cell.DataType != null ? cell.DataType.Value : CellValues.Number;
            string raw = cell.CellValue?.Text;

            if (type == CellValues.InlineString)
                return cell.InlineString != null ? RichText(cell.InlineString) : (raw ?? string.Empty);

            if (raw == null)
                return string.Empty;

            if (type == CellValues.SharedString)
            {
                int index;
                if (int.TryParse(raw.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out index) &&
                    index >= 0 && index < sharedStrings.Count)
                    return sharedStrings[index];

                return string.Empty;
            }

            if (type == CellValues.Boolean)
            {
                string flag = raw.Trim();
                if (flag == "1" || string.Equals(flag, "true", StringComparison.OrdinalIgnoreCase))
                    return "TRUE";
                if (flag == "0" || string.Equals(flag, "false", StringComparison.OrdinalIgnoreCase))
                    return "FALSE";
                return flag;
            }

            // Numbers, dates, formula string results (str) and error codes: the stored text.
            return raw;
        }

        // Splits an A1-style reference such as "AB12" (optionally with '$') into 1-based row and
        // column numbers.
        private static bool TryParseReference(string reference, out long row, out long column)
        {
            row = 0;
            column = 0;
            if (string.IsNullOrEmpty(reference))
                return false;

            int i = 0;
            while (i < reference.Length && reference[i] == '$')
                i++;

            while (i < reference.Length && char.IsLetter(reference[i]))
            {
                column = column * 26 + (char.ToUpperInvariant(reference[i]) - 'A' + 1);
                i++;
            }

            while (i < reference.Length && reference[i] == '$')
                i++;

            while (i < reference.Length && char.IsDigit(reference[i]))
            {
                row = row * 10 + (reference[i] - '0');
                i++;
            }

            return i == reference.Length && row > 0 && column > 0;
        }
    }
}
