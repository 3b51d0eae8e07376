/*
 * Shared helpers for print engines. One logs a print failure and shows a translated error box. The
 * other re-checks printing settings and returns false when the preview is not correct. All three
 * engines delegate their validation to the second helper, PrintPrintEngine only when printing is
 * available. Its result decides whether ReportInitializer.Print continues.
 */
using System;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Managers;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Printing
{
    /// <summary>
    /// Helpers for print engines.
    /// </summary>
    static class PrintEngineHelpers
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(PrintEngineHelpers));

        internal static void HandlePrintException(Exception exception)
        {
            // The exception goes to the log. The message box shown to the user contains only
            // translated text, not the exception details.
            _log.Error("Exception thrown while printing", exception);
            SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringKeys.Printing_Error_Message),
                                      UITranslator.GetString(InspireStringKeys.PrintError),
                                      System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Error);
        }

        public static bool DoPrintingValidationActions()
        {
            // Settings are revalidated before IsCorrectPreview is read, so the check reflects the
            // current state. On failure the user sees a warning and false is returned, which stops
            // ReportInitializer.Print before any report is built.
            PrintingValidationManager.Instance.ReValidateSettings();
            if (!PrintingValidationManager.Instance.IsCorrectPreview)
            {
                SimpleCustomWpfMessageBox.Show(
                       UITranslator.GetString(InspireStringKeys.Printing_PreviewIsNotCorrect),
                       UITranslator.GetString(InspireStringKeys.Printing_PreviewIsNotCorrectTitle),
                       System.Windows.Forms.MessageBoxButtons.OK,
                       CustomMessageBoxIcon.Warning);
                return false;
            }
            return true;
        }
    }
}
