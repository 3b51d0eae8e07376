/*
 * Adjusts the Roxo best-fit result for Alias by setting one memory's two flat threshold
 * adjustments to position 0 after best fit.
 */
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.BestFit;

namespace Zenrovio.Hia.Audiology.Instrument.Alias.BestFit;

[Obfuscation(Exclude = true, ApplyToMembers = false)]
public class AliasBestFitService : RoxoBestFitService
{
    public override void AdjustTKSToAfterBestFit(IAudiologyInstrument ai, int memory)
    {
        var m = ((IAudiologyInstrument)ai).Memories[memory];
        // Both positions are set to 0 together, and only when ThresholdHighFrequencyFlat is
        // present; otherwise the memory is left unchanged.
        if (m.Adjustments["ThresholdHighFrequencyFlat"] != null)
        {
            ((IPositionAdjustment)m.Adjustments["ThresholdHighFrequencyFlat"]).Position = 0;
            ((IPositionAdjustment)m.Adjustments["ThresholdLowFrequencyFlat"]).Position = 0;
        }
    }
}
