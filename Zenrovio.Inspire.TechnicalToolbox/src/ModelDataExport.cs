/*
 * Builds an Excel workbook from the current fitting session, with one worksheet per memory, and
 * then starts the saved file by its path. ExportModelDataToExcel collects the response and target
 * curve lists for each fitted side, keyed by memory index. ExportToExcel creates the workbook
 * parts and, for each tab, writes the instrument information rows first. It then writes the curve
 * header row and one row per frequency below the lower of the two sides' information blocks. Every
 * text cell goes through InsertSharedStringItem, and every cell is found or created through
 * GetCell and GetRow, so both sides can write into the same rows. In a binaural session the two
 * sides use interleaved columns.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// Has no fields and no state between calls; every document part is created and closed inside a
    /// single ExportToExcel call.
    /// </summary>
    public class ModelDataExport : IDisposable
    {
        /// <summary>
        /// Entry point: it reads the fitting model from the application's session controller and
        /// exports both sides when both are included. When only one side is included, the other
        /// side's instrument stays null and its dictionaries stay empty.
        /// </summary>
        public void ExportModelDataToExcel()
        {
            FittingModel fittingModel = AppController.Instance.SessionController.FittingController.Model;

            Dictionary<int, List<CurveCalculation>> leftResponseCurves = new Dictionary<int, List<CurveCalculation>>();
            Dictionary<int, List<CurveCalculation>> leftTargetCurves = new Dictionary<int, List<CurveCalculation>>();
            Dictionary<int, List<CurveCalculation>> rightResponseCurves = new Dictionary<int, List<CurveCalculation>>();
            Dictionary<int, List<CurveCalculation>> rightTargetCurves = new Dictionary<int, List<CurveCalculation>>();

            // A null instrument is what later methods use to tell that a side is absent, and to
            // decide whether the layout is binaural.
            FittingInstrument leftFI = null;
            FittingInstrument rightFI = null;
            if (fittingModel.SupportedSide.IsSideIncluded(Side.Left))
            {
                leftFI = fittingModel.LeftFittingInstrument;
                leftResponseCurves = GetResponseCurves(leftFI);
                leftTargetCurves = GetTargetCurves(leftFI);
            }

            if (fittingModel.SupportedSide.IsSideIncluded(Side.Right))
            {
                rightFI = fittingModel.RightFittingInstrument;
                rightResponseCurves = GetResponseCurves(rightFI);
                rightTargetCurves = GetTargetCurves(rightFI);
            }

            ExportToExcel(leftFI, rightFI, leftResponseCurves, leftTargetCurves, rightResponseCurves, rightTargetCurves);
        }

        /// <summary>
        /// Builds one list of model curves per base memory, keyed by MemoryIndex. The output curve
        /// set is used unless the view mode is Gain, in which case the gain curve set is used.
        /// </summary>
        private Dictionary<int, List<CurveCalculation>> GetResponseCurves(FittingInstrument fi)
        {
            Dictionary<int, List<CurveCalculation>> responseCurves = new Dictionary<int, List<CurveCalculation>>();
            foreach (IMemory memory in fi.Instrument.BaseMemories)
            {
                object curveSet;
                if (fi.ModelAndTargetParameters.ViewMode != ViewMode.Gain)
                    curveSet = fi.GetModelCurves<ModelOutputCurves>(memory.MemoryIndex);
                else
                    curveSet = fi.GetModelCurves<ModelGainCurves>(memory.MemoryIndex);

                // Both branches are treated as MainstayModelCurves so that one code path can take
                // the values of CurveCalculations in their enumeration order.
                MainstayModelCurves mainstayModelCurves = (MainstayModelCurves)curveSet;
                responseCurves.Add(memory.MemoryIndex, mainstayModelCurves.CurveCalculations.Values.ToList());
            }

            return responseCurves;
        }

        /// <summary>
        /// Builds four target curves per memory: Soft, Average, Loud and Max. A memory whose target
        /// is null is left out of the dictionary, which is why the caller checks ContainsKey before
        /// it reads this map.
        /// </summary>
        private Dictionary<int, List<CurveCalculation>> GetTargetCurves(FittingInstrument fi)
        {
            Dictionary<int, List<CurveCalculation>> targetCurves = new Dictionary<int, List<CurveCalculation>>();
            foreach (IMemory memory in fi.Instrument.BaseMemories)
            {
                var target = fi.GetTarget(memory.MemoryIndex);
                if (target == null)
                    continue;

                // The first three labels carry the target's level formatted with the invariant
                // culture. Max Target has no level label, and its curve is spectrally converted
                // onto the Loud target's frequency keys so that it shares that frequency grid.
                var curveSet = new List<CurveCalculation>
                {
                    new CurveCalculation(target.SoftTargetCurve, "Soft Target", string.Format(CultureInfo.InvariantCulture, "{0} dB SPL", target.SoftLevel)),
                    new CurveCalculation(target.AverageTargetCurve, "Average Target", string.Format(CultureInfo.InvariantCulture, "{0} db SPL", target.AverageLevel)),
                    new CurveCalculation(target.LoudTargetCurve, "Loud Target", string.Format(CultureInfo.InvariantCulture, "{0} db SPL", target.LoudLevel)),
                    new CurveCalculation(Zenrovio.Hia.Audiology.Curve.SpectralConvert(target.MaxTargetCurve, target.LoudTargetCurve.Keys.ToArray(), Zenrovio.Framework.ExtensionMethod.Default), "Max Target", string.Empty)
                };

                targetCurves.Add(memory.MemoryIndex, curveSet);
            }

            return targetCurves;
        }

        /// <summary>
        /// Lays out the workbook. There is one Sheet per tab index from 0 to maxTabs-1, named
        /// "Memory n" with n starting at 1. The tab index doubles as the memory index for both
        /// sides' dictionaries and for the per-memory information rows.
        /// </summary>
        private void ExportToExcel(FittingInstrument leftFI, FittingInstrument rightFI, Dictionary<int, List<CurveCalculation>> leftResponseCurves, Dictionary<int, List<CurveCalculation>> leftTargetCurves, Dictionary<int, List<CurveCalculation>> rightResponseCurves, Dictionary<int, List<CurveCalculation>> rightTargetCurves)
        {
            bool isBinaural = leftFI != null && rightFI != null;
            int maxTabs = GetMaxTabs(leftFI, rightFI);

            // The file is created at once at the returned path in the user's Personal folder.
            string filename = GetFilename();

            var spreadSheetDocument = SpreadsheetDocument.Create(filename, SpreadsheetDocumentType.Workbook);
            var workbookPart = spreadSheetDocument.AddWorkbookPart();
            workbookPart.Workbook = new Workbook();

            // Shared strings and styles are workbook-level parts, so they are created once and
            // reused by every worksheet.
            var sheets = spreadSheetDocument.WorkbookPart.Workbook.AppendChild(new Sheets());
            var shareStringPart = spreadSheetDocument.WorkbookPart.AddNewPart<SharedStringTablePart>();

            var stylesPart = spreadSheetDocument.WorkbookPart.AddNewPart<WorkbookStylesPart>();
            // The stylesheet must exist before cells refer to StyleIndex 1 (wrapped text) and 2
            // (rotated text).
            stylesPart.Stylesheet = this.GenerateStyleSheet();
            stylesPart.Stylesheet.Save();

            for (int curMemory = 0; curMemory < maxTabs; curMemory++)
            {
                string tabName = string.Format(CultureInfo.InvariantCulture, "Memory {0}", (curMemory + 1).ToString(CultureInfo.InvariantCulture));

                var worksheetPart = workbookPart.AddNewPart<WorksheetPart>();
                var sheetData = new SheetData();
                worksheetPart.Worksheet = new Worksheet(sheetData);

                // The sheet entry refers to its worksheet part through this relationship id;
                // SheetId starts at 1 for the first tab.
                string relationship = spreadSheetDocument.WorkbookPart.GetIdOfPart(worksheetPart);
                var sheet = new Sheet
                {
                    Id = relationship,
                    SheetId = (uint)(curMemory + 1),
                    Name = tabName
                };
                sheets.Append(sheet);

                var mergeCells = new MergeCells();

                // The OpenXML schema requires mergeCells to follow sheetData inside a worksheet,
                // so it is inserted right after SheetData and not appended.
                worksheetPart.Worksheet.InsertAfter(mergeCells, worksheetPart.Worksheet.Elements<SheetData>().First());

                uint dataStartRowIndex = 0;
                uint maxInstrumentInfoRowIndex = 0;
                // Each call returns the index of the last information row it wrote for that side.
                // Left and right start at row 1, so in a binaural layout they fill the same rows
                // in columns A and D.
                if (leftFI != null)
                    dataStartRowIndex = CreateInstrumentInfo(leftFI, sheetData, shareStringPart, mergeCells, isBinaural, curMemory);

                if (rightFI != null)
                    maxInstrumentInfoRowIndex = CreateInstrumentInfo(rightFI, sheetData, shareStringPart, mergeCells, isBinaural, curMemory);

                if (leftFI != null)
                {
                    // With a null target list the target columns are simply skipped by the header
                    // and value writers.
                    List<CurveCalculation> curveCalculations = leftTargetCurves.ContainsKey(curMemory) ? leftTargetCurves[curMemory] : null;
                    // Curves start three rows below the larger of the two returned indexes. For
                    // example, if left returns 11 and right returns 10, the header goes on row 14
                    // and the frequency rows begin on row 15, which leaves both information blocks
                    // above.
                    AddCurves(leftFI, sheetData, shareStringPart, leftResponseCurves[curMemory], curveCalculations, isBinaural, (dataStartRowIndex >= maxInstrumentInfoRowIndex ? dataStartRowIndex : maxInstrumentInfoRowIndex) + 3);
                }

                if (rightFI != null)
                {
                    List<CurveCalculation> curveCalculations = rightTargetCurves.ContainsKey(curMemory) ? rightTargetCurves[curMemory] : null;
                    AddCurves(rightFI, sheetData, shareStringPart, rightResponseCurves[curMemory], curveCalculations, isBinaural, (dataStartRowIndex >= maxInstrumentInfoRowIndex ? dataStartRowIndex : maxInstrumentInfoRowIndex) + 3);
                }

                // The workbook is saved after each sheet is added, and the package is closed once
                // all tabs are written.
                spreadSheetDocument.WorkbookPart.Workbook.Save();
            }

            spreadSheetDocument.Close();

            // The file is closed before it is started, so the program that opens it receives a
            // complete package.
            Process.Start(filename);
        }

        /// <summary>
        /// Returns the larger base-memory count of the present sides, or 0 if both are null. In
        /// that case the loop in ExportToExcel writes no sheets. For example, 4 left memories and 3
        /// right memories give 4 tabs.
        /// </summary>
        private int GetMaxTabs(FittingInstrument leftFI, FittingInstrument rightFI)
        {
            int numLeftTabs = 0;
            int numRightTabs = 0;
            if (leftFI != null)
                numLeftTabs = leftFI.Instrument.BaseMemories.Count();

            if (rightFI != null)
                numRightTabs = rightFI.Instrument.BaseMemories.Count();

            if (numLeftTabs < numRightTabs)
                return numRightTabs;

            return numLeftTabs;
        }

        //Returns the number of rows that were filled.
        private uint CreateInstrumentInfo(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, MergeCells mergeCells, bool isBinaural, int memoryIndex)
        {
            // Rows are 1-based, and each Add call takes the current row and then advances it, so
            // every line of information lands on its own row.
            uint currentRowToAddInfo = 1;

            AddProductInfo(fi, sheetData, shareStringPart, mergeCells, isBinaural, currentRowToAddInfo++);
            AddDisplayMode(fi, sheetData, shareStringPart, isBinaural, currentRowToAddInfo++);
            AddStimulusMode(fi, sheetData, shareStringPart, isBinaural, currentRowToAddInfo++);
            AddAccousticPlumbingItem(fi, sheetData, shareStringPart, isBinaural, currentRowToAddInfo++);
            // The directionality row is written only for directional instruments, so the row
            // count, and with it the curve start row, can differ between the two sides.
            if (fi.Instrument.Definition.SupportsCircuitFeature(Hia.Audiology.Definition.CircuitFeatures.Directional))
                AddDirectionalityMode(fi, sheetData, shareStringPart, isBinaural, memoryIndex, currentRowToAddInfo++);
            AddFittingFormulaMode(fi, sheetData, shareStringPart, isBinaural, currentRowToAddInfo++);
            AddRECDSourceMode(fi, sheetData, shareStringPart, isBinaural, currentRowToAddInfo++);
            AddInspireVersion(fi, sheetData, shareStringPart, isBinaural, currentRowToAddInfo++);
            AddFirmwareVersion(fi, sheetData, shareStringPart, isBinaural, currentRowToAddInfo++);

            // The interpolated DateTime.Now is formatted with the current culture.
            string exportTime = $"Time of Export: {DateTime.Now}";
            AddInstrumentInfoToSheet(sheetData, shareStringPart, fi.Side, isBinaural, currentRowToAddInfo++, exportTime);

            EngineeringPartsWrapper epw = new EngineeringPartsWrapper(fi);
            // One row is added per engineering part, in the form "name: value", so the block grows
            // with PartCount.
            for (int i = 0; i < epw.PartCount; i++)
                AddInstrumentInfoToSheet(sheetData, shareStringPart, fi.Side, isBinaural, currentRowToAddInfo++, epw.GetPartName(i) + ": " + epw.GetPartValue(i));

            // The memory environment takes the current row without advancing it, so the returned
            // value is the index of that last written row. Without directionality and with no
            // parts it is 11; with directionality it is 12.
            AddMemoryEnvironment(fi, sheetData, shareStringPart, isBinaural, memoryIndex, currentRowToAddInfo);

            return currentRowToAddInfo;
        }

        /// <summary>
        /// Writes one shared-string cell into the side's information column. Column A is used in a
        /// monaural layout or for the left side; column D is used for the right side in a binaural
        /// layout.
        /// </summary>
        private void AddInstrumentInfoToSheet(SheetData sheetData, SharedStringTablePart shareStringPart, Side side, bool isBinaural, uint row, string value)
        {
            var instrumentInfo = InsertSharedStringItem(value, shareStringPart);

            if (!isBinaural || side == Side.Left)
            {
                var cell = GetCell("A", row, sheetData);
                cell.CellValue = new CellValue(instrumentInfo.ToString(CultureInfo.InvariantCulture));
                cell.DataType = new EnumValue<CellValues>(CellValues.SharedString);
            }
            else if (side == Side.Right)
            {
                var cell = GetCell("D", row, sheetData);
                cell.CellValue = new CellValue(instrumentInfo.ToString(CultureInfo.InvariantCulture));
                cell.DataType = new EnumValue<CellValues>(CellValues.SharedString);
            }
        }

        /// <summary>
        /// Same placement as AddInstrumentInfoToSheet, but for the product line. It merges A:C (or
        /// D:F) so the text spans three columns, applies style 1 (wrap text), and sets a custom
        /// height of 72 on the row so the wrapped text stays visible.
        /// </summary>
        private void AddInstrumentInfoToSheetFirstRow(SheetData sheetData, SharedStringTablePart shareStringPart, MergeCells mergeCells, Side side, bool isBinaural, uint row, string value)
        {
            var instrumentInfo = InsertSharedStringItem(value, shareStringPart);
            if (!isBinaural || side == Side.Left)
            {
                string startCell = "A";
                var cell = GetCell(startCell, row, sheetData);
                CreateMergedCell(mergeCells, startCell + row, "C" + row);
                cell.CellValue = new CellValue(instrumentInfo.ToString(CultureInfo.InvariantCulture));
                cell.DataType = new EnumValue<CellValues>(CellValues.SharedString);
                cell.StyleIndex = 1;
            }
            else if (side == Side.Right)
            {
                string startCell = "D";
                var cell = GetCell(startCell, row, sheetData);
                CreateMergedCell(mergeCells, startCell + row, "F" + row);
                cell.CellValue = new CellValue(instrumentInfo.ToString(CultureInfo.InvariantCulture));
                cell.DataType = new EnumValue<CellValues>(CellValues.SharedString);
                cell.StyleIndex = 1;
            }

            // The row height is set whichever side writes, so in a binaural layout both calls set
            // the same value on row 1.
            Row firstRow = GetRow(row, sheetData);
            firstRow.Height = 72;
            firstRow.CustomHeight = true;
        }

        /// <summary>
        /// Adds a merge over the range built as "cell1:cell2", for example "A1:C1".
        /// </summary>
        private static void CreateMergedCell(MergeCells mergeCells, string cell1, string cell2)
        {
            MergeCell mergeCell = new MergeCell() { Reference = new StringValue(cell1 + ":" + cell2) };
            mergeCells.Append(mergeCell);
        }

        /// <summary>
        /// Returns the zero-based index of text in the shared string table and adds the text if it
        /// is missing. The search is linear and compares InnerText exactly, so duplicate strings
        /// share one entry. For example, with ["A","B"] present, "B" returns 1 and "C" is appended
        /// and returns 2.
        /// </summary>
        private static int InsertSharedStringItem(string text, SharedStringTablePart shareStringPart)
        {
            if (shareStringPart.SharedStringTable == null)
            {
                shareStringPart.SharedStringTable = new SharedStringTable();
            }
            int i = 0;
            foreach (SharedStringItem item in shareStringPart.SharedStringTable.Elements<SharedStringItem>())
            {
                if (item.InnerText == text)
                {
                    return i;
                }
                i++;
            }

            // After the loop, i equals the number of existing items, which is exactly the index
            // the new item receives.
            shareStringPart.SharedStringTable.AppendChild(new SharedStringItem(new DocumentFormat.OpenXml.Spreadsheet.Text(text)));

            shareStringPart.SharedStringTable.Save();

            return i;
        }

        //Method that gets the actual cell from row and alpha column name.
        private static Cell GetCell(string columnName, uint rowIndex, SheetData sheetData)
        {
            // The reference is the column letters followed by the row number, such as "D12".
            string cellReference = columnName + rowIndex;

            // If the worksheet does not contain a row with the specified row index, insert one.
            var row = GetRow(rowIndex, sheetData);

            // A cell that already exists is reused, so a later write replaces an earlier value and
            // type in place and no duplicate is added.
            if (row.Elements<Cell>().Where(c => c.CellReference.Value == columnName + rowIndex).Count() > 0)
            {
                return row.Elements<Cell>().Where(c => c.CellReference.Value == cellReference).First();
            }
            else
            {
                // Cells must be in sequential order according to CellReference. Determine where to insert the new cell.
                Cell refCell = null;
                foreach (Cell cell in row.Elements<Cell>())
                {
                    //this if statement is checking to see if which alpha of the columns that we are using is greater
                    string existingReference = cell.CellReference.Value;
                    // A candidate sorts after the new reference when its string is longer, or, at
                    // equal length, when it compares greater without regard to case. The new cell
                    // is placed in front of the first such candidate.
                    if (existingReference.Length > cellReference.Length
                        || (existingReference.Length == cellReference.Length && string.Compare(existingReference, cellReference, true, CultureInfo.InvariantCulture) > 0))
                    {
                        refCell = cell;
                        break;
                    }
                }

                var newCell = new Cell() { CellReference = cellReference };
                // When no later cell is found, refCell stays null and the new cell goes at the end
                // of the row.
                row.InsertBefore(newCell, refCell);
                return newCell;
            }
        }

        /// <summary>
        /// Finds the row with the given RowIndex or creates one. New rows are appended after all
        /// existing rows, not inserted in RowIndex order.
        /// </summary>
        private static Row GetRow(uint rowIndex, SheetData sheetData)
        {
            Row row;
            if (sheetData.Elements<Row>().Where(r => r.RowIndex == rowIndex).Count() != 0)
            {
                row = sheetData.Elements<Row>().Where(r => r.RowIndex == rowIndex).First();
            }
            else
            {
                row = new Row() { RowIndex = rowIndex };
                sheetData.Append(row);
            }
            return row;
        }

        private void AddProductInfo(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, MergeCells mergeCells, bool isBinaural, uint row)
        {
            // The first information line is built as "<Side> Product: " followed by the master
            // product line name, the style name, the matrix, and the enum name of the circuit
            // feature package, separated by spaces.
            var config = fi.Instrument.Definition.AudiologyInstrumentConfig;

            StringBuilder productInfo = new StringBuilder();
            productInfo.Append(fi.Side)
                .Append(" Product: ")
                .Append(Naming.GetMasterProductLineName_FromProductLineIncludeID(config.ProductLineIncludeID, fi.Instrument.GetFirmwareVersion(), config.Style))
                .Append(" ")
                .Append(Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(config.StyleID, config.ProductLineIncludeID, config.CircuitFeaturePackageID))
                .Append(" ")
                .Append(config.Matrix.ToString())
                .Append(" ")
                .Append(Enum.GetName(typeof(Hia.Audiology.Definition.CircuitFeaturePackageID), config.CircuitFeaturePackageID));

            AddInstrumentInfoToSheetFirstRow(sheetData, shareStringPart, mergeCells, fi.Side, isBinaural, row, productInfo.ToString());
        }

        private void AddDisplayMode(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, bool isBinaural, uint row)
        {
            StringBuilder displayMode = new StringBuilder();
            displayMode.Append("Display Mode: ")
                .Append(CommonFittingDataFunctions.GetYAxisDisplayName(fi.Instrument, fi.ModelAndTargetParameters.Coupler, fi.ModelAndTargetParameters.ViewMode));
            AddInstrumentInfoToSheet(sheetData, shareStringPart, fi.Side, isBinaural, row, displayMode.ToString());
        }

        private void AddStimulusMode(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, bool isBinaural, uint row)
        {
            StringBuilder stimulusMode = new StringBuilder();
            stimulusMode.Append("Stimulus Mode: ")
                .Append(fi.ModelAndTargetParameters.InputStimulus);
            AddInstrumentInfoToSheet(sheetData, shareStringPart, fi.Side, isBinaural, row, stimulusMode.ToString());
        }

        private void AddAccousticPlumbingItem(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, bool isBinaural, uint row)
        {
            // The text comes from the first of these that applies: the selected acoustic option,
            // when the device supports vented acoustic options and one is selected; else the
            // selected plumbing item's description; else "N/A".
            StringBuilder accousticPlumbingMode = new StringBuilder();
            accousticPlumbingMode.Append("Acoustic Plumbing Item: ");
            if (fi.Instrument.Definition.SupportsAudiologyFeature(Hia.Audiology.Definition.AudiologyFeature.DeviceHasAcousticOptionsWithVent) && fi.AcousticOptionSideManager.SelectedAcousticOption != null)
            {
                accousticPlumbingMode.Append(fi.AcousticOptionSideManager.SelectedAcousticOption.ToString());
            }
            else if (fi.AcousticPlumbingSideManager.SelectedAcousticPlumbingItem != null)
            {
                accousticPlumbingMode.Append(fi.AcousticPlumbingSideManager.SelectedAcousticPlumbingItem.Description);
            }
            else
            {
                accousticPlumbingMode.Append("N/A");
            }

            AddInstrumentInfoToSheet(sheetData, shareStringPart, fi.Side, isBinaural, row, accousticPlumbingMode.ToString());
        }

        private void AddDirectionalityMode(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, bool isBinaural, int memoryIndex, uint row)
        {
            StringBuilder directionalityMode = new StringBuilder();
            // Reads the "Directionality" adjustment of the memory for this tab, so the value can
            // differ from tab to tab. The caller calls this only for directional instruments.
            directionalityMode.Append("Directionality Mode: ")
                .Append(fi.Instrument.GetMemory(memoryIndex).Adjustments["Directionality"].PerformanceString);
            AddInstrumentInfoToSheet(sheetData, shareStringPart, fi.Side, isBinaural, row, directionalityMode.ToString());
        }

        private void AddFittingFormulaMode(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, bool isBinaural, uint row)
        {
            StringBuilder fittingFormulaMode = new StringBuilder();
            fittingFormulaMode.Append("Fitting Formula Mode: ")
                .Append(FittingFormulaListManager.Instance.GetFittingFormulaItem(fi.ModelAndTargetParameters.FittingFormula));
            AddInstrumentInfoToSheet(sheetData, shareStringPart, fi.Side, isBinaural, row, fittingFormulaMode.ToString());
        }

        private void AddRECDSourceMode(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, bool isBinaural, uint row)
        {
            StringBuilder recdSourceMode = new StringBuilder();
            recdSourceMode.Append("RECD Source Mode: ")
                .Append(fi.Instrument.Model.CurrentRECDType);
            AddInstrumentInfoToSheet(sheetData, shareStringPart, fi.Side, isBinaural, row, recdSourceMode.ToString());
        }

        private void AddInspireVersion(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, bool isBinaural, uint row)
        {
            StringBuilder inspireVersion = new StringBuilder();
            inspireVersion.Append("Inspire Version: ")
                .Append((new VersionNumberProvider()).PFSVersionDisplay);
            AddInstrumentInfoToSheet(sheetData, shareStringPart, fi.Side, isBinaural, row, inspireVersion.ToString());
        }

        private void AddFirmwareVersion(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, bool isBinaural, uint row)
        {
            StringBuilder firmwareVersion = new StringBuilder();
            firmwareVersion.Append("Firmware Version: ")
                .Append(fi.Instrument.GetFirmwareVersion().FormattedForDisplayWOLabel(4));
            AddInstrumentInfoToSheet(sheetData, shareStringPart, fi.Side, isBinaural, row, firmwareVersion.ToString());
        }

        private void AddMemoryEnvironment(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, bool isBinaural, int memoryIndex, uint row)
        {
            IMemory memory = fi.Instrument.GetMemory(memoryIndex);
            // Shows the name of the environment list entry that matches the memory's current
            // environment. First throws InvalidOperationException if no entry matches.
            EnvironmentItem envItem = memory.GetEnvironmentList().Where(env => env.MemoryEnvironment == memory.MemoryEnvironment).First();

            StringBuilder memoryEnvironment = new StringBuilder();

            memoryEnvironment.Append("Memory Environment: ")
                .Append(envItem.Name);

            AddInstrumentInfoToSheet(sheetData, shareStringPart, fi.Side, isBinaural, row, memoryEnvironment.ToString());
        }

        private void AddCurves(FittingInstrument fi, SheetData sheetData, SharedStringTablePart shareStringPart, List<CurveCalculation> responseCurveCalculations, List<CurveCalculation> targetCurveCalculations, bool isBinaural, uint startingRow)
        {
            // The header takes startingRow, and the value rows begin on the row right after it.
            uint curRow = startingRow;
            CreateHeaderRow(fi.Side, isBinaural, sheetData, shareStringPart, responseCurveCalculations, targetCurveCalculations, curRow++);
            AddValues(fi, isBinaural, sheetData, responseCurveCalculations, targetCurveCalculations, curRow);
        }

        //Step is the space between the two headers.... When binaural, step will be 2. AllColHeaders is the columns to be filled out. When binaural its the 2 most inner columns, other wise they are 1 wide.
        private int AddHeaderValuesToRow(int startColIndex, int step, uint row, SheetData sheetData, SharedStringTablePart shareStringPart, List<CurveCalculation> curveCalculations, Side side)
        {
            // Returns the column index after the last header written, so a second call can
            // continue where the first stopped. With a null list it writes nothing and returns
            // startColIndex unchanged.
            int curVal = startColIndex;
            if (curveCalculations != null)
            {
                foreach (var value in curveCalculations)
                {
                    var cell = GetCell(GetColumnNameFromIndex(curVal), row, sheetData);
                    // The header text is "<StaticDescription>(<DynamicMetadata>)(<Side>)". For
                    // example, a soft target on the left side reads "Soft Target(... dB
                    // SPL)(Left)". Style 2 rotates the text 90 degrees to suit the tall header
                    // row.
                    cell.CellValue = new CellValue(InsertSharedStringItem(string.Format(CultureInfo.InvariantCulture,"{0}({1})({2})", value.StaticDescription, value.DynamicMetadata, side), shareStringPart).ToString(CultureInfo.InvariantCulture));
                    cell.DataType = new EnumValue<CellValues>(CellValues.SharedString);
                    cell.StyleIndex = 2;
                    curVal += step;
                }
            }
            return curVal;
        }

        /// <summary>
        /// Lays out the column headers. Monaural uses columns B, C, D… one after another. Binaural
        /// uses step 2: left starts at B (index 1) and right at C (index 2), so the two sides
        /// alternate columns. Target headers follow straight after the response headers.
        /// </summary>
        private void CreateHeaderRow(Side side, bool isBinaural, SheetData sheetData, SharedStringTablePart shareStringPart, List<CurveCalculation> responseCurveCalculations, List<CurveCalculation> targetCurveCalculations, uint row)
        {
            Row headerRow = GetRow(row, sheetData);
            headerRow.Height = (270 * 16); // The height is in 'points'. 270 is the height of a 'cell' which, is 1/4". So, we multiply the cells we want to span by the size of a cell.

            if (isBinaural)
            {
                if (side == Side.Left)
                {
                    int colIndx = 1;
                    // For example, three left response curves take B, D and F; the returned index
                    // 7 puts the four targets in H, J, L and N. On the right the same curves take
                    // C, E and G, then I, K, M and O.
                    colIndx = AddHeaderValuesToRow(colIndx, 2, row, sheetData, shareStringPart, responseCurveCalculations, side);
                    AddHeaderValuesToRow(colIndx, 2, row, sheetData, shareStringPart, targetCurveCalculations, side);
                }

                if (side == Side.Right)
                {
                    int colIndx = 2;
                    colIndx = AddHeaderValuesToRow(colIndx, 2, row, sheetData, shareStringPart, responseCurveCalculations, side);
                    AddHeaderValuesToRow(colIndx, 2, row, sheetData, shareStringPart, targetCurveCalculations, side);
                }
            }
            else
            {
                int colIndx = 1;
                colIndx = AddHeaderValuesToRow(colIndx, 1, row, sheetData, shareStringPart, responseCurveCalculations, side);
                AddHeaderValuesToRow(colIndx, 1, row, sheetData, shareStringPart, targetCurveCalculations, side);
            }
        }

        //This function works on the assumption that for each startColIndex, there are hundredHzFreqs.Length rows.
        private int AddCurveValues(int startColIndex, int step, uint startRow, SheetData sheetData, List<CurveCalculation> curveCalculations, int[] hundredHzFreqs)
        {
            // Writes each curve as a column of numbers, one row per frequency from startRow, in
            // the same column order as AddHeaderValuesToRow. Each header therefore sits above its
            // own values, as long as both receive the same lists and starting indexes.
            int curVal = startColIndex;
            if (curveCalculations != null)
            {
                foreach (var value in curveCalculations)
                {
                    uint curRow = startRow;

                    // GetResult is called once per curve, and missing frequencies are added to
                    // this result inside the loop.
                    Hia.Audiology.Curve curve = value.GetResult();

                    foreach (int freq in hundredHzFreqs)
                    {
                        // When the curve has no point at a required frequency, a -32767 entry is
                        // inserted and InterpolateMissingUsingLog10 is called. This happens before
                        // the value is read, so the cell holds whatever the curve holds at that
                        // key afterwards.
                        if (!curve.ContainsKey(freq))
                        {
                            curve.Add(freq, -32767d);
                            curve.InterpolateMissingUsingLog10();
                        }

                        var cell = GetCell(GetColumnNameFromIndex(curVal), curRow, sheetData);
                        // Numbers are written with the invariant culture and typed as Number, so
                        // the file parses the same way under any locale.
                        cell.CellValue = new CellValue(curve[freq].ToString(CultureInfo.InvariantCulture));
                        cell.DataType = new EnumValue<CellValues>(CellValues.Number);

                        curRow++;
                    }

                    curVal += step;
                }
            }
            return curVal;
        }

        private void AddValues(FittingInstrument fi, bool isBinaural, SheetData sheetData, List<CurveCalculation> responseCurveCalculations, List<CurveCalculation> targetCurveCalculations, uint startRow)
        {
            // Every curve is sampled at the instrument model's curve frequency set, and the same
            // array sets the number of value rows.
            int[] hundredHzFreqs = fi.Instrument.Model.FrequencySetProvider.CurveFrequencies;
            int curCol;

            uint curRow = startRow;

            if (isBinaural)
            {
                if (fi.Side == Side.Left)
                {
                    // Frequencies go into column A, without a data type, only for the left side or
                    // in a monaural layout. In a binaural layout the right side relies on the left
                    // side having written that column on the same rows.
                    foreach (int freq in hundredHzFreqs)
                    {
                        var cell = GetCell("A", curRow, sheetData);
                        cell.CellValue = new CellValue(freq.ToString(CultureInfo.InvariantCulture));
                        curRow++;
                    }

                    curCol = 1;
                    curCol = AddCurveValues(curCol, 2, startRow, sheetData, responseCurveCalculations, hundredHzFreqs);
                    AddCurveValues(curCol, 2, startRow, sheetData, targetCurveCalculations, hundredHzFreqs);
                }

                if (fi.Side == Side.Right)
                {
                    // Index 2 is column C, which places right-side values in the columns between
                    // the left-side ones.
                    curCol = 2;
                    curCol = AddCurveValues(curCol, 2, startRow, sheetData, responseCurveCalculations, hundredHzFreqs);
                    AddCurveValues(curCol, 2, startRow, sheetData, targetCurveCalculations, hundredHzFreqs);
                }
            }
            else
            {
                foreach (int freq in hundredHzFreqs)
                {
                    var cell = GetCell("A", curRow, sheetData);
                    cell.CellValue = new CellValue(freq.ToString(CultureInfo.InvariantCulture));
                    curRow++;
                }

                curCol = 1;
                curCol = AddCurveValues(curCol, 1, startRow, sheetData, responseCurveCalculations, hundredHzFreqs);
                AddCurveValues(curCol, 1, startRow, sheetData, targetCurveCalculations, hundredHzFreqs);
            }
        }

        /// <summary>
        /// Builds the minimal stylesheet: one Calibri 11 font, two fills (None and Gray125), one
        /// empty border and one base cell style format. There are three cell formats, indexed 0
        /// (default), 1 (wrap text, used on the product row) and 2 (text rotated 90 degrees, used
        /// on curve headers). Each Count is set from its number of children.
        /// </summary>
        private Stylesheet GenerateStyleSheet()
        {
            Stylesheet stylesheet = new Stylesheet();

            Fonts fonts = new Fonts();
            Font font = new Font();
            FontName fontName = new FontName();
            fontName.Val = "Calibri";
            FontSize fontSize = new FontSize();
            fontSize.Val = 11;
            font.FontName = fontName;
            font.FontSize = fontSize;
            fonts.Append(font);
            fonts.Count = (uint)fonts.ChildElements.Count;

            Fills fills = new Fills();
            Fill fill = new Fill();
            PatternFill patternFill = new PatternFill();
            patternFill.PatternType = PatternValues.None;
            fill.PatternFill = patternFill;
            fills.Append(fill);
            fill = new Fill();
            patternFill = new PatternFill();
            patternFill.PatternType = PatternValues.Gray125;
            fill.PatternFill = patternFill;
            fills.Append(fill);
            fills.Count = (uint)fills.ChildElements.Count;

            Borders borders = new Borders();
            Border border = new Border();
            border.LeftBorder = new LeftBorder();
            border.RightBorder = new RightBorder();
            border.TopBorder = new TopBorder();
            border.BottomBorder = new BottomBorder();
            border.DiagonalBorder = new DiagonalBorder();
            borders.Append(border);
            borders.Count = (uint)borders.ChildElements.Count;

            CellStyleFormats cellStyleFormats = new CellStyleFormats();
            CellFormat cellStyleFormat = new CellFormat();
            cellStyleFormat.NumberFormatId = 0;
            cellStyleFormat.FontId = 0;
            cellStyleFormat.FillId = 0;
            cellStyleFormat.BorderId = 0;
            cellStyleFormats.Append(cellStyleFormat);
            cellStyleFormats.Count = (uint)cellStyleFormats.ChildElements.Count;

            CellFormats cellFormats = new CellFormats();
            // Default new Cell Format
            cellFormats.Append(new CellFormat() { FontId = 0, FillId = 0, BorderId = 0 });

            // Header Row
            cellFormats.Append(new CellFormat(new Alignment() { WrapText = true }) { FontId = 0, FillId = 0, BorderId = 0, ApplyAlignment = true });

            //Header Column
            cellFormats.Append(new CellFormat(new Alignment() { TextRotation = 90 }) { FontId = 0, FillId = 0, BorderId = 0, ApplyAlignment = true });

            // Any new format must be appended after these three, since cells refer to formats by
            // position.
            cellFormats.Count = (uint)cellFormats.ChildElements.Count;

            stylesheet.Append(fonts);
            stylesheet.Append(fills);
            stylesheet.Append(borders);
            stylesheet.Append(cellStyleFormats);
            stylesheet.Append(cellFormats);

            return stylesheet;
        }

        /// <summary>
        /// Converts a zero-based column index to spreadsheet letters: 0 gives A and 25 gives Z.
        /// Larger values use bijective base 26: 26 becomes "A" plus "A", giving AA, because
        /// remaining goes from 26 to 0 to -1; 27 gives AB.
        /// </summary>
        private string GetColumnNameFromIndex(int index)
        {
            if (index < 26)
            {
                return Convert.ToChar(index + 65).ToString(CultureInfo.InvariantCulture);
            }
            else
            {
                string columnName = string.Empty;
                int remaining = index;
                while (remaining >= 0)
                {
                    columnName = Convert.ToChar((remaining % 26) + 65).ToString(CultureInfo.InvariantCulture) + columnName;
                    // Subtracting 1 after the division is what makes the letters run A to Z with
                    // no zero digit, so the value after Z is AA and not BA.
                    remaining = (remaining / 26) - 1;
                }
                return columnName;
            }
        }

        /// <summary>
        /// Chooses ModelData&lt;n&gt;.xlsx in the user's Personal folder. It takes the largest
        /// number among matching files and adds one. The pattern is not anchored, so any path
        /// containing ModelData&lt;digits&gt;.xlsx counts. With ModelData3 and ModelData7 present
        /// the result is ModelData8; with none present the default of 1 gives ModelData2.
        /// </summary>
        private static string GetFilename()
        {
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            var re = new Regex(@"ModelData(\d+)\.xlsx");
            int max = Directory.GetFiles(dir)
                            .Select(s => re.Match(s))
                            .Where(c => c.Success)
                            .Select(c => int.Parse(c.Groups[1].Value, CultureInfo.InvariantCulture))
                            .DefaultIfEmpty(1)
                            .Max();

            max++; // Make sure it's a new filename!

            return Path.Combine(dir, string.Format(CultureInfo.InvariantCulture, "ModelData{0}.xlsx", max));
        }

        /// <summary>
        /// Holds nothing to release; the spreadsheet document is closed inside ExportToExcel.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
