/*
 * Exports a FeatureEventBus for AutoAccDurationStateChange events under both its observer and
 * broadcaster MEF contracts.
 */
using System.ComponentModel.Composition;

namespace Zenrovio.Hia.Audiology.Feature.EventBus
{
    [Export(typeof(IFeatureEventBusObserver<AutoAccDurationStateChange>))]
    [Export(typeof(IFeatureEventBusBroadcaster<AutoAccDurationStateChange>))]
    class AutoAccDurationStateChangeFeatureEventBus : FeatureEventBus<AutoAccDurationStateChange> { }
}
