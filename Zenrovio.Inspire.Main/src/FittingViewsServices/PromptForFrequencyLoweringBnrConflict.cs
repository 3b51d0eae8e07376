/*
 * Handles the conflict between binaural noise reduction and frequency lowering. Two prompts ask
 * the user to resolve it and record the answer through TrackData. The checks read adjustment
 * positions, with position 1 meaning enabled. A check without an index uses the memory reported by
 * the current memory index provider at call time. Any null along the instrument, memory and
 * adjustment chain makes a check return false instead of throwing.
 */
using System.ComponentModel.Composition;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.Main.FittingViewsServices
{
    [Export(typeof(IPromptForFrequencyLoweringBnrConflict))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PromptForFrequencyLoweringBnrConflict : IPromptForFrequencyLoweringBnrConflict
    {
        private readonly FittingModel _fittingModel;
        private readonly ICurrentMemoryIndexProvider _memoryProvider;

        [ImportingConstructor]
        public PromptForFrequencyLoweringBnrConflict(FittingModel fittingModel, ICurrentMemoryIndexProvider currentMemoryProvider)
        {
            _fittingModel = fittingModel;
            _memoryProvider = currentMemoryProvider;
        }

        /// <summary>
        /// Returns true only when the answer equals the Yes text; any other result, such as a
        /// closed dialog, gives false.
        /// </summary>
        public bool PromptUserToChangeBnr()
        {
            var noButtonText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ButtonTextNo);
            var yesButtonText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ButtonTextYes);
            var result =
                SimpleCustomWpfMessageBox.ShowWithCustomButtons(UITranslator.GetString(InspireStringEnums.InspireStringKeys.BnrAndFreqLoweringConflict_Message1),
                    string.Empty, yesButtonText,
                    true, noButtonText, false,
                    CustomMessageBoxIcon.Question,
                    "FrequencyLoweringBnrConflictResponseDialog");
            bool turnBnrOn = result == yesButtonText;
            // The choice is tracked before returning, so every answer is recorded.
            TrackData.TrackBNRFrequencyTranslationConflict("BNR Enable attempted while Frequency Translation is enabled",
                                                           turnBnrOn ? "Frequency Translation Chosen" : "BNR Chosen");
            return turnBnrOn;
        }

        /// <summary>
        /// Here the No text goes in the first button slot and Yes in the second. True is returned
        /// only when the answer equals the No text.
        /// </summary>
        public bool PromptUserToChangeFrequencyLowering()
        {
            var noButtonText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ButtonTextNo);
            var yesButtonText = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ButtonTextYes);
            var result =
                SimpleCustomWpfMessageBox.ShowWithCustomButtons(UITranslator.GetString(InspireStringEnums.InspireStringKeys.BnrAndFreqLoweringConflict_Message1),
                    string.Empty, noButtonText,
                    true, yesButtonText, false,
                    CustomMessageBoxIcon.Question,
                    "BnrFrequencyLoweringConflictResponseDialog");
            bool turnOffBnr = result == noButtonText;
            TrackData.TrackBNRFrequencyTranslationConflict("Frequency Translation Enable attempted while BNR is enabled",
                                                           turnOffBnr ? "BNR Chosen" : "Frequency Translation Chosen");
            return turnOffBnr;
        }

        public bool IsBnrEnabled(Side side)
        {
            // Checks one side in the current memory only. For example, with current index 1 and
            // that left memory's BinauralNoiseReductionEnabled at position 1,
            // IsBnrEnabled(Side.Left) returns true.
            return _fittingModel.GetFittingInstrument(side)?.Instrument?.GetMemory(_memoryProvider.CurrentMemoryIndex)?.Adjustments["BinauralNoiseReductionEnabled"]?.Position == 1;
        }

        /// <summary>
        /// True if either side's memory at this index has FrequencyTranslationEnabled at position
        /// 1. A missing instrument or memory on a side is skipped.
        /// </summary>
        public bool IsFrequencyLoweringEnabled(int memoryIndex)
        {
            foreach (var side in Side.Both.GetSingleSideIterator())
            {
                if (_fittingModel.GetFittingInstrument(side)?.Instrument?.GetMemory(memoryIndex)?.Adjustments["FrequencyTranslationEnabled"]?.Position == 1)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reads the provider's current memory index at call time and delegates to the indexed
        /// overload.
        /// </summary>
        public bool IsFrequencyLoweringEnabled()
        {
            return IsFrequencyLoweringEnabled(_memoryProvider.CurrentMemoryIndex);
        }
    }
}
