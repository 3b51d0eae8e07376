/*
 * Noise-control indicator whose availability follows whether the parent instrument has the
 * KmirRemoteControl feature. It defaults on only for an available Adult fit, and every other case
 * sets position 0 when asked. Its wave key switches to a dedicated warble when the definition
 * supports BinauralRC; otherwise the base key is used.
 */
using System.Xml.XPath;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public class NoiseControlIndicator : HIAIndicator
    {
        /// <summary>
        /// Initializes a new instance of the NoiseControlIndicator class.
        /// </summary>
        public NoiseControlIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(IndicatorID.NoiseControl, enable, level, freq, alert)
        {
        }

        #region Public Methods
        /// <summary>
        /// Calculates the Enable value for indicators that are enabled/disabled by more than above the boiler-plate logic.
        /// </summary>
        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            CalculateIndicatorNoiseControl(setEnabledPositionAlso, pediatricGroup);
            SyncDependentIndicators(setEnabledPositionAlso);
        }

        public override string WaveFileKey
        {
            get
            {
                // Uses Definition.SupportsAudiologyFeature, which is a different check from the
                // instrument's Has call that decides availability below.
                if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BinauralRC))
                {
                    return "EnableNoiseControl_Warble_v2";
                }

                return base.WaveFileKey;
            }
        }
        #endregion

        #region Private Indicator Class Methods
        private void CalculateIndicatorNoiseControl(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
          // The local flag carries the availability decision into the position step without
          // querying the instrument a second time.
          bool available = false;

          if (m_parentInstrument.Has(AudiologyFeature.KmirRemoteControl))
          {
            SetIsIndicatorAvailableProperty(true);
            available = true;
          }
          else
          {
            SetIsIndicatorAvailableProperty(false);
            available = false;
          }

          if (setEnabledPositionAlso)
          {
            // Any group other than Adult, including ExpandedAdult, gets 0 even when the indicator
            // is available.
            if (available && pediatricGroup == PediatricGroup.Adult)
              Enable.Position = 1;
            else
              Enable.Position = 0;
          }
        }
        #endregion
    }
}
