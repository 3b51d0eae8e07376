/*
 * When the GestureTap adjustment's position, read as a user control function, is disabled,
 * GESTURE_ENABLE in non-swappable memory is expected to be 0. Otherwise nothing is listed.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices
{
    internal class FeatureFixForGestureEnabledAdjustment : FeatureFixServiceBase
    {
        /// <summary>
        /// Null when the instrument has no GestureTap adjustment or when that adjustment does not
        /// implement IGestureAdjustment.
        /// </summary>
        IGestureAdjustment GestureTap => _instrument.Adjustments[HIAAdjustmentType.GestureTap] as IGestureAdjustment;

        public FeatureFixForGestureEnabledAdjustment(IAudiologyInstrument instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// Populates _paramValues with the mem, parameterId, and parameterValue that should be fixed.
        /// </summary>
        protected override void PopulateExpectedParamValues()
        {
            // The == true comparison turns the null from a missing adjustment into false, so a
            // missing adjustment adds nothing.
            if (GestureTap?.PositionAsUserControlFunction.IsDisabled() == true )
            {
                _paramValues.Add(new ExpectedParam
                {
                    Mem = Engineering.Firmware.Memory.MemoryTypeID.NonSwappableMemory,
                    ID = Engineering.Firmware.ParamIdentifier.GESTURE_ENABLE,
                    Value = 0
                });
            }
        }
    }
}
