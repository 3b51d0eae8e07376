/*
 * Keeps indicator frequency and level settings consistent when the voice-language frequency tapers
 * change. OnBeforeFrequencyTapersChanged records, for each indicator, whether speech is available
 * and whether its beep-tone frequency adjustment presents voice. OnAfterFrequencyTapersChanged
 * compares against that record, so the before hook must run first for the same indicators. An
 * indicator that gains speech moves to speech settings, and one that loses it moves to tone
 * settings.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Hydra.Adjustments
{
    public class HydraVoiceLanguageAdjustment : HIAVoiceLanguageAdjustment
    {
        /// <summary>
        /// Speech availability per indicator, taken before the taper change and read back after it.
        /// </summary>
        private Dictionary<IndicatorID, bool> _speechAvailBefore   = new Dictionary<IndicatorID, bool>();
        /// <summary>
        /// Whether each beep-tone frequency adjustment presented voice before the change. It is
        /// keyed by the adjustment object and filled only for indicators whose frequency is that
        /// type.
        /// </summary>
        private Dictionary<IAdjustment, bool> _frequencyAdjustmentPositionWasSpeechBefore = new Dictionary<IAdjustment, bool>();
        private double _averageSpeechLevel;
        private double _averageToneLevel;

        protected override void OnBeforeFrequencyTapersChanged()
        {
            _averageSpeechLevel = ParentInstrument.IndicatorMgr.GlobalSpeech.CurrentAverageLevel();
            _averageToneLevel = ParentInstrument.IndicatorMgr.GlobalTones.CurrentAverageLevel();

            // Both records are cleared so Add cannot hit a key left over from an earlier change.
            _frequencyAdjustmentPositionWasSpeechBefore.Clear();
            _speechAvailBefore.Clear();
            foreach (IndicatorID theID in ParentInstrument.IndicatorMgr.Indicators.Keys)
            {
                _speechAvailBefore.Add(theID, ParentInstrument.IndicatorMgr.Indicators[theID].IsSpeechAvailable);

                HIABeepTonesFrequencyAdjustmentBase freqAdj = ParentInstrument.IndicatorMgr.Indicators[theID].Frequency as HIABeepTonesFrequencyAdjustmentBase;
                if (freqAdj != null)
                {
                    _frequencyAdjustmentPositionWasSpeechBefore.Add(freqAdj, freqAdj.CurrentPresentationType.IsVoice());
                }
            }
        }

        protected override void OnAfterFrequencyTapersChanged()
        {
            IndicatorManager im = ParentInstrument.IndicatorMgr;
            foreach (IndicatorID theID in im.Indicators.Keys)
            {
                IIndicator indicator = im.Indicators[theID];
                bool speechAvail = indicator.IsSpeechAvailable;
                // A switch is detected only when availability changed. An indicator missing from
                // the record makes this lookup throw.
                bool switchedToSpeech = !_speechAvailBefore[theID] && speechAvail;
                bool switchedToTones = _speechAvailBefore[theID] && !speechAvail;

                int originalPosition = indicator.Frequency.Position;

                HIABeepTonesFrequencyAdjustmentBase freqAdj = ParentInstrument.IndicatorMgr.Indicators[theID].Frequency as HIABeepTonesFrequencyAdjustmentBase;

                // When speech is gained, the frequency goes to the last taper entry, for example
                // position 4 for a five-entry taper.
                if (switchedToSpeech)
                {
                    (indicator.Frequency).Position = indicator.Frequency.Taper.Count - 1;
                    UpdateIndicatorLevelToAverageSpeechLevel(theID, indicator);
                }
                else if (switchedToTones)
                {
                    // Left and Right move to position 3 and any other indicator to 0, but only if
                    // the adjustment still presents voice.
                    if ((freqAdj != null) && freqAdj.CurrentPresentationType.IsVoice())
                    {
                        switch (theID)
                        {
                            case IndicatorID.Left:
                            case IndicatorID.Right:
                                freqAdj.Position = 3;
                                break;
                            default:
                                freqAdj.Position = 0;
                                break;
                        }
                    }
                    UpdateIndicatorLevelToAverageToneLevel(theID, indicator);
                    
                }

                HIABeepTonesFrequencyAdjustmentBase freqAdjFinal = ParentInstrument.IndicatorMgr.Indicators[theID].Frequency as HIABeepTonesFrequencyAdjustmentBase;
                // Syncing here runs only after a switch that left the position unchanged, for
                // example an indicator that was already at the last entry when speech became
                // available.
                if (freqAdjFinal != null
                    && ((switchedToSpeech | switchedToTones) && (indicator.Frequency.Position == originalPosition)))
                {
                    freqAdjFinal.SyncAlertAdjustmentAfterPositionChange(
                        _frequencyAdjustmentPositionWasSpeechBefore[freqAdjFinal],
                        freqAdjFinal.CurrentPresentationType.IsVoice(),
                        true);
                }

            }
        }

        protected override void DisableCertainVoiceLanguages(int newPosition, Taper taper)
        {
            // Disables the taper entry whose value is 0, if there is one, then applies the base
            // rules.
            int japaneseIndex = taper.IndexOf(0);
            if (japaneseIndex >= 0)
            {
                // A new array is built and assigned back, so the change goes through the
                // EnabledStates setter instead of editing the current array in place.
                bool[] enabledStates = new bool[taper.EnabledStates.Length];
                taper.EnabledStates.CopyTo(enabledStates, 0);
                enabledStates[japaneseIndex] = false;
                taper.EnabledStates = enabledStates;
            }

            base.DisableCertainVoiceLanguages(newPosition, taper);
        }

        private void UpdateIndicatorLevelToAverageSpeechLevel(IndicatorID ind, IIndicator indicator)
        {
            HIABeepTonesLevelAdjustmentBase levelAdj = indicator.Level as HIABeepTonesLevelAdjustmentBase;
            if (levelAdj != null)
            {
                levelAdj.CalculateToneLevels(ind);
            }
            // Picks the level taper position closest to the global speech default level.
            indicator.Level.Position = indicator.Level.Taper.FindNearestPositionForValue(ParentInstrument.IndicatorMgr.GlobalSpeech.DefaultLevel);
        }

        private void UpdateIndicatorLevelToAverageToneLevel(IndicatorID ind, IIndicator indicator)
        {
            HIABeepTonesLevelAdjustmentBase levelAdj = indicator.Level as HIABeepTonesLevelAdjustmentBase;
            if (levelAdj != null)
            {
                levelAdj.CalculateToneLevels(ind);
            }
            // Works like the speech path but targets the global tones default level.
            indicator.Level.Position = indicator.Level.Taper.FindNearestPositionForValue(ParentInstrument.IndicatorMgr.GlobalTones.DefaultLevel);
        }



    }
}
