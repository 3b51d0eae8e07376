using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using Xunit;
using Zenrovio.Hia.Audiology.Feature.EventBus;

public class FeatureEventBusTests
{
    class Handler : IFeatureEventHandler<TinnitusStateChange>
    {
        public readonly List<int> Received = new List<int>();
        public System.Action OnEvent;
        public void HandleFeatureEvent(TinnitusStateChange featureEvent)
        {
            Received.Add(featureEvent.MemoryIndex);
            OnEvent?.Invoke();
        }
    }

    [Fact]
    public void EventSentThroughTheComposedBroadcasterReachesObserversSubscribers()
    {
        // As the features get them: both contracts are imported from one MEF container.
        using (var container = new CompositionContainer(new AssemblyCatalog(typeof(IFeatureEvent).Assembly)))
        {
            var observer = container.GetExportedValue<IFeatureEventBusObserver<TinnitusStateChange>>();
            var broadcaster = container.GetExportedValue<IFeatureEventBusBroadcaster<TinnitusStateChange>>();
            var handler = new Handler();
            observer.Register(handler);

            broadcaster.SendFeatureEvent(new TinnitusStateChange { MemoryIndex = 3 });

            Assert.Equal(new[] { 3 }, handler.Received);
            // Each event type has its own bus.
            Assert.NotSame(observer, container.GetExportedValue<IFeatureEventBusObserver<FluctuationStateChange>>());
        }
    }

    [Fact]
    public void HandlerRegisteredTwiceGetsOneCallAndOneAddedDuringASendWaitsForTheNext()
    {
        var bus = new FeatureEventBus<TinnitusStateChange>();
        var first = new Handler();
        var late = new Handler();
        first.OnEvent = () => bus.Register(late);
        bus.Register(first);
        bus.Register(first);

        bus.SendFeatureEvent(new TinnitusStateChange { MemoryIndex = 1 });
        Assert.Equal(new[] { 1 }, first.Received);
        Assert.Empty(late.Received);

        bus.SendFeatureEvent(new TinnitusStateChange { MemoryIndex = 2 });
        Assert.Equal(new[] { 1, 2 }, first.Received);
        Assert.Equal(new[] { 2 }, late.Received);
    }
}
