/*
 * Specializes the Quokka flagship builder by overriding two factory methods to return null, so
 * this instrument gets no music adaptation adjustment and no global streaming accessory mic
 * attenuation adjustment; everything else is inherited.
 */
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.Ghirardelli
{
    /// <summary>This instrument doesn't support Music Adaptation, so CreateMusicAdaptationAdjustment must be overridden to return null.</summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class GhirardelliFlagshipInstrumentBuilder : Quokka.QuokkaFlagshipInstrumentBuilder
    {
        protected override InstrumentBase.Hia.Adjustments.Memory.HIAMusicAdaptationAdjustment CreateMusicAdaptationAdjustment()
        {
            return null;
        }


        protected override InstrumentBase.Hia.Adjustments.HIAGlobalStreamingAccessoryMicAttenuationAdjustment CreateHIAGlobalStreamingAccessoryMicAttenuationAdjustment(IAudiologyInstrument ai)
        {
            // The ai argument is ignored; null is returned for every instrument.
            return null;
        }
    }
}
