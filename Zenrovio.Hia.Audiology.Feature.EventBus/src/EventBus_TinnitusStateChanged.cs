/*
 * Defines the TinnitusStateChange event, carrying only a memory index, and exports its bus under
 * both the observer and broadcaster MEF contracts.
 */
using System.ComponentModel.Composition;

namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    public struct TinnitusStateChange : IFeatureEvent
    {
        public int MemoryIndex { get; set; }
    }

    [Export(typeof(IFeatureEventBusObserver<TinnitusStateChange>))]
    [Export(typeof(IFeatureEventBusBroadcaster<TinnitusStateChange>))]
    class TinnitusStateChangeFeatureEventBus : FeatureEventBus<TinnitusStateChange> { }
}
