/*
 * Replaces the inherited remote control special feature adjustment with one whose VoiceIQ
 * parameter step does nothing.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Penguin.Adjustments
{
    public class PenguinRemoteControlSpecialFeatureAdjustment : TeslaRemoteControlSpecialFeatureAdjustment
    {
        protected override void SetVoiceIQParameters()
        {
        }
    }
}
