/*
 * Builds an indicator column of the device guide table as one row value per individual indicator
 * in a composite indicator view model. It reuses the voice-phrase lookup inherited from
 * DeviceGuideIndictorColumnFactory. The flag given at construction picks both the header and the
 * row content. When set, an indicator's text-to-speech phrase is shown if it has one; otherwise,
 * and whenever the flag is clear, the inherited per-indicator string is used.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.Indicators;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories
{
    public class DeviceGuideTextToSpeechSupportedIndicatorColumnFactory : DeviceGuideIndictorColumnFactory
    {
        /// <summary>
        /// Set from useTextToSpeechIndicator; true selects the IndicatorIOS header and lets
        /// non-empty text-to-speech phrases replace the inherited indicator strings.
        /// </summary>
        private bool _useiOSIndicator;
        private readonly CompositeIndicatorViewModel _compositeIndicatorViewModel;

        public DeviceGuideTextToSpeechSupportedIndicatorColumnFactory(CompositeIndicatorViewModel compositeIndicatorViewModel, bool useTextToSpeechIndicator)
        {
            if (compositeIndicatorViewModel == null)
            {
                throw new ArgumentNullException("compositeIndicatorViewModel");
            }

            _compositeIndicatorViewModel = compositeIndicatorViewModel;
            _useiOSIndicator = useTextToSpeechIndicator;
        }
        protected override string GetColumnName(IAudiologyInstrument ai)
        {
            if (!_useiOSIndicator)
            {
                return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.IndicatorTTS);
            }

            return DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.IndicatorIOS);
        }

        protected override IEnumerable<TemplateNameAndValue> GetTemplatesAndValuesForInstrument(IAudiologyInstrument ai)
        {
            var index = 0;
            var templatesAndValues = new List<TemplateNameAndValue>();
            foreach (var indicator in _compositeIndicatorViewModel.IndividualIndicators)
            {
                //For each of the indicators in this composite indicator, figure out if the indicator is on
                //If it is, replace the boolean with the frequency (since in composite indicators you can turn on
                //TTS and iOS simultaneously).
                string toUse = "";
                // A null or empty phrase falls back to the inherited lookup even when the flag is
                // set.
                if (_useiOSIndicator && !string.IsNullOrEmpty(indicator.TextToSpeechPhrase))
                {
                    toUse = indicator.TextToSpeechPhrase;
                }
                else
                {
                    // The inherited lookup reads ai.IndicatorMgr.Indicators by this ID. For an
                    // enabled indicator it gives the frequency performance string for beep or
                    // click, or the unquoted translated voice phrase for voice types. Otherwise it
                    // gives the off string.
                    toUse = GetIndicatorValueWithTranslatedVoicePhrase(ai, indicator.ID);
                }

                var templateNameAndValue = new TemplateNameAndValue
                {
                    Value = toUse,
                    TemplateNameOverride = null,
                    RowIndex = index++,
                };
                templatesAndValues.Add(templateNameAndValue);
            }
            return templatesAndValues;
        }
    }
}
