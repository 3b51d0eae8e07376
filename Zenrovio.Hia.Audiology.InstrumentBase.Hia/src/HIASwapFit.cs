using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// This class implements the algorithm to perform HIA devices swapfit
    /// </summary>
    public partial class HIASwapFit : SwapFitBase
    {
        private const int NoneVoiceLanguagePosition = 0;
        /// <summary>
        /// Performs device swap between first and second instrument for an array of destination instruments
        /// Note: This method is public for the purpose of unit testing only;
        /// </summary>
        /// <param name="aiSource">The AudiologyInstrument that represents the original device that the swap fit is being transferred from.</param>
        /// <param name="aiDestination">The AudiologyInstrument that represents the device that the swap fit is being transferred to.</param>
        /// <param name="connector">The value for the acoustic connector.</param>
        /// <param name="modelingVent">The value for the acoustic modeling vent.</param>
        /// <param name="apiId">The API ID of the destination device.</param>
        /// <param name="earpiece">The earpiece for the aoucstic option on the destination device.</param>
        /// <param name="earbud">The earbud for the acoustic option on the destination device.</param>
        /// <param name="tubeSize">The tube size for the acoustic option on the destination device.</param>
        /// <param name="progressObserver">Flag to notify and update SGMV2 source path software in the case that swapfit progress UI is enabled</param>
        /// <param name="progressIDToUse">Integer representing the current swapfit progress state (loaded passed to this method from calling code)</param>
        public IAudiologyInstrument SwapDevice(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, Connector connector, ModelingVent modelingVent,
            int apiId, EarpieceType earpiece, EarbudType earbud, string tubeSize, UpdateProgressDelegate progressObserver, int progressIDToUse)
        {
            // This value is our best guess as to what the user voice language needs to be set to during swapfit in order to
            // avoid unnecessary changes.  We use this value based on the knowledge that we do not have the user's true voice language position
            // at the time this method is called. This is only part of the solution and reflects only to comfortically favor
            // the curent LKG state of the destination instrument to preserve the probability of maintaining the user's current (favored) voice language setting.
            int userPreferenceVoiceLanguagePosition = aiDestination.DefaultVoiceLanguagePosition;

            // The destination default is used as the preferred voice language position.
            return SwapDevice(aiSource, aiDestination, connector, modelingVent,
            apiId, earpiece, earbud, tubeSize, progressObserver, progressIDToUse, userPreferenceVoiceLanguagePosition);
        }

        /// <summary>
        /// Performs device swap between first and second instrument for an array of destination instruments
        /// Note: This method is public for the purpose of unit testing only;
        /// </summary>
        /// <param name="aiSource">The AudiologyInstrument that represents the original device that the swap fit is being transferred from.</param>
        /// <param name="aiDestination">The AudiologyInstrument that represents the device that the swap fit is being transferred to.</param>
        /// <param name="connector">The value for the acoustic connector.</param>
        /// <param name="modelingVent">The value for the acoustic modeling vent.</param>
        /// <param name="apiId">The API ID of the destination device.</param>
        /// <param name="earpiece">The earpiece for the aoucstic option on the destination device.</param>
        /// <param name="earbud">The earbud for the acoustic option on the destination device.</param>
        /// <param name="tubeSize">The tube size for the acoustic option on the destination device.</param>
        /// <param name="ricReceiverType">The RIC receiver type for the destination device (SGMV2 UI config).</param>
        /// <param name="progressObserver">Flag to notify and update SGMV2 source path software in the case that swapfit progress UI is enabled</param>
        /// <param name="progressIDToUse">Integer representing the current swapfit progress state (loaded passed to this method from calling code)</param>
        public IAudiologyInstrument SwapDevice(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, Connector connector, ModelingVent modelingVent,
            int apiId, EarpieceType earpiece, EarbudType earbud, string tubeSize, RICReceiverTypeEnum ricReceiverType, UpdateProgressDelegate progressObserver, int progressIDToUse)
        {
            // This value is our best guess as to what the user voice language needs to be set to during swapfit in order to
            // avoid unnecessary changes.  We use this value based on the knowledge that we do not have the user's true voice language position
            // at the time this method is called. This is only part of the solution and reflects only to comfortically favor
            // the curent LKG state of the destination instrument to preserve the probability of maintaining the user's current (favored) voice language setting.
            int userPreferenceVoiceLanguagePosition = aiDestination.DefaultVoiceLanguagePosition;

            // The destination default is used as the preferred voice language position.
            return SwapDevice(aiSource, aiDestination, connector, modelingVent,
                apiId, earpiece, earbud, tubeSize, ricReceiverType, progressObserver, progressIDToUse, userPreferenceVoiceLanguagePosition);
        }

        /// <summary>
        /// Performs device swap between first and second instrument for an array of destination instruments
        /// Note: This method is public for the purpose of unit testing only;
        /// </summary>
        /// <param name="aiSource">The AudiologyInstrument that represents the original device that the swap fit is being transferred from.</param>
        /// <param name="aiDestination">The AudiologyInstrument that represents the device that the swap fit is being transferred to.</param>
        /// <param name="connector">The value for the acoustic connector.</param>
        /// <param name="modelingVent">The value for the acoustic modeling vent.</param>
        /// <param name="apiId">The API ID of the destination device.</param>
        /// <param name="earpiece">The earpiece for the aoucstic option on the destination device.</param>
        /// <param name="earbud">The earbud for the acoustic option on the destination device.</param>
        /// <param name="tubeSize">The tube size for the acoustic option on the destination device.</param>
        /// <param name="progressObserver">Flag to notify and update SGMV2 source path software in the case that swapfit progress UI is enabled</param>
        /// <param name="progressIDToUse">Integer representing the current swapfit progress state (loaded passed to this method from calling code)</param>
        /// <param name="userPreferenceVoiceLanguagePosition">The user's voice language position preference this value is being passed from the UI</param>
        public IAudiologyInstrument SwapDevice(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, Connector connector, ModelingVent modelingVent,
            int apiId, EarpieceType earpiece, EarbudType earbud, string tubeSize, UpdateProgressDelegate progressObserver, int progressIDToUse, int userPreferenceVoiceLanguagePosition)
        {
            // The receiver type is read from the destination before the swap, which changes it
            // later.
            IFittingMdaV1 destinationFittingMda = (IFittingMdaV1)aiDestination.FittingMDA;

            // We need this here because HIASwapFitWrapper does not get this from AudiologySoftwareV2, so we just preserve the destination state (before it is copied to the simulated in SwapDevice) 
            RICReceiverTypeEnum ricReceiverType = destinationFittingMda.RICReceiverType;

            // This value is not used after being read.
            string shellCode = aiDestination.Definition.AudiologyInstrumentConfig.ShellCode.ToString();

            return SwapDevice(aiSource, aiDestination, connector, modelingVent,
                apiId, earpiece, earbud, tubeSize, ricReceiverType, progressObserver, progressIDToUse, userPreferenceVoiceLanguagePosition);
        }

        /// <summary>
        /// Performs device swap between first and second instrument for an array of destination instruments,
        /// treating the swap as a pairing without disabling the adjacent channel constraints.
        /// </summary>
        /// <param name="aiSource">The AudiologyInstrument that represents the original device that the swap fit is being transferred from.</param>
        /// <param name="aiDestination">The AudiologyInstrument that represents the device that the swap fit is being transferred to.</param>
        /// <param name="connector">The value for the acoustic connector.</param>
        /// <param name="modelingVent">The value for the acoustic modeling vent.</param>
        /// <param name="apiId">The API ID of the destination device.</param>
        /// <param name="earpiece">The earpiece for the aoucstic option on the destination device.</param>
        /// <param name="earbud">The earbud for the acoustic option on the destination device.</param>
        /// <param name="tubeSize">The tube size for the acoustic option on the destination device.</param>
        /// <param name="ricReceiverType">The RIC receiver type for the destination device (SGMV2 UI config).</param>
        /// <param name="progressObserver">Flag to notify and update SGMV2 source path software in the case that swapfit progress UI is enabled</param>
        /// <param name="progressIDToUse">Integer representing the current swapfit progress state (loaded passed to this method from calling code)</param>
        /// <param name="userPreferenceVoiceLanguagePosition">The user's voice language position preference this value is being passed from the UI</param>
        public IAudiologyInstrument SwapDevice(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, Connector connector, ModelingVent modelingVent,
            int apiId, EarpieceType earpiece, EarbudType earbud, string tubeSize, RICReceiverTypeEnum ricReceiverType, UpdateProgressDelegate progressObserver, int progressIDToUse, int userPreferenceVoiceLanguagePosition)
        {
            // This overload always pairs, keeps adjacent channel constraints, and best fits
            // monaurally with no other side.
            return SwapDevice(aiSource, aiDestination, connector, modelingVent,
                apiId, earpiece, earbud, tubeSize, ricReceiverType, progressObserver, progressIDToUse, false, SwapFitUserAction.Pairing, false, userPreferenceVoiceLanguagePosition, null);
        }

        /// <summary>
        /// Performs device swap between first and second instrument for an array of destination instruments
        /// Note: This method is public for the purpose of unit testing only;
        /// </summary>
        /// <param name="aiSource">The AudiologyInstrument that represents the original device that the swap fit is being transferred from.</param>
        /// <param name="aiDestination">The AudiologyInstrument that represents the device that the swap fit is being transferred to.</param>
        /// <param name="aiOtherSideDestination">The AudiologyInstrument that is the paired opposite side device of the destination instrument.</param>
        /// <param name="connector">The value for the acoustic connector.</param>
        /// <param name="modelingVent">The value for the acoustic modeling vent.</param>
        /// <param name="apiId">The API ID of the destination device.</param>
        /// <param name="earpiece">The earpiece for the aoucstic option on the destination device.</param>
        /// <param name="earbud">The earbud for the acoustic option on the destination device.</param>
        /// <param name="tubeSize">The tube size for the acoustic option on the destination device.</param>
        /// <param name="ricReceiverType">The RIC receiver type for the destination device (SGMV2 UI config).</param>
        /// <param name="progressObserver">Flag to notify and update SGMV2 source path software in the case that swapfit progress UI is enabled</param>
        /// <param name="progressIDToUse">Integer representing the current swapfit progress state (loaded passed to this method from calling code)</param>
        /// <param name="disableAdjacentChannelConstraints">Disable the ACC of the instrument during executing this method.</param>
        /// <param name="userAction">Describes the user action performed by the user that originated this method being called</param>
        /// <param name="bestFitDeviceBinaurally">Whether the simulated destination instrument is best fit binaurally.</param>
        /// <param name="userPreferenceVoiceLanguage">The user's voice language position preference this value is being passed from the UI</param>
        /// <returns>The simulated instrument model of the destination instrument.</returns>
        /// <exception cref="System.ArgumentNullException">If either input device is null.</exception>
        /// <exception cref="System.ArgumentException">If the swap fit user action is unknown.</exception>
        /// <exception cref="AudiologyException">If the RIC receiver type of the destination is unknown.</exception>
        public override IAudiologyInstrument SwapDevice(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, Connector connector, ModelingVent modelingVent,
            int apiId, EarpieceType earpiece, EarbudType earbud, string tubeSize, RICReceiverTypeEnum ricReceiverType, UpdateProgressDelegate progressObserver, int progressIDToUse, bool disableAdjacentChannelConstraints, SwapFitUserAction userAction, bool bestFitDeviceBinaurally, int userPreferenceVoiceLanguage, IAudiologyInstrument aiOtherSideDestination = null)
        {
            // Check for valid input
            if (aiSource == null)
            {
                // Both instruments are required; the destination is also changed in place while
                // the simulated clone is what is returned.
                throw new ArgumentNullException("aiSource", "Trying to execute SwapDevice without specifying the associated instruments.");
            }

            if (aiDestination == null)
            {
                throw new ArgumentNullException("aiDestination", "Trying to execute SwapDevice without specifying the associated instruments.");
            }

            // Invalid is rejected before any change is made to either instrument.
            if (userAction == SwapFitUserAction.Invalid)
            {
                throw new ArgumentException("Unknown swap fit user action", "userAction");
            }
            Log.Info("SwapFit - Start SwapDevice");

            if (progressObserver != null)
            {
                // Progress values passed are 50, 65, 70 and 85 in that order; the callback is
                // optional.
                progressObserver(50, progressIDToUse);
            }

            // Pre-processing runs on the source before the rationale is set and before any value
            // is read from it.
            DoSwapFitPreProcessingOnSourceInstrument(aiSource, aiDestination);

            // We need to set the swapfit rationale in the source before we call CopySourceParametersAndReflect
            // otherwise it won't be persisted in the destination instrument
            SetSwapFitRationale(aiSource, aiDestination);

            // Configure the acoustic option of the destination device
            SetAcousticOptionWithVent(aiDestination, connector, modelingVent, apiId, earpiece, earbud, tubeSize, ricReceiverType, aiSource.Model.ModelAdapter.GetEngineeringInstrumentId());

            // set gender first in order to much the New SwapFit
            aiDestination.Model.Gender = aiSource.Model.Gender;

            // Create a simulated clone from the destination instrument
            IAudiologyInstrument simulatedDestinationInstrument = HIAFactorySettingsProvider.CreateSimulatedInstrument(aiDestination, true, true, bestFitDeviceBinaurally, false);

            // The picked option goes only on the simulated clone; the destination keeps the option
            // set just above.
            if (simulatedDestinationInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DeviceHasAcousticOptionsWithVent))
            {
                IAcousticOption currentOption = aiDestination.Model.AcousticOptionWithVent;

                // The current destination option drives the match, so the clone gets the closest
                // option it offers.
                IAcousticOption pickedOption = PickAcousticOption(currentOption, simulatedDestinationInstrument.Model.AvailableAcousticOptionsWithVent);

                simulatedDestinationInstrument.Model.AcousticOptionWithVent = pickedOption;
            }

            // related to fitting formula set in Swapped instrument
            IFittingMdaV1 sourceMda = (IFittingMdaV1)aiSource.FittingMDA;
            IFittingMdaV1 destMda = (IFittingMdaV1)aiDestination.FittingMDA;
            IFittingMdaV1 defaultMda = (IFittingMdaV1)simulatedDestinationInstrument.FittingMDA;
            FittingFormula destDesiredFittingFormula = destMda.FittingFormula;
            FittingFormula defaultFittingFormula = defaultMda.FittingFormula;
            // perform the best fit algorithm on the simulated destination instrument based on the gender/age/experience
            // this is done to get appropriate indicator settings determined based on the source's attributes and
            // destination's settings.
            // Checking if the source instrument fitting formula is supported for the destination product family. If not then leave as default.
            // For iOS upgrade and migration
            // Fix for CR: 133414: Swap fit to and from Infiniti 900 is throwing up exception error because it doesnt support MPO.
            ProductFamily sourceProductFamily = aiDestination.Definition.AudiologyInstrumentConfig.ProductFamily;
            bool supportsFittingFormula = CommonFunctions.IsFittingFormulaSupportedForProductFamily(sourceProductFamily, sourceMda.FittingFormula);
            // MPO is also refused when the destination does not have UnSupressedMPO, even if the
            // family supports it.
            if (sourceMda.FittingFormula == FittingFormula.MPO &&
                !aiDestination.Has(AudiologyFeature.UnSupressedMPO))
            {
                supportsFittingFormula = false;
            }

            // When unsupported, both destination and clone keep their own formulas.
            if (supportsFittingFormula)
            {
                destMda.FittingFormula = sourceMda.FittingFormula;
                defaultMda.FittingFormula = sourceMda.FittingFormula;
            }
            // Environments are set after the formula, so best fit below uses the final formula.
            SetDestinationEnvironments(aiSource, aiDestination, simulatedDestinationInstrument);

            IBestFit bestFit = BestFitServiceFactory.Create(aiDestination.Definition.AudiologyInstrumentConfig.ProductFamilyID);

            // Best fit is reloaded for every destination memory before any source adjustment is
            // copied over it.
            foreach (IMemory m in aiDestination.Memories)
            {
                bestFit.LoadBestFitParametersAndReflect(aiDestination, m.MemoryIndex);
            }
            Log.Info("SwapFit - SKIPPING CopySourceParametersAndReflect");
            Log.Info("SwapFit - Start CopySourceAdjustmentsToDestination");

            //Set the default gesture in source instrument to destination instrument
            CopySourceGestureInDefaultInstrument(aiSource, simulatedDestinationInstrument);

            //Set the BNR settings in the default destination instrument.
            SetDefaultBNRSettings(simulatedDestinationInstrument, aiOtherSideDestination);

            CopySourceAdjustmentsToDestination(aiSource, aiDestination, simulatedDestinationInstrument, disableAdjacentChannelConstraints, userAction, userPreferenceVoiceLanguage);

            if (progressObserver != null)
            {
                progressObserver(65, progressIDToUse);
            }

            SetDestinationUserControlGesture(aiSource, aiDestination, simulatedDestinationInstrument);

            SetDestinationPowerOffUserControl(aiSource, aiDestination);

            SetDestinationFallDetectionSettings(aiSource, aiDestination);

            SetDestinationAutoSleepSettings(aiSource, aiDestination);

            Log.Info("SwapFit - Start SetDestinationMemories");

            if (progressObserver != null)
            {
                progressObserver(70, progressIDToUse);
            }

            SetDestinationMemories(aiSource, aiDestination, simulatedDestinationInstrument);

            DoSwapFitPostProcessingForSpecificAdjustments(aiSource, aiDestination, simulatedDestinationInstrument);

            DoSwapFitPostProcessingForMissingAdjustments(aiSource, aiDestination, simulatedDestinationInstrument);

            DoSwapFitPostProcessingForParameters(aiSource, aiDestination);

            ReconcileIndicatorStates(aiDestination);

            ConfigureNonVisibleMemories(aiSource, aiDestination, simulatedDestinationInstrument);

            // Syncs for all memories run while StreamBoost memory updates are suppressed; the
            // destination must be an HIAInstrument or the casts throw.
            using (aiDestination.BeginSuppressUpdatesToStreamBoostMemoryTransaction())
            {
                ((HIAInstrument)aiDestination).SyncInstrumentAdjustmentsWithUntrustedParameters();

                foreach (IMemory memory in aiDestination.GetAllMemories())
                {
                    ((HIAInstrument)aiDestination).SyncAdjustmentsWithUntrustedParametersPerMemory(memory.MemoryIndex);
                }
            }

            PerformImprovedSpeechIndicatorBasedModifications(aiSource, aiDestination, simulatedDestinationInstrument);

            if (progressObserver != null)
            {
                progressObserver(85, progressIDToUse);
            }

            // Bug 51396: SwapFit - New Memory rotation behavior causes issue in other Instruments.
            // When pairing from a source instrument without this feature, the destination's setting is reset to position 0.
            var srcAdj = aiSource.Adjustments["IncludeLastMemoryInRotation"];
            // A missing adjustment reads as null. In pairing, a destination that has it while the
            // source does not is set to position 0.
            var dstAdj = aiDestination.Adjustments["IncludeLastMemoryInRotation"];
            if (userAction == SwapFitUserAction.Pairing)
            {
                if (srcAdj == null && dstAdj != null)
                {
                    dstAdj.Position = 0;
                }
            }

            // We have to maintain the ricReceiverType value in configureHearingInstrumentWrapper because aiDestination FittingMDA has to be in sync with the actual device
            if (aiDestination.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.IntegratedReceivers13)
            {
                if (aiDestination.Definition.AudiologyInstrumentConfig.ProductFamily.IsVelradexProductFamily() || aiDestination.Definition.AudiologyInstrumentConfig.ProductFamily.IsPelvitixMedBoneProductFamily())
                {
                    ricReceiverType = RICReceiverTypeEnum.RL4;
                }
                // An Unknown type here throws after the destination has already been changed.
                if (ricReceiverType == RICReceiverTypeEnum.Unknown)
                {
                    throw new AudiologyException("RIC receiver type cannot be unknown at this point in HIASwapFit");
                }
                destMda.RICReceiverType = ricReceiverType;
            }
            else
            {
                // For all other cases we have to set it to unknown to not impact the production of ITEs, etc
                destMda.RICReceiverType = RICReceiverTypeEnum.Unknown;
            }

            Log.Info("SwapFit - Completed SwapDevice");

            return simulatedDestinationInstrument;
        }

        /// <summary>
        /// selects the AcousticOption from a list of valid lists that best matches the option provided.
        /// </summary>
        /// <param name="option">the AcousticOption to match.</param>
        /// <param name="masterOptions">the list of valid AcousticOptions.</param>
        /// <returns>the AcousticOption of best match.</returns>
        private static IAcousticOption PickAcousticOption(IAcousticOption option, IEnumerable<IAcousticOption> masterOptions)
        {
            // Each filter below narrows the list only when at least one candidate matches on that
            // property; otherwise the property is ignored. Order matters: vent is fixed first,
            // then earpiece, earbud, tube size, connector, plumbing item and RIC receiver type, so
            // an earlier property can never be given up to satisfy a later one. The list therefore
            // never becomes empty by filtering alone.
            List<IAcousticOption> matches = masterOptions.ToList();
            if (matches.Any(o => o.Vent == option.Vent))
            {
                matches.RemoveAll(o => !(o.Vent == option.Vent));
            }

            if (matches.Any(o => o.EarpieceType == option.EarpieceType))
            {
                matches.RemoveAll(o => !(o.EarpieceType == option.EarpieceType));
            }

            if (matches.Any(o => o.EarbudType == option.EarbudType))
            {
                matches.RemoveAll(o => !(o.EarbudType == option.EarbudType));
            }

            if (matches.Any(o => o.TubeSizeString == option.TubeSizeString))
            {
                matches.RemoveAll(o => o.TubeSizeString != option.TubeSizeString);
            }

            if (matches.Any(o => o.ConnectorType == option.ConnectorType))
            {
                matches.RemoveAll(o => !(o.ConnectorType == option.ConnectorType));
            }

            // A missing plumbing item is treated as its own value: when the wanted option has
            // none, options without one are preferred over those with any item.
            if (option.AcousticPlumbingItem == null)
            {
                if (matches.Any(o => o.AcousticPlumbingItem == null))
                {
                    matches.RemoveAll(o => o.AcousticPlumbingItem != null);
                }
            }
            else
            {
                // Items are compared by Id rather than by reference, and options with no item are
                // dropped once any Id match exists.
                if (matches.Any(o => o.AcousticPlumbingItem != null && o.AcousticPlumbingItem.Id == option.AcousticPlumbingItem.Id))
                {
                    matches.RemoveAll(o => o.AcousticPlumbingItem == null || !(o.AcousticPlumbingItem.Id == option.AcousticPlumbingItem.Id));
                }
            }

            if (matches.Any(o => o.RICReceiverTypeEnum == option.RICReceiverTypeEnum))
            {
                matches.RemoveAll(o => !(o.RICReceiverTypeEnum == option.RICReceiverTypeEnum));
            }

            //Try to find a match among the remaining options 
            IAcousticOption bestOption = matches.OrderByDescending(o => o.DefaultWeighting).First();

            return bestOption;
        }

        private void CopySourceAdjustmentsToDestination(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, IAudiologyInstrument aiBestFit, bool disableAdjacentChannelConstraints, SwapFitUserAction userAction, int userPreferenceVoiceLanguagePosition)
        {
            // All positions set inside this transaction are committed together, including voice
            // language, the ordered adjustments, beep tones and base memories.
            using (aiDestination.BeginAdjustmentChangeTransaction())
            {
                // Voice language is set before the ordered loop, so the loop runs with the
                // destination already holding its chosen language position.
                CopyVoiceLanguageAdjustment(aiSource, aiDestination, aiBestFit, userPreferenceVoiceLanguagePosition);

                IEnumerable<IAdjustment> adjustmentsInSynchronizationOrder = GetAdjustmentsInSynchronizationOrder(aiDestination);

                foreach (IAdjustment destinationAdjustment in adjustmentsInSynchronizationOrder)
                {
                    if (ShouldSkipExclusionLogicForAdjustment(destinationAdjustment.Name, aiSource, aiDestination))
                    {
                        // The source adjustment may be null when the source lacks it; the best-fit
                        // adjustment supplies the default in that case.
                        CopyAdjustmentPositionWithoutExclusions(aiSource.Adjustments[destinationAdjustment.Name], destinationAdjustment, aiBestFit.Adjustments[destinationAdjustment.Name]);
                    }
                    else
                    {
                        CopyAdjustmentPositionWithExclusionCheck(aiSource.Adjustments[destinationAdjustment.Name], destinationAdjustment, aiBestFit.Adjustments[destinationAdjustment.Name]);
                    }
                }

                // Case 33867; DW26538; This step has to be done after the look through the adjustments happens; these are not
                // available adjustment names to iterate through, so they get skipped in the loop above.
                SetBeepTonesToDefaultIfNecessary(aiSource, aiDestination, aiBestFit);

                // The constraint enforcer is suppressed only around the base-memory copy, so
                // values copied per memory are not corrected against neighbouring channels while
                // they are written.
                if (disableAdjacentChannelConstraints)
                {
                    using (aiDestination.GetAdjacentChannelConstraintEnforcer().BeginEnforcementSuppressionScope())
                    {
                        CopyBaseMemoryAdjustments(aiSource, aiDestination, aiBestFit, userAction);
                    }
                }
                else
                {
                    CopyBaseMemoryAdjustments(aiSource, aiDestination, aiBestFit, userAction);
                }
            }
        }

        /// <summary>
        /// Determines whether the current adjustment should be copied from source instrument to destination instrument without first checking
        /// the exclution logic. Exclusion logic causes the adjustment to exclude to not be copied.
        /// </summary>
        /// <param name="adjustmentName">The name of the adjustment trying to be copied.</param>
        /// <param name="aiSource">The source instrument.</param>
        /// <param name="aiDestination">The destination instrument.</param>
        /// <returns>True if the exclusion logic should be skipped for the specified adjustment name.</returns>
        private bool ShouldSkipExclusionLogicForAdjustment(string adjustmentName, IAudiologyInstrument aiSource,
            IAudiologyInstrument aiDestination)
        {
            // Only VC indicator adjustments, and only when both devices support RaceSynchrony,
            // bypass the exclusion list and are copied directly.
            if (allVCIndicatorAdjustments.Contains(adjustmentName)
                && aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.RaceSynchrony)
                && aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.RaceSynchrony))
            {
                return true;
            }

            return false;
        }

        private void CopyBaseMemoryAdjustments(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination, IAudiologyInstrument aiBestFit, SwapFitUserAction userAction)
        {
            // Memories are checked for SixBandDualMic on either side; a music memory on the source
            // is then replaced by the default memory during pairing.
            bool destIsBnr8AssistedDual = aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.SixBandDualMic);
            bool sourceIsBnr8AssistedDual = aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.SixBandDualMic);
            foreach (IMemory mem in aiDestination.BaseMemories)
            {
                // Feedback detection memories are never copied from the source and keep their
                // current values.
                if (mem.MemoryEnvironment != MemoryEnvironment.FeedbackDetection)
                {
                    int matchingMemoryIndex = GetMatchingMemoryIndexInSourceInstrument(mem.MemoryIndex, aiSource, aiDestination);
                    // -1 means the source has no matching memory; all adjustments of this memory
                    // then copy with a null source, so the best-fit defaults apply.
                    IMemory matchingMemory = (matchingMemoryIndex == -1) ? null : aiSource.GetMemory(matchingMemoryIndex);
                    IMemory defaultMemoryState = aiBestFit.GetMemory(mem.MemoryIndex);

                    if (userAction == SwapFitUserAction.Pairing)
                    {
                        // We need to check for music memory environment source instrument for case 20223.
                        if (matchingMemory != null && matchingMemory.IsMusicMemoryEnvironment(matchingMemory.MemoryEnvironment) && (destIsBnr8AssistedDual || sourceIsBnr8AssistedDual))
                        {
                            matchingMemory = defaultMemoryState;
                        }
                    }

                    // Copy the rest of the adjustments for the base memories
                    foreach (IAdjustment memAdj in mem.Adjustments)
                    {
                        IAdjustment matchingMemoryAdjustment = (matchingMemory != null) ? matchingMemory.Adjustments[memAdj.Name] : null;
                        // defaultMemoryState comes from the best-fit instrument by the same index,
                        // so it must have every destination base memory or this throws.
                        CopyAdjustmentPositionWithExclusionCheck(matchingMemoryAdjustment, memAdj, defaultMemoryState.Adjustments[memAdj.Name]);
                    }
                }
            }
        }

        internal static IEnumerable<IAdjustment> GetAdjustmentsInSynchronizationOrder(IAudiologyInstrument audInst)
        {
            /**
             * This code has been re-organized, copied from the legacy, w/ adjustments 
             * ordered specially to match the required firmware steps in order to be successful.
             * 
             * If VC Style is updated after indicator enhancements, VC Style will override part
             * of the indicator range in firmware.  This is what we are trying to avoid, and why
             * the code lays out the order that it does. 
             * 
             * This is tied and tested with all swap fit test cases.  Please do not change without thought.
             * 
             * Jira references: DW-6823
             **/
            List<IAdjustment> adjustments = new List<IAdjustment>();

            // set the cell phone / entertainment device adjustment first.
            if (audInst.Adjustments["CellPhoneEntertainmentDeviceEnabled"] != null)
            {
                adjustments.Add(audInst.Adjustments["CellPhoneEntertainmentDeviceEnabled"]);
            }

            // now addthe indicators in the past order irecommended by firmware.
            adjustments.AddRange(audInst.IndicatorMgr.Indicators.Values.Select(indicator => indicator.Enable));
            // Each indicator group is added as a whole pass (all Enable, then all Frequency, then
            // all Level), not indicator by indicator.
            adjustments.AddRange(audInst.IndicatorMgr.Indicators.Values.Select(indicator => indicator.Frequency));
            adjustments.AddRange(audInst.IndicatorMgr.Indicators.Values.Select(indicator => indicator.Level));
            
            // Need to add alert in addition to the three items above
            adjustments.AddRange(audInst.IndicatorMgr.Indicators.Values.Where(indicator => indicator.Alert != null).Select(indicator => indicator.Alert));

            // and finally add the rest of the adjustments in to the list.
            adjustments.AddRange(audInst.Adjustments.Where<IInstrumentAdjustment>(adj => !adjustments.Contains(adj)));

            return adjustments;
        }

        /// <summary>
        /// Voice language requires some special handling.
        /// 1.) this is for V4 or beyond instruments, as V3 instruments will default to "None" position.
        /// 2.) Source instrument (e.g. BtoX) will not always have VL specified. We make sure to get the
        ///    voice language value from the Gen2, not assume that BtoX has one.
        ///    In certain cases, the VL position might be 0 even with a valid performance string, this is encountered in the gen2 femto device x1.4.4 firmware.
        ///    The issue is encountered because the VL position was at none, and after saving the pos was set to 0 since there was no "None" position in the gen2 v4 device. so the paring fn only takes care of copying the VL position.
        ///    This code change ensures that even if the pos is None, we should copy the adjustment, when the tapper is not enabled.
        /// 3.) After all of this, if no VL adjustment exists, it gets set to "None" position, index 0.
        /// 4.) Preserve UPVL when possible.
        /// </summary>
        /// <param name="sourceInstrument">The instrument whos voice language is the source of the copy operation.</param>
        /// <param name="destinationInstrument">The instrument whos voice language is the destination of the copy operation.</param>
        /// <param name="defaultInstrument">The instrument containing the default state, this device should always support voice language.</param>
        /// <param name="userPreferenceVoiceLanguagePosition">The user's preferred voice language position.</param>
        private void CopyVoiceLanguageAdjustment(IAudiologyInstrument sourceInstrument,
            IAudiologyInstrument destinationInstrument,
            IAudiologyInstrument defaultInstrument,
            int userPreferenceVoiceLanguagePosition)
        {
            string vlAdjName = "VoiceLanguage";

            // Destinations without a VoiceLanguage adjustment are left untouched.
            if (destinationInstrument.Adjustments[vlAdjName] != null)
            {
                // The source adjustment is preferred; the default instrument is the fallback when
                // the source has no voice language adjustment.
                var defaultVoiceLanguage = sourceInstrument.Adjustments[vlAdjName] ?? defaultInstrument.Adjustments[vlAdjName];

                int voiceLanguagePosition = (int)NoneVoiceLanguagePosition;

                if (defaultVoiceLanguage != null)
                {
                    // Adjust position to use based on the user's preference position instead of defaulting to NONE                        
                    int matchingPosition = Array.IndexOf(((IAdjustment)destinationInstrument.Adjustments[vlAdjName]).PerformanceStringList, ((IAdjustment)defaultVoiceLanguage).PerformanceString);
                    // We need to take the largest possible value between what we get from Active Life and what we get from the default user preference for VCP, because if we always returned '0' for NONE VCP
                    // then whenever we do this check the VCP on the destination device will always be '0' even if the user had NONE (the '0' number was a dummy number coming from legacy code above)
                    voiceLanguagePosition = Math.Max(voiceLanguagePosition, matchingPosition);
                }

                // Devices with the iOS electric VCP feature fall back to the user's preferred voice language position when none was matched.
                if (destinationInstrument.Has(AudiologyFeature.iOSElectricVCP) && voiceLanguagePosition == NoneVoiceLanguagePosition)
                {
                    voiceLanguagePosition = userPreferenceVoiceLanguagePosition;
                }

                // Was notcopying when the VCP value was none and taper was disabled. Changed to copy the adjustment irrespective of VCP position when tapper is not enabled.
                if (!((IAdjustment)destinationInstrument.Adjustments[vlAdjName]).Taper.EnabledStates[voiceLanguagePosition] && ((IPositionAdjustment)destinationInstrument.Adjustments[vlAdjName]).Position == NoneVoiceLanguagePosition)
                {
                    ((IPositionAdjustment)destinationInstrument.Adjustments[vlAdjName]).Position = ((IPositionAdjustment)defaultInstrument.Adjustments[vlAdjName]).Position;
                }
                else
                {
                    ((IPositionAdjustment)destinationInstrument.Adjustments[vlAdjName]).Position = voiceLanguagePosition;
                }
            }
        }

        /// <summary>
        /// Determines whether all indicator VC adjustments should be set to their default value. Indicator adjustments should be set to their default value
        /// if the source instrument's indicator VC adjustments are set to Ch.2 only and the destination instrument does not have the LOC4 abilitiy.
        /// </summary>
        /// <param name="aiSource">The source instrument.</param>
        /// <param name="aiDestination">The destination instrument</param>
        /// <returns>True if all indicator VC adjustments should be set to their default value.</returns>
        private static bool AllVCIndicatorAdjustmentsNeedsToBeDefault(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            // When both devices agree on RaceSynchrony, indicators reset only if the source VC
            // style value is 2 and the destination lacks FourAdjustmentLOC; a null source style
            // gives false. When the devices differ on RaceSynchrony, the reset is always required.
            if (aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.RaceSynchrony)
                == aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.RaceSynchrony))
            {
                IAdjustment srcVcStyleAdjustment =
                    (IAdjustment)aiSource.Adjustments["VolumeControlIndicatorStyle"];
                return
                    srcVcStyleAdjustment?.Value == 2 &&
                    !aiDestination.Has(AudiologyFeature.FourAdjustmentLOC);
            }

            return true;
        }

        /// <summary>
        /// Beep tones can be a little bit weird; normally they are set based off of VC behavior, but there are some times that
        /// they don't simply set themselves based on this. Here we go through any beep tones adjustments that exist on the destination to make certain that they do not meet one
        /// of the cases where they need to be set to default, and in those cases, do so. This has to do with beeps signaling that loc2a and loc3a ch2 are not set to Standard and vice versa
        /// cu beeps seem to signal that "loc4 ch2" is in use.
        /// </summary>
        /// <param name="sourceInstrument">The instrument that is the source of our sync.</param>
        /// <param name="destinationInstrument">The instrument that is the destination of our sync.</param>
        /// <param name="defaultInstrument">The instrument that is set to default.</param>
        private void SetBeepTonesToDefaultIfNecessary(IAudiologyInstrument sourceInstrument, IAudiologyInstrument destinationInstrument, IAudiologyInstrument defaultInstrument)
        {

            // get a type-cast list of Beep tone adjustments, as they are handled a little bit differently
            // NOTE: We need to get the destination instrument and not the source as the source may not be up-to-date with the calculated indicator settings.
            IEnumerable<HIABeepTonesEnabledAdjustmentBase> beepToneAdjustments = destinationInstrument.Adjustments.Where<IInstrumentAdjustment>(adjustment => adjustment is HIABeepTonesEnabledAdjustmentBase).Cast<HIABeepTonesEnabledAdjustmentBase>();

            bool allVCNeedFix = AllVCIndicatorAdjustmentsNeedsToBeDefault(sourceInstrument, destinationInstrument);

            // Get a list of beep tone adjustments which don't line up with NO2 behavior so that we can set them appropriately 
            IEnumerable<string> specialCaseBeepTonesToSetToDefault = GetSpecialCaseAdjustmentNamesToSetToDefault(sourceInstrument, defaultInstrument);

            foreach (HIABeepTonesEnabledAdjustmentBase beepToneAdjustment in beepToneAdjustments)
            {
                // If the beep tone adjustment is one of the adjustments that needs to be set to default (e.g. is overridden by indicator settings), set it appropriately.
                if (specialCaseBeepTonesToSetToDefault.Contains(beepToneAdjustment.Name))
                {
                    // For special-case beep tones, the linked indicator adjustments are reset to
                    // the default instrument, not the beep tone itself.
                    IEnumerable<IInstrumentAdjustment> indicatorAdjustmentsForBeepTone = GetIndicatorAdjustments(beepToneAdjustment);
                    foreach (IInstrumentAdjustment indicatorAdjustment in indicatorAdjustmentsForBeepTone)
                    {
                        IInstrumentAdjustment defaultIndicatorAdjustment = defaultInstrument.Adjustments[indicatorAdjustment.Name];
                        if (defaultIndicatorAdjustment != null) // don't set EVER EVER EVER if it doesn't exist..Causes FIRMWARE CRASH.
                            indicatorAdjustment.Position = defaultIndicatorAdjustment.Position;
                    }
                }
                // Otherwise, we need to check the frequency adjustments to determine how to handle the beep tone
                else if (// beep tones adjustment comparison to frequency adjustment
                    (beepToneAdjustment.FrequencyAdjustment != null
                    && sourceInstrument.Adjustments[(beepToneAdjustment.FrequencyAdjustment.Name)] != null
                    && !AreTapersIdentical(
                        ((IAdjustment)sourceInstrument.Adjustments[beepToneAdjustment.FrequencyAdjustment.Name]).Taper,
                        beepToneAdjustment.FrequencyAdjustment.Taper))
                    //sets  List of adjustment to set to default
                    || IsVCAdjustmentThatNeedsToBeSetToDefault(beepToneAdjustment, allVCNeedFix))
                {
                    IEnumerable<IInstrumentAdjustment> beepTonesAdjs = GetBeepTonesAdjustments(beepToneAdjustment);
                    // Set LOC2 Beep default if needed.
                    foreach (IInstrumentAdjustment beepToneToFix in beepTonesAdjs)
                    {
                        if (beepToneToFix != null)
                        {
                            // If 'beepToFix' is part of exclusionlist, it should copy unless allVCIndicator needfix
                            if (!_excludedAdjustments.Contains(beepToneToFix.Name)
                                || IsVCAdjustmentThatNeedsToBeSetToDefault(beepToneToFix, allVCNeedFix))
                            {
                                if (defaultInstrument.Adjustments[beepToneToFix.Name] != null) // don't set EVER EVER EVER if it doesn't exist..Causes FIRMWARE CRASH.
                                    beepToneToFix.Position = defaultInstrument.Adjustments[beepToneToFix.Name].Position;
                            }
                        }
                    }

                }
            }
        }
    }
}
