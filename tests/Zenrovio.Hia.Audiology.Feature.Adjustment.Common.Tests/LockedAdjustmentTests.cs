/*
 * Checks that LockedAdjustment lets a feature handler veto a change made directly on the wrapped
 * adjustment. The handler receives the new and current positions and returns true to refuse. After
 * a refusal, the wrapper stays at position 1, raises no PositionChangeAttempted event and reports
 * Locked as 0.
 */
using System.Collections.Generic;
using Xunit;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Feature.Adjustment.Common.Tests
{
    public class LockedAdjustmentTests
    {
        [Fact]
        public void TheFeatureHandlerVetoesARawPositionChange()
        {
            // The volume control switch starts enabled (position 1) over its off/on taper.
            var raw = new HIAPhysicalVolumeControlEnabledAdjustment();
            // Each call is recorded as (new, current), so a single (0, 1) entry proves the handler
            // ran exactly once.
            var handlerCalls = new List<(int newPosition, int currentPosition)>();
            var reported = new List<int>();
            // The feature refuses to switch the volume control off.
            var locked = new LockedAdjustment<HIAPhysicalVolumeControlEnabledAdjustment>(raw,
                (newPosition, currentPosition) => { handlerCalls.Add((newPosition, currentPosition)); return newPosition == 0; });
            locked.PositionChangeAttempted += (s, e) => reported.Add(e.NewPosition);

            raw.Position = 0;

            Assert.Equal(1, locked.Position);
            Assert.Equal(new[] { (0, 1) }, handlerCalls);
            Assert.Empty(reported);
            Assert.Equal(0, locked.Locked);
        }
    }
}
