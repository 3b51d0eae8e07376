/*
 * Print engine that produces a PDF in memory instead of printing. Print writes the visuals into a
 * temporary XPS document through PrintUtils. The first fixed document is then copied into a second
 * in-memory XPS package and converted to PDF with PdfSharp's XPS converter. The result is kept in
 * PdfMemoryStream, which disposes and replaces any stream from an earlier Print, so callers read
 * it after Print returns. ConfirmPrint always agrees, and validation uses the shared preview
 * check.
 */
using System;
using System.Drawing.Printing;
using System.IO;
using System.IO.Packaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Xps;
using System.Windows.Xps.Packaging;
using Zenrovio.Inspire.Main.Managers;
using PdfSharp.Xps;

namespace Zenrovio.Inspire.Main.Printing
{
    public class PdfPrintEngine : IPrintEngine
    {
        public bool ConfirmPrint()
        {
            return true;
        }

        /// <summary>
        /// Returns the size of the printable area.
        /// </summary>
        /// <returns></returns>
        public Size GetPrintableArea()
        {
            // A4 paper gets a fixed size. Any other paper kind asks a new WPF PrintDialog for its
            // printable area. If that query throws, a fixed fallback size is returned.
            var paperKind = PrintingValidationManager.Instance.PrintingPaperKind;
            if (paperKind == PaperKind.A4)
                return new Size(793.8, 1122.6);

            var printDialog = new PrintDialog();
            try
            {
                return new Size(printDialog.PrintableAreaWidth, printDialog.PrintableAreaHeight);
            }
            catch
            {
                return new Size(816, 1056);
            }
        }

        public void Print(string description, params Visual[] visuals)
        {
            PrintUtils.CreateAndUseXpsDocument(
               (doc =>
               {
                   PrintPdfToMemoryStream(doc, description);
               }), visuals);
        }

        private void PrintPdfToMemoryStream(XpsDocument doc, string description)
        {
            // Dispose current memory stream, if one currently exists.
            if (PdfMemoryStream != null)
            {
                // Disposing the previous stream before replacing it means a stream taken from an
                // earlier Print must not be used after Print runs again.
                PdfMemoryStream.Dispose();
                PdfMemoryStream = null;
            }

            // Convert the XPS document to a PDF file in memory
            PdfMemoryStream = ConvertXpsToPdfStream(doc);
        }

        public MemoryStream PdfMemoryStream { get; private set; }

        private static MemoryStream ConvertXpsToPdfStream(XpsDocument doc)
        {

            // Only the first fixed document's pages are copied. The copy is written into a
            // separate package, which is closed before PdfSharp opens the same memory stream for
            // conversion.
            var documentPaginator = PrintUtils.GetDocumentPaginator(doc);

            var msmemory = new MemoryStream();
            var fileStream = msmemory;
            var package = Package.Open(fileStream, FileMode.Create);
            var xpsCopy = new XpsDocument(package);
            var writer = XpsDocument.CreateXpsDocumentWriter(xpsCopy);
            writer.Write(documentPaginator);
            xpsCopy.Close();
            package.Close();

            var docXps = PdfSharp.Xps.XpsModel.XpsDocument.Open(msmemory);

            return XpsConverter.ConvertToStream(docXps); 
        }

        public bool DoPrintingValidationActions()
        {
            return PrintEngineHelpers.DoPrintingValidationActions();
        }
    }
}
