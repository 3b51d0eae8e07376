/*
 * Home volume-control indicator for Tesla instruments that changes only the wave key.
 * IndicatorHelper builds a pure-tone level key from the parent instrument, this ID and
 * WaveFileString, and the key is then passed through SanitizeWaveKeyString.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    public class TeslaVolumeControlHomeIndicator : VolumeControlProgrammedIndicator
    {
        public TeslaVolumeControlHomeIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(enable, level, freq, alert)
        {
        }

        public override string WaveFileKey
        {
            get
            {
                return base.SanitizeWaveKeyString(IndicatorHelper.GetPureToneLevelStringKey(m_parentInstrument, this.ID, this.WaveFileString));
            }
        }
    }
}
