/*
 * Defines the TinnitusMuteMicEnabledStateChanged event, which carries only a memory index, and
 * exports its bus through MEF under both observer and broadcaster contracts.
 */
using System.ComponentModel.Composition;

namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    public struct TinnitusMuteMicEnabledStateChanged : IFeatureEvent
    {
        public int MemoryIndex { get; set; }
    }

    [Export(typeof(IFeatureEventBusObserver<TinnitusMuteMicEnabledStateChanged>))]
    [Export(typeof(IFeatureEventBusBroadcaster<TinnitusMuteMicEnabledStateChanged>))]
    class TinnitusMuteMicEnabledStateChangedFeatureEventBus : FeatureEventBus<TinnitusMuteMicEnabledStateChanged> { }
}
