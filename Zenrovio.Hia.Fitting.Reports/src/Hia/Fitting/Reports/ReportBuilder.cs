/*
 * Builds ActiveReports documents for fitting and data-log reports from report data objects. Each
 * public Create method first serializes its data to an XML string. It returns null when that
 * string is null or empty. Otherwise it writes a timestamped copy through SaveReportToXmlFile
 * before constructing the report. The fitting path can also collect one graph image per instrument
 * memory and a legend per side from the data's image provider, choosing between two FittingReport
 * constructors by IncludeGraphs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using DataDynamics.ActiveReports;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Reports.Data;
using Zenrovio.Hia.Fitting.Reports.DataLogReport;
using Zenrovio.Hia.Fitting.Reports.FittingReport;

namespace Zenrovio.Hia.Fitting.Reports
{
    public static class ReportBuilder
    {
        /// <summary>
        /// Convenience overload that passes no header image and no checkmark image.
        /// </summary>
        public static ActiveReport CreateFittingReport(FittingReportData reportData, string xmlDocSavePath)
        {
            return CreateFittingReport(reportData, xmlDocSavePath, null, null);
        }

        public static ActiveReport CreateFittingReport(FittingReportData reportData, string xmlDocSavePath, Image reportHeaderImage, Image checkmark)
        {
            var reportXmlData = reportData.CreateXml();

            // An empty XML string stops the build before any file is written, so callers must
            // handle a null report.
            if (string.IsNullOrEmpty(reportXmlData))
            {
                return null;
            }

            SaveReportToXmlFile(xmlDocSavePath, Report.FittingReport, reportXmlData);

            FittingReport.FittingReport fittingReport;

            if (reportData.IncludeGraphs)
            {
                var rightImages = GetGraphImages(reportData.CommonReportData.LeftInstrument, reportData.ImageProvider);
                var leftImages = GetGraphImages(reportData.CommonReportData.RightInstrument, reportData.ImageProvider);
                var leftLegend = GetGraphLegend(reportData.ImageProvider, Side.Left);
                var rightLegend = GetGraphLegend(reportData.ImageProvider, Side.Right);

                fittingReport = new FittingReport.FittingReport(reportXmlData, leftImages, rightImages, rightLegend, leftLegend, reportHeaderImage, checkmark);
            }
            else
            {
                fittingReport = new FittingReport.FittingReport(reportXmlData, reportHeaderImage, checkmark);
            }

            return fittingReport;
        }

        private static Image[] GetGraphImages(IAudiologyInstrument instrument, IGraphImageProvider provider)
        {
            // Returns null, not an empty array, when either the instrument or the provider is
            // missing.
            if (instrument == null || provider == null)
            {
                return null;
            }

            List<Image> images = new List<Image>();

            foreach (IMemory instrumentMemory in instrument.Memories)
            {
                // Disabled auto-streaming memories are dropped without a slot, while memories in
                // the AutoStreamingProcess environment keep a null slot; for memories [normal,
                // disabled auto-streaming, AutoStreamingProcess] the result is [image, null].
                if (instrumentMemory.IsAutoStreamingMemory)
                {
                    if (!instrumentMemory.Enabled)
                    {
                        continue;
                    }
                }

                if (instrumentMemory.MemoryEnvironment == MemoryEnvironment.AutoStreamingProcess)
                {
                    images.Add(null);
                    continue;
                }

                // The provider receives an empty Size and the memory's own index, so an array
                // position follows memory order minus skipped memories rather than MemoryIndex.
                images.Add(provider.GetGraphImage(new Size(), instrument.Side, instrumentMemory.MemoryIndex));
            }

            return images.ToArray();
        }

        private static Image GetGraphLegend(IGraphImageProvider provider, Side side)
        {
            if (provider == null)
            {
                return null;
            }

            return provider.GetGraphLegend(new Size(), side);
        }

        public static ActiveReport CreateDataLogReport(DataLogReportData reportData, string xmlDocSavePath)
        {
            return CreateDataLogReport(reportData, xmlDocSavePath, null);
        }

        public static ActiveReport CreateDataLogReport(DataLogReportData reportData, string xmlDocSavePath, Image reportHeaderImage)
        {
            string reportXmlData = reportData.CreateXml();

            if (string.IsNullOrEmpty(reportXmlData))
            {
                return null;
            }

            SaveReportToXmlFile(xmlDocSavePath, Report.DataLogReport, reportXmlData);
            // The header image is stored on the caller's CommonReportData before that object is
            // handed to DataLogReport, so this assignment changes the caller's data.
            reportData.CommonReportData.ReportHeaderImage = reportHeaderImage;

            return new DataLogReport.DataLogReport(reportData);
        }

        public static void SaveReportToXmlFile(string xmlDocSavePath, Report reportType, string xmlString)
        {
            // Without a directory no file is written, and the calling Create method still builds
            // its report.
            if (string.IsNullOrEmpty(xmlDocSavePath))
            {
                return;
            }

            if (!Directory.Exists(xmlDocSavePath))
            {
                Directory.CreateDirectory(xmlDocSavePath);
            }

            string dateTime = DateTime.Now.ToString("yyyy-MM-dd.hh-mm-ss", CultureInfo.InvariantCulture);

            // Configure filename
            string xmlPath = string.Format(CultureInfo.InvariantCulture, "{0}\\{1}.{2}.xml", xmlDocSavePath, reportType, dateTime);

            // Only XmlException is caught and ignored, so malformed XML leaves at most a partial
            // file without failing the report; IO errors from creating or writing the file still
            // propagate.
            try
            {
                // Open input Xml stream for reading
                XmlTextReader xmlReader = new XmlTextReader(new StringReader(xmlString));
                // A null resolver keeps the reader from fetching external DTDs or entities named
                // in the string.
                xmlReader.XmlResolver = null;

                // Save xml stream to file
                XmlWriterSettings xmlSettings = new XmlWriterSettings
                {
                    Indent = false,
                    NewLineChars = string.Empty,
                    NewLineHandling = NewLineHandling.None,
                    Encoding = Encoding.UTF8
                };

                // The writer emits UTF-8 with no indentation or inserted newlines, so the file
                // holds the nodes as read.
                using (XmlWriter writer = XmlWriter.Create(xmlPath, xmlSettings))
                {
                    do
                    {
                        // From its initial state the reader is carried through the whole document
                        // by WriteNode, so the following Read normally returns false and the loop
                        // runs once.
                        writer.WriteNode(xmlReader, true);
                    } while (xmlReader.Read());

                    writer.Flush();
                }
            }
            catch (XmlException)
            {
            }
        }
    }
}
