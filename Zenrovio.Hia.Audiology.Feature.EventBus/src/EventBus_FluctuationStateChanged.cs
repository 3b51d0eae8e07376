/*
 * Defines the FluctuationStateChange event, which carries only a memory index, and exports its bus
 * under both the observer and broadcaster MEF contracts.
 */
using System.ComponentModel.Composition;

namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    public struct FluctuationStateChange : IFeatureEvent
    {
        public int MemoryIndex { get; set; }
    }

    [Export(typeof(IFeatureEventBusObserver<FluctuationStateChange>))]
    [Export(typeof(IFeatureEventBusBroadcaster<FluctuationStateChange>))]
    class FluctuationStateChangeFeatureEventBus : FeatureEventBus<FluctuationStateChange> { }
}
