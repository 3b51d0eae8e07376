/*
 * Checks that a WeakDelegate subscription does not keep its listener alive: once the listener is
 * collected, the next raise removes the dead handler from the event.
 */
using System;
using System.Runtime.CompilerServices;
using Zenrovio.DataTracking.WPFHelper;
using Xunit;

namespace Zenrovio.DataTracking.Tests
{
    public class WeakDelegateTests
    {
        public class Source
        {
            public event EventHandler Changed;
            public void Raise() { Changed?.Invoke(this, EventArgs.Empty); }
            public bool HasHandlers { get { return Changed != null; } }
        }

        private class Listener
        {
            public void OnChanged(object sender, EventArgs e) { }
        }

        /// <summary>
        /// NoInlining keeps the Listener reference inside this frame, so nothing in the test method
        /// still holds it when the collection runs.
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
            source.Raise();
            Assert.False(source.HasHandlers);
        }
    }
}
