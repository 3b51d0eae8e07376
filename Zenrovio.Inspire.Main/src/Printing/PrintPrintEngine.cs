/*
 * Print engine that sends reports to a printer. It is built on WPF's PrintDialog itself, so
 * ConfirmPrint, GetPrintableArea and printing all use the same dialog instance and the printer
 * settings it holds. Failures while printing are logged and shown through PrintEngineHelpers
 * instead of reaching the caller.
 */
using System;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls;
using System.Collections.Generic;
using System.Printing;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Managers;
using System.Windows.Xps.Packaging;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Printing
{
    public class PrintPrintEngine : PrintDialog, IPrintEngine
    {
        public bool ConfirmPrint()
        {
            // ShowDialog returns null or false when the user cancels, and GetValueOrDefault turns
            // both into false.
            return ShowDialog().GetValueOrDefault();
        }

        /// <summary>
        /// Returns the size of the printable area.
        /// </summary>
        /// <returns></returns>
        public Size GetPrintableArea()
        {
            // Reads the dialog's current printable area, so it reflects whatever printer and
            // ticket the dialog holds at that moment.
            return new Size(PrintableAreaWidth, PrintableAreaHeight);
        }

        public void Print(string description, params Visual[] visuals)
        {
            try
            {
                // Exceptions from building the XPS document are caught here. Failures in the
                // printing call are caught one level down in the private overload. Both are
                // reported through HandlePrintException and not rethrown.
                PrintUtils.CreateAndUseXpsDocument(
               (doc =>
               {
                   var pager = PrintUtils.GetDocumentPaginator(doc);
                   Print(pager, description);
               }), visuals);
            }
            catch (Exception e)
            {
                PrintEngineHelpers.HandlePrintException(e);
            }
        }

        private void Print(DocumentPaginator document, string description)
        {
            try
            {
                PrintDocument(document, description);
            }
            catch (Exception e)
            {
                PrintEngineHelpers.HandlePrintException(e);
            }
        }

        public bool DoPrintingValidationActions()
        {
            PrintingValidationManager.Instance.ReValidateSettings();
            // When printing is available, the shared preview check must also pass. Otherwise an
            // error box says the print dialog cannot be shown, and false stops the print.
            if (PrintingValidationManager.Instance.PrintingAvailable)
            {
                return PrintEngineHelpers.DoPrintingValidationActions();
            }
            SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.Information_Cannot_Display_Print_Dialog),
                                      UITranslator.GetString(InspireStringKeys.FailedToOpenPrintDialog),
                                      System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Error);
            return false;
        }
    }
}
