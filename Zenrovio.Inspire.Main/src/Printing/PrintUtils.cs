/*
 * Shared WPF printing path for report directors. AddWpfMarginsAndPrint sizes the report pages to
 * the engine's printable area and passes them to the engine. When the PrintReportsToDialog setting
 * is true, it sends the pages to a dialog instead. Engines then call CreateAndUseXpsDocument,
 * which builds an XPS package in memory, registers it in the package store, writes the visuals and
 * runs the engine's callback while the document is open. GetDocumentPaginator supplies the first
 * fixed document's pages for printing or conversion.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using System.Windows.Documents.Serialization;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.Reports;
using System.Windows.Forms;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Printing
{
    /// <summary>
    /// Print engine print method for WPF.
    /// </summary>
    internal static class PrintUtils
    {
        internal static void AddWpfMarginsAndPrint(IPrintEngine printEngine, string description, params FrameworkElement[] pages)
        {
            // A null engine, null pages or an empty page array prints nothing and shows no
            // message.
            if (printEngine == null || pages == null || !pages.Any())
                return;

            Exception exceptionThrown = null;
            // The setting is compared case-insensitively, so "True" or "TRUE" also route to
            // ReportUtils.PrintToDialog. A missing setting or any other value uses the engine.
            string printToDialog = SDKAppSettings.GetAppSettingFromAnywhere("PrintReportsToDialog");
            if (printToDialog != null && printToDialog.ToLowerInvariant() == "true")
            {
                ReportUtils.PrintToDialog(pages);
            }
            else
            {
                try
                {
                    // Errors from sizing or from the engine's Print are held and shown once below.
                    // Errors in the dialog branch are not caught here.
                    var availableSize = printEngine.GetPrintableArea();
                    
                        // The sizing helper takes height before width.
                        var visualsToBePrinted = ReportUtils.SizeElementsForPrintingAndActivate(pages, availableSize.Height, availableSize.Width).ToArray();
                        printEngine.Print(description, visualsToBePrinted);
                   
                }
                catch (Exception e)
                {
                    exceptionThrown = e;
                }
            }

            // The message places the failure text, the print-error label and the exception message
            // on separate lines with blank lines between them, under the failed-to-open-dialog
            // caption.
            if (exceptionThrown != null)
            {
                // show error message
                string message = UITranslator.GetString(InspireStringKeys.Information_FailedToPrintReport) +
                    Environment.NewLine + Environment.NewLine + Environment.NewLine +
                    UITranslator.GetString(InspireStringKeys.PrintError) + Environment.NewLine + Environment.NewLine +
                    exceptionThrown.Message;
                SimpleCustomWpfMessageBox.Show(message, UITranslator.GetString(InspireStringKeys.FailedToOpenPrintDialog),
                                    MessageBoxButtons.OK, CustomMessageBoxIcon.Error);
                return;
            }
        }

        internal static void CreateAndUseXpsDocument(Action<XpsDocument> action, IEnumerable<Visual> visuals)
        {
            // The visuals are materialized once, so the emptiness check and the later write do not
            // enumerate a lazy sequence twice. An empty set creates no document and never calls
            // the action.
            var enumeratedVisuals = visuals as IList<Visual> ?? visuals.ToList();
            if (!enumeratedVisuals.Any())
                return;

            // The visuals are written before the action runs, so the action receives a document
            // that already holds the pages.
            CreateAndUseXpsDocument(doc =>
                                        {
                                            AddVisualsToXpsDocument(enumeratedVisuals, doc);
                                            action(doc);
                                        });
        }

        /// <summary>
        /// Creates an in-memory XpsDocument and passes it to the action.
        /// </summary>
        /// <param name="action"></param>
        internal static void CreateAndUseXpsDocument(Action<XpsDocument> action)
        {
            if (action == null)
                return;

            Stream xpsStream = new MemoryStream();
            using (Package package = Package.Open(xpsStream, FileMode.Create, FileAccess.ReadWrite))
            {
                // Each call gets a new GUID-based pack URI, so repeated documents get distinct
                // keys in the process-wide PackageStore.
                const string packageUriFormat = "pack://{0}.xps";
                string packageUri = string.Format(CultureInfo.InvariantCulture, packageUriFormat,
                                                  Guid.NewGuid().ToString("D"));
                // Registering the package under this URI lets the XpsDocument, opened with the
                // same URI, resolve its parts.
                PackageStore.AddPackage(new Uri(packageUri), package);

                // The document is disposed as soon as the action returns. The action must
                // therefore finish all use of it, including any modal window, before returning.
                using (var doc =
                    new XpsDocument(package, CompressionOption.SuperFast, packageUri))
                {
                    action(doc);
                }
            }
        }

        /// <summary>
        /// Loops through the visuals passed into the method and writes them to the document passed.
        /// </summary>
        /// <param name="visuals"></param>
        /// <param name="doc"></param>
        private static void AddVisualsToXpsDocument(IEnumerable<Visual> visuals, XpsDocument doc)
        {
            var xpsWriter = XpsDocument.CreateXpsDocumentWriter(doc);
            SerializerWriterCollator visualsCollator = xpsWriter.CreateVisualsCollator();
            // Without a collator the document gets no pages and the method returns without an
            // error.
            if (visualsCollator == null)
                return;
            foreach (var visual in visuals)
            {
                visualsCollator.Write(visual);
            }
            // EndBatchWrite completes the batch started by the collator's writes, so the document
            // holds the finished pages.
            visualsCollator.EndBatchWrite();
        }

        /// <summary>
        /// Returns the document paginator for the xpsDocument passed in.
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        internal static DocumentPaginator GetDocumentPaginator(XpsDocument doc)
        {
            // Each missing level returns null: no sequence, no document reference, or no loaded
            // document. Only the first document reference is used.
            FixedDocumentSequence fixedDocumentSequence = doc.GetFixedDocumentSequence();
            if (fixedDocumentSequence == null)
                return null;
            var docRef = fixedDocumentSequence.References.FirstOrDefault();
            if (docRef == null)
                return null;
            FixedDocument fixedDocument = docRef.GetDocument(false);
            if (fixedDocument == null)
                return null;
            return fixedDocument.DocumentPaginator;
        }
    }
}
