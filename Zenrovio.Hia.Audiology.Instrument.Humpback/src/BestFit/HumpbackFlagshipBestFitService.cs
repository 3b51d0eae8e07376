using System.Reflection;
using Zenrovio.Hia.Audiology.Instrument.RenoRIC.BestFit;

namespace Zenrovio.Hia.Audiology.Instrument.Humpback.BestFit
{
    /// <summary>
    /// This class is responsible for creating best fit services for Humpback Flagship Level Simulator
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class HumpbackFlagshipBestFitService : RenoRIC1600BestFitService
    {
    }
}
