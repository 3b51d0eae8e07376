using System.Globalization;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories
{
    /// <summary>
    /// One row per memory showing its indicator. Checks run in a fixed order, and the first match
    /// wins.
    /// </summary>
    public class DeviceGuideIndictorColumnFactory : MemoryTableColumnFactory
    {
        protected override string GetValue(int index, IMemory memory, IAudiologyInstrument ai)
        {
            if (!memory.Enabled)
            {
                // Auto-streaming memories show "off" even when disabled; other disabled memories
                // show "not available".
                return memory.IsAutoStreamingMemory ?
                    DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideOff) :
                    DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.MainPageNotAvailable);
            }

            //Telephone use indicator based on Server defect 46901.
            if (memory.MemoryEnvironment.IsEnvironmentWithTelephoneIndicator() && ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.TelecoilEvent))
            {
                return GetIndicatorString(ai.IndicatorMgr.Indicators[IndicatorID.TelecoilEvent]);
            }
            else if (ai.Definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily())
            {
                if (memory.IsCustomMemory || memory.IsAutoStreamingMemory)
                {
                    //Handle Mobile indicators first for wireless products.
                    if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.MobileIndicator))
                    {
                        return GetIndicatorString(ai.IndicatorMgr.Indicators[IndicatorID.MobileIndicator]);
                    }
                }
            }

            //If we are a card instrument, the primary memory generally has a TS or iOS indicator assigned to it. 
            //Unfortunately we may have multiple indicators assigned to this memory. 
            //What you see here is a sort of dangerous hack, based on the following facts for card instruments (documented in DE11414):
            //
            // 1) Memory 1 only supports exactly one indicator, the iOS indicator.
            // 2) Memory 6 is the only memory which supports iOS and TS.
            // 3) Memories 2,3,4,and 5 support a telephone type event, which Audio doesn't want to overload at this time so continue to show Telephone instead.
            //
            //In addition, for each of the memories we handle here, we
            //  A) just see *if* the indicator is on, we don't care if it's TS or iOS.
            //  B) *DO* care about the voice phrase, so well show that if applicable.
            //  C) Assume that non beep or chime presentation types are voice, and thus need to have the voice phrase - we use the frequency to represent the voice phrase to keep our enum consistent.
            if (ai.Definition.SupportsAudiologyFeature(AudiologyFeature.CompositeIndicator) && (!memory.IsAutoStreamingMemory || ai.Definition.AudiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily()))
            {
                // Memory indexes beyond 5 keep SmartFavorite1 as the default.
                var indicatorToCheck = IndicatorID.SmartFavorite1Indicator;
                switch (memory.MemoryIndex)
                {
                    case 0: //Primary Memory
                        indicatorToCheck = IndicatorID.SmartFavorite1Indicator;
                        break;
                    case 1: //Secondary Memory
                        indicatorToCheck = IndicatorID.SmartFavorite2Indicator;
                        break;
                    case 2: //Third Memory
                        indicatorToCheck = IndicatorID.SmartFavorite3Indicator;
                        break;
                    case 3:
                        indicatorToCheck = IndicatorID.SmartFavorite4Indicator;
                        break;
                    case 4:
                        indicatorToCheck = IndicatorID.SmartFavorite5Indicator;
                        break;
                    case 5:
                        indicatorToCheck = IndicatorID.SmartFavorite6Indicator;
                        break;
                }
                // The indexer throws if the chosen SmartFavorite indicator is not on the
                // instrument.
                return this.GetIndicatorValueWithTranslatedVoicePhrase(ai, indicatorToCheck);
            }

            //If we are a card instrument, the primary memory generally has either a TS or iOS, but having **BOTH** will cause us to get the wrong data, so check for TS first.
            if (ai.IndicatorMgr.Indicators.ContainsKey(IndicatorID.TextToSpeech) && !memory.IsAutoStreamingMemory)
            {
                var indicatorToCheck = ai.IndicatorMgr.Indicators[IndicatorID.TextToSpeech];
                switch (memory.MemoryIndex)
                {
                    case 0: //TS Primary
                        return GetIndicatorString(indicatorToCheck, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.IndicatorAllMemories));
                    case 1: //TS Secondary
                        return GetIndicatorString(indicatorToCheck, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.IndicatorManualMemoryOnly));
                    case 2: //TS Tertiary
                        return GetIndicatorString(indicatorToCheck, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.IndicatorMemoriesOneandTwo));
                    case 3: //TS Quartary
                        return GetIndicatorString(indicatorToCheck, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.IndicatorMemoriesOneThreeFour));
                    case 4: //TS Quintary
                        return GetIndicatorString(indicatorToCheck, DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.IndicatorMemoriesTwoThreeFive));
                    // Indexes 5 and above fall through and show "off".
                    default: //Individual Instrument Overrides (HA devices, etc.)
                        break;
                }
            }
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideOff);
        }

        protected override string GetColumnName(IAudiologyInstrument ai)
        {
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.IndicatorTTS);
        }

        /// <summary>
        /// Voice rows show the translated phrase without quotes. When the frequency adjustment
        /// offers no translation, the phrase is null and the row shows an empty value.
        /// </summary>
        protected string GetIndicatorValueWithTranslatedVoicePhrase(IAudiologyInstrument ai, IndicatorID id)
        {
            var indicatorToCheck = ai.IndicatorMgr.Indicators[id];
            var supportsTranslatedPhrase = indicatorToCheck.Frequency as ISupportTranslatedVoicePhrases;
            return GetIndicatorString(indicatorToCheck, supportsTranslatedPhrase?.TranslatedPhrase, false);
        }

        //Function to build the indicator string. Assumes implicit context-sensitive knowledge for frequency, presentation types, etc. where appropriate.
        private string GetIndicatorString(IIndicator indicator, string voiceString = "", bool addQuotesToVoiceString = true)
        {
            // Position 1 means the indicator is on; any other position shows "off".
            if (indicator.Enable.Position == 1)
            {
                // Casts the frequency adjustment; other adjustment types would throw.
                switch (((HIABeepTonesFrequencyAdjustmentBase)indicator.Frequency).CurrentPresentationType)
                {
                    case IndicatorPresentationType.Beep:
                    case IndicatorPresentationType.Click:
                        return indicator.Frequency.PerformanceString;
                    case IndicatorPresentationType.Voice:
                    case IndicatorPresentationType.VoiceBeepRepeat:
                        var formatString = addQuotesToVoiceString ? "\"{0}\"" : "{0}";
                        return string.Format(CultureInfo.InvariantCulture.NumberFormat, formatString, voiceString);
                    default:
                        //Ignore anything else.
                        break;
                }
            }
            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideOff);
        }
    }
}
