/*
 * Chooses the sound key for the power-on indicator. When the instrument definition supports the
 * PUR_PUR feature, the frequency adjustment's presentation type picks either a warble key or a
 * pure tone key built from WaveFileString. Other instruments get a single pure tone key. Every
 * branch passes through SanitizeWaveKeyString before returning.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using System.Globalization;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Indicators
{
    public class TeslaPowerOnIndicator : PowerOnIndicator
    {
        public TeslaPowerOnIndicator(IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(enable, level, freq, alert)
        {
        }

        /// <summary>
        /// Instruments with PUR_PUR get "PowerOn_Warble_v2" or "PowerOn_PureTone_&lt;freq&gt;_v2";
        /// others get "PureToneSingle_&lt;freq&gt;".
        /// </summary>
        public override string WaveFileKey
        {
            get 
            {
                string result = string.Empty;
                // The feature check runs before the presentation type, so without PUR_PUR a warble
                // setting is ignored.
                if (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.PUR_PUR))
                {
                    if (this.UseWarbleTone())
                    {
                        result = "PowerOn_Warble_v2";
                    }
                    else
                    {
                        result = string.Format(CultureInfo.InvariantCulture, "PowerOn_PureTone_{0}_v2", this.WaveFileString);
                    }
                }
                else
                {
                    // Plain concatenation, without the _v2 suffix that the PUR_PUR keys carry.
                    result = "PureToneSingle_" + this.WaveFileString;
                }
                result = base.SanitizeWaveKeyString(result);
                return result;
            }
        }

        private bool UseWarbleTone()
        {
            // With no frequency adjustment a pure tone is chosen.
            if (this.Frequency == null)
            {
                return false;
            }
            else
            {
                // Any presentation type other than WarbleTone gives the pure tone key.
                return ((IPresentationAdjustment)this.Frequency).CurrentPresentationType == IndicatorPresentationType.WarbleTone;
            }
        }

        /// <summary>
        /// Supplies the frequency part of both pure tone keys built in WaveFileKey.
        /// </summary>
        public override string WaveFileString
        {
            // Null when there is no frequency adjustment, so the key then carries an empty
            // frequency part.
            get { return this.Frequency?.PerformanceString; }
        }
    }
}
