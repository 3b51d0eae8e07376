/*
 * After a best fit, sets the memory's ThresholdSpectrumType adjustment to position 2 when the
 * memory has one. Memories without it are left unchanged.
 */
using System.Reflection;
using Zenrovio.Hia.Audiology.InstrumentBase.Roxo.BestFit;

namespace Zenrovio.Hia.Audiology.Instrument.Catena.BestFit
{
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class CatenaBestFitService : RoxoBestFitService
    {
        public override void AdjustTKSToAfterBestFit(IAudiologyInstrument ai, int memory)
        {
            if (ai.Memories[memory].Adjustments["ThresholdSpectrumType"] != null)
            {
                ((IPositionAdjustment)ai.Memories[memory].Adjustments["ThresholdSpectrumType"]).Position = 2;
            }
        }  
    }
}
