/*
 * Print engine that shows reports in a maximized, resizable preview window instead of printing
 * them directly. Print queues the work on the current dispatcher, writes the visuals into a
 * temporary XPS document, and shows its fixed document sequence in a nested document viewer. The
 * window's modal loop runs while the XPS document is still open, because PrintUtils disposes it
 * only after the callback returns. Printing from the viewer goes through an overridden print
 * command, which lowers the window's topmost setting while the print dialog is up and restores it
 * afterwards.
 */
using System;
using System.Windows.Media;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Managers;
using System.Windows.Xps.Packaging;
using System.Windows;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Controls.General.WPF;
using System.Windows.Threading;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Printing
{
    /// <summary>
    /// Engine for previewing print.
    /// </summary>
    internal class PrintPreviewPrintEngine : IPrintEngine
    {
        public bool ConfirmPrint()
        {
            return true;
        }

        public Size GetPrintableArea()
        {
            // Same size rule as PdfPrintEngine: a fixed size for A4, otherwise the default
            // PrintDialog's printable area, or a fixed fallback if that query throws.
            var paperKind = PrintingValidationManager.Instance.PrintingPaperKind;
            if (paperKind == System.Drawing.Printing.PaperKind.A4)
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
            // BeginInvoke returns at once, so Print returns before the preview opens. The preview
            // is built later on the calling thread's dispatcher, so any exception it raises
            // surfaces there rather than inside the caller's try blocks.
            System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(new Action(
                () =>
                {
                    PrintUtils.CreateAndUseXpsDocument(
                         (doc =>
                         {
                             ShowPrintPreview(doc, description);
                         }), visuals);
                }));

        }

        private static void ShowPrintPreview(XpsDocument doc, string description)
        {
            // NaN width and height leave the viewer to size itself inside its window. Description
            // is kept so it can name the print job if the user prints from the preview.
            var documentViewer = new SafeDocumentViewer
            {
                Width = double.NaN,
                Height = double.NaN,
                Document = doc.GetFixedDocumentSequence(),
                Description = description
            };

            // Manual sizing together with the maximized state opens the preview full size while
            // still allowing the user to resize it. The window also shows in the taskbar.
            var window = new WPFDialog
            {
                Title = UITranslator.GetString(InspireStringKeys.Label_PrintPreview),
                Content = documentViewer,
                SizeToContent = SizeToContent.Manual,
                ResizeMode = ResizeMode.CanResize,
                WindowState = WindowState.Maximized,
                ShowInTaskbar = true
            };

            // ShowDialog blocks until the preview closes, which keeps the XPS document open for as
            // long as it is displayed.
            window.ShowDialog();
        }

        public bool DoPrintingValidationActions()
        {
            return PrintEngineHelpers.DoPrintingValidationActions();
        }

        /// <summary>
        /// Our subclassed DocumentViewer, which turns off the parent window's topmost behaviour while the print dialog is up
        /// (the print dialog's parent is the DocumentViewer's window).
        /// </summary>
        private class SafeDocumentViewer : DocumentViewer
        {
            public string Description { get; set; }

            protected override void OnPrintCommand()
            {
                // The print dialog is owned by the viewer's window. The window's topmost flag and
                // the activation setting of a TopMostDialog are both cleared before the dialog
                // opens and set again afterwards.
                var parentWindow = Window.GetWindow(this);
                try
                {
                    // The window's own Topmost value is saved and restored exactly, while the
                    // activation setting is set back to true.
                    bool topMost = parentWindow.Topmost;
                    parentWindow.Topmost = false;
                    SetTopMostOnActivated(parentWindow, false);
                    
                    var safePrintDialog = new SafePrintDialog();
                    bool? printDialogResult = safePrintDialog.ShowDialog(parentWindow);
                    // Only an explicit OK (true) prints. Cancel or closing the dialog (false or
                    // null) skips printing, but the topmost settings are still restored.
                    if (printDialogResult == true)
                    {
                        safePrintDialog.PrintDocument(Document.DocumentPaginator, Description);
                    }
                    parentWindow.Topmost = topMost;
                    SetTopMostOnActivated(parentWindow, true);
                }
                catch (System.Printing.PrintSystemException ex)
                {
                    // A print system failure is reported, and the preview window is closed.
                    PrintEngineHelpers.HandlePrintException(ex);
                    parentWindow.Close();
                }
                catch (Exception e)
                {
                    // Any other exception is reported, and the preview stays open.
                    PrintEngineHelpers.HandlePrintException(e);
                }
            }

            void SetTopMostOnActivated(Window parentWindow, bool value)
            {
                // Only a TopMostDialog carries the activation setting; any other window is left
                // unchanged.
                var topMostParent = parentWindow as TopMostDialog;
                if (topMostParent != null)
                {
                    topMostParent.SetTopmostOnActivated = value;
                }
            }           
        }
    }
}
