/*
 * Provides the HIA-specific base for copy-fitting mementos, plus static factories that build
 * composite aspects to keep selected parameters intact across a fitting copy. Each factory first
 * narrows its candidate parameters and memory blocks to what the instrument's firmware defines, or
 * to what the product family and firmware version select. It then creates one
 * CommonMemoryAccessMemento per parameter and block pair and wraps them in a
 * CompositeCopyFittingAspect. Finally it attaches either a cleanup action that resyncs adjustments
 * or a support condition. Subclasses supply the snapshot and restore steps, and they work against
 * the Instrument that is set once in the constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.CopyFittingAspects;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.CopyFittingAspects
{
    public abstract class HIACopyFittingMementoAspect : CopyFittingMementoAspect
    {
        /// <summary>
        /// Re-declared as abstract so that each HIA aspect must supply its own snapshot and restore
        /// logic.
        /// </summary>
        public abstract override void TakePreCopySnapshot(IAudiologyInstrument sourceInstrument);

        public abstract override void RestoreSnapshotData();

        /// <summary>
        /// Gets the HIA instrument for which this copy fitting aspect applies.
        /// </summary>
        /// <value>The instrument.</value>
        protected HIAInstrument Instrument { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HIACopyFittingMementoAspect"/> class.
        /// </summary>
        public HIACopyFittingMementoAspect(HIAInstrument instrument)
        {
            Instrument = instrument;
        }

        /// <summary>
        /// Returns a deferred action, so no syncing happens until the caller invokes it. When it
        /// runs, it syncs instrument-level adjustments first and then each memory in turn, by its
        /// MemoryIndex.
        /// </summary>
        public static Action CleanupToSyncInstrumentAndMemoryAdjustmentsFor(HIAInstrument instrument)
        {
            return () =>
            {
                instrument.SyncInstrumentAdjustmentsWithUntrustedParameters();
                foreach (IMemory memory in instrument.GetAllMemories())
                {
                    instrument.SyncAdjustmentsWithUntrustedParametersPerMemory(memory.MemoryIndex);
                }
            };
        }

        /// <summary>
        /// Preserves feedback-cancellation and noise-reduction state. The global parameters are
        /// read at channel 0 in MemGlobalAdmin. Each memory-specific parameter is saved in every
        /// preserved block with no channel. For example, if all three memory-specific parameters
        /// exist and both optional blocks are present, that gives 3 × 6 = 18 mementos, plus up to
        /// five global ones.
        /// </summary>
        public static CopyFittingMementoAspect GetAspectToMaintainActiveFeedbackInterceptState(HIAInstrument instrument)
        {
            var parameters = new List<ParamIdentifier>
            {
                ParamIdentifier.ActiveFeedCancelMode,
                ParamIdentifier.AFCP2PCanceler,
                ParamIdentifier.Notch0Filter,
                ParamIdentifier.Notch1Filter,
                ParamIdentifier.Notch2Filter
            };

            List<CopyFittingMementoAspect> memento = new List<CopyFittingMementoAspect>();
            // Only global parameters that the firmware defines at channel 0 get a memento, so a
            // missing parameter is skipped rather than read.
            memento.AddRange(parameters.Where(param => instrument.EngineeringInstrument.FirmwareData.ParamExists(MemoryTypeID.MemGlobalAdmin, param, 0))
                .Select(paramThatExists => new CommonMemoryAccessMemento(instrument, MemoryTypeID.MemGlobalAdmin, paramThatExists, 0)));

            // The four PcPNR blocks are always included; up to two more are appended below,
            // depending on the firmware.
            var memoryBlocksToPreserve = new List<MemoryTypeID>
            {
                MemoryTypeID.MemPcPNR0,
                MemoryTypeID.MemPcPNR1,
                MemoryTypeID.MemPcPNR2,
                MemoryTypeID.MemPcPNR3
            };

            // The cast gives access to FirmwareData for the block and parameter existence checks
            // that follow.
            EngineeringInstrument ei = (EngineeringInstrument)instrument;
            // The presence of the MemNofm1 block decides whether MemNofm1Framework0 is preserved.
            if (ei.FirmwareData.MemoryBlockExists(MemoryTypeID.MemNofm1))
            {
                memoryBlocksToPreserve.Add(MemoryTypeID.MemNofm1Framework0);
            }
            if (ei.FirmwareData.MemoryBlockExists(MemoryTypeID.MemRMDAdaptivityFramework))
            {
                memoryBlocksToPreserve.Add(MemoryTypeID.MemRMDAdaptivityFramework);
            }

            var memorySpecificParameters = new List<ParamIdentifier>
            {
                ParamIdentifier.PcPNRGain,
                ParamIdentifier.PcPNRLimitRatio,
                ParamIdentifier.RMDAdaptivityGain
            };

            // Existence is tested only in MemGP at channel 0. A parameter that passes is then
            // preserved in every block of memoryBlocksToPreserve.
            foreach (ParamIdentifier memorySpecificParameter in memorySpecificParameters.Where(param => ei.FirmwareData.ParamExists(MemoryTypeID.MemGP, param, 0)))
            {
                memento.AddRange(memoryBlocksToPreserve.Select(memoryBlock => new CommonMemoryAccessMemento(instrument, memoryBlock, memorySpecificParameter)));
            }

            CompositeCopyFittingAspect result = new CompositeCopyFittingAspect(memento.ToArray());

            // The cleanup syncs instrument-level adjustments and then the adjustments of every
            // memory.
            return result
                .WithCleanup(CleanupToSyncInstrumentAndMemoryAdjustmentsFor(instrument));
        }

        /// <summary>
        /// Preserves the branding and activation fields at channel 0 of MemGlobalAdmin. A field is
        /// kept only when the instrument has a definition for it.
        /// </summary>
        public static CopyFittingMementoAspect GetAspectToMaintainFirmwareBrandingData(HIAInstrument instrument)
        {
            var parameters = new List<ParamIdentifier>()
            {
                ParamIdentifier.ActivationName,
                ParamIdentifier.ActivationNameCounter2,
                ParamIdentifier.ActivationCounterLimit,
                ParamIdentifier.ActivationCounter
            };

            MemoryTypeID memoryTypeID = MemoryTypeID.MemGlobalAdmin;

            var memento = parameters
                .Where(param => instrument.GetParamDefinition(memoryTypeID, param, 0) != null)
                .Select(param => new CommonMemoryAccessMemento(instrument, memoryTypeID, param, 0))
                .ToArray();

            // This cleanup syncs only instrument-level adjustments, with no per-memory pass.
            var aspect = new CompositeCopyFittingAspect(memento)
                .WithCleanup(instrument.SyncInstrumentAdjustmentsWithUntrustedParameters);

            return aspect;
        }

        /// <summary>
        /// Preserves auto-switching data. The block list depends on the device: 16 auto-switch
        /// blocks for Rome-or-newer 2.4 GHz families, a single block for firmware V2 or later, and
        /// six legacy blocks otherwise. Unlike the other factories, it does no existence filtering,
        /// so a memento is created for every listed block.
        /// </summary>
        public static CopyFittingMementoAspect GetAspectToMaintainAutoStreamingDataFor2Point4(HIAInstrument instrument)
        {
            var aspects = new List<CopyFittingMementoAspect>();
            List<MemoryTypeID> memoryTypeIDs;
            if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ())
            {
                memoryTypeIDs =
                    new List<MemoryTypeID>()
                    {
                        MemoryTypeID.MemCommonAutoSwitch,MemoryTypeID.MemCommonAutoSwitchASC,
                        MemoryTypeID.MemGPAutoSwitch,MemoryTypeID.MemGPAutoSwitchASC,
                        MemoryTypeID.MemNofm0AutoSwitch,MemoryTypeID.MemNofm0AutoSwitchASC,
                        MemoryTypeID.MemNofm1AutoSwitch,MemoryTypeID.MemNofm1AutoSwitchASC,
                        MemoryTypeID.MemNofmClassic0AutoSwitch,MemoryTypeID.MemNofmClassic0AutoSwitchASC,
                        MemoryTypeID.MemPcPNR0AutoSwitch,MemoryTypeID.MemPcPNR0AutoSwitchASC,
                        MemoryTypeID.MemPcPNR1AutoSwitch,MemoryTypeID.MemPcPNR1AutoSwitchASC,
                        MemoryTypeID.MemPcPNR2AutoSwitch,MemoryTypeID.MemPcPNR2AutoSwitchASC
                    };
            }
            else if (instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.V2))
            {
                memoryTypeIDs =
                    new List<MemoryTypeID>()
                    {
                        #pragma warning disable S103
                        MemoryTypeID.MemAutoSwitchASC
                        #pragma warning restore S103
                    };
            }
            else
            {
                memoryTypeIDs =
                    new List<MemoryTypeID>()
                    {
                        MemoryTypeID.MemPcPNR0,MemoryTypeID.MemPcPNR1,
                        MemoryTypeID.MemPcPNR2,
                        MemoryTypeID.MemPcPNR3,
                        MemoryTypeID.MemNofm1Framework0,
                        MemoryTypeID.MemRMDAdaptivityFramework
                    };
            }

            // Uses the same family test as the block selection, so only Rome-or-newer devices use
            // the RomeAndNewer parameter; V2 and older devices share AutoSwitchingData.
            ParamIdentifier autoSwitchingParameterName = instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ()
                ? ParamIdentifier.AutoSwitchingData_RomeAndNewer
                : ParamIdentifier.AutoSwitchingData;
            aspects.AddRange(
                memoryTypeIDs.Select(
                    m => new CommonMemoryAccessMemento(instrument, m, autoSwitchingParameterName)));

            CompositeCopyFittingAspect compositeCopyFittingAspect = new CompositeCopyFittingAspect(aspects.ToArray());
            // The condition is passed as a delegate and checks whether the definition supports the
            // AutoSwitching feature.
            CopyFittingMementoAspect copyFittingMementoAspect = compositeCopyFittingAspect
                .OnlyIf(() =>
                    instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoSwitching));

            return copyFittingMementoAspect;
        }
    }
}
