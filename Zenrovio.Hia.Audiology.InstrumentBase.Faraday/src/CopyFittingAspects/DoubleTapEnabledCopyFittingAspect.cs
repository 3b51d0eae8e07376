/*
 * Handles the double-tap gesture setting during a fitting copy, using the inherited memory
 * snapshot of GestureDoubletapControlId in the SettingsHigh block. Before the copy it records the
 * destination's gesture-tap position. If that position was Disabled, the snapshot is not restored
 * and the parameter is not excluded; otherwise the snapshot is restored and the parameter is
 * excluded. TakePreCopySnapshot must run before the other two calls, because until then the
 * recorded function is null.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.CopyFittingAspects;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Faraday.CopyFittingAspects
{
    public class DoubleTapEnabledCopyFittingAspect : CommonMemoryAccessMemento
    {
        private UserControlFunction? preCopyDoubleTapFunction;
        private readonly IAudiologyInstrument _destinationInstrument;

        public DoubleTapEnabledCopyFittingAspect(
            HIAInstrument sourceInstrument,
            IAudiologyInstrument destinationInstrument) :
            base(
                sourceInstrument,
                MemoryTypeID.SettingsHigh,
                ParamIdentifier.GestureDoubletapControlId)
        {
            _destinationInstrument = destinationInstrument;
        }

        public override void TakePreCopySnapshot(
            IAudiologyInstrument sourceInstrument)
        {
            // This is null when GestureTap is not an IGestureAdjustment; null compares unequal to
            // Disabled, so the snapshot is then restored and the parameter excluded.
            preCopyDoubleTapFunction =
                (_destinationInstrument.Adjustments["GestureTap"] as IGestureAdjustment)?.PositionAsUserControlFunction;

            base.TakePreCopySnapshot(sourceInstrument);
        }

        public override void RestoreSnapshotData()
        {
            if (preCopyDoubleTapFunction != UserControlFunction.Disabled)
            {
                base.RestoreSnapshotData();
            }
        }

        public override List<ParamIdentifier> GetExcludedParameters()
        {
            var excludedParameters = new List<ParamIdentifier>();
            if (preCopyDoubleTapFunction != UserControlFunction.Disabled)
            {
                excludedParameters.Add(ParamIdentifier.GestureDoubletapControlId);
            }
            return excludedParameters;            
        }
    }
}
