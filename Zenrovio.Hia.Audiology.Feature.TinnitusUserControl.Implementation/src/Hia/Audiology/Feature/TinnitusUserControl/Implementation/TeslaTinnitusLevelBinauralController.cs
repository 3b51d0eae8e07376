/*
 * Extends the base binaural coupling to Tesla controllers' attenuation limit as well as the base
 * level controls. When level controls are copied between ears, the limit is copied too. Attach and
 * Detach run the base wiring first, then add or remove the attenuation-limit sync event on the
 * same LevelControllerSyncRequired handler, so a limit change starts the same sync as other
 * changes.
 */
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;

namespace Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Implementation
{
    /// <summary>
    /// The binaural controller of the Tesla level controls, which also couples the attenuation limit of the two ears.
    /// </summary>
    internal class TeslaTinnitusLevelBinauralController : ReserveOutputStepSizeBinauralController
    {
        protected override void CopyLevelControls(ITinnitusLevelController source, ITinnitusLevelController target)
        {
            base.CopyLevelControls(source, target);
            // Only the limit needs these casts; if the source or target is not a Tesla controller,
            // only the base copy happens. The target must be the concrete class because the setter
            // is called on it.
            if (source is ITeslaTinnitusLevelController teslaSource && target is TeslaTinnitusLevelController teslaTarget)
            {
                // The source limit goes through the target's closest-allowed-level setter rather
                // than being assigned directly.
                teslaTarget.SetAttenuationLimitToClosestAllowedLevel(teslaSource.LevelControlAttenuationLimitIndB);
            }
        }

        protected override void Attach(ITinnitusLevelController levelController)
        {
            base.Attach(levelController);
            if (levelController is ITeslaTinnitusLevelController teslaLevelController)
            {
                teslaLevelController.AttenuationLimitBinauralSyncRequired += LevelControllerSyncRequired;
            }
        }

        protected override void Detach(ITinnitusLevelController levelController)
        {
            base.Detach(levelController);
            if (levelController is ITeslaTinnitusLevelController teslaLevelController)
            {
                // Removes the same handler that Attach added, so a detached controller no longer
                // starts syncs.
                teslaLevelController.AttenuationLimitBinauralSyncRequired -= LevelControllerSyncRequired;
            }
        }
    }
}
