/*
 * Special-feature indicator tied to the RemoteControlSpecialFeature adjustment and to accessory
 * support for a favorite button. It is available and defaults on only when some accessory supports
 * that button and the adjustment sits at position 2 or 3. Under BinauralRC its wave key also reads
 * that adjustment: position 3 selects the noise-control warble, and anything else selects the
 * audio-stream warble.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;


namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class SpecialFeatureIndicator : HIAIndicator
    {
        /// <summary>
        /// Initializes a new instance of the SpecialFeatureIndicator class.
        /// </summary>
        public SpecialFeatureIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.SpecialFeature, enable, level, freq, alert)
        {
        }

        /// <summary>
        /// Calculates the Enable value for indicators that are enabled/disabled by more than above the boiler-plate logic.
        /// </summary>
        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateIndicatorSpecialFeature(setEnabledPositionAlso);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        public override string WaveFileKey
        {
            get
            {
                if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralRC))
                {
                    // Reads the same adjustment key as CalculateIndicatorSpecialFeature, so the
                    // chosen tone follows the same setting that drives availability.
                    var specialFeatureAdjustment = (IPositionAdjustment) m_parentInstrument.Adjustments["RemoteControlSpecialFeature"];
                    // ?. yields null for a missing adjustment, and null == 3 is false, so a
                    // missing adjustment picks the audio-stream key.
                    if (specialFeatureAdjustment?.Position == 3)
                    {
                        return "EnableNoiseControl_Warble_v2";
                    }
                    return "EnableAudioStream_Warble_v2";
                }

                return base.WaveFileKey;
            }
        }

        #region Private Indicator Class Methods
        private void CalculateIndicatorSpecialFeature(bool setEnabledPositionAlso)
        {
            var specialFeatureAdjustment = m_parentInstrument.Adjustments["RemoteControlSpecialFeature"];
            // Positions 2 and 3 count as enabled; 0, 1 or any other value does not. Example:
            // position 3 with a supporting accessory makes the indicator available.
            var specialFeatureEnabled = specialFeatureAdjustment != null &&
                                        (specialFeatureAdjustment.Position == 2 ||
                                         specialFeatureAdjustment.Position == 3);
            // Both conditions must hold. An enabled adjustment with no accessory supporting the
            // button still leaves the indicator unavailable.
            if (m_parentInstrument.DoesAnyAccessorySupportTheFavoriteButton() && specialFeatureEnabled)
            {
                SetIsIndicatorAvailableProperty(true);
                if (setEnabledPositionAlso)
                    Enable.Position = 1;
            }
            else
            {
                SetIsIndicatorAvailableProperty(false);
                if (setEnabledPositionAlso)
                    Enable.Position = 0;
            }
        }
        #endregion
    }
}
