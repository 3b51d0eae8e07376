/*
 * After a best fit, moves the memory's ThresholdSpectrumType position adjustment to position 2,
 * and a memory without that adjustment is left unchanged.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.BestFit;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC.BestFit
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RenoRIC1600BestFitService : RoxoBestFitService
    {
        [ExcludeFromCodeCoverage]
        public override void AdjustTKSToAfterBestFit(IAudiologyInstrument ai, int memory)
        {
            // The null check guards the lookup, so the cast and the write below run only when the
            // adjustment exists.
            if (ai.Memories[memory].Adjustments["ThresholdSpectrumType"] != null)
            {
                IPositionAdjustment thresSpectEntry = (IPositionAdjustment)ai.Memories[memory].Adjustments["ThresholdSpectrumType"];
                thresSpectEntry.Position = 2;
            }
        }
    }
}
