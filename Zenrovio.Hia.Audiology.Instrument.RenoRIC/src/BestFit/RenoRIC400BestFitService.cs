/*
 * After a best fit, walks every channel of the chosen memory and sets each channel's LowThreshold
 * position adjustment to 0.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.BestFit;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Instrument.RenoRIC.BestFit
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class RenoRIC400BestFitService : RoxoBestFitService
    {
        [ExcludeFromCodeCoverage]
        public override void AdjustTKSToAfterBestFit(IAudiologyInstrument ai, int memory)
        {
            foreach (IChannel chan in ai.Memories[memory].Channels)
            {
                // Each channel is expected to carry a LowThreshold adjustment, and its presence is
                // not checked before the cast.
                IPositionAdjustment adjTKS = (IPositionAdjustment)chan.Adjustments["LowThreshold"];
                adjTKS.Position = 0;
            }
        }
    }
}
