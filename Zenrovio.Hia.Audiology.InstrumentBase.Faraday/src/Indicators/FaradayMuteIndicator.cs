/*
 * A standby indicator whose remote-control check is reduced to a single instrument feature test.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Indicators
{
    public class FaradayMuteIndicator : StandbyIndicator
    {
        public FaradayMuteIndicator(IAdjustment enable, IAdjustment level, IAdjustment frequency, IAdjustment alert)
            : base(enable, level, frequency, alert)
        {
        }

        protected override bool RemoteControlEnabled(bool includeTruLinkAppAsRemote = true)
        {
            // True only when the parent instrument has SupportsRemoteControlUl01; the
            // includeTruLinkAppAsRemote argument does not change the result.
            return m_parentInstrument.Has(AudiologyFeature.SupportsRemoteControlUl01);
        }
    }
}
