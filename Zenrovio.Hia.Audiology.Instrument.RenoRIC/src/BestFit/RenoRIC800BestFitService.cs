/*
 * After a best fit, resets the memory's ThresholdHighFrequencyFlat and ThresholdLowFrequencyFlat
 * position adjustments to 0.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.BestFit;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC.BestFit
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RenoRIC800BestFitService : RoxoBestFitService
    {
        [ExcludeFromCodeCoverage]
        public override void AdjustTKSToAfterBestFit(IAudiologyInstrument ai, int memory)
        {
            // Only the high-frequency adjustment is tested. When it exists, the low-frequency one
            // is expected to exist too, and when it is absent, neither is touched.
            if (ai.Memories[memory].Adjustments["ThresholdHighFrequencyFlat"] != null)
            {
                IPositionAdjustment adjTKS = (IPositionAdjustment)ai.Memories[memory].Adjustments["ThresholdHighFrequencyFlat"];
                adjTKS.Position = 0;

                adjTKS = (IPositionAdjustment)ai.Memories[memory].Adjustments["ThresholdLowFrequencyFlat"];
                adjTKS.Position = 0;
            }
        }
    }
}
