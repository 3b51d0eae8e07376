using System;
using Xunit;

namespace Zenrovio.Framework.Tests
{
    public class WeakDelegateTests
    {
        public class Source
        {
            public event EventHandler Changed;
            public void Raise() { Changed?.Invoke(this, EventArgs.Empty); }
        }

        private int _calls;
        /// <summary>
        /// The handler is an instance method, so the weak subscription targets this test object.
        /// </summary>
        private void OnChanged(object sender, EventArgs e) { _calls++; }

        [Fact]
        public void WeakSubscriptionCallsHandlerUntilRemoved()
        {
            var source = new Source();
            // The event is found by name, so an unknown name throws ArgumentException. After
            // Remove the handler gets no more calls, which leaves a count of one.
            WeakDelegate<EventHandler>.Add(source, "Changed", OnChanged);
            source.Raise();
            WeakDelegate<EventHandler>.Remove(source, "Changed", OnChanged);
            source.Raise();
            Assert.Equal(1, _calls);
            Assert.Throws<ArgumentException>(() => WeakDelegate<EventHandler>.Add(source, "Missing", OnChanged));
        }
    }
}
