using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace Zenrovio.Inspire.OfficeSystem.PatientBase.Data.ExportToExcel
{
    /// <summary>
    /// Writes a list as an Excel workbook (.xlsx) of one sheet: a header row with the column titles,
    /// then one row per item with the values of the properties that the columns name.
    /// </summary>
    public static class CreateExcelFile
    {
        /// <summary>
        /// Writes the workbook into <paramref name="stream"/>, which stays open. The keys of
        /// <paramref name="colHeaders"/> are property names of <typeparamref name="T"/> and its values
        /// the titles, in the order the columns appear; a name that is no property gives empty cells.
        /// </summary>
        public static void CreateExcelDocument<T>(List<T> list, Stream stream, Dictionary<string, string> colHeaders)
        {
            using (var document = SpreadsheetDocument.Create(stream, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                var workbookPart = document.AddWorkbookPart();
                workbookPart.Workbook = new Workbook();
                var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                var sheetData = new SheetData();
                worksheetPart.Worksheet = new Worksheet(sheetData);
                workbookPart.Workbook.AppendChild(new Sheets(new Sheet { Id = workbookPart.GetIdOfPart(worksheetPart), SheetId = 1, Name = "Clients" }));

                sheetData.AppendChild(CreateRow(colHeaders.Values));
                var properties = colHeaders.Keys.Select(name => typeof(T).GetProperty(name)).ToList();
                foreach (T item in list)
                {
                    sheetData.AppendChild(CreateRow(properties.Select(property => property == null ? string.Empty : FormatValue(property.GetValue(item, null)))));
                }
            }
        }

        private static Row CreateRow(IEnumerable<string> values)
        {
            var row = new Row();
            foreach (string value in values)
            {
                row.AppendChild(new Cell { DataType = CellValues.InlineString, InlineString = new InlineString(new Text(value ?? string.Empty)) });
            }
            return row;
        }

        /// <summary>
        /// Dates are written as short dates; other values as their text in the current culture.
        /// </summary>
        private static string FormatValue(object value)
        {
            if (value is DateTime)
            {
                return ((DateTime)value).ToString("d", CultureInfo.CurrentCulture);
            }
            return Convert.ToString(value, CultureInfo.CurrentCulture);
        }
    }
}
