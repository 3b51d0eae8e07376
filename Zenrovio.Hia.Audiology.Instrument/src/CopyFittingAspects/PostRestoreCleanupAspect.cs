/*
 * Wraps another copy-fitting aspect. It forwards snapshots and excluded-parameter queries to that
 * aspect and runs a cleanup action after each restore.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects
{
    public class PostRestoreCleanupAspect : CopyFittingMementoAspect
    {
        private readonly CopyFittingMementoAspect wrapped;
        /// <summary>
        /// The constructor replaces this no-op default with its own argument.
        /// </summary>
        private Action cleanup = () => { };
        internal PostRestoreCleanupAspect(Action cleanupBehavior, CopyFittingMementoAspect aspect)
        {
            this.wrapped = aspect;
            this.cleanup = cleanupBehavior;
        }

        public override void TakePreCopySnapshot(IAudiologyInstrument sourceInstrument)
        {
            wrapped.TakePreCopySnapshot(sourceInstrument);
        }

        public override void RestoreSnapshotData()
        {
            wrapped.RestoreSnapshotData();
            // Cleanup runs only after the wrapped restore returns. If that restore throws, cleanup
            // is skipped.
            cleanup();
        }

        public override List<ParamIdentifier> GetExcludedParameters()
        {
            return wrapped.GetExcludedParameters();
        }
    }
}
