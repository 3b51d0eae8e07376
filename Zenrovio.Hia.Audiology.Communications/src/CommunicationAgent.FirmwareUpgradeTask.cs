/*
 * Runs one side's firmware upgrade or tier update on the communication thread and, for a tier
 * update, carries the fitting over to the upgraded instrument. ExecuteBodyOnCommThread reads the
 * instrument state under lock(this), runs the long programming operation outside the lock, then
 * locks again to re-read the instrument. On the tier path it clears the data log and writes the
 * fitting MDA. It then builds a destination instrument from the post-upgrade configuration, swaps
 * the fitting from a rebuilt original onto it and writes the result back.
 * HandleMemoryEnvironmentFixesForTierChange gives the auto-streaming memory a valid environment
 * when the new tier adds auto streaming.
 */
using EngineeringInstrument = Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument;
using System;
using System.Linq;
using System.Deployment.Internal;
using log4net;
using System.Runtime.Remoting;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Communications.Statistics.Interfaces;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RintMemory = Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology.InstrumentBase;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using System.Reflection.Emit;


namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// This class provides all the communication functionality available to
    /// the Inspire 7 tools. Internally, it directs communication services to
    /// the Programmer, a DLL lowel-level library (Netwon Library) , and the
    /// device Firmware. Any interaction with the non-HIM instrument should
    /// only be done through this class.
    /// This is a static class, and when it's referenced, the construction/
    /// initialization is being referred to here.
    ///
    /// !!!!!!!!   IN AN EMERGENCY  * BREAK GLASS *    !!!!!!!!
    /// 1) To disable the target poller, add
    /// a new entry ("Program.Target.Poll.Disable", "True") to the
    /// InspirePersistentPreferences section in the transient storage.
    /// You should globally disable the target polling in this situation.
    /// </summary>
    public partial class CommunicationAgent : ICommunicationAgent, IDisposable
    {
        /// <summary>
        /// Performs the actual proccesing of an FAFirmwareUpgrade task.
        /// </summary>
        internal partial class TaskHAFirmwareUpgrade : Task
        {
            public override void ExecuteBodyOnCommThread()
            {
                // These are declared outside both locked blocks because the first block fills them
                // and the second block replaces them after programming.
                Instrument instrument = null;
                IAudiologyInstrument audiologyInstrument = null;
                IAudiologyInstrumentHandle instrumentHandle = null;
                // Any nonzero TierUpdateSelected selects the tier path, and the same value is
                // passed on to RunHATierUpdateOperation.
                bool tierUpdate = _upgradeInfo.TierUpdateSelected != 0;

                string peerSerialNumber = null;
                // This one programming service runs the upgrade or tier operation and also
                // performs the final fitting-parameter write on the tier path.
                IProgrammingService programmingService = CommunicationAgent.GetInitializedProgrammingService();

                // The cancel check and the instrument lookup share this lock, but the programming
                // call below runs outside it.
                lock (this)
                {
                    // Cancelling is only honoured before any programming starts; the exception
                    // stops the task before the instrument is touched.
                    if (_ffuCancelRequest)
                    {
                        throw new REMCancelException("FFU process cancelled before starting execution.");
                    }

                    Instruments instruments = CommunicationAgent._instruments;
                    instrument = instruments[Side];

                    // need to store the other instrument's sn if it exists for FW upgrades.
                    // not just tier over instruments because at this point we don't have the 
                    // instrument in order to make that check.
                    if (instrument.AudiologyInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsFaraday())
                    {
                        // peerSerialNumber stays null when the opposite side has no instrument or
                        // its identity is not an IAudiologyIdentityMdaV1.
                        var otherInstrument = instruments[EnumExtensions.GetOppositeSide(Side)];
                        peerSerialNumber = (otherInstrument?.AudiologyIdentity as IAudiologyIdentityMdaV1)?.SerialNumber;
                    }
                }
                if (tierUpdate)
                {
                    // Both branches read the app id the same way, but they call different
                    // operations and only the upgrade branch receives the peer serial number.
                    var appId = GetAppIdFromWirelessDiscoveryInfo();
                    _postFirmwareUpgradeAidInfo = programmingService.RunHATierUpdateOperation(
                        Side, _upgradeInfo, instrument, appId, _upgradeInfo.TierUpdateSelected);
                }
                else
                {
                    var appId = GetAppIdFromWirelessDiscoveryInfo();
                    // This flag is raised before the upgrade call and only on the firmware-upgrade
                    // path, so it is already set if that call throws.
                    CommunicationAgent.FirmwareUpgradeHasBeenStarted = true;
                    _postFirmwareUpgradeAidInfo = programmingService.RunHAFirmwareUpgradeOperation(
                        Side, _upgradeInfo, instrument, appId, _productUpdateRequest, _bfPrefs, peerSerialNumber);
                }

                lock (this)
                {
                    // need to get updated audiology instrument object after programming
                    // can't executed immediately afterwords because access how the
                    // synchronous vs. asynchronous operation happens are different.
                    instrument = CommunicationAgent._instruments[Side];
                    // The audiology instrument and handle must come from the re-read instrument,
                    // because the later writes target the instrument as it stands after
                    // programming.
                    audiologyInstrument = instrument.AudiologyInstrument;
                    instrumentHandle = instrument.HiaAudiologyInstrumentHandle;

                    // Only a tier update needs any work after programming; a plain firmware
                    // upgrade ends once the instrument has been re-read.
                    if (tierUpdate)
                    {
                        // The data log is cleared first, so the clear time recorded in the fitting
                        // MDA below follows the actual clear.
                        var programmer = CommunicationAgent.GetInitializedProgrammingService();
                        programmer.ClearDataLog(Side, instrumentHandle, audiologyInstrument);

                        IFittingMdaV1 fittingMda = (IFittingMdaV1)audiologyInstrument.FittingMDA;

                        fittingMda.SuspendFittingMDAChangedEvent();
                        // The clear time is stored in UTC, while FitTime below uses local time.
                        fittingMda.DataLogClearedTimeInUTC = DateTime.UtcNow; //use UTC
                        // FitTime is only refreshed when it differs from the literal date it is
                        // compared against here.
                        if (fittingMda.FitTime != new DateTime(1970, 1, 1))
                        {
                            fittingMda.FitTime = DateTime.Now;
                        }
                        fittingMda.ResumeFittingMDAChangedEvent();

                        // The updated fitting MDA is written to both volatile and non-volatile
                        // memory before the instrument is rebuilt for the new tier.
                        WriteTransactionInstructions fittingMDAInstructions =
                            new WriteTransactionInstructions( Side, InstrumentContentTypes.FittingMda,
                                InstrumentWriteOptions.VolatileAndNonVolatile);
                        IInstrumentWriteTransaction trans =
                            instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(
                                instrumentHandle, fittingMDAInstructions);
                        programmer.WriteTransaction(instrumentHandle, trans);

                        // The provider holds both sides' current audiology instruments, so either
                        // rebuilt instrument can reach its partner through the registered service.
                        var otherInstrument = new OtherInstrument(
                            CommunicationAgent._instruments[Side.Right].AudiologyInstrument,
                            CommunicationAgent._instruments[Side.Left].AudiologyInstrument);
                        
                        // The original instrument is built from the serialized form of the current
                        // instrument and serves as the source of the fitting swap.
                        IAudiologyInstrument original = AudiologyInstrumentBuilder.Deserialize(audiologyInstrument.Serialize(), true);
                        // The opposite side is chosen from original.Side; when that side has no
                        // audiology instrument, neither original nor destination gets an
                        // IOtherInstrumentProvider.
                        IAudiologyInstrument oppositeInstrument = (original.Side == Side.Right) ? CommunicationAgent._instruments[Side.Left].AudiologyInstrument :
                            CommunicationAgent._instruments[Side.Right].AudiologyInstrument;
                        if (oppositeInstrument != null)
                            original.ExternalServices.RegisterService<IOtherInstrumentProvider>(otherInstrument);
                        // The static flag is saved and restored around the build in a finally
                        // block, so it is restored even when CreateInstrumentFromRead throws.
                        bool holdFitInsteadOfSwapFit = HIAInstrumentBuilder.SkipLoadingCreationParametersDuringInstrumentCreation;
                        HIAInstrumentBuilder.SkipLoadingCreationParametersDuringInstrumentCreation = true;
                        IAudiologyInstrument destination;
                        try
                        {
                            // The destination instrument uses the configuration returned by the
                            // tier operation, so it reflects the new tier.
                            destination =
                                AudiologyInstrumentBuilder.CreateInstrumentFromRead(_postFirmwareUpgradeAidInfo.AudiologyInstrument.Definition.AudiologyInstrumentConfig,
                                    (EngineeringInstrument)(HIAInstrument)audiologyInstrument,
                                    true);
                        }
                        finally
                        {
                            HIAInstrumentBuilder.SkipLoadingCreationParametersDuringInstrumentCreation = holdFitInsteadOfSwapFit;
                        }


                        // Need to fix memory environment variable..
                        HandleMemoryEnvironmentFixesForTierChange(original, destination);

                        // Need to set rinteq parameters back in..
                        InstrumentContentTypes contentType = InstrumentContentTypes.FittingParameters | InstrumentContentTypes.FittingMda;
                        // Each supported feature widens the set of content to transfer. For
                        // example, an instrument with WirelessConfiguration and ContextualUI but
                        // neither Mil2016VnRow nor HealthableStepCounter yields FittingParameters
                        // | FittingMda | Wireless_Configuration | ContextualUI.
                        if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.WirelessConfiguration))
                            contentType = contentType | InstrumentContentTypes.Wireless_Configuration;
                        if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Mil2016VnRow))
                        {
                            contentType = contentType | InstrumentContentTypes.VoiceNotificationSet;
                        }
                        if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HealthableStepCounter))
                        {
                            contentType = contentType | InstrumentContentTypes.IMUFeatures;
                            contentType = contentType | InstrumentContentTypes.IMUBlocks;
                        }
                        if (audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ContextualUI))
                        {
                            contentType = contentType | InstrumentContentTypes.ContextualUI;
                        }

                        // contentType is kept unchanged for the adjustment sync below, while
                        // contentToRead may be changed by the tier parameter fixes and decides
                        // what gets written.
                        InstrumentContentTypes contentToRead = contentType;

                        contentToRead = HandleParameterFixesForTierChange(original, destination, instrument, contentToRead);

                        // The provider is registered on the destination only after the memory and
                        // parameter fixes have run, just before the sync and swap that follow.
                        if (oppositeInstrument != null)
                            destination.ExternalServices.RegisterService<IOtherInstrumentProvider>(otherInstrument);

                        try
                        {
                            instrument.FirmwareDefinitionSupport.SyncAdjustmentsSeparateFromApplyReadTransaction(destination, contentType);
                            HIASwapFit swapper = new HIASwapFit();
                            // When the stored receiver type is Unknown, it is derived from the
                            // original configuration's matrix instead.
                            RICReceiverTypeEnum type = (original.FittingMDA as IFittingMdaV1).RICReceiverType;
                            if (type == RICReceiverTypeEnum.Unknown)
                            {
                                type = Corrections.GetReceiverTypeFromMatrix(original.Definition.AudiologyInstrumentConfig.Matrix);
                            }
                            // plugId is -1 when the acoustic option has no plumbing item, and
                            // otherwise it is that item's Id.
                            int plugId = original.Model.AcousticOptionWithVent.AcousticPlumbingItem == null ? -1 : original.Model.AcousticOptionWithVent.AcousticPlumbingItem.Id;

                            // 1 means suppress autoadvance
                            swapper.SwapDevice(original, destination, original.Model.AcousticOptionWithVent.ConnectorType, original.Model.AcousticOptionWithVent.Vent, plugId,
                                original.Model.AcousticOptionWithVent.EarpieceType, original.Model.AcousticOptionWithVent.EarbudType,
                                original.Model.AcousticOptionWithVent.TubeSizeString, type, null, 1);

                            // Post-swap fixes run before the write, so their changes become part
                            // of the captured transaction.
                            HandlePostSwapFitFixesForTierChange(original, destination);

                            // write the updated Fitting Parameters
                            var engineeringInstrument = (EngineeringInstrument)(HIAInstrument)audiologyInstrument;
                            // The write covers contentToRead, which is the feature-based set after
                            // HandleParameterFixesForTierChange, in both volatile and non-volatile
                            // memory.
                            WriteTransactionInstructions fittingParametersInstructions =
                                new WriteTransactionInstructions(Side, contentToRead,
                                    InstrumentWriteOptions.VolatileAndNonVolatile);
                            IInstrumentWriteTransaction transm =
                                instrument.FirmwareDefinitionSupport.CaptureInstrumentWriteTransaction(
                                    instrumentHandle, fittingParametersInstructions);
                            programmingService.WriteTransaction(instrumentHandle, transm);
                        }
                        finally
                        {
                            // This check uses the same condition as registration, so the provider
                            // is removed from both instruments even if the sync, the swap or the
                            // write throws.
                            if (oppositeInstrument != null)
                            {
                                original.ExternalServices.UnregisterService<IOtherInstrumentProvider>();
                                destination.ExternalServices.UnregisterService<IOtherInstrumentProvider>();
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Works only when the destination supports AutoStreaming and the original does not,
            /// that is, when the tier change adds auto streaming. Otherwise, or when the
            /// destination has no auto-streaming memory, nothing changes.
            /// </summary>
            private void HandleMemoryEnvironmentFixesForTierChange(IAudiologyInstrument aiOriginal, IAudiologyInstrument aiDestination)
            {
                if (aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoStreaming) &&
                    !aiOriginal.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoStreaming))
                {
                    // find the streaming memory in the destination instrument and determine the default env
                    IMemory streamingMemory = aiDestination.Memories.FirstOrDefault(x => x.IsAutoStreamingMemory);
                    // The memory is only repaired when its current environment is not in its own
                    // environment list. An empty list also counts, and it then leads to the
                    // exception because neither preferred environment can be found.
                    if (streamingMemory != null && streamingMemory.GetEnvironmentList().All(item => item.MemoryEnvironment != streamingMemory.MemoryEnvironment))
                    {
                        // StreamMemOverrideGeneral takes priority over StreamingOverrideGeneral,
                        // so a list holding both leaves the memory with StreamMemOverrideGeneral.
                        // When neither is offered, an AudiologyException is thrown instead of
                        // leaving an invalid environment.
                        if (streamingMemory.GetEnvironmentList().Any(item => item.MemoryEnvironment == MemoryEnvironment.StreamMemOverrideGeneral))
                        {
                            streamingMemory.MemoryEnvironment = MemoryEnvironment.StreamMemOverrideGeneral;
                        }
                        else if (streamingMemory.GetEnvironmentList().Any(item => item.MemoryEnvironment == MemoryEnvironment.StreamingOverrideGeneral))
                        {
                            streamingMemory.MemoryEnvironment = MemoryEnvironment.StreamingOverrideGeneral;
                        }
                        else
                            throw new AudiologyException("Don't know how to fix the streaming memory environment. Probably a new product with new features.");
                    }
                }
            }
        }
    }
}
