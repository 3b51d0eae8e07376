using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog;

namespace Zenrovio.Inspire.Main.Printing
{
    /// <summary>
    /// Report initializers set the required print mode and then call the appropriate
    /// report director to create the report.
    /// </summary>
    public abstract class ReportInitializer
    {
        /// <summary>
        /// Both fields are shared with subclasses, which read report options and controller state
        /// from them.
        /// </summary>
        protected InspireFittingController _controller;
        protected IList<ReportOption> _options;

        /// <summary>
        /// Do not make public, it must not be called outside of Print
        /// </summary>
        /// <param name="printEngine"></param>
        /// <returns></returns>
        protected abstract bool PrintReport(IPrintEngine printEngine);

        public ReportInitializer(InspireFittingController controller, IList<ReportOption> options)
        {
            _controller = controller;
            _options = options;
        }

        /// <summary>
        /// This is the only method that should be called for Print
        /// </summary>
        /// <param name="printEngine"></param>
        /// <returns></returns>
        public bool Print(IPrintEngine printEngine)
        {
            try
            {
                // Checks run in order: the engine's checks first, then the report's own; either
                // one can cancel the print before any model state changes.
                if (!printEngine.DoPrintingValidationActions())
                    return false;

                if (!PassesReportValidation())
                    return false;

                // Each side may be absent, so each instrument is set to print mode only if it is
                // present.
                if (_controller?.LeftInstrument?.Instrument != null)
                    _controller.LeftInstrument.Instrument.Model.PrintMode = PrintMode.PrintOrExport;
                if (_controller?.RightInstrument?.Instrument != null)
                    _controller.RightInstrument.Instrument.Model.PrintMode = PrintMode.PrintOrExport;

                return PrintReport(printEngine);
            }
            finally
            {
                // The effect-update suspension is always cleared, even when validation fails or
                // printing throws.
                if (AppController.Instance.CounselingToolsController != null)
                    AppController.Instance.CounselingToolsController.Model.SuspendEffectUpdate = false;
            }
        }

        /// <summary>
        /// Subclasses override this to ask the user before printing; returning false cancels the
        /// print.
        /// </summary>
        public virtual bool PassesReportValidation()
        {
            return true;
        }

        /// <summary>
        /// Returns the checkbox value for the specified option element in the options collection. 
        /// </summary>
        protected bool GetOptionValueAt(int elementIndex)
        {
            // Make sure the user has selected the specified option
            if (_options.Count() > elementIndex)
                return _options[elementIndex]?.IsChecked ?? false;

            return false;
        }
    }
}
