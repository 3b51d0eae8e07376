using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl.Adjustments;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.TinnitusUserControl
{
    /// <summary>
    /// The rest of this class: wrapping the instrument's own
    /// gesture adjustments, turning a reserve output value into a position, and checking a position
    /// or value against the taper of the level control that the type argument names.
    /// </summary>
    public abstract partial class TinnitusUserControlFeatureProviderBase<I>
    {
        /// <summary>
        /// Like AddInstrumentAdjustment, but for an adjustment the instrument already holds, so it is
        /// only wrapped: the external handler hangs on the locked wrapper, the optional one on the raw
        /// adjustment.
        /// </summary>
        private LockedAdjustment<T> AddInstrumentAdjustmentHandlers<T>(T instrumentAdjustment,
                                                                      PositionChangeAttemptToFittingEvent externalPositionChangedEventHandler,
                                                                      AdjustmentPositionChangeAttemptedEventHandler anyPositionChangedEventHandler = null) where T : IAdjustment
        {
            if (Instrument == null || instrumentAdjustment == null)
            {
                return null;
            }

            var lockedAdjustment = new LockedAdjustment<T>(instrumentAdjustment);

            if (anyPositionChangedEventHandler != null)
            {
                lockedAdjustment.RawAdjustment.PositionChangeAttempted += anyPositionChangedEventHandler;
            }

            if (externalPositionChangedEventHandler != null)
            {
                lockedAdjustment.PositionChangeAttempted += externalPositionChangedEventHandler.Invoke;
            }

            return lockedAdjustment;
        }

        public int GetReserveOuputNewPositionBasedOnValueAndROW(double value)
        {
            // The reserve output taper follows the current step size, as in SetLevelControlReserveOutputToValue.
            return TinnitusLevelControlReserveOutput.RawAdjustment.Taper.FindNearestPositionForValue(value);
        }

        public bool IsPositionValid<T>(int position)
        {
            IAdjustment adjustment = GetLevelControlAdjustment<T>();
            return adjustment != null && position >= 0 && position < adjustment.Taper.Count;
        }

        public bool IsValueValid<T>(double value)
        {
            IAdjustment adjustment = GetLevelControlAdjustment<T>();
            return adjustment != null && adjustment.Taper.Contains(value);
        }

        /// <summary>
        /// The step size or reserve output adjustment for T; null for any other type.
        /// </summary>
        private IAdjustment GetLevelControlAdjustment<T>()
        {
            if (typeof(TinnitusLevelControlStepSize).IsAssignableFrom(typeof(T)))
            {
                return TinnitusLevelControlStepSize.RawAdjustment;
            }
            if (typeof(TinnitusLevelControlReserveOutput).IsAssignableFrom(typeof(T)))
            {
                return TinnitusLevelControlReserveOutput.RawAdjustment;
            }
            return null;
        }
    }
}
