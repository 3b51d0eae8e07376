/*
 * Tailors inherited firmware definition support to one memory layout by editing two inherited
 * tables. The content mapping starts from the base class's array and replaces chosen entries with
 * the Paris-named memory block types, while keeping every other entry as inherited. The indicator
 * block sequence yields everything the base class yields, then adds five startup command blocks.
 */
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.CommunicationsBase.Hia
{
    /// <summary>
    /// information cloned from TuringNapaFirmwareDefinitionSupport 7/7/2017
    /// </summary>
    internal class FaradayParisFirmwareDefinitionSupport : TuringNapaFirmwareDefinitionSupport
    {
        /// <summary>
        /// The array is indexed by each content identifier's integer value, and each entry lists
        /// the memory blocks that hold that content.
        /// </summary>
        protected override MemoryTypeID[][] CreateContentTypeMapping()
        {
            // Content identifiers not reassigned below keep the base class's memory blocks, so
            // only the listed indices change.
            MemoryTypeID[][] mapping = base.CreateContentTypeMapping();
            // Each write indexes by the enum's integer value, so the base array must be long
            // enough for every identifier used here, or the write throws IndexOutOfRangeException.
            mapping[(int)InstrumentContentIdentifiers.MiddlewareParameters] = new MemoryTypeID[] { MemoryTypeID.MiddlewareParametersParis};
            mapping[(int)InstrumentContentIdentifiers.WDRCAndRange] = new MemoryTypeID[] { MemoryTypeID.WDRCandRangeParis};
            // A content can span several blocks, here a master block followed by a channel block,
            // kept in that order.
            mapping[(int)InstrumentContentIdentifiers.SolutionParameters] = new MemoryTypeID[] { MemoryTypeID.SolutionMasterParis, MemoryTypeID.SolutionChannelParis};
            mapping[(int)InstrumentContentIdentifiers.BestFitInstance] = new MemoryTypeID[] { MemoryTypeID.BestFitMasterParis, MemoryTypeID.ReducedBestFitChannelParis};
            mapping[(int)InstrumentContentIdentifiers.FineTuningInstance] = new MemoryTypeID[] { MemoryTypeID.ReducedBestFitChannelParis};
            mapping[(int)InstrumentContentIdentifiers.WNRParameters] = new MemoryTypeID[] { MemoryTypeID.IncrTransMasterParis, MemoryTypeID.IncrTransChannelParis, MemoryTypeID.IncrTransChMasterParis, MemoryTypeID.IncrTransChChannelParis, MemoryTypeID.IncrTransChParis, MemoryTypeID.ExpModParis };
            // ExpModParis also appears in the WNRParameters entry, so two content identifiers
            // share this block.
            mapping[(int)InstrumentContentIdentifiers.ZenMaskerParameters] = new MemoryTypeID[] { MemoryTypeID.ZenMaskerParameters, MemoryTypeID.ExpModParis };
            mapping[(int)InstrumentContentIdentifiers.EvaluationFeedback] = new MemoryTypeID[] { MemoryTypeID.EvaluationFeedbackMasterParis };
            mapping[(int)InstrumentContentIdentifiers.GoalsAndNALs] = new MemoryTypeID[] { MemoryTypeID.GoalsAndNALsMasterParis };
            mapping[(int)InstrumentContentIdentifiers.ExtendedOutputControl] = new MemoryTypeID[] { MemoryTypeID.ExtendedOutputControlParis};
            mapping[(int)InstrumentContentIdentifiers.PersonalSoundsParameters] = new MemoryTypeID[] { MemoryTypeID.PersonalSoundsParametersParis};
            mapping[(int)InstrumentContentIdentifiers.LGTParameters] = new MemoryTypeID[] { MemoryTypeID.LGTProcessingGPParis, MemoryTypeID.LGTProcessingFPParis };
            mapping[(int)InstrumentContentIdentifiers.OMTParameters] = new MemoryTypeID[] { MemoryTypeID.OMTProcessingGPParis };
            mapping[(int)InstrumentContentIdentifiers.WSTParameters] = new MemoryTypeID[] { MemoryTypeID.WSTProcessingParis };
            mapping[(int)InstrumentContentIdentifiers.CompressionKneepoints] = new MemoryTypeID[] { MemoryTypeID.CompressionKneepointsMasterParis};
            mapping[(int)InstrumentContentIdentifiers.DynamicFrequencyLowering] = new MemoryTypeID[] { MemoryTypeID.DFLProcessingMasterParis, MemoryTypeID.DFLProcessingChannelParis };
            mapping[(int)InstrumentContentIdentifiers.SSPParameters] = new MemoryTypeID[] { MemoryTypeID.SSPProcessingParis};
            // Null here, and for RemoteCalibration, replaces the inherited block list, so lookups
            // for these identifiers get null rather than an array.
            mapping[(int)InstrumentContentIdentifiers.OutputLimitParameters] = null;
            mapping[(int)InstrumentContentIdentifiers.RemoteCalibration] = null;
            mapping[(int)InstrumentContentIdentifiers.TinnitusConfigurationParameters] = new MemoryTypeID[] { MemoryTypeID.TinnitusParametersParis };
            return mapping;
        }

        /// <summary>
        /// This is an iterator, so the base sequence is enumerated again each time the property is
        /// enumerated.
        /// </summary>
        protected override IEnumerable<MemoryTypeID> IndicatorMemoryBlocks
        {
            get
            {
                foreach (var level in base.IndicatorMemoryBlocks)
                {
                    yield return level;
                }
                // These five blocks come after all base blocks, and nothing filters out a block
                // the base already yielded.
                yield return MemoryTypeID.StartupCommandsEX11;
                yield return MemoryTypeID.StartupCommandsFP17;
                yield return MemoryTypeID.StartupCommandsFP18;
                yield return MemoryTypeID.StartupCommandsFP19;
                yield return MemoryTypeID.StartupCommandsFP20;
            }
        }

    }
}
