/*
 * Defines the TinnitusStimulusShapeStateChange event, which carries only a memory index, and
 * exports its bus through MEF under both the observer and broadcaster contracts.
 */
using System.ComponentModel.Composition;

namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    public struct TinnitusStimulusShapeStateChange : IFeatureEvent
    {
        public int MemoryIndex { get; set; }
    }

    [Export(typeof(IFeatureEventBusObserver<TinnitusStimulusShapeStateChange>))]
    [Export(typeof(IFeatureEventBusBroadcaster<TinnitusStimulusShapeStateChange>))]
    class TinnitusStimulusShapeStateChangedFeatureEventBus : FeatureEventBus<TinnitusStimulusShapeStateChange> { }
}
