/*
 * Keeps the inherited E2E adjustment permanently disabled: every enabled-state update switches it
 * off.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.Adjustments
{
    public class FaradayGMRActiveE2E : TeslaGMRActiveE2E
    {
        public override void UpdateEnabledState()
        {
            SetEnabled(false);
        }
    }
}
