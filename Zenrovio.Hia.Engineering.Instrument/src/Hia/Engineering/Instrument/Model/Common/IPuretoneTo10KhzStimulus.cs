/*
 * Same shape as IPuretoneStimulus, but tones and the indexer key are PuretoneTo10KHz.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    public interface IPuretoneTo10KhzStimulus : IStimulus
    {
        PuretoneTo10KHz Tone { get; }
        float Value { get; set; }
        float this[PuretoneTo10KHz index] { get; set; }
    }
}
