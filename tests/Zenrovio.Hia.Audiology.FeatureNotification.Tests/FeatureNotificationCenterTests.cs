using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Xunit;

namespace Zenrovio.Hia.Audiology.FeatureNotification.Tests
{
    public class FeatureNotificationCenterTests
    {
        class MuteListener : IFeatureNotification<IMuteNotification>
        {
            public readonly List<bool> States = new List<bool>();
            public void Signal(IMuteNotification notification) { States.Add(notification.MuteState); }
        }

        [Fact]
        public void BroadcastReachesEachSubscriberOnce()
        {
            var center = new FeatureNotificationCenter<IMuteNotification>();
            var first = new MuteListener();
            var second = new MuteListener();
            center.SubscribeToNotification(first);
            center.SubscribeToNotification(first);
            center.SubscribeToNotification(second);

            center.BroadcastMuteChangedNotification(true);
            center.BroadcastMuteChangedNotification(true);

            Assert.Equal(new[] { true, true }, first.States);
            Assert.Equal(new[] { true, true }, second.States);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static WeakReference SubscribeAndDrop(FeatureNotificationCenter<IMuteNotification> center)
        {
            var listener = new MuteListener();
            center.SubscribeToNotification(listener);
            return new WeakReference(listener);
        }

        [Fact]
        public void CollectedSubscriberIsSkipped()
        {
            var center = new FeatureNotificationCenter<IMuteNotification>();
            WeakReference dropped = SubscribeAndDrop(center);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.False(dropped.IsAlive);
            var live = new MuteListener();
            center.SubscribeToNotification(live);
            center.BroadcastMuteChangedNotification(false);
            Assert.Equal(new[] { false }, live.States);
        }
    }
}
