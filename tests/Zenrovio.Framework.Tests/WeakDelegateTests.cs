/*
 * Checks WeakDelegate subscriptions on a plain event: a handler runs until it is removed, an
 * unknown event name is refused, and a collected listener is dropped on the next raise.
 */
using System;
using System.Runtime.CompilerServices;
using Xunit;

namespace Zenrovio.Framework.Tests
{
    public class WeakDelegateTests
    {
        public class Source
        {
            public event EventHandler Changed;
            public void Raise() { Changed?.Invoke(this, EventArgs.Empty); }
            public bool HasHandlers { get { return Changed != null; } }
        }

        private int _calls;
        private void OnChanged(object sender, EventArgs e) { _calls++; }

        [Fact]
        public void WeakSubscriptionCallsHandlerUntilRemoved()
        {
            var source = new Source();
            WeakDelegate<EventHandler>.Add(source, "Changed", OnChanged);
            source.Raise();
            // The handler belongs to the test instance, which stays alive, so only Remove keeps
            // the second raise from counting.
            WeakDelegate<EventHandler>.Remove(source, "Changed", OnChanged);
            source.Raise();
            Assert.Equal(1, _calls);
            Assert.Throws<ArgumentException>(() => WeakDelegate<EventHandler>.Add(source, "Missing", OnChanged));
        }

        private class Listener
        {
            public void OnChanged(object sender, EventArgs e) { }
        }

        /// <summary>
        /// Not inlined, so the new Listener has no reference left once this returns and can be
        /// collected.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void SubscribeListener(Source source)
        {
            WeakDelegate<EventHandler>.Add(source, "Changed", new Listener().OnChanged);
        }

        [Fact]
        public void ACollectedListenerIsUnsubscribedOnTheNextRaise()
        {
            var source = new Source();
            SubscribeListener(source);
            GC.Collect();
            GC.WaitForPendingFinalizers();
            // Raising finds that the handler's target is gone and unsubscribes it.
            source.Raise();
            Assert.False(source.HasHandlers);
        }
    }
}
