/*
 * Applies a wrapped aspect only when a condition holds for the source instrument. The condition is
 * evaluated during TakePreCopySnapshot and its result is cached in conditionMet. That cached
 * result then decides whether RestoreSnapshotData and GetExcludedParameters reach the wrapped
 * aspect, so a snapshot has to be taken before either of them is called.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects
{
    public class ConditionalCopyFittingAspect : CopyFittingMementoAspect
    {
        private CopyFittingMementoAspect wrapped;
        private Func<IAudiologyInstrument, bool> condition = (i) => true;
        /// <summary>
        /// Null means no snapshot has been taken yet. Each new TakePreCopySnapshot evaluates the
        /// condition again and overwrites this value.
        /// </summary>
        private bool? conditionMet;

        internal ConditionalCopyFittingAspect(Func<IAudiologyInstrument, bool> conditionForSourceInstrument, CopyFittingMementoAspect aspect)
        {
            this.condition = conditionForSourceInstrument;
            this.wrapped = aspect;
        }

        /// <summary>
        /// Adapts a parameterless condition to the instrument form by ignoring the instrument
        /// argument.
        /// </summary>
        internal ConditionalCopyFittingAspect(Func<bool> condition, CopyFittingMementoAspect aspect) : this(i => condition.Invoke(), aspect)
        {
        }

        public override void TakePreCopySnapshot(IAudiologyInstrument sourceInstrument)
        {
            this.conditionMet = condition.Invoke(sourceInstrument);
            if (this.conditionMet == true)
            {
                wrapped.TakePreCopySnapshot(sourceInstrument);
            }
        }

        public override void RestoreSnapshotData()
        {
            // Restoring before any snapshot throws, using the message shared by all aspects.
            if (conditionMet == null)
            {
                throw new InvalidOperationException(RestoreMustHappenAfterSnapshotMessage);
            }

            if (conditionMet == true)
            {
                wrapped.RestoreSnapshotData();
            }
        }

        public override List<ParamIdentifier> GetExcludedParameters()
        {
            // Nullable.Value throws InvalidOperationException when no snapshot has been taken.
            // That exception carries the framework's message, not
            // RestoreMustHappenAfterSnapshotMessage.
            if (conditionMet.Value)
            {
                return wrapped.GetExcludedParameters();
            }
            else
            {
                return new List<ParamIdentifier>();
            }
        }
    }
}
