/*
 * Handles the conflict between auto sleep and tinnitus settings. Two checks scan the fitting
 * instruments of both sides, and two prompts ask the user through a custom message box which
 * setting should win. The checks read adjustments by name and treat position 1 as enabled. A side
 * with no fitting instrument is skipped. The auto sleep prompt also raises AutoSleepPromptDeclined
 * when refused.
 */
using System.ComponentModel.Composition;
using Zenrovio.Inspire.FittingViews.WPF;
using System;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.Main.FittingViewsServices
{
    [Export(typeof(IPromptForAutoSleepTinnitusConflict))]
	[PartCreationPolicy(CreationPolicy.NonShared)]
    public class PromptForAutoSleepTinnitusConflict : IPromptForAutoSleepTinnitusConflict
    {
        private readonly FittingModel _fittingModel;

        [ImportingConstructor]
        public PromptForAutoSleepTinnitusConflict(FittingModel fittingModel)
        {
            _fittingModel = fittingModel;
        }

        /// <summary>
        /// Raised only from ShowPromptToAcceptAutoSleepEnable, and only when the user picks No.
        /// </summary>
        public event EventHandler AutoSleepPromptDeclined;

        public bool ShowPromptToAcceptAutoSleepEnable()
        {
            // The answer is matched against this translated caption, so the result compares button
            // texts rather than a fixed code.
            var noButtonText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ButtonTextNo);
            var result =
                SimpleCustomWpfMessageBox.ShowWithCustomButtons(UITranslator.GetString(InspireStringEnums.InspireStringKeys.AutoSleepTinnitus_Conflict_Message1),
                                                                UITranslator.GetString(InspireStringEnums.InspireStringKeys.AutoSleepTinnitus_Conflict_Message2),
                                                                UITranslator.GetString(InspireStringEnums.InspireStringKeys.ButtonTextTurnOnAutoSleep),
                                                                false, noButtonText, true,
                                                                CustomMessageBoxIcon.Question,
                                                                "AutoSleepTinnitusConflictResponseDialog");
            // True means the user pressed No; every other answer, including pressing the Turn on
            // Auto Sleep button, counts as accepting the change.
            var dontChangeSelected = result == noButtonText;
            // The event is raised when the user chose No, and true is returned when auto sleep
            // may be turned on.
            if (dontChangeSelected)
            {
                AutoSleepPromptDeclined?.Invoke(this, new EventArgs());
            }
            return !dontChangeSelected;
        }

        /// <summary>
        /// Scans every memory of both instruments and stops at the first one whose TinnitusEnabled
        /// adjustment is at position 1. A null lookup, or no instruments at all, leaves the result
        /// false.
        /// </summary>
        public bool IsTinnitusEnabledInAnyMemory()
        {
            foreach (var side in Side.Both.GetSingleSideIterator())
            {
                var instrument = _fittingModel.GetFittingInstrument(side)?.Instrument;
                if (instrument != null)
                {
                    foreach (var memory in instrument.GetAllMemories())
                    {
                        // The cast is a direct cast, so an adjustment under this name that is not
                        // an IPositionAdjustment throws InvalidCastException.
                        if (((IPositionAdjustment)memory.Adjustments["TinnitusEnabled"])?.Position == 1)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Auto sleep is read from instrument-level adjustments, not per memory, so one check per
        /// side is enough. Either side at position 1 makes the result true.
        /// </summary>
        public bool IsAutoSleepEnabled()
        {
            foreach (var side in Side.Both.GetSingleSideIterator())
            {
                var instrument = _fittingModel.GetFittingInstrument(side)?.Instrument;
                if (instrument != null)
                {
                    if (((IPositionAdjustment)instrument.Adjustments["AutoSleepEnabled"])?.Position == 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Uses the same buttons as the auto sleep prompt with different messages. It returns true
        /// when the user pressed No and raises no event.
        /// </summary>
        public bool ShowPromptToAcceptTinnitusEnable()
        {
            var noButtonText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ButtonTextNo);
            var result =
                SimpleCustomWpfMessageBox.ShowWithCustomButtons(
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.AutoSleepTinnitus_Conflict_Message3),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.AutoSleepTinnitus_Conflict_Message4),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ButtonTextTurnOnAutoSleep),
                    false, noButtonText, true,
                    CustomMessageBoxIcon.Question,
                    "TinnitusAutoSleepConflictResponseDialog");
            var dontChangeSelected = result == noButtonText;
            return dontChangeSelected;
        }
    }
}
