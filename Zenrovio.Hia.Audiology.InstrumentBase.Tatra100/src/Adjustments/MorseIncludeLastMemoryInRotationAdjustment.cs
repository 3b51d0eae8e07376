using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// The Tatra-platform include-last-memory-in-rotation adjustment that the Tatra families create. It takes the HIA
    /// base's settings.
    /// </summary>
    public class MorseIncludeLastMemoryInRotationAdjustment : HIAIncludeLastMemoryInRotation
    {
    }
}
