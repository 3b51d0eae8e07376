/*
 * Saves the DAI mode parameter of firmware memories A, H1, H2 and H3 before a copy fitting and
 * writes it back afterwards, adjusting the values according to whether each memory is blank.
 * TakePreCopySnapshot must run first; it fills the array that RestoreSnapshotData reads, and a
 * restore without it throws. After writing, emergency corrections are applied to the firmware data
 * and each memory's adjustments are resynced from the parameters.
 */
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.CopyFittingAspects;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo
{
    /// <summary>
    /// Implementation of <see cref="CopyFittingMementoAspect"/> to support capturing and restoring
    /// the underlying DAI mode parameters for Roxo 1 Channel instruments, or HAIC1 family instruments.
    /// </summary>
    public class Roxo1DAIModeDataCopyFittingAspect : HIACopyFittingMementoAspect
    {
        /// <summary>
        /// DAI mode values in the order A, H1, H2, H3, matching memory indices 0 to 3; null until a
        /// snapshot is taken.
        /// </summary>
        private double[] data;

        /// <summary>
        /// Roxo1DAIModeDataCopyFittingAspect constructor
        /// </summary>
        /// <param name="instrument">instrument associated with the aspect</param>
        public Roxo1DAIModeDataCopyFittingAspect(Roxo1Instrument instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// Capture state for copy fitting
        /// </summary>
        /// <param name="sourceInstrument">The instrument that will be copied to the Instrument property</param>
        public override void TakePreCopySnapshot(IAudiologyInstrument sourceInstrument)
        {
            EngineeringInstrument instrument = (EngineeringInstrument)Instrument;

            // Position i here matches memory index i in the loops and the memory ID list used on
            // restore.
            data = new double[4];
            data[0] = instrument.GetDAIModeParamValue(MemoryTypeID.MemoryA, ParamIdentifier.DAIMODE);
            data[1] = instrument.GetDAIModeParamValue(MemoryTypeID.MemoryH1, ParamIdentifier.DAIMODE);
            data[2] = instrument.GetDAIModeParamValue(MemoryTypeID.MemoryH2, ParamIdentifier.DAIMODE);
            data[3] = instrument.GetDAIModeParamValue(MemoryTypeID.MemoryH3, ParamIdentifier.DAIMODE);

            // don't overwrite blank fittings
            IFittingMdaV1 fitting = (IFittingMdaV1)Instrument.FittingMDA;
            for (int i = 0; i < Instrument.Memories.Count; i++)
            {
                // Blank memories holding 1 are reset to 0 and non-blank memories holding 0 are
                // raised to 1, so after the snapshot a 0 remains only in blank memories and a 1
                // only in non-blank ones.
                if (fitting.GetMemoryEnvironment(i) == MemoryEnvironment.Blank)
                {
                    if (data[i] == 1)
                    {
                        data[i] = 0;
                    }
                }
                else if (data[i] == 0)
                {
                    data[i] = 1;
                }
            }
        }

        /// <summary>
        /// Restores state after copy fitting
        /// </summary>
        public override void RestoreSnapshotData()
        {
            // Guards against restoring before TakePreCopySnapshot has filled the data.
            if (data == null)
            {
                throw new System.InvalidOperationException(CopyFittingMementoAspect.RestoreMustHappenAfterSnapshotMessage);
            }

            EngineeringInstrument instrument = (EngineeringInstrument)Instrument;
            List<MemoryTypeID> memoryIDs = new List<MemoryTypeID>()
            {
                MemoryTypeID.MemoryA,
                MemoryTypeID.MemoryH1,
                MemoryTypeID.MemoryH2,
                MemoryTypeID.MemoryH3
            };

            for (int i = 0; i < Instrument.Memories.Count; i++)
            {
                // A blank memory whose saved mode is TrueOpen or Closed is marked Custom before
                // its mode is written.
                if (Instrument.Memories[i].MemoryEnvironment == MemoryEnvironment.Blank &&
                    ((int)data[i] == (int)DAIMode.TrueOpen || (int)data[i] == (int)DAIMode.Closed))
                {
                    ((IFittingMdaV1)Instrument.FittingMDA).SetMemoryEnvironment(i, MemoryEnvironment.Custom);
                }

                // if blank we just set back to default.
                if ((int)data[i] == (int)DAIMode.WDRC)
                {
                    // A saved WDRC mode is written back only for memories that are still blank;
                    // any other memory gets Open instead.
                    if (Instrument.Memories[i].MemoryEnvironment == MemoryEnvironment.Blank)
                    {
                        instrument.SetDAIModeParamValue(memoryIDs[i], ParamIdentifier.DAIMODE, data[i]);
                    }
                    else
                    {
                        instrument.SetDAIModeParamValue(memoryIDs[i], ParamIdentifier.DAIMODE, (int)DAIMode.Open);
                    }
                }
                else
                {
                    instrument.SetDAIModeParamValue(memoryIDs[i], ParamIdentifier.DAIMODE, data[i]);
                }
            }

            // set register parameters 
            HIAInstrument.ApplyEmergencyCorrections(instrument.FirmwareData);

            // Runs after the emergency corrections so each memory's adjustments reflect the final
            // parameter values.
            for (int i = 0; i < Instrument.Memories.Count; i++)
            {
                Instrument.SyncAdjustmentsWithUntrustedParametersPerMemory(i);
            }
        }
    }
}
