/*
 * Makes a memory environment adjustment active only while the memory's current environment is an
 * offset environment, and reports position -1 while it is inactive. RefreshAdjustment reads the
 * environment stored in the instrument for this memory and looks it up among the environment
 * items. When the active state flips, it raises a position change attempt with -1 as the new
 * values.
 */
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    public class PhoneOffsetAdjustment : MemoryEnvironmentAdjustment
    {
        private bool _IsAdjustmentActive = true;

        public PhoneOffsetAdjustment(string name, FittingInstrument fittingInstrument, IOldMemoryEnvironmentService environmentService, int memoryIndex, MemoryAdjustmentFilter filter)
            : base(name, fittingInstrument, environmentService, memoryIndex, filter, false)
        {
        }

        public override int Position
        {
            get { return _IsAdjustmentActive == false ? -1 : base.Position; }
            set
            {
                // This reads through the override, so it is also true whenever the adjustment is
                // inactive.
                var prevWasInactive = Position < 0;
                base.Position = value;
                // When the adjustment leaves the -1 state, listeners get the written value in
                // every argument.
                if (prevWasInactive == true)
                    OnPositionChangeAttempted(new AdjustmentPositionChangeAttemptedEventArgs(value, 
                        value, value));
            }
        }

        protected override void RefreshAdjustment()
        {
            base.RefreshAdjustment();
            MemoryEnvironment currentEnvironment = (FI.Instrument.FittingMDA as IFittingMdaV1).
                                                        GetMemoryEnvironment(MemoryIndex);
            EnvironmentItem item = EnvironmentItems.FirstOrDefault(o => o.MemoryEnvironment == currentEnvironment);
            // An environment with no matching item leaves the adjustment inactive.
            bool adjActive = item?.MemoryEnvironmentType.IsOffsetEnvironment() == true;
            if (adjActive != _IsAdjustmentActive)
            {
                // The event arguments are built before the flag flips, so the first argument is
                // the position seen before the change.
                AdjustmentPositionChangeAttemptedEventArgs e =
                    new AdjustmentPositionChangeAttemptedEventArgs(Position, -1, -1);
                _IsAdjustmentActive = adjActive;
                FirePositionChangeAttempted(e);
            }
        }
    }
}
