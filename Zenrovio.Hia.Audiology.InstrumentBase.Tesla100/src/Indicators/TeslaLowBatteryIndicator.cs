/*
 * Low-battery indicator for Tesla instruments that only changes the wave key. It uses a voice key
 * when voice is selected, a fixed warble for instruments with the PUR_PUR feature, and the base
 * key otherwise.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    public class TeslaLowBatteryIndicator : LowBatteryIndicator
    {
        public TeslaLowBatteryIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(enable, level, freq, alert)
        {
        }

        public override string WaveFileKey
        {
            get
            {
                string result = null;
                if (this.IsVoice)
                {
                    // Example shape: <VoiceSetEnglishDescription>_Battery_v2.
                    result = string.Format(CultureInfo.InvariantCulture, "{0}_Battery_v2", this.VoiceSetEnglishDescription);
                }
                else
                {
                    // Without voice, instruments supporting the PUR_PUR feature get the fixed
                    // warble, and all others fall back to the base key.
                    if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PUR_PUR))
                    {
                        result = "LowBatteryWarning_Warble_v2";
                    }
                    else
                    {
                        result = base.WaveFileKey;
                    }
                }
                return result;
            }
        }
    }
}
