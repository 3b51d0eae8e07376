/*
 * Minimum volume-control indicator for Tesla instruments that changes only the wave key: a
 * pure-tone level key from IndicatorHelper, built from the instrument, this ID and WaveFileString,
 * then sanitized. TeslaGen2VolumeControlMinIndicator inherits from it.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    public class TeslaVolumeControlMinIndicator : VolumeControlMinIndicator
    {
        public TeslaVolumeControlMinIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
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
