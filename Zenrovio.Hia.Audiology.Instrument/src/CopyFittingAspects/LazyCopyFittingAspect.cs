/*
 * Defers building the real copy-fitting aspect until the first snapshot. After that, it forwards
 * snapshot and restore calls to the aspect it built.
 */
using System;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects
{
    public class LazyCopyFittingAspect : CopyFittingMementoAspect
    {
        private Func<IAudiologyInstrument, CopyFittingMementoAspect> callback;
        private CopyFittingMementoAspect instance;
        public LazyCopyFittingAspect(Func<IAudiologyInstrument, CopyFittingMementoAspect> creationCallback)
        {
            this.callback = creationCallback;
        }

        /// <summary>
        /// Adapts a parameterless factory to the instrument-taking callback, and the instrument is
        /// ignored.
        /// </summary>
        public LazyCopyFittingAspect(Func<CopyFittingMementoAspect> creationCallback)
        {
            this.callback = (i) => creationCallback();
        }

        public override void TakePreCopySnapshot(IAudiologyInstrument sourceInstrument)
        {
            // The instance is built only once. Later snapshots reuse it, even when they come from
            // a different source instrument.
            if (instance is null)
            {
                instance = callback(sourceInstrument);
            }

            instance.TakePreCopySnapshot(sourceInstrument);
        }

        public override void RestoreSnapshotData()
        {
            // A restore before any snapshot has no instance to forward to, so it throws.
            if (instance is null)
            {
                throw new InvalidOperationException(RestoreMustHappenAfterSnapshotMessage);
            }

            instance.RestoreSnapshotData();
        }
    }
}
