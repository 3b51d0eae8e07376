using System;
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Adjustment.Common.Tests
{
    public class LockedAdjustmentTests
    {
        // A plain adjustment over a five-step taper, starting at position 1.
        private class StepAdjustment : AdjustmentBase
        {
            public StepAdjustment()
            {
                m_taper = new Taper(new double[] { 0, 2, 4, 6, 8 });
                m_position = 1;
            }

            public override AdjustmentType AdjustmentType
            {
                get { return AdjustmentType.Absolute; }
            }
        }

        private readonly StepAdjustment raw = new StepAdjustment();
        private readonly List<(int newPosition, int currentPosition)> handlerCalls = new List<(int, int)>();
        private readonly List<int> reported = new List<int>();

        private LockedAdjustment<StepAdjustment> Wrap(Func<int, int, bool> handler)
        {
            var locked = new LockedAdjustment<StepAdjustment>(raw, handler);
            locked.PositionChangeAttempted += (s, e) => reported.Add(e.NewPosition);
            return locked;
        }

        [Fact]
        public void TheFeatureHandlerVetoesARawPositionChange()
        {
            // The feature refuses any position above 2.
            var locked = Wrap((newPosition, currentPosition) => { handlerCalls.Add((newPosition, currentPosition)); return newPosition > 2; });

            raw.Position = 3;
            Assert.Equal(1, locked.Position);
            Assert.Empty(reported);

            raw.Position = 2;
            Assert.Equal(2, locked.Position);
            Assert.Equal(new[] { (3, 1), (2, 1) }, handlerCalls);
            Assert.Equal(new[] { 2 }, reported);
        }

        [Fact]
        public void ALockedSetBypassesTheHandlerAndTheSubscribers()
        {
            var locked = Wrap((newPosition, currentPosition) => { handlerCalls.Add((newPosition, currentPosition)); return true; });

            locked.SetPositionWithLock(4);

            Assert.Equal(4, raw.Position);
            Assert.Empty(handlerCalls);
            Assert.Empty(reported);
            Assert.Equal(0, locked.Locked);
        }

        [Fact]
        public void TheHandlerIsNotReenteredAndAFailureReleasesTheLock()
        {
            LockedAdjustment<StepAdjustment> locked = null;
            locked = Wrap((newPosition, currentPosition) =>
            {
                handlerCalls.Add((newPosition, currentPosition));
                // A change made from inside the handler goes straight through.
                raw.Position = 0;
                return false;
            });

            raw.Position = 3;
            Assert.Equal(new[] { (3, 1) }, handlerCalls);
            Assert.Equal(3, raw.Position);
            Assert.Equal(new[] { 3 }, reported);
            Assert.Equal(0, locked.Locked);

            var failing = new LockedAdjustment<StepAdjustment>(new StepAdjustment(), (n, c) => { throw new InvalidOperationException(); });
            Assert.Throws<InvalidOperationException>(() => failing.RawAdjustment.Position = 2);
            Assert.Equal(0, failing.Locked);
            Assert.Equal(1, failing.Position);
        }

        [Fact]
        public void WithoutAHandlerNoChangeIsCancelled()
        {
            var locked = new LockedAdjustment<StepAdjustment>(raw);

            raw.Position = 4;

            Assert.Equal(4, locked.Position);
            Assert.False(locked.AttemptToProcessAdjustmentThroughFeature(0));
        }
    }
}
