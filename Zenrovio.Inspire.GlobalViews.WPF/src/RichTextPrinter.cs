using System;
using System.IO;
using System.Printing;
using System.Text;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Xps;

namespace Zenrovio.Inspire.GlobalViews.WPF
{
    internal static class RichTextPrinter
    {
        public static void PrintWithPlaintextHeader(string plaintextHeader,
                                                    string rtfText)
        {
            // Load the header text
            FlowDocument document = new FlowDocument();
            // The header is encoded as UTF-8, the encoding the text loader reads it back with.
            using (MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(plaintextHeader)))
            {
                TextRange range = new TextRange(document.ContentEnd, document.ContentEnd);
                range.Load(stream, DataFormats.Text);

                // Sets only the header to 11 points; the body keeps the sizes from its RTF.
                range.ApplyPropertyValue(TextElement.FontSizeProperty, 11.0);
            }

            // Now load the body text that you want to print
            using (MemoryStream stream = new MemoryStream(Encoding.Default.GetBytes(rtfText)))
            {
                TextRange range = new TextRange(document.ContentEnd, document.ContentEnd);
                range.Load(stream, DataFormats.Rtf);
            }
            // Print the document
            Print(document);
        }

        public static void Print(string text)
        {
            FlowDocument document = new FlowDocument();
            using (MemoryStream stream = new MemoryStream(Encoding.Default.GetBytes(text)))
            {
                TextRange range = new TextRange(document.ContentEnd, document.ContentEnd);
                range.Load(stream, DataFormats.Rtf);
            }

            // print the document
            Print(document);
        }

        public static void Print(FlowDocument document)
        {
            // Create the Xps Document
            PrintDocumentImageableArea imageArea = null;
            // Shows the print dialog; imageArea stays null when the user cancels.
            XpsDocumentWriter xpsdw = PrintQueue.CreateXpsDocumentWriter(ref imageArea);

            if (imageArea == null)  // Because the user may have cancelled the print dialog
            {
                return;
            }

            DocumentPaginator paginator = ((IDocumentPaginatorSource)document).DocumentPaginator;
            
            // Change the PageSize and PagePadding for the document to match the CanvasSize for the printer device
            paginator.PageSize = new Size(imageArea.MediaSizeWidth, imageArea.MediaSizeHeight);
            Thickness documentPadding = document.PagePadding;
            // Padding grows to at least the printer's unprintable margins so no text is clipped,
            // but never shrinks below the document's own padding.
            document.PagePadding = new Thickness(
                            Math.Max(imageArea.OriginWidth, documentPadding.Left),
                            Math.Max(imageArea.OriginHeight, documentPadding.Top),
                            Math.Max(imageArea.MediaSizeWidth - (imageArea.OriginWidth + imageArea.ExtentWidth), documentPadding.Right),
                            Math.Max(imageArea.MediaSizeHeight - (imageArea.OriginHeight + imageArea.ExtentHeight), documentPadding.Bottom));

            // Infinite column width keeps the text in a single column across the page.
            document.ColumnWidth = double.PositiveInfinity;

            // Send content to the print queue
            xpsdw.Write(paginator);
        }

    }
}
