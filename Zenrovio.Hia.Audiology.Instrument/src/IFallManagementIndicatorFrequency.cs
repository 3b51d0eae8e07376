/*
 * Exposes one call, EnableSpeech, for a fall management indicator frequency.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Instrument
{ 
    public interface IFallManagementIndicatorFrequency
    {
        void EnableSpeech();
    }
}
