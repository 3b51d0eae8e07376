/*
 * A volume indicator that is always available and builds its wave file key from the parent
 * instrument's pure-tone level key, cleaned by the base class sanitizer.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Indicators
{
    public class FaradayAccessoryVolumeIndicatorBase : HIAIndicator
    {

        public FaradayAccessoryVolumeIndicatorBase(IndicatorID iid, IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)  : base(iid, enable, level, freq, alert)
        {
        }
        public override string WaveFileKey =>
            base.SanitizeWaveKeyString(IndicatorHelper.GetPureToneLevelStringKey(m_parentInstrument, this.ID, WaveFileString));


        public override void CalculateAvailableStateAndEnabledPosition(bool setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            // Availability is set true for every pediatric group. When asked, Enable is also
            // forced On, and that cast throws if Enable is not an IPositionAdjustment.
            SetIsIndicatorAvailableProperty(true);
            if (setEnabledPositionAlso)
            {
                ((IPositionAdjustment)Enable).Position = (int)OnOff.On;
            }
        }
    }
}
