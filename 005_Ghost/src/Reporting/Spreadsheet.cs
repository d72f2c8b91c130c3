using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Reporting.OpenXML
{
    /// <summary>
    /// Writes a DataSet as an Excel workbook (.xlsx): one sheet per table, named after the table,
    /// with the column names in the first row and one row per data row under it.
    /// </summary>
    public static class Spreadsheet
    {
        /// <summary>
        /// Overwrites destination. A DataSet without tables throws before the file is touched,
        /// since Excel will not open a workbook without a sheet.
        /// </summary>
        public static void ExportDSToExcel(DataSet ds, string destination)
        {
            if (ds.Tables.Count == 0)
                throw new Exception("There are no results to export.");

            using (SpreadsheetDocument document = SpreadsheetDocument.Create(destination, SpreadsheetDocumentType.Workbook))
            {
                WorkbookPart workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook(new Sheets());
                uint sheetId = 1;
                HashSet<string> sheetNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (DataTable table in ds.Tables)
                {
                    DataColumn[] columns = table.Columns.Cast<DataColumn>().ToArray();
                    SheetData data = new SheetData(new Row(columns.Select(c => TextCell(c.ColumnName))));
                    foreach (DataRow row in table.Rows)
                        data.Append(new Row(columns.Select(c => ValueCell(row[c], c.DataType))));

                    WorksheetPart sheetPart = workbookPart.AddNewPart<WorksheetPart>();
                    sheetPart.Worksheet = new Worksheet(data);
                    workbookPart.Workbook.Sheets.Append(new Sheet { Id = workbookPart.GetIdOfPart(sheetPart), SheetId = sheetId++, Name = SheetName(table.TableName, sheetNames) });
                }
            }
        }

        private static Cell TextCell(string text)
        {
            return new Cell(new InlineString(new Text(text) { Space = SpaceProcessingModeValues.Preserve })) { DataType = CellValues.InlineString };
        }

        /// <summary>
        /// Numeric columns stay numbers so that Excel sums and sorts them; everything else is
        /// written as text, and DBNull as an empty text cell.
        /// </summary>
        private static Cell ValueCell(object value, Type type)
        {
            TypeCode code = Type.GetTypeCode(type);
            if (value != DBNull.Value && code >= TypeCode.SByte && code <= TypeCode.Decimal)
                return new Cell(new CellValue(Convert.ToString(value, CultureInfo.InvariantCulture))) { DataType = CellValues.Number };
            return TextCell(Convert.ToString(value));
        }

        /// <summary>
        /// Excel refuses sheet names longer than 31 characters or holding : \ / ? * [ ], and a
        /// workbook with two sheets of one name, ignoring case; a repeated name ends in " (2)", " (3)"...
        /// </summary>
        private static string SheetName(string name, HashSet<string> used)
        {
            name = Regex.Replace(name, @"[:\\/?*\[\]]", "_");
            string sheetName = name.Length > 31 ? name.Substring(0, 31) : name;
            for (int n = 2; !used.Add(sheetName); n++)
            {
                string suffix = $" ({n})";
                sheetName = name.Substring(0, Math.Min(name.Length, 31 - suffix.Length)) + suffix;
            }
            return sheetName;
        }
    }
}
