/*
 * Lets a caller tell an implementer to update its adaptive tuning offset.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface ISetAdaptiveTuningOffsets
    {
        void UpdateAdaptiveTuningOffset();
    }
}
