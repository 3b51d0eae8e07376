using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.TechnicalToolbox
{
    /// <summary>
    /// A pair of a name and a response. Used to add names to curves.
    /// </summary>
    public class NamedCurve
    {
        public string Name { get; private set; }
        public Dictionary<int, double> Curve { get; private set; }

        public NamedCurve(string name, Dictionary<int, double> curve)
        {
            Name = name;
            Curve = curve;
        }
    }
    /// <summary>
    /// Exports Technical Toolbox Fitting Data to an Excel-readable data file,
    /// with response data for a given set of frequencies.
    /// </summary>
    public static class ExportToCSV
    {
        /// <summary>
        /// Exports a set of curves and model information from the Technical Toolbox to a .CSV
        /// file, and opens that file to the user.
        /// </summary>
        /// <param name="leftFI">Left Controllable Feature Set</param>
        /// <param name="rightFI">Right Controllable Feature Set</param>
        /// <param name="namedCurves">A list of named curves to show in the excel file</param>
        public static void ExportCSV(
            FittingInstrument leftFI,
            FittingInstrument rightFI,
            List<NamedCurve> namedCurves,
            int[] frequenciesToExport)
        {
            var csv = new System.Text.StringBuilder();
            AppendHeaders(csv, leftFI, rightFI);
            csv.AppendLine();
            csv.AppendLine(); //a little extra space between two parts of the file.
            csv.AppendLine();
            AppendCurveData(csv, namedCurves, frequenciesToExport);

            // Process.Start opens the saved file with whatever program the shell associates with
            // .csv.
            System.Diagnostics.Process.Start(SaveToCSV(csv.ToString()));
        }

        /// <summary>
        /// Appends a full table of curve data to a stringbuilder array.
        /// </summary>
        /// <param name="csv">The CSV to append to</param>
        /// <param name="namedCurves">The curves to add to the CSV</param>
        private static void AppendCurveData(System.Text.StringBuilder csv, List<NamedCurve> namedCurves, int[] frequenciesToExport)
        {
            //output a row of column names.
            foreach(var name in namedCurves.Select(nc => nc.Name))
            {
                csv.Append(",");
                csv.Append("\"");
                // Names are quoted so commas inside them stay in one column; a name containing a
                // double quote is not escaped.
                csv.Append(name);
                csv.Append("\"");
            }
            csv.AppendLine();

            //Populate a chart of frequencies
            //that we will will eventually display as a group of rows, with 
            //the first column being the frequency and the remaining columns
            //representing the values of the corresponding frequency in each curve.
            Dictionary<int, List<double>> csvRows = new Dictionary<int, List<double>>();
            // Rows are keyed by frequency, so a duplicate frequency in frequenciesToExport
            // collapses into one row, and that row receives a value per curve for each occurrence.
            foreach (var freq in frequenciesToExport)
            {
                csvRows[freq] = new List<double>();
            }
            //now add the curves using a curve object that can do
            //the proper interpolation.
            foreach(var curve in namedCurves.Select(nc => nc.Curve))
            {
                AddCurveToCSVRows(csvRows, frequenciesToExport, curve);
            }

            //Assuming we have a chart now, we essentially transpose the 
            //chart from the dictionary of int/list into a string prepend.
            foreach (var row in csvRows)
            {
                csv.Append(row.Key);
                foreach (double number in row.Value)
                {
                    csv.Append(",");
                    // Numbers are appended with the invariant culture, so a locale using a comma as
                    // decimal separator does not split one value across two columns.
                    csv.Append(number.ToString(CultureInfo.InvariantCulture));
                }
                csv.AppendLine();
            }
        }

        /// <summary>
        /// Ensures that a particular frequency exists in the CSV rows as a key,
        /// and then adds the value of a freqDictionary at that key to the list
        /// of values for that row.
        /// </summary>
        /// <param name="csvRows">The complete set of rows</param>
        /// <param name="frequenciesToExport">The frequencies to add a value for</param>
        /// <param name="freqDictionary">The row representing the response at that frequency</param>
        private static void AddCurveToCSVRows(Dictionary<int, List<double>> csvRows, int[] frequenciesToExport,Dictionary<int, double> freqDictionary)
        {
            //use the curve abstraction to do the interpolation for us.
            Curve curve = new Curve(freqDictionary);
            foreach (var row in frequenciesToExport)
            {
                if (!curve.ContainsKey(row))
                {
                    // The -32767 is a placeholder that InterpolateMissingUsingLog10 replaces with
                    // a value derived from neighbouring points; the row is then read back from the
                    // curve, so the add must come before the interpolate call or the placeholder
                    // itself would be exported.
                    curve.Add(row, -32767);
                    curve.InterpolateMissingUsingLog10();
                }
                csvRows[row].Add(curve[row]);
            }
        }

        /// <summary>
        /// Appends stuff that goes at the top of every .CSV file.
        /// </summary>
        /// <param name="csv">.CSV text declaration to append to</param>
        /// <param name="leftFI">Left technical toolbox feature set (can be null for single sided data collection)</param>
        /// <param name="rightFI">Right technical toolbox feature set (can be null for single sided data collection)</param>
        private static void AppendHeaders(System.Text.StringBuilder csv,
            FittingInstrument leftFI, FittingInstrument rightFI)
        {
            // Each inner list is one output line; the left instrument's entries come first, then a
            // ",,," spacer, then the right one's, so the two sides sit in separate column blocks
            // on the same lines.
            List<List<string>> headerInfo = new List<List<string>>();


            //build up header info in a model that allows us to append 
            //each header element to a common complex row.
            if (leftFI != null)
            {
                FillInHeaderInfo(headerInfo, leftFI);

                //comma-seperate right/left, takes two lines.
                if (rightFI != null)
                {
                    // The spacer is added only to lines the left side created; lines that only the
                    // right side reaches, because it has more entries, lack the spacer and the
                    // right values shift left on those lines.
                    for (int i = 0; i < headerInfo.Count; i++)
                    {
                        headerInfo[i].Add(",,,");
                    }
                }
            }
            if (rightFI != null)
            {
                FillInHeaderInfo(headerInfo, rightFI);
            }

            //spit out the top header.
            foreach (var headerRow in headerInfo)
            {
                foreach (string s in headerRow)
                {
                    csv.Append(s);
                }
                csv.AppendLine();
            }
        }

        /// <summary>
        /// Appends a rough transposition of a particular FittingInstrument
        /// to a coordinated equivalent in a list-of-lists. The list-of-lists
        /// represents a group of headers, which is then outputted properly into
        /// a CSV file by a particular method (AppendHeaders)
        /// </summary>
        /// <param name="headerInfo">The complete list of headers</param>
        /// <param name="fi">The fitting instrument to transpose</param>
        private static void FillInHeaderInfo(List<List<string>> headerInfo, FittingInstrument fi)
        {
            // listCounter picks the output line for each entry, so the order of these calls fixes
            // which left and right values share a line.
            int listCounter = 0;
            GetList(headerInfo, listCounter++).Add(GetProductInfo(fi));

            GetList(headerInfo, listCounter++).Add("Display Mode: " + GetYAxisTitle(fi));
            GetList(headerInfo, listCounter++).Add("StimulusMode: " + fi.ModelAndTargetParameters.InputStimulus);

            //new style data items.
            if (fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DeviceHasAcousticOptionsWithVent)
                && fi.AcousticOptionSideManager.SelectedAcousticOption != null)
            {
                // Commas in the option text are replaced with semicolons so the text stays in one
                // CSV cell.
                GetList(headerInfo, listCounter++).Add("AcousticPlumbingItem: " + fi.AcousticOptionSideManager.SelectedAcousticOption.ToString().Replace(',',';'));
            }
            //legacy behavior
            else if (fi.AcousticPlumbingSideManager.SelectedAcousticPlumbingItem != null)
            {
                GetList(headerInfo, listCounter++).Add("AcousticPlumbingItem: " + fi.AcousticPlumbingSideManager.SelectedAcousticPlumbingItem.Description);
            }
            else
            {
                GetList(headerInfo, listCounter++).Add("AcousticPlumbingItem: " + "N/A");
            }

            // This line appears only for instruments with directionality, which shifts every
            // following entry down by one line relative to the other side.
            if (fi.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directional))
            {
                GetList(headerInfo, listCounter++).Add("Directionality Mode: " + fi.CurrentMemory.Adjustments["Directionality"].PerformanceString);
            }

            GetList(headerInfo, listCounter++).Add("Fitting Formula Mode: "
                + FittingFormulaListManager.Instance.GetFittingFormulaItem(fi.ModelAndTargetParameters.FittingFormula));

            GetList(headerInfo, listCounter++).Add("RECD Source Mode: " + fi.Instrument.Model.CurrentRECDType);
            GetList(headerInfo, listCounter++).Add("Inspire Version: " + new VersionNumberProvider().PFSVersionDisplay);
            GetList(headerInfo, listCounter++).Add("Firmware Version: " + fi.Instrument.GetFirmwareVersion().FormattedForDisplayWOLabel(4));
            GetList(headerInfo, listCounter++).Add("Time of Export: " + DateTime.Now);

            var engineeringParts = new EngineeringPartsWrapper(fi);
            for (int i = 0; i < engineeringParts.PartCount; i++)
            {
                GetList(headerInfo, listCounter++).Add(engineeringParts.GetPartName(i) + ": " + engineeringParts.GetPartValue(i));
            }
        }
        /// <summary>
        /// Gets the inner list at a given index, adding empty lists
        /// to the collection until that index exists.
        /// </summary>
        /// <param name="nestedList">The complete collection</param>
        /// <param name="i">Index</param>
        /// <returns>List at index i</returns>
        private static List<string> GetList(List<List<string>> nestedList, int i)
        {
            // Missing lines are created on demand, so the instrument with more entries decides how
            // many header lines there are.
            while (nestedList.Count <= i)
            {
                nestedList.Add(new List<string>());
            }
            return nestedList[i];
        }

        private static string GetProductInfo(FittingInstrument fi)
        {
            var audiologyInstrumentConfig = fi.Instrument.Definition.AudiologyInstrumentConfig;
            var productInfo = new System.Text.StringBuilder();
            // The parts are joined with single spaces into one cell; commas in any name would
            // split it into more columns.
            productInfo.Append(fi.Side)
                        .Append(" Product: ")
                        .Append(Naming.GetMasterProductLineName_FromProductLineIncludeID(audiologyInstrumentConfig.ProductLineIncludeID, fi.Instrument.GetFirmwareVersion(), audiologyInstrumentConfig.Style))
                        .Append(" ")
                        .Append(Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(audiologyInstrumentConfig.StyleID, audiologyInstrumentConfig.ProductLineIncludeID, audiologyInstrumentConfig.CircuitFeaturePackageID))
                        .Append(" ")
                        .Append(audiologyInstrumentConfig.Matrix.ToString())
                        .Append(" ")
                        .Append(Enum.GetName(typeof(CircuitFeaturePackageID), audiologyInstrumentConfig.CircuitFeaturePackageID));
            return productInfo.ToString();
        }

        private static string GetYAxisTitle(FittingInstrument fi)
        {
            return CommonFittingDataFunctions.GetYAxisDisplayName(fi.Instrument, fi.ModelAndTargetParameters.Coupler, fi.ModelAndTargetParameters.ViewMode);
        }

        /// <summary>
        /// Given a text file, saves it to a filename that doesn't exist yet.
        /// </summary>
        /// <param name="csv"></param>
        /// <returns>File path</returns>
        private static string SaveToCSV(string csv)
        {

            //save to the personal dir
            string dir = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            // The pattern is unanchored and is matched against full paths, so any name containing
            // AcousticData followed by digits and .csv counts, and a digit run too large for int
            // makes int.Parse throw.
            Regex pattern = new Regex(@"AcousticData(\d+)\.csv");
            //all matches to all files that match the above format.
            int maxIndex = Directory.GetFiles(dir)
                .Select(s => pattern.Match(s))
                .Where(c => c.Success)
                .Select(c => int.Parse(c.Groups[1].Value, CultureInfo.InvariantCulture))
                .DefaultIfEmpty(1).Max() + 1;
            string path = Path.Combine(dir, String.Format(CultureInfo.InvariantCulture, "AcousticData{0}.csv", maxIndex));

            File.WriteAllText(path, csv);

            return path;
        }
    }
}
