/*
 * Holds what is needed to show and play one indicator: its ID, tone sequence, voice indicator and
 * a label, plus an optional text-to-speech phrase, memory index and telephone support.
 * Constructors that take string keys translate them once and store the resulting text, so an
 * existing instance keeps the language in use when it was built. The two-label constructor keeps a
 * delegate that Label calls on every read to choose between the primary and alternate text.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using InspireStringEnums;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Indicators
{
    public class IndicatorAttributes
    {
        private string _primaryLabel;
        private string _alternateLabel;
        /// <summary>
        /// Label selector. Only the two-label constructor sets it; while it is null, Label always
        /// returns the primary text.
        /// </summary>
        private Func<bool> _usePrimary;

        public IndicatorAttributes(IndicatorID indicatorID, InspireStringKeys labelKey, ToneSequence toneSequence, ToneSequence voiceIndicator)
            : this(indicatorID, UITranslator.GetString(labelKey), toneSequence, voiceIndicator)
        {
        }

        public IndicatorAttributes(IndicatorID indicatorID, InspireStringKeys labelKey, InspireStringKeys textToSpeechPhraseKey, ToneSequence toneSequence, ToneSequence voiceIndicator)
            : this(indicatorID, UITranslator.GetString(labelKey), UITranslator.GetString(textToSpeechPhraseKey), toneSequence, voiceIndicator)
        {
        }

        public IndicatorAttributes(IndicatorID indicatorID, string translatedLabelName, string textToSpeechPhrase, ToneSequence toneSequence, ToneSequence voiceIndicator)
        {
            this.IndicatorID = indicatorID;
            this._primaryLabel = translatedLabelName;
            this.TextToSpeechPhrase = textToSpeechPhrase;
            this.ToneSequence = toneSequence;
            this.VoiceIndicator = voiceIndicator;
        }

        public IndicatorAttributes(IndicatorID indicatorID, string translatedLabelName, ToneSequence toneSequence, ToneSequence voiceIndicator)
        {
            this.IndicatorID = indicatorID;
            this._primaryLabel = translatedLabelName;
            this.ToneSequence = toneSequence;
            this.VoiceIndicator = voiceIndicator;
        }

        /// <summary>
        /// No label is given here, so the enum name of the ID becomes the label and the instance is
        /// flagged as a Napa voice indicator. Every other constructor leaves that flag and
        /// SupportsTelephone false and MemoryIndex at 0.
        /// </summary>
        public IndicatorAttributes(IndicatorID indicatorID, int memoryIndex, ToneSequence toneSequence, ToneSequence voiceIndicator, bool supportsTelephone)
        {
            this.IndicatorID = indicatorID;
            this.ToneSequence = toneSequence;
            this.VoiceIndicator = voiceIndicator;
            this.SupportsTelephone = supportsTelephone;
            this.MemoryIndex = memoryIndex;
            IsNapaVoiceIndicator = true;
            this._primaryLabel = indicatorID.ToString();
        }

        public IndicatorAttributes(IndicatorID indicatorID, InspireStringKeys primaryLabelKey, InspireStringKeys alternateLabelKey, ToneSequence toneSequence, ToneSequence voiceIndicator, Func<bool> usePrimary)
        {
            this.IndicatorID = indicatorID;
            this.ToneSequence = toneSequence;
            this.VoiceIndicator = voiceIndicator;
            _primaryLabel = UITranslator.GetString(primaryLabelKey);
            _alternateLabel = UITranslator.GetString(alternateLabelKey);
            _usePrimary = usePrimary;
        }

        /// <summary>
        /// Set only by the constructors that take a phrase; the others leave it null.
        /// </summary>
        public string TextToSpeechPhrase { get; }

        public IndicatorID IndicatorID { get; private set; }

        public ToneSequence ToneSequence { get; private set; }

        public ToneSequence VoiceIndicator { get; private set; }

        public bool IsNapaVoiceIndicator { get; private set; }

        public bool SupportsTelephone { get; private set; }

        public int MemoryIndex { get; private set; }

        public string Label
        {
            get
            {
                if (_usePrimary != null)
                {
                    // The delegate runs on every read, so the label follows whatever state it
                    // checks; a false result returns the alternate text.
                    return _usePrimary() ? _primaryLabel : _alternateLabel;
                }

                return _primaryLabel;
            }
        }
    }
}
