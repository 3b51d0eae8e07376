/*
 * A Tesla Gen2 home volume indicator that also counts UL01 remote support as a way to move the
 * volume control.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Indicators
{
    public class FaradayVolumeControlHomeIndicator : TeslaGen2VolumeControlHomeIndicator
    {
        public FaradayVolumeControlHomeIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq,
            IAdjustment alert)
            : base(enable, level, freq, alert)
        {
        }

        /// <summary>
        /// Handle the case for the presence of a UL01 remote
        /// </summary>
        protected override bool AtLeastOneAdjustmentIsEnabledToMoveTheVC()
        {
            // The base check runs first, and the feature test is reached only when the base finds
            // no enabled adjustment, so either one makes this true.
            return base.AtLeastOneAdjustmentIsEnabledToMoveTheVC() || m_parentInstrument.Has(AudiologyFeature.SupportsRemoteControlUl01);
        }
    }
}
