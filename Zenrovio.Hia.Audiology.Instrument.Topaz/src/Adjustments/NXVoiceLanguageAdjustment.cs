/*
 * Keeps indicators consistent when the frequency tapers change. OnBeforeFrequencyTapersChanged
 * records, for every indicator, whether speech was available and, for beep-tone frequency
 * adjustments, whether the presentation was voice. OnAfterFrequencyTapersChanged compares each
 * indicator with that record. Indicators that gained speech move to a voice position and the
 * global speech default level; indicators that lost speech move off voice presentation and to the
 * global tone default level. It then syncs alert tones and recalculates global state. The two
 * hooks must run as a pair in that order, because the after hook reads the record by key.
 * GetVoiceDataSets separately builds phrase lists from engineering data when voice phrases are
 * supported.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Data;

namespace Zenrovio.Hia.Audiology.Instrument.Topaz.Adjustments
{
    public class NXVoiceLanguageAdjustment : HIAVoiceLanguageAdjustment
    {       
        /// <summary>
        /// Speech availability per indicator as it was before the taper change.
        /// OnAfterFrequencyTapersChanged indexes it directly, so every indicator present afterwards
        /// must have been recorded here.
        /// </summary>
        private Dictionary<IndicatorID, bool> m_speechAvailBefore = new Dictionary<IndicatorID, bool>();
        private double m_averageSpeechLevel;
        private double m_averageToneLevel;
        /// <summary>
        /// Keyed by the frequency adjustment object itself. The value is true when that
        /// adjustment's presentation type was voice before the change. Only beep-tone frequency
        /// adjustments get an entry.
        /// </summary>
        private Dictionary<IAdjustment, bool> _frequencyAdjustmentPositionWasSpeechBefore = new Dictionary<IAdjustment, bool>();
	    /// <summary>
        /// Prepares state before things changed.
        /// </summary>
        protected override void OnBeforeFrequencyTapersChanged()
        {
            m_averageSpeechLevel = ParentInstrument.IndicatorMgr.GlobalSpeech.CurrentAverageLevel();
            m_averageToneLevel = ParentInstrument.IndicatorMgr.GlobalTones.CurrentAverageLevel();

            // Cleared first because Dictionary.Add throws on a repeated key, so a second snapshot
            // would fail without it.
            m_speechAvailBefore.Clear();
            _frequencyAdjustmentPositionWasSpeechBefore.Clear();
            foreach (var indKvp in ParentInstrument.IndicatorMgr.Indicators)
            {
                m_speechAvailBefore.Add(indKvp.Key, ParentInstrument.IndicatorMgr.Indicators[indKvp.Key].IsSpeechAvailable);
                var freqAdj =
                    ParentInstrument.IndicatorMgr.Indicators[indKvp.Key].Frequency as HIABeepTonesFrequencyAdjustmentBase;
                if (freqAdj != null)
                {
                    // Add throws if two indicators share one frequency adjustment instance, so
                    // each beep-tone frequency adjustment is expected to belong to a single
                    // indicator.
                    _frequencyAdjustmentPositionWasSpeechBefore.Add(freqAdj, freqAdj.CurrentPresentationType.IsVoice());
                }
            }
        }

        /// <summary>
        /// Adjust the indicator levels and presentation types.  We basically
        /// take a look at what indicators don't currently have the
        /// speech indicator available.  For those that don't, we
        /// will set the presentation type to voiced indicator.  For
        /// those that do, we adjust the presentation type to not use
        /// voice.
        /// </summary>
        protected override void OnAfterFrequencyTapersChanged()
        {
            var indMgr = ParentInstrument.IndicatorMgr;
            foreach (var ind in indMgr.Indicators.Keys)
            {
                var indicator = indMgr.Indicators[ind];
                var speechNow = indicator.IsSpeechAvailable;
                // For example, before=false and now=true gives changedToSpeech; before=true and
                // now=true sets neither flag, and that indicator is left untouched apart from the
                // final recalculation.
                var changedToSpeech = !m_speechAvailBefore[ind] && speechNow;
                var changedFromSpeech = m_speechAvailBefore[ind] && !speechNow;
                // The position is captured before any branch changes it, so the sync below can
                // tell whether the frequency position moved. The hard cast requires every
                // indicator frequency to be an IPositionAdjustment.
                var pos = ((IPositionAdjustment) indicator.Frequency).Position;

                var toneAdj = indicator.Frequency as HIABeepTonesFrequencyAdjustmentBase;

                if (changedToSpeech)
                {
                    // The first matching case wins: a memory voice-phrase adjustment (only when
                    // the instrument supports voice phrases), then a fall-management frequency,
                    // and otherwise a plain jump to the last taper position.
                    if (this.ParentHIAInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VoicePhrases) &&
                        indicator.Frequency is IMemoryVoicePhraseAdjustment)
                    {
                        ((IMemoryVoicePhraseAdjustment)indicator.Frequency).SetDefaultIndicatorForMemoryCurrentEnvironment();
                    }
                    else if (indicator.Frequency is IFallManagementIndicatorFrequency)
                    {
                        ((IFallManagementIndicatorFrequency)indicator.Frequency).EnableSpeech();
                    }
                    else
                    {
                        // Not all these will have a speech position, so
                        // it could crash.  Just default to the last
                        // element in the taper.
                        ((IPositionAdjustment)indicator.Frequency).Position =
                            indicator.Frequency.Taper.Count - 1;
                    }

                    // The level is moved only after the frequency branch has run.
                    UpdateIndicatorLevelToAverageSpeechLevel(ind, indicator);
                }
                else if (changedFromSpeech)
                {
                    // Only a beep-tone frequency that is still presenting voice is moved; any
                    // other frequency keeps its position and only has its level changed.
                    if (toneAdj != null && toneAdj.CurrentPresentationType.IsVoice())
                    {
                        //if we changed and the current presentation is set to voice, then
                        //set the presentation type to none.
                        if (ind == IndicatorID.Spare1 || ind == IndicatorID.Spare2 || (ind >= IndicatorID.Memory1 && ind <= IndicatorID.Memory4))
                        {
                            // The Memory range test relies on the IndicatorID enum ordering, which
                            // puts Memory2 and Memory3 between Memory1 and Memory4.
                            toneAdj.Position = 3;
                        }
                        else
                            toneAdj.Position = 0;
                    }

                    UpdateIndicatorLevelToAverageToneLevel(ind, indicator);
                }

                // Sync the low alert tone presentation type, if applicable.
                var toneIndFreq = indMgr.Indicators[ind].Frequency as HIABeepTonesFrequencyAdjustmentBase;
                // The sync runs only when the branch above left the frequency position equal to
                // the captured one, for example a lost-speech indicator whose presentation was not
                // voice. It passes the voice flag recorded before the change and the voice flag
                // now. The lookup needs the adjustment to have been a beep-tone frequency during
                // the snapshot.
                if (toneIndFreq != null && (changedToSpeech || changedFromSpeech) && ((IPositionAdjustment)indicator.Frequency).Position == pos)
                {
                    toneIndFreq.SyncAlertAdjustmentAfterPositionChange(_frequencyAdjustmentPositionWasSpeechBefore[toneIndFreq], toneIndFreq.CurrentPresentationType.IsVoice(), true);
                }
            }

            // Re-evaluate
            indMgr.RecalcGlobal();
        }

        /// <summary>
        /// use current speech level and instrument gain curves for indicator
        /// </summary>
        /// <param name="ind">given indicator</param>
        /// <param name="indicator">given consumer object</param>
        private void UpdateIndicatorLevelToAverageSpeechLevel(IndicatorID ind, IIndicator indicator)
        {
            // Beep-tone level adjustments first recompute their tone levels for this indicator,
            // and then the position is snapped. The target is GlobalSpeech.DefaultLevel, not the
            // average captured earlier. FindNearestPositionForValue picks the closest taper step.
            var hiaToneLevel = indicator.Level as HIABeepTonesLevelAdjustmentBase;
            if (hiaToneLevel != null)
            {
                hiaToneLevel.CalculateToneLevels(ind);
            }

            ((IPositionAdjustment)indicator.Level).Position = indicator.Level.Taper.FindNearestPositionForValue(ParentInstrument.IndicatorMgr.GlobalSpeech.DefaultLevel);
        }

        /// <summary>
        /// Mirrors UpdateIndicatorLevelToAverageSpeechLevel, but snaps to the taper position
        /// nearest GlobalTones.DefaultLevel.
        /// </summary>
        private void UpdateIndicatorLevelToAverageToneLevel(IndicatorID ind, IIndicator indicator)
        {
            var hiaToneLevel = indicator.Level as HIABeepTonesLevelAdjustmentBase;
            if (hiaToneLevel != null)
            {
                hiaToneLevel.CalculateToneLevels(ind);
            }

            ((IPositionAdjustment)indicator.Level).Position = indicator.Level.Taper.FindNearestPositionForValue(ParentInstrument.IndicatorMgr.GlobalTones.DefaultLevel);
        }

        /// <summary>
        /// For Core 2.8.1, this is where we decide if we should be getting phrases from the new eng tables.  OPUS will be on 
        /// the older tables, but upstream tatra100 products (like topaz2.1.7-2.1.8) will be on the new tables.
        /// </summary>
        protected override void GetVoiceDataSets(int voiceSetID)
        {

            // Without the VoicePhrases feature, the base class loads the phrase data instead.
            if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.VoicePhrases))
            {
                var factory = new EngineeringDataFactory();
                // The factory result is cast with as and dereferenced at once, so the factory must
                // return an IVoiceData3.
                var tbl = (factory.Create("IVoiceData") as IVoiceData3).GetVoiceSetPhrases(voiceSetID);
                m_voicePhraseData = new List<AdjustmentPhraseType>();

                // One AdjustmentPhraseType is produced for every PresentationBeepToneAdjustment
                // value, with an empty phrase list when no row matches. The whole table is scanned
                // once per enum value.
                foreach (PresentationBeepToneAdjustment advoiceType in Enum.GetValues(typeof(PresentationBeepToneAdjustment)))
                {
                    AdjustmentPhraseType phraseType = new AdjustmentPhraseType 
                    {
                        VoiceSetPhrases =  new List<VoiceSetPhrase>(),
                        VoicePhraseAdjustmentType = advoiceType
                    };

                    foreach (DataRow row in tbl.Rows)
                    {
                        // The int casts require these columns to hold boxed ints; any other type
                        // throws InvalidCastException.
                        if ((int)row["VOICEPHRASETYPE"] == (int)advoiceType)
                        {
                            string phraseText = null;

                            // Use custom chinese phrases
                            if (voiceSetID == 202 ||
                                voiceSetID == 203) 
                            {
                                // The substitution applies only to voice sets 202 and 203 under
                                // the zh-TW locale. The mapping is looked up by the row's
                                // VOICEPHRASEMASTER.
                                if (AudiologyTranslator.Locale() == "zh-TW") 
                                {
                                    // If the lookup fails phraseText stays null, so the table text
                                    // below is used.
                                    if (ChineseTraditionalTextVoicePhraseMasterMappings.TryGetValue((int)row["VOICEPHRASEMASTER"], out phraseText))
                                        phraseText = @"""" + phraseText + @"""";
                                }
                            }

                            // Any row that got no substitute falls back to the table text.
                            if (string.IsNullOrEmpty(phraseText))
                            {
                                // The text is wrapped in literal double quotes; table text abc
                                // becomes "abc" with the quote characters included.
                                phraseText = @"""" + (string)row["TEXT"] + @"""";
                            }

                            // A DBNull ENVIRONMENTID becomes a null DefaultEnvironmentID; any
                            // other value must be an int.
                            var phrase = new VoiceSetPhrase
                            {
                                Index = (int)row["VOICESETINDEX"],
                                Text = phraseText,
                                VoicePhraseID = (int)row["VOICEPHRASEID"],
                                VoicePhraseMaster = (int)row["VOICEPHRASEMASTER"],
                                VoicePhraseType = (int)row["VOICEPHRASETYPE"],
                                DefaultEnvironmentID = row["ENVIRONMENTID"] == DBNull.Value ? null : (int?)row["ENVIRONMENTID"]
                            };

                            phraseType.VoiceSetPhrases.Add(phrase);
                        }
                    }

                    m_voicePhraseData.Add(phraseType);
                }
            }
            else
            {
                base.GetVoiceDataSets(voiceSetID);
            }
        }

        /// <summary>
        /// To replicate tatra 1.1.6 phrase data
        /// </summary>
        public static readonly Dictionary<int, string> ChineseTraditionalTextVoicePhraseMasterMappings = new Dictionary<int, string>
        {
            { 13, "一" },
            { 14, "二" },            
            { 15, "三" },
            { 16, "四" },
            { 28, "語言" },
            { 29, "噪音" },
            { 30, "安靜" },
            { 31, "日常使用" },
            { 32, "家" },
            { 33, "廚房" },
            { 34, "劇院" },
            { 35, "酒吧" },
            { 36, "宗教場所" },
            { 37, "工作" },
            { 38, "火車" },
            { 39, "健身房" },
            { 40, "高爾夫球" },
            { 41, "學校" },
            { 42, "辦公室" },
            { 43, "耳鳴" },
            { 44, "正常活動" },
            { 45, "會議" },
            { 46, "吵雜人群" },
            { 47, "餐廳" },
            { 48, "汽車" },
            { 49, "禮堂" },
            { 50, "音樂" },
            { 51, "電視" },
            { 52, "戶外" },
            { 53, "靜音" },
            { 54, "同步匯流" },
            { 55, "線圈" },
            { 56, "主要的" },
            { 59, "自動" },
            { 3, "電池" },
              { 17, "電話" },
            { 58, "手機" },
        };
    }
}
