/*
 * Exports a FeatureEventBus for AutoAcclimatizationStateChange events through MEF, under both the
 * observer contract and the broadcaster contract.
 */
using System.ComponentModel.Composition;

namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    [Export(typeof(IFeatureEventBusObserver<AutoAcclimatizationStateChange>))]
    [Export(typeof(IFeatureEventBusBroadcaster<AutoAcclimatizationStateChange>))]
    class AutoAcclimatizationStateChangeFeatureEventBus : FeatureEventBus<AutoAcclimatizationStateChange> { }
}
