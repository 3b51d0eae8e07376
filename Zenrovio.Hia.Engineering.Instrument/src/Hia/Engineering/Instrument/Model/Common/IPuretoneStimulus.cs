/*
 * Extends IStimulus with a tone and a tone-keyed indexer for puretone values.
 */
namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    public interface IPuretoneStimulus : IStimulus
    {
        Puretone Tone { get; }
        float Value { get; set; }
        float this[Puretone index] { get; set; }
    }
}
