/*
 * Returns the warble tone frequencies of an indicator frequency as integers.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{ 
    public interface IIndicatorFrequency
    {
        int[] GetWarbleToneFrequencies();
    }
}
