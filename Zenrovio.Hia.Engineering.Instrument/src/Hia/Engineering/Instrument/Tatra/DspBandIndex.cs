/*
 * Zero-based band indices whose names step by 500, from 0 to 7500.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    public enum DspBandIndex
    {
        DspBand0,
        DspBand500,
        DspBand1000,
        DspBand1500,
        DspBand2000,
        DspBand2500,
        DspBand3000,
        DspBand3500,
        DspBand4000,
        DspBand4500,
        DspBand5000,
        DspBand5500,
        DspBand6000,
        DspBand6500,
        DspBand7000,
        DspBand7500,
        /// <summary>
        /// Equals 16, one past DspBand7500, so it can size a per-band array.
        /// </summary>
        DspBandCount
    }
}
