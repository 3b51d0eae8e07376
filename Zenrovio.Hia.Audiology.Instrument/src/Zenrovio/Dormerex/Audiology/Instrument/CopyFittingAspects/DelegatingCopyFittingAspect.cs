/*
 * Turns two delegates into an aspect. The snapshot delegate receives the source instrument and the
 * restore delegate takes no arguments, so any state passed between them has to live in the
 * delegates' own closures. No parameters are excluded.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects
{
    public class DelegatingCopyFittingAspect : CopyFittingMementoAspect
    {
        private Action<IAudiologyInstrument> snapshot;
        private Action restore;

        public DelegatingCopyFittingAspect(Action<IAudiologyInstrument> snapshot, Action restore)
        {
            this.snapshot = snapshot;
            this.restore = restore;
        }

        public override void TakePreCopySnapshot(IAudiologyInstrument sourceInstrument)
        {
            snapshot(sourceInstrument);
        }

        public override void RestoreSnapshotData()
        {
            restore();
        }
    }
}
