/*
 * Prints the verification report, which needs the graph in a specific display mode. PrintReport
 * records the current graph type, input stimulus, coupler and curve flags. Unless the real-time
 * view or that mode is already active, it switches to Stim65DBSpl frequency output on ZeroCC. It
 * then lets VerificationReportDirector print and restores the recorded mode in a finally block.
 * PassesReportValidation runs earlier, from the base Print, and lets the user cancel when more
 * than seven real-time captures are visible.
 */
using System.Collections.Generic;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.CustomPrintDialog;
using Zenrovio.Inspire.Main.Directors.Wpf;
using Zenrovio.Hia.Audiology;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Printing
{
    public class VerificationReportInitializer : ReportInitializer
    {
        public VerificationReportInitializer(InspireFittingController controller, IList<ReportOption> options)
            : base(controller, options)
        {
        }

        protected override bool PrintReport(IPrintEngine printEngine)
        {
            // First, save off the current settings
            GraphDisplayType graphType = _controller.GraphDisplayModeMediator.CurrentGraphDisplayType;
            // All current values are read before anything changes, so the finally block can
            // restore them.
            InputStimulus inputStimulus = _controller.FittingModel.FittingDataManager.InputStimulus;

            Coupler coupler = _controller.FittingModel.FittingDataManager.Coupler;
            bool showMultiCurve = _controller.GraphDisplayModeMediator.ShowingMultiCurve;
            bool showForAverageLevel = _controller.GraphDisplayModeMediator.ShowingInputStimulus;
            // RT mode means either the real-time view is presented, or the graph already shows
            // Stim65DBSpl, FrequencyOutput and ZeroCC together. Because && binds tighter than ||,
            // FrequencyOutput on ZeroCC with a different stimulus is not RT mode, and the display
            // is switched.
            bool isInRTMode = _controller.RealTimePresentationMediator.IsRealTimeViewPresented ||
                              inputStimulus == InputStimulus.Stim65DBSpl && graphType == GraphDisplayType.FrequencyOutput && coupler == Coupler.ZeroCC;

            try
            {
                // Set the required mode, if not already in RT mode..
                if (!isInRTMode)
                {
                    // The temporary mode turns multi-curve off and passes null for the last two
                    // settings.
                    _controller.GraphDisplayModeMediator.SetDefaultDisplayMode(
                        new GraphDisplayModeChange(InputStimulus.Stim65DBSpl,
                                                   GraphDisplayType.FrequencyOutput,
                                                   false,
                                                   Coupler.ZeroCC,
                                                   null,
                                                   null
                        ));
                }

                // Now build and print the report
                var dir = new VerificationReportDirector(_controller);
                // The restore sits in finally, so the original display comes back even if the
                // director throws. Both the switch and the restore happen only when isInRTMode is
                // false.
                return dir.PrintReport(printEngine);
            }
            finally
            {
                // Restore the current settings after printing
                if (!isInRTMode)
                {
                    // The restore passes showForAverageLevel where the temporary change passed
                    // null, and passes null for the last setting in both calls.
                    _controller.GraphDisplayModeMediator.SetDefaultDisplayMode(
                        new GraphDisplayModeChange(inputStimulus,
                                                   graphType,
                                                   showMultiCurve,
                                                   coupler,
                                                   showForAverageLevel,
                                                   null
                        ));
                }
            }
        }

        public override bool PassesReportValidation()
        {
            if (_controller != null)
            {
                // The user is asked only when a controller exists and more than seven captures are
                // visible. With no controller, validation passes.
                if (_controller.RealTimePresentationMediator.RealTimeDisplayManager.RealTimeCaptureManager.AreThereMoreThanSevenVisibleCaptures)
                {
                    string message = UITranslator.GetString(InspireStringKeys.Information_CurvesCombinationError);
                    string caption = UITranslator.GetString(InspireStringKeys.Information_RealTimeCurveCombinationValidationTitle);

                    string stringKeyContinue = UITranslator.GetString(InspireStringKeys.Information_RealtTimeVerificationExplanationContinue);
                    string stringKeyCancel = UITranslator.GetString(InspireStringKeys.Information_RealTimeVerificationExplanationCancel);

                    // The custom box returns the label of the chosen button, so the result is
                    // compared with the translated cancel text. Any other result lets printing go
                    // ahead.
                    string choice = SimpleCustomWpfMessageBox.ShowWithCustomButtons(message, caption, stringKeyContinue, true, stringKeyCancel, false,
                                                         CustomMessageBoxIcon.Warning);
                    if( choice == stringKeyCancel)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

    }


}
