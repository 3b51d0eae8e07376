/*
 * Provides a position change of the cap-switch-settings kind. Its cleanup succeeds unless an
 * assigned environment change observer reports that the change cannot be completed.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    internal class PostAdjustmentPositionChangeProvider : IPostAdjustmentPositionChangeProvider
    {
        public bool PerformPostAdjustmentPositionChangeCleanup()
        {
            // With no observer assigned, nothing blocks the change, so cleanup reports true.
            return EnvironmentChangeObserver == null || EnvironmentChangeObserver.CanEnvironmentChangeBeCompleted();
        }

        public PostAdjustmentPositionChangeType ChangeType
        {
            get { return PostAdjustmentPositionChangeType.CapSwitchSettings; }
        }

        public IEnvironmentChangeObserver EnvironmentChangeObserver { get; set; }
    }
}
