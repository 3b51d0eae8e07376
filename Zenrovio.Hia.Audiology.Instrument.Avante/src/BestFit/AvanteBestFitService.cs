/*
 * Extends RoxoBestFitService so that after a best fit, every channel of the chosen memory has its
 * LowThreshold adjustment reset to position 0.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.BestFit;

using System.Reflection;
namespace Zenrovio.Hia.Audiology.Instrument.Avante.BestFit
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class AvanteBestFitService : RoxoBestFitService
    {
        public AvanteBestFitService() : base()
        {
        }

        public override void AdjustTKSToAfterBestFit(IAudiologyInstrument ai, int memory)
        {
            IMemory corresponding_memory = ai.Memories[memory];

            foreach (IChannel c in corresponding_memory.Channels)
            {
                // The cast throws InvalidCastException if a channel's LowThreshold adjustment is
                // not an IPositionAdjustment.
                IPositionAdjustment ts = (IPositionAdjustment)c.Adjustments["LowThreshold"];
                ts.Position = 0;
            }
        }
    }
}
