/*
 * Turns a pair of delegates into a copy-fitting memento. The snapshot function captures a T from
 * the source instrument, and restore later receives that stored value.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects
{
    public class DelegatingCopyFittingAspect<T> : CopyFittingMementoAspect
    {
        /// <summary>
        /// Holds the last snapshot. A restore made before any snapshot passes default(T).
        /// </summary>
        private T data;
        private Func<IAudiologyInstrument, T> snapshot;
        private Action<T> restore;
        public DelegatingCopyFittingAspect(Func<IAudiologyInstrument, T> snapshot, Action<T> restore)
        {
            this.snapshot = snapshot;
            this.restore = restore;
        }

        public override void TakePreCopySnapshot(IAudiologyInstrument sourceInstrument)
        {
            this.data = snapshot(sourceInstrument);
        }

        public override void RestoreSnapshotData()
        {
            restore(data);
        }
    }
}
