/*
 * Base for an aspect that captures state from the source instrument before a fitting copy and puts
 * it back afterwards. An aspect can also name parameters to leave out of the copy. OnlyIf and
 * WithCleanup each return a new wrapper around this instance, so they can be chained, for example
 * aspect.OnlyIf(c).WithCleanup(a).
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects
{
    public abstract class CopyFittingMementoAspect
    {
        public abstract void TakePreCopySnapshot(IAudiologyInstrument sourceInstrument);
        public abstract void RestoreSnapshotData();
        public static string RestoreMustHappenAfterSnapshotMessage
        {
            get { return "RestoreSnapshotData must be called after a snapshot is taken."; }
        }


        /// <summary>
        /// By default nothing is excluded. A fresh list is returned on each call, so a caller may
        /// change it without affecting other callers.
        /// </summary>
        public virtual List<ParamIdentifier> GetExcludedParameters()
        {
            return new List<ParamIdentifier>();
        }

        public CopyFittingMementoAspect OnlyIf(Func<IAudiologyInstrument, bool> condition)
        {
            return new ConditionalCopyFittingAspect(condition, this);
        }

        public CopyFittingMementoAspect OnlyIf(Func<bool> condition)
        {
            return new ConditionalCopyFittingAspect(condition, this);
        }

        public CopyFittingMementoAspect WithCleanup(Action cleanupBehavior)
        {
            return new PostRestoreCleanupAspect(cleanupBehavior, this);
        }

        /// <summary>
        /// Each access builds a new aspect whose snapshot and restore do nothing.
        /// </summary>
        public static CopyFittingMementoAspect Empty
        {
            get
            {
                return new DelegatingCopyFittingAspect(i => { }, () => { });
            }
        }
    }
}
