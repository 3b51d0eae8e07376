/*
 * Preserves one parameter value from one memory block of the instrument across a fitting copy,
 * optionally at a specific channel. TakePreCopySnapshot reads the value from the aspect's own
 * Instrument into a field, and RestoreSnapshotData writes that value back. The snapshot must
 * therefore be taken before the restore. The parameter is also reported as excluded.
 */
using System;
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.CopyFittingAspects
{
    public class CommonMemoryAccessMemento : HIACopyFittingMementoAspect
    {
        /// <summary>
        /// Stays null until a snapshot is taken, which is how RestoreSnapshotData tells that no
        /// snapshot exists yet.
        /// </summary>
        private double? data;
        private readonly MemoryTypeID memory;
        private readonly ParamIdentifier parameter;
        private readonly int? channel;

        public CommonMemoryAccessMemento(HIAInstrument instrument, MemoryTypeID memory, ParamIdentifier parameter, int? channel = null) :
            base(instrument)
        {
            this.memory = memory;
            this.parameter = parameter;
            this.channel = channel;
        }

        #region implemented abstract members of CopyFittingMementoAspect

        public override void TakePreCopySnapshot(IAudiologyInstrument sourceInstrument)
        {
            // Uses the channel overload only when a channel was given; otherwise the memory-wide
            // overload is used.
            this.data = channel.HasValue ?
                Instrument.GetParamValue(memory, parameter, channel.Value) :
                Instrument.GetParamValue(memory, parameter);
        }

        public override void RestoreSnapshotData()
        {
            if (!data.HasValue)
            {
                throw new InvalidOperationException(RestoreMustHappenAfterSnapshotMessage);
            }

            if (channel.HasValue)
            {
                Instrument.SetParamValue(memory, parameter, channel.Value, data.Value);
            }
            else
            {
                Instrument.SetParamValue(memory, parameter, data.Value);
            }
        }

        #endregion

        public override List<ParamIdentifier> GetExcludedParameters()
        {
                // Returns a new one-item list holding the preserved parameter.
                return new List<ParamIdentifier> { parameter };
        }
    }
}
