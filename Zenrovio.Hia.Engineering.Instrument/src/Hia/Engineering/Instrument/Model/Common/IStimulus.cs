/*
 * A float sequence with a read-only Length and an integer-indexed accessor.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    public interface IStimulus
    {
        int Length { get; }
        float this[int index] { get; set; }
    }
}
