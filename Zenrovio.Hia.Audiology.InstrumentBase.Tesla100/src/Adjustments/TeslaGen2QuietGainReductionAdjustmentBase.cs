/*
 * Common base for the Gen2 quiet gain reduction adjustments. Subclasses supply per-position
 * tables, which are read once in OnParentSet and kept in fields. Each position change writes the
 * entries at the new position to the firmware memory block for the parent memory's index. LLNR is
 * written as 0 whenever the environment is Telecoil. A change of memory environment rewrites only
 * the LLNR enable, and skips even that while a position sync is running or while the aid state is
 * PRE. OnParentSet must fill the fields before either write path runs, otherwise indexing a null
 * array fails.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    public abstract class TeslaGen2QuietGainReductionAdjustmentBase : TeslaQuietGainReductionAdjustmentBase
    {
        #region Fields

        /// <summary>
        /// This flag is true only while the base position sync runs, so
        /// ProcessNewParentMemoryEnvironment skips its LLNR write if it is reached during that
        /// sync.
        /// </summary>
        private bool _syncingPosition;
        private double[] _llnrEnableByPosition;
        private double[] _llnrMaxAttenuationByPositionCh0;
        private double[] _llnrMaxAttenuationByPositionCh1;
        private double[] _llnrMaxAttenuationByPositionTelecoilCh0;
        private double[] _llnrMaxAttenuationByPositionTelecoilCh1;
        private double[] _llnrAHLPerLevelByPositionCh0;
        private double[] _llnrAHLPerLevelByPositionCh1;

        /// <summary>
        /// These are the environments in which LLNR is written as 0 regardless of position; only
        /// Telecoil is listed.
        /// </summary>
        private readonly MemoryEnvironment[] _llnrDisabledEnvironments = new MemoryEnvironment[]
        {
            MemoryEnvironment.Telecoil
        };

        #endregion Fields

        #region Protected Properties

        /// <summary>
        /// This is true for ProductType.RIC, and subclasses use it to pick their larger-magnitude
        /// attenuation tables.
        /// </summary>
        protected bool IsStandardDevice 
            => ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ProductType == ProductType.RIC;
        protected abstract double[] LLNREnableByPosition { get; }
        protected abstract double[] LLNRMaxAttenuationByPositionCh0 { get; }
        protected abstract double[] LLNRMaxAttenuationByPositionCh1 { get; }
        protected abstract double[] LLNRMaxAttenuationByPositionTelecoilCh0 { get; }
        protected abstract double[] LLNRMaxAttenuationByPositionTelecoilCh1 { get; }
        protected abstract double[] LLNRAHLPerLevelByPositionCh0 { get; }
        protected abstract double[] LLNRAHLPerLevelByPositionCh1 { get; }

        #endregion Protected Properties

        #region Protected Methods

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // Each subclass getter allocates a new array and evaluates IsStandardDevice, so
            // caching here fixes the tables for this parent and avoids rebuilding them on every
            // position change.
            _llnrEnableByPosition = LLNREnableByPosition;
            _llnrMaxAttenuationByPositionCh0 = LLNRMaxAttenuationByPositionCh0;
            _llnrMaxAttenuationByPositionCh1 = LLNRMaxAttenuationByPositionCh1;
            _llnrMaxAttenuationByPositionTelecoilCh0 = LLNRMaxAttenuationByPositionTelecoilCh0;
            _llnrMaxAttenuationByPositionTelecoilCh1 = LLNRMaxAttenuationByPositionTelecoilCh1;
            _llnrAHLPerLevelByPositionCh0 = LLNRAHLPerLevelByPositionCh0;
            _llnrAHLPerLevelByPositionCh1 = LLNRAHLPerLevelByPositionCh1;
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            _syncingPosition = true;
            base.OnSyncPositionWithParameters(trusted);
            _syncingPosition = false;
        }

        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.ChangeThingsThatAffectMyself(e);

            HIAInstrument parentInstrument = (HIAInstrument)ParentMemory.ParentInstrument;

            // need to set-up for all environments since the system state could be audiometry or hic and the memory block wouldn't match the environments
            MemoryTypeID environmentSpecificMemoryBlock = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            // This uses the parent memory's current environment; for example, in Telecoil, LLNR is
            // written as 0 even at position 1, while the attenuation and slope below are still
            // written.
            double llnrEnable = _llnrDisabledEnvironments.Contains(ParentMemory.MemoryEnvironment)
                    ? 0
                    : _llnrEnableByPosition[e.NewPosition];

            parentInstrument.SetParamValue(environmentSpecificMemoryBlock, ParamIdentifier.LLNR, 0, llnrEnable, false);

            // The inherited telecoil flag, not the memory environment, decides between the
            // telecoil and the normal attenuation tables.
            if (_useTelecoilExpansionRatios)
            {   //Use telecoil values
                parentInstrument.SetParamValue(environmentSpecificMemoryBlock, ParamIdentifier.QGRMaxAttenuation, 0,
                    _llnrMaxAttenuationByPositionTelecoilCh0[e.NewPosition], false);
                parentInstrument.SetParamValue(environmentSpecificMemoryBlock, ParamIdentifier.QGRMaxAttenuation, 1,
                    _llnrMaxAttenuationByPositionTelecoilCh1[e.NewPosition], false);
            }
            else
            {   //Use normal values
                parentInstrument.SetParamValue(environmentSpecificMemoryBlock, ParamIdentifier.QGRMaxAttenuation, 0,
                    _llnrMaxAttenuationByPositionCh0[e.NewPosition], false);
                parentInstrument.SetParamValue(environmentSpecificMemoryBlock, ParamIdentifier.QGRMaxAttenuation, 1,
                    _llnrMaxAttenuationByPositionCh1[e.NewPosition], false);
            }

            // The slopes have no telecoil variant and are written for channels 0 and 1 in both
            // cases.
            parentInstrument.SetParamValue(environmentSpecificMemoryBlock, ParamIdentifier.QGRAHLSlope, 0,
                _llnrAHLPerLevelByPositionCh0[e.NewPosition], false);
            parentInstrument.SetParamValue(environmentSpecificMemoryBlock, ParamIdentifier.QGRAHLSlope, 1,
                _llnrAHLPerLevelByPositionCh1[e.NewPosition], false);
        }

        protected override void ProcessNewParentMemoryEnvironment(MemoryEnvironment newEnvironment)
        {
            bool isPositionChangeUnderLockout = false;

            // A missing or non-V1 identity is treated as PRE, so the write below is skipped; for
            // example, both AidState PRE and a null IdentityMDA set the lockout.
            if (((ParentMemory.ParentInstrument.IdentityMDA as AudiologyIdentityMdaV1)?.AidState 
                    ?? AidStateEnum.PRE) == AidStateEnum.PRE)
            {
                isPositionChangeUnderLockout = true;
            }

            if (!_syncingPosition && !isPositionChangeUnderLockout)
            {
                // need to set-up for all environments since the system state could be audiometry or hic and the memory block wouldn't match the environments
                HIAInstrument parentInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
                MemoryTypeID environmentSpecificMemoryBlock = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
                // This tests the incoming environment rather than ParentMemory.MemoryEnvironment
                // and uses the current Position, because no position change is involved; only the
                // LLNR enable is rewritten, and attenuation and slope stay as last written.
                double llnrEnable = _llnrDisabledEnvironments.Contains(newEnvironment)
                    ? 0
                    : _llnrEnableByPosition[Position];

                parentInstrument.SetParamValue(environmentSpecificMemoryBlock, ParamIdentifier.LLNR, 0, llnrEnable, false);
            }

            // The base is called after the LLNR step, whether or not that write happened.
            base.ProcessNewParentMemoryEnvironment(newEnvironment);
        }

        #endregion
    }
}
