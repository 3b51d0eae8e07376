namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    using Zenrovio.Hia.Audiology.BestFit;
    using Zenrovio.Hia.Audiology.Data;
    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.TargetGeneration;
    using Zenrovio.Hia.Engineering.Firmware.Data;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Xml;

    public partial class HIASwapFit : SwapFitBase
    {
        /// <summary>
        /// Run the stream boost rules to copy stream boost setting
        /// </summary>
        private void RunStreamBoostRules(
            IAudiologyInstrument aiSource,
            IAudiologyInstrument aiDestination,
            IAudiologyInstrument aiBestFit,
            IBestFit bestfit)
        {
            // Will tell us if we should apply the rules to the destination or turn off Auto Stream on the destination
            bool isSameProductFamilyGroup = aiSource.Definition.AudiologyInstrumentConfig.ProductFamily.GetProductFamilyGroup()
                == aiDestination.Definition.AudiologyInstrumentConfig.ProductFamily.GetProductFamilyGroup();

            // A missing AutoStreamingEnabled adjustment counts as off. Only position 1 counts as
            // on.
            bool destinationHasAutoStreamingEnabled = aiDestination.Adjustments["AutoStreamingEnabled"] != null &&
                ((IPositionAdjustment)aiDestination.Adjustments["AutoStreamingEnabled"]).Position == 1;

            // First throws if the destination has no auto-streaming memory, so every destination
            // reaching this method must define one. Both branches below write to this memory.
            IMemory destinationAutoStreamMemory = aiDestination.Memories.First(m => m.IsAutoStreamingMemory);

            // True when both instruments support the per-memory microphone adjustments or both
            // lack them. False only when exactly one side supports them.
            bool audioStreamingMicrophoneEnabledPerMemoryAdjustmentsDefined =
                aiSource.Definition.SupportsAudiologyFeature(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.AudioStreamingMicrophoneEnabledPerMemoryAdjustments) ==
                aiDestination.Definition.SupportsAudiologyFeature(Zenrovio.Hia.Audiology.Definition.AudiologyFeature.AudioStreamingMicrophoneEnabledPerMemoryAdjustments);

            // The boost rules run only within one product family group, and only when the source
            // supports them. Destination support for BoostStreamingRulesApply is not checked here.
            bool runStreamBoostRules = isSameProductFamilyGroup && aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.BoostStreamingRulesApply);

            if (runStreamBoostRules)
            {
                // With destination Auto Stream on, adjustments and gain come from the source
                // auto-stream memory. The environment stays the one already on the destination
                // auto-stream memory.
                if (destinationHasAutoStreamingEnabled) // Destination Auto Stream is on 
                {
                    IMemory sourceAutoStreamMemory = aiSource.Memories.First(m => m.IsAutoStreamingMemory);
                    // The best-fit instrument is read at the destination auto-stream index, not
                    // the source index. Its memory supplies the environment-driven state used as
                    // the exclusion reference below.
                    IMemory bestFitMemory = aiBestFit.GetMemory(destinationAutoStreamMemory.MemoryIndex); // to pull the environment from

                    // Copy over the adjustments, we can assume they are equal since we are getting these from the source Auto-Stream and using the Environment from the destination Auto-Stream
                    foreach (IAdjustment adjustment in destinationAutoStreamMemory.Adjustments)
                    {
                        // Handle Audio Streaming Microphone Enabled Per Memory explictly as only HD6 instruments support the AS mic position
                        // If destination does not support the per mem mic position then set the dest to mic off for that adjustment
                        if (adjustment.Name.Contains("AudioStreamingMicrophoneEnabledPerMemory") && !audioStreamingMicrophoneEnabledPerMemoryAdjustmentsDefined)
                        {
                            // The best-fit adjustment is passed as both source and reference. The
                            // destination therefore takes the best-fit state, not the source
                            // microphone position.
                            IAdjustment audioStreamingMicrophoneEnabledPerMemory = bestFitMemory.Adjustments[adjustment.Name];
                            this.CopyAdjustmentPositionWithExclusionCheck(audioStreamingMicrophoneEnabledPerMemory, adjustment, audioStreamingMicrophoneEnabledPerMemory);
                        }
                        else
                        {
                            // Looked up by the destination adjustment name. The source auto-stream
                            // memory is expected to hold an adjustment of every such name.
                            IAdjustment sourceAdjustment = sourceAutoStreamMemory.Adjustments[adjustment.Name];
                            this.CopyAdjustmentPositionWithExclusionCheck(sourceAdjustment, adjustment, bestFitMemory.Adjustments[adjustment.Name]); // Use the memory adjustment as we are getting the adjustment state from the existing memory.
                        }
                    }

                    // Use the source Auto-Stream which is already copied so we can copy the gain
                    bestfit.Swapfit(aiSource, aiDestination, sourceAutoStreamMemory.MemoryIndex, destinationAutoStreamMemory.MemoryIndex);
                }
                else
                {
                    // Destination Auto Stream is off, so the auto-stream memory is disabled and no
                    // source settings are carried into it.
                    destinationAutoStreamMemory.MemoryEnvironment = MemoryEnvironment.Disabled;
                }
            }
            else
            {
                // Non-Standard Requirement Handling
                // The source instrument does not have the boost streaming rules which could be: PC, Halo series
                // 1. The destination instrument has Boost Streaming/Dedicated Music. We need to copy the gain to the destination
                // 2. The destination instrument does not Boost/Dedicated Music Stream. Turn Auto-Stream off
                // Note: We will not create auto-stream if the destination instrument does not support this.
                {
                    // Reached only when the source lacks the boost rules. If Auto Stream is off on
                    // the destination, the flag is recomputed: AudioStreamingEnabled or
                    // CellPhoneEntertainmentDeviceEnabled at position 1 is enough to treat
                    // streaming as on.
                    if (isSameProductFamilyGroup && !destinationHasAutoStreamingEnabled && !aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.BoostStreamingRulesApply))
                    {
                        // Phone scenario
                        // For instruments which do not support Auto Streaming (ie. PC, Halo 1 and 2)
                        // We need to check if the instrument has AutoStream enabled. If so, turn ON
                        // the cell phone enabled setting in the destination (ie. iTE AS)
                        destinationHasAutoStreamingEnabled =
                            aiDestination.Adjustments["AudioStreamingEnabled"] != null &&
                            ((IPositionAdjustment)aiDestination.Adjustments["AudioStreamingEnabled"]).Position == 1
                            ||
                            (aiDestination.Adjustments["CellPhoneEntertainmentDeviceEnabled"] != null &&
                            ((IPositionAdjustment)aiDestination.Adjustments["CellPhoneEntertainmentDeviceEnabled"]).Position == 1);
                    }

                    // Any other case, including a different product family group, falls to the
                    // else branch and disables the auto-stream memory.
                    if (isSameProductFamilyGroup && destinationHasAutoStreamingEnabled && !aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.BoostStreamingRulesApply))
                    {
                        // The environment must be set before ConstructTargetCreationParameters.
                        // Those parameters are built from the memory's working environment, so the
                        // target is generated for the stream environment.
                        destinationAutoStreamMemory.MemoryEnvironment = MemoryEnvironment.AudioStreamAutoWDirectionalLT; // Set the memory index to use the working stream gain and position
                        // The false argument is passed unchanged to
                        // ConstructTargetCreationParameters for this memory index.
                        TargetCreationParameters tcp = aiDestination.ConstructTargetCreationParameters(destinationAutoStreamMemory.MemoryIndex, false); // Get the working environment of the recommended memory

                        // Get the target and call the best fit
                        TargetManager targetManager = new TargetManager(false);
                        // Target generation uses a copy of the destination audiogram and the
                        // destination coupler, so the target matches the destination hardware.
                        targetManager.Audiogram = ((IFittingMdaV1)aiDestination.FittingMDA).GetAudiogramCopy(true);
                        targetManager.Coupler = aiDestination.Model.Coupler;
                        Target workingStreamTarget = targetManager.GetTarget(tcp);

                        // When no target is produced, no best fit runs, but the environment set
                        // above stays on the memory.
                        if (workingStreamTarget != null)
                        {
                            // The fitting formula comes from the source instrument, so the stream
                            // memory follows the formula the patient was fitted with. The best fit
                            // is target-based and has the experience manager level change turned
                            // off.
                            workingStreamTarget.FittingRule = ((IFittingMdaV1)aiSource.FittingMDA).FittingFormula;
                            bestfit.BestFitMemory(aiDestination, workingStreamTarget, destinationAutoStreamMemory.MemoryIndex, new BestFitPreferences() { TargetFit = true, ExperienceManagerLevelChangeType = ExperienceManagerChangeType.Off });
                        }
                    }
                    else
                    {
                        // Make sure the previous Auto-Stream configuration is disabled for the pre Boost Rules SEDU's we will disable the Auto-Stream feature on those
                        // SEDU that didn't have an Auto-Stream Memory or we are supporting the audio Streaming Microphone Positions descritpton and removing the multiple streams memory
                        destinationAutoStreamMemory.MemoryEnvironment = MemoryEnvironment.Disabled;
                    }
                }
            }
        }

        /// <summary>
        /// Handle Instrument differences for Tinnitus
        /// </summary>
        /// <param name="aiSource">Audiology Instrument Source.</param>
        /// <param name="aiDestination">Audiology Instrument Destination.</param>
        private void HandleInstrumentDifferencesForTinnitus(
            IAudiologyInstrument aiSource,
            IAudiologyInstrument aiDestination,
            int sourceMemoryIndex,
            int destinationMemoryIndex)
        {
            // If the source or destination instrument don't support Tinnitus then return
            if (!aiSource.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusMusicGenerator) ||
                !aiDestination.Definition.SupportsAudiologyFeature(AudiologyFeature.TinnitusMusicGenerator))
            {
                // Stimulus levels are matched only when both instruments have the tinnitus music
                // generator. Otherwise the destination keeps what it has.
                return;
            }

            // Match the Relative Low and High level if the shell is different or the acoustics are different between the source and destination instrument
            AudiologyInstrumentConfig aic = aiSource.Definition.AudiologyInstrumentConfig;
            // Acoustics count as different if family, style or matrix differ. They also differ
            // when both shells are Custom_DME and the acoustic plumbing item ids differ.
            AudiologyInstrumentConfig aicDest = aiDestination.Definition.AudiologyInstrumentConfig;

            //// If the instrument is not the same or the destination parent shell code is a custom and the config hash is different then the user Relative levels
            // The acoustics are different if the shell is a custom shell code or the acoustic plumbing is different
            if (aic.ProductFamily != aicDest.ProductFamily
                || aic.Style != aicDest.Style
                || aic.Matrix != aicDest.Matrix
                || (aic.ShellCode == ShellCode.Custom_DME && aicDest.ShellCode == ShellCode.Custom_DME && aiSource.Model.AcousticPlumbingItem.Id != aiDestination.Model.AcousticPlumbingItem.Id))
            {
                // Hack to cast the instead of creating a new object on the instrument interface to minimize schema changes
                HIAInstrument destinationInstrument = (HIAInstrument)aiDestination;
                // The cast requires the destination to be an HIAInstrument and throws otherwise.
                // The relative levels are matched from the given source memory into the given
                // destination memory.
                destinationInstrument.MatchTinnitusStimulusLevels(aiSource, sourceMemoryIndex, destinationMemoryIndex);
            }
        }

        /// <summary>
        /// Set the destination environments based on source settings
        /// </summary>
        /// <param name="aiSource">Original Source</param>
        /// <param name="aiDestination">Destination with Corresponding memories swapped</param>
        /// <param name="aiDefaults">FF5 Clone</param>
        private void SetDestinationEnvironments(
            IAudiologyInstrument aiSource,
            IAudiologyInstrument aiDestination,
            IAudiologyInstrument aiDefaults)
        {
            // Set the destination environment to the source GMR environment
            // Find index of source STAR normal memory
            int srcStarNormalMemIndex = aiSource.FindStarNormalMemoryIndex();

            // Find index of destination STAR normal memory
            int destStarNormalMemIndex = aiDestination.FindStarNormalMemoryIndex();

            // GMR2 in some of the SWAP FIT test scenarios, the srcStarNormalMemIndex index is more than the 
            // count of the base memories. In this case, we will set the source memory index to 0.
            if (srcStarNormalMemIndex >= aiDestination.BaseMemories.Count())
            {
                // The source index is checked against the destination's base-memory count because
                // it is used on the destination below. For example, index 4 with four base
                // memories becomes 0.
                srcStarNormalMemIndex = 0;
            }

            // Set index of STAR Mem
            IMemory firstMemInDefSide = aiDestination.GetMemory(srcStarNormalMemIndex);

            // Check if the defaults instrument starr normal mem is configured
            List<EnvironmentItem> envItems = firstMemInDefSide.GetEnvironmentList().ToList();
            // Records whether that memory can take the Normal environment. If it cannot, memory 0
            // is used as the STAR normal memory instead.
            bool usingNormalMemory = false;
            for (int i = 0; i < envItems.Count; i++)
            {
                // Only the first Normal entry matters. The loop stops after setting it.
                if (envItems[i].MemoryEnvironment == MemoryEnvironment.Normal)
                {
                    // Set the memory environment in the default
                    aiDestination.GetMemory(firstMemInDefSide.MemoryIndex).SetEnvironment(MemoryEnvironment.Normal, destStarNormalMemIndex);

                    // set flag to true
                    usingNormalMemory = true;
                    break;
                }
            }

            // Fallback: memory 0 becomes Normal, and the index is reset to 0. Every later
            // SetEnvironment call in this method passes that index.
            if (!usingNormalMemory)
            {
                // Memory 0 is written directly, without checking that it lists Normal.
                aiDestination.Memories[0].SetEnvironment(MemoryEnvironment.Normal, destStarNormalMemIndex);
                srcStarNormalMemIndex = 0;
            }

            // Set rest of the memories
            foreach (IMemory baseMemory in aiDestination.BaseMemories)
            {
                // Find the memory using GMR
                int memoryUsingGMR = this.GetMemoryUsingGMRinEnvironment(aiDestination);

                // Find the source memory that matches the destination memory AND the name of the destination memory
                int sourceMemIndex = this.GetMatchingMemoryIndexInSourceInstrument(baseMemory.MemoryIndex, aiSource, aiDestination);

                // Check if Matching Memory is found
                if (sourceMemIndex != -1)
                {
                    // Special case for the hearing aid sides to GMR environment
                    if (memoryUsingGMR > -1 && baseMemory.MemoryIndex != memoryUsingGMR)
                    {
                        // Set the environment to source memory environment for the paired instrument
                        if (aiSource.GetMemory(sourceMemIndex).MemoryEnvironment == MemoryEnvironment.b1Mod || aiSource.GetMemory(sourceMemIndex).MemoryEnvironment == MemoryEnvironment.Environment4)
                        {
                            // When a non-GMR memory comes from a b1Mod or Environment4 source
                            // memory, the GMR memory is put back to Normal. It is then not left on
                            // the GMR environment beside those memories.
                            aiDestination.GetMemory(memoryUsingGMR).SetEnvironment(MemoryEnvironment.Normal, srcStarNormalMemIndex);
                        }
                    }

                    // Copy the b1 environment from the source to the destination
                    // LC HA does not support all 3 environments, Fix to to handle this specific case where the source instrument has 4 memories with GMR, 3 memories with B1M
                    // and the destination instruemnt has only 2 memories the memory option will be B1 driven. This is US759880.
                    bool sourceMemoryEnvSupported = false;
                    // Only memory 0 is checked for an E2E phone streaming source. That memory is
                    // set to Normal in the fitting model and counts as handled, so the
                    // environment-list match below does not run for it.
                    if (baseMemory.MemoryIndex == 0 && aiSource.GetMemory(sourceMemIndex).IsSetToE2EPhoneStreamingConfiguration())
                    {
                        // Set the source E2E Configured memor on Dest to Config memory.
                        // This prevents the memory with E2E to be overwrittend with the default memory environment normal star circuit
                        ((IFittingMdaV1)aiDestination.FittingMDA).SetMemoryEnvironment(baseMemory.MemoryIndex, MemoryEnvironment.Normal);
                        sourceMemoryEnvSupported = true;
                    }
                    else
                    {
                        // The source environment is copied only if the destination memory lists it
                        // among its allowed environments.
                        List<EnvironmentItem> items = baseMemory.GetEnvironmentList().ToList();
                        foreach (EnvironmentItem item in items)
                        {
                            MemoryEnvironment environment = aiSource.GetMemory(sourceMemIndex).MemoryEnvironment;
                            if (item.MemoryEnvironment == environment)
                            {
                                aiDestination.GetMemory(baseMemory.MemoryIndex).SetEnvironment(environment, srcStarNormalMemIndex);

                                // set set flag to true
                                sourceMemoryEnvSupported = true;
                                break;
                            }
                        }
                    }

                    // check if Memory Environment is supported
                    if (!sourceMemoryEnvSupported)
                    {
                        // No matching destination environment was found. b1Mod and Environment4
                        // sources fall back by memory counts: 2 to 2, or any unequal counts such
                        // as 4 to 2, take the defaults instrument's environment. Equal counts
                        // other than 2, such as 4 to 4, disable the memory.
                        if (aiSource.GetMemory(sourceMemIndex).MemoryEnvironment == MemoryEnvironment.b1Mod ||
                            aiSource.GetMemory(sourceMemIndex).MemoryEnvironment == MemoryEnvironment.Environment4)
                        {
                            //US822377: If the source instrument supports LC and the destination instrument does not, then set the destination instrument to default values
                            if ((aiSource.BaseMemories.Count() == 2 && aiDestination.BaseMemories.Count() == 2) ||
                                aiSource.BaseMemories.Count() != aiDestination.BaseMemories.Count())
                            {
                                MemoryEnvironment defaultEnvironment = aiDefaults.GetMemory(baseMemory.MemoryIndex).MemoryEnvironment;
                                ((IFittingMdaV1)aiDestination.FittingMDA).SetMemoryEnvironment(baseMemory.MemoryIndex, defaultEnvironment);
                            }
                            else
                            {
                                ((IFittingMdaV1)aiDestination.FittingMDA).SetMemoryEnvironment(baseMemory.MemoryIndex, MemoryEnvironment.Disabled);
                            }
                        }
                        else if (aiSource.GetMemory(sourceMemIndex).MemoryEnvironment == MemoryEnvironment.DynamicAmbient ||
                                aiSource.GetMemory(sourceMemIndex).MemoryEnvironmentType == MemoryEnvironmentType.DynamicAmbient ||
                                aiSource.GetMemory(sourceMemIndex).MemoryEnvironmentType == MemoryEnvironmentType.Auto)
                        {
                            // Automatic and Dynamic Ambient sources map to Normal only in memory
                            // 0. Other memories are disabled, so exactly one automatic-style
                            // memory remains on.
                            if (baseMemory.MemoryIndex == 0)
                            {
                                ((IFittingMdaV1)aiDestination.FittingMDA).SetMemoryEnvironment(baseMemory.MemoryIndex, MemoryEnvironment.Normal);
                            }
                            else
                            {
                                ((IFittingMdaV1)aiDestination.FittingMDA).SetMemoryEnvironment(baseMemory.MemoryIndex, MemoryEnvironment.Disabled);
                            }
                        }
                        else
                        {
                            ((IFittingMdaV1)aiDestination.FittingMDA).SetMemoryEnvironment(baseMemory.MemoryIndex, MemoryEnvironment.Normal);
                        }
                    }
                }
                else
                {
                    // Lookup the XML to find source and destination instrument
                    string action = this.GetMemoryAction(baseMemory.MemoryIndex, aiSource, aiDestination);
                    // A null action, meaning no mapping matched, is handled like any other
                    // non-Disabled value and goes to the count checks below.
                    if (action == "Disabled")
                    {
                        aiDestination.GetMemory(baseMemory.MemoryIndex).SetEnvironment(MemoryEnvironment.Disabled, srcStarNormalMemIndex);
                        ((IFittingMdaV1)aiDestination.FittingMDA).SetMemoryEnvironment(baseMemory.MemoryIndex, MemoryEnvironment.Disabled);
                    }
                    else
                    {
                        // Only the count pairs 2 to 2, 2 to 4 and 4 to 2 are handled. Other pairs,
                        // such as 4 to 4, leave the memory as it is.
                        int sourceMemoryCount = aiSource.BaseMemories.Count();
                        int destinationMemoryCount = aiDestination.BaseMemories.Count();
                        if (sourceMemoryCount == 2 && destinationMemoryCount == 2)
                        {
                            aiDestination.GetMemory(baseMemory.MemoryIndex).SetEnvironment(MemoryEnvironment.Disabled, srcStarNormalMemIndex);
                            ((IFittingMdaV1)aiDestination.FittingMDA).SetMemoryEnvironment(baseMemory.MemoryIndex, MemoryEnvironment.Disabled);
                        }

                        // From 2 to 4 memories, unmatched memories are disabled only when the
                        // source's second memory is disabled.
                        if (sourceMemoryCount == 2 && destinationMemoryCount == 4 && aiSource.Memories[1].MemoryEnvironment == MemoryEnvironment.Disabled)
                        {
                            aiDestination.GetMemory(baseMemory.MemoryIndex).SetEnvironment(MemoryEnvironment.Disabled, srcStarNormalMemIndex);
                            ((IFittingMdaV1)aiDestination.FittingMDA).SetMemoryEnvironment(baseMemory.MemoryIndex, MemoryEnvironment.Disabled);
                        }

                        if (sourceMemoryCount == 4 && destinationMemoryCount == 2)
                        {
                            // From 4 to 2 memories, the memory takes the defaults instrument's
                            // environment at the same index.
                            MemoryEnvironment defaultEnvironment = aiDefaults.GetMemory(baseMemory.MemoryIndex).MemoryEnvironment;
                            aiDestination.GetMemory(baseMemory.MemoryIndex).SetEnvironment(defaultEnvironment, srcStarNormalMemIndex);
                            ((IFittingMdaV1)aiDestination.FittingMDA).SetMemoryEnvironment(baseMemory.MemoryIndex, defaultEnvironment);
                        }
                    }
                }
            }

            // Restore Defaults
            aiDefaults.GetMemory(aiDestination.FindStarNormalMemoryIndex()).SetEnvironment(MemoryEnvironment.Normal, 0);

            // Find defaults memory using GMR and disable it
            int idx = this.GetMemoryUsingGMRinEnvironment(aiDefaults);
            // Minus one means no memory on the defaults instrument uses GMR.
            if (idx != -1)
            {
                // The GMR memory on the defaults is disabled, with the destination's STAR normal
                // index as its reference.
                aiDefaults.GetMemory(idx).SetEnvironment(MemoryEnvironment.Disabled, aiDestination.FindStarNormalMemoryIndex());
            }

            // Fix the resulting memories with corresponding values from the defaults for shell parameters
            foreach (IMemory memory in aiDestination.Memories)
            {
                // The fitting model's environment is the starting value. It is replaced below only
                // for automatic environments the defaults cannot run as Dynamic Ambient.
                MemoryEnvironment me = ((IFittingMdaV1)aiDestination.FittingMDA).GetMemoryEnvironment(memory.MemoryIndex);

                // Check if the environment is an older type, we need to determine what to set the environment to based on the configuration
                // of the instrument
                if (memory.MemoryEnvironment.IsAutomaticMemoryEnvironment() && !aiDefaults.Definition.SupportsCircuitFeature(CircuitFeatures.DynamicAmbientCircuit))
                {
                    // Support all noise reduction techniques, then set the memory to Dynamic Ambient. Otherwise set it to automatic
                    if (aiDefaults.Definition.SupportsCircuitFeature(CircuitFeatures.DirectionalMach2OrLater) || aiDefaults.Definition.SupportsCircuitFeature(CircuitFeatures.DirectionalMach1))
                    {
                        // With directional support, Mach1 or Mach2 and later, the automatic memory
                        // becomes Dynamic Ambient. Without it, the memory becomes plain Automatic.
                        me = MemoryEnvironment.DynamicAmbient;
                    }
                    else
                    {
                        me = MemoryEnvironment.Automatic;
                    }
                }

                // Fallback order for the defaults memory: the computed environment if allowed,
                // then Normal, then the first allowed entry. First throws if the memory lists no
                // environments.
                List<EnvironmentItem> e = memory.GetEnvironmentList().ToList();
                if (e.Any(item => item.MemoryEnvironment == me))
                {
                    aiDefaults.GetMemory(memory.MemoryIndex).SetEnvironment(me, aiDestination.FindStarNormalMemoryIndex());
                }
                else if (e.Any(item => item.MemoryEnvironment == MemoryEnvironment.Normal))
                {
                    aiDefaults.GetMemory(memory.MemoryIndex).SetEnvironment(MemoryEnvironment.Normal, aiDestination.FindStarNormalMemoryIndex());
                }
                else
                {
                    aiDefaults.GetMemory(memory.MemoryIndex).SetEnvironment(e.First().MemoryEnvironment, aiDestination.FindStarNormalMemoryIndex());
                }
            }
        }

        /// <summary>
        /// Get the memory action based on source and destination instrument
        /// </summary>
        /// <param name="memIndex">Memory Index</param>
        /// <param name="aiSource">Source Instrument</param>
        /// <param name="aiDestination">Destination Instrument</param>
        private string GetMemoryAction(int memIndex, IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            // Read XML to disable and enable memories
            string destinationMemory = "4";
            // The memory scheme is encoded as mapping-file keys: "1" for AutoMemories4, "2" for
            // B1Driven2, "4" otherwise. AutoMemories4 wins when both features are present.
            if (aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.AutoMemories4))
            {
                destinationMemory = "1";
            }
            else if (aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.B1Driven2))
            {
                destinationMemory = "2";
            }

            // TC is true with either directional Mach2 and later or the noise logic detector. ATR
            // is true with the Dynamic Ambient circuit.
            bool destinationTC = aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.DirectionalMach2OrLater) ||
                   aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.NoiseLogicDetector);

            bool destinationATR = aiDestination.Definition.SupportsCircuitFeature(CircuitFeatures.DynamicAmbientCircuit);

            string sourceMemory = "4";
            if (aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.AutoMemories4))
            {
                sourceMemory = "1";
            }
            else if (aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.B1Driven2))
            {
                sourceMemory = "2";
            }

            bool sourceTC = aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.DirectionalMach2OrLater) ||
                   aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.NoiseLogicDetector);

            bool sourceATR = aiSource.Definition.SupportsCircuitFeature(CircuitFeatures.DynamicAmbientCircuit);

            // Source and destination values are computed the same way so that they pair up with
            // the MemorySource and MemoryDestination attributes in the XML.
            string action = this.LookupMemoryActionsInXML(memIndex, sourceMemory, sourceTC, sourceATR, destinationMemory, destinationTC, destinationATR);
            return action;
        }

        /// <summary>
        /// Lookup the memory action
        /// </summary>
        /// <param name="memIndex">Memory Index</param>
        /// <param name="sourceMem">source memory</param>
        /// <param name="sourceTC">Source TC</param>
        /// <param name="sourceATR">Source ATR</param>
        /// <param name="destinationMem">Destination Memory</param>
        /// <param name="destinationTC">Destination TC</param>
        /// <param name="destinationATR">Destination ATR</param>
        /// <returns>memory action</returns>
        private string LookupMemoryActionsInXML(int memIndex, string sourceMem, bool sourceTC, bool sourceATR, string destinationMem, bool destinationTC, bool destinationATR)
        {
            XmlDocument doc = new XmlDocument();
            // The mapping file is read from the config path on every call. A missing or malformed
            // file throws here.
            doc.Load(Path.Combine(SDKAppSettings.ConfigPath, @"SwapFitMappings.xml"));

            string xpath = "SwapFitMappings/MemoryDestinations/MemoryDestination[@Mem='{0}'][@TC='{1}'][@ATR='{2}']/MemorySource[@Mem='{3}'][@TC='{4}'][@ATR='{5}']";
            // Booleans are lower-cased because bool.ToString gives "True" and "False", while the
            // XPath compares against lower-case attribute values. Invariant culture keeps the key
            // strings the same on every locale.
            XmlNode node = doc.SelectSingleNode(string.Format(CultureInfo.InvariantCulture, xpath, destinationMem, destinationTC.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture), destinationATR.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture), sourceMem, sourceTC.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture), sourceATR.ToString(CultureInfo.InvariantCulture).ToLower(CultureInfo.InvariantCulture)));
            if (node != null)
            {
                // Memory indexes 0 to 3 map to attributes M1Action to M4Action. Any other index,
                // or no matching node, returns null.
                if (memIndex == 0)
                {
                    return node.Attributes?["M1Action"].Value;
                }
                else if (memIndex == 1)
                {
                    return node.Attributes?["M2Action"].Value;
                }
                else if (memIndex == 2)
                {
                    return node.Attributes?["M3Action"].Value;
                }
                else if (memIndex == 3)
                {
                    return node.Attributes?["M4Action"].Value;
                }
            }

            return null;
        }

        /// <summary>
        /// BNR is set on every memory of the defaults instrument. Best fit is used only when both
        /// sides support tiering and share a tier; with no other side, the tier is treated as
        /// unknown.
        /// </summary>
        private void SetDefaultBNRSettings(IAudiologyInstrument aiDefaults, IAudiologyInstrument otherSideDestination)
        {
            // Check that all instruments support the tiering for BNR and are they are all the same tier
            bool isInSameTier =
                aiDefaults.Has(AudiologyFeature.BinauralNoiseReductionSupportTiering)
                && otherSideDestination != null
                && otherSideDestination.Has(AudiologyFeature.BinauralNoiseReductionSupportTiering)
                && aiDefaults.Definition.AudiologyInstrumentConfig.ProductFamily.Tier() == otherSideDestination.Definition.AudiologyInstrumentConfig.ProductFamily.Tier();

            // get model from defaultsside that we'll use for pediatric flag
            var sourceModel = aiDefaults.FittingMDA as IFittingMdaV1;

            // go through the memories on the defaults side and set the BNR as needed
            var memories = aiDefaults.GetAllMemories();
            foreach (var mem in memories)
            {
                // Memories without a BNR adjustment of this type are skipped.
                var bnrAdj = mem.Adjustments["BinauralNoiseReductionEnabled"] as IBinauralNoiseReductionAdjustment;
                if (bnrAdj != null)
                {
                    // Best fit uses the pediatric group from the defaults instrument's fitting
                    // model. Tier mismatches turn BNR off at position 0.
                    if (isInSameTier)
                    {
                        // If the instruments are in the same tier, set BNR to best fit based on the child settings of the source
                        bnrAdj.SetToBestFitSetting(sourceModel.PediatricGroup);
                    }
                    else
                    {
                        // if tiers are not known or they are not the same tier, they aren't compatible anyway so turn off BNR by default
                        bnrAdj.Position = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Only gestures present on the defaults instrument are considered, matched to the source
        /// by name. Transfer types other than DirectCopy and DestinationDefaultFunction leave the
        /// gesture unchanged.
        /// </summary>
        private void CopySourceGestureInDefaultInstrument(IAudiologyInstrument aiSource, IAudiologyInstrument aiDefaults)
        {
            // Copy user controls
            var sourceGestures = aiSource.UserControlManager.GestureAdjustments;
            var destinationGestures = aiDefaults.UserControlManager.GestureAdjustments;
            // Copy user controls
            var userControlTransferType = UserControlTransferType.Unknown;
            foreach (var destinationGesture in destinationGestures)
            {
                var sourceGesture = sourceGestures.FirstOrDefault(g => g.Name == destinationGesture.Name);
                if (sourceGesture != null)
                {
                    // The null third argument means no extra context is given for choosing the
                    // transfer type.
                    userControlTransferType = this.GetUserControlSwapFitType(sourceGesture, destinationGesture, null);
                    switch (userControlTransferType)
                    {
                        case UserControlTransferType.DirectCopy:
                            {
                                DirectCopyGestureAdjustments(aiSource, aiDefaults, destinationGesture, sourceGesture);
                                break;
                            }
                    case UserControlTransferType.DestinationDefaultFunction:
                            {
                                SetFunctionToDefaultDestinationFunction(aiDefaults, destinationGesture, sourceGesture);
                                break;
                            }
                    }
                }
            }

            // E2E gesture controls and non-gesture volume control settings are applied after the
            // per-gesture loop.
            SetE2EGestureControls(aiSource, aiDefaults);

            // Handle non gesture VC adjustments
            this.HandleNonGestureVCAdjustments(aiSource, aiDefaults, aiDefaults);
        }

        /// <summary>
        /// The list depends on the instrument. Max instruments use ReserveGain instead of
        /// DigitalVCRange, and the attenuation limit is added only where that feature exists.
        /// </summary>
        private static IEnumerable<string> GetNonGestureVCAdjustments(IAudiologyInstrument audiologyInstrument)
        {
            List<string> nonGestureVCAdjustments = new List<string>
            {
                 "DTMFVolumeControl",
                 "DTMFVolumeControlEnabled",
                 "RemoteOnlyVolumeControl",
                 audiologyInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Max) ? "ReserveGain" : "DigitalVCRange"
            };

            if (audiologyInstrument.Has(AudiologyFeature.VolumeControlAttenuationLimit))
            {
                nonGestureVCAdjustments.Add("VolumeControlAttenuationLimit");
            }

            return nonGestureVCAdjustments;
        }

        /// <summary>
        /// Power Off is set on the destination slow hold (long press) only when the source extended press is set
        /// to Power Off and the destination extended press cannot take it. The slow hold taper must allow it.
        /// </summary>
        private void SetDestinationPowerOffUserControl(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            // Special case handling: US758007
            // For BTE units in the Apollo 7 family, Extended press is no longer supported as a user control function. The power off function has been moved to slow hold. 
            // When copying from a non-Apollo 7 BTE to an Apollo 7 BTE, check if the user control is power off and the Slow hold gesture can support it and the Extended press cannot.
            // In that case set the Slow hold to power off since Extended press is no longer supported by the destination instument.
            IGestureAdjustment powerOffGesture = aiSource.Adjustments["GestureExtendedPress"] as IGestureAdjustment;
            IGestureAdjustment destinationGesture = aiDestination.Adjustments["GestureExtendedPress"] as IGestureAdjustment;
            IGestureAdjustment destinationSlowHold = aiDestination.Adjustments["GestureLongPress"] as IGestureAdjustment;
            // The taper's enabled states are indexed by the user control function value, so
            // UserControlFunction values must stay in range of EnabledStates.
            if (powerOffGesture != null && powerOffGesture.PositionAsUserControlFunction == UserControlFunction.PowerOff
                && (destinationGesture == null || !destinationGesture.Taper.EnabledStates[(int)UserControlFunction.PowerOff]))
            {
                if (destinationSlowHold != null && destinationSlowHold.Taper.EnabledStates[(int)UserControlFunction.PowerOff])
                {
                    destinationSlowHold.PositionAsUserControlFunction = UserControlFunction.PowerOff;
                }
            }
        }

        // Special case copying between instruments whose products do not support fall detection (i.e. HIMAX1oP-RIC or Halo3mini (iFit) to Halo1.o or Halo2.o)
        // The instrument will be distributed to a patient so we need to enable the fall detection feature in the fit because it is a default setting type in the product
        private void SetDestinationFallDetectionSettings(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            // Fall detection is forced on only when the source lacks the feature and the
            // destination has it. When both have it, this method leaves the destination setting
            // unchanged.
            if (aiDestination.Has(AudiologyFeature.FallDetection) && !aiSource.Has(AudiologyFeature.FallDetection))
            {
                ((IPositionAdjustment)aiDestination.Adjustments["FallDetectionEnabled"]).Position = 1;
            }
        }

        // Special case copying between instruments whose products do not support auto sleep (i.e. non-HimaxX or HimaxX to any instrument that does not have automatic sleep)
        private void SetDestinationAutoSleepSettings(IAudiologyInstrument aiSource, IAudiologyInstrument aiDestination)
        {
            // If the destination supports auto sleep, then auto sleep should be set so the transfer does not mark the auto sleep parameter as an non-transfered parameter
            // Copy the feature setting from the source to the destination to keep that the same. Sleep features would be lost upon swapfitting from source to destination instruments
            if (aiDestination.Has(AudiologyFeature.AutoSleep) && aiSource.Has(AudiologyFeature.AutoSleep))
            {
                ((IPositionAdjustment)aiDestination.Adjustments["AutoSleepEnabled"]).Position = ((IPositionAdjustment)aiSource.Adjustments["AutoSleepEnabled"]).Position;
            }
            else if (aiDestination.Has(AudiologyFeature.AutoSleep) && !aiSource.Has(AudiologyFeature.AutoSleep))
            {
                ((IPositionAdjustment)aiDestination.Adjustments["AutoSleepEnabled"]).Position = 0;
            }
        }

        /// <summary>
        /// For gestures, a source position the destination taper does not enable is skipped, and
        /// the destination keeps its value. Both adjustments must be position adjustments, and the
        /// source position must be a valid taper index.
        /// </summary>
        private void CopyAdjustmentPosition(IAdjustment sourceAdj, IAdjustment destAdj)
        {
            if (destAdj is IGestureAdjustment)
            {
                if (destAdj.Taper.EnabledStates[((IPositionAdjustment)sourceAdj).Position])
                {
                    ((IPositionAdjustment)destAdj).Position = ((IPositionAdjustment)sourceAdj).Position;
                }
            }
            else
            {
                ((IPositionAdjustment)destAdj).Position = ((IPositionAdjustment)sourceAdj).Position;
            }
        }

        /// <summary>
        /// Returns whether the user control adjustments are compatible or not
        /// Taken from user control swapfit logic
        /// </summary>
        /// <param name="sourceAdjustment">The source adjustment.</param>
        /// <param name="destinationAdjustment">The destination adjustment.</param>
        /// <returns>True if gesture adjustment state exists on both instruments.</returns>
        private bool UserControlGesturesAreDirectlyCompatible(IAdjustment sourceAdjustment, IAdjustment destinationAdjustment)
        {
            // They are compatible with each other if 
            // 1) They are both not null (source and destination adj found)
            // 2) The destination can handle the source state in its taper
            // OR if there was no source to destination gesture taper
            // 1) The source is not null, (the destination of course was null)
            // 2) the source gesture is off
            // All other cases: The states are incompatible or gestures in the source adjustment
            // and the destination
            // are not compatible

            bool dstAdjExists = destinationAdjustment != null;

            // Cases: neither adjustment present gives true. Both present gives true only if the
            // destination taper enables the source position. Only the destination present gives
            // true. Only the source present gives true only when its position is 0, meaning off.
            bool srcAdjExists = sourceAdjustment != null;

            if (!srcAdjExists && !dstAdjExists)
            {
                return true;
            }

            if (srcAdjExists && dstAdjExists)
            {
                // Throws if the source position is outside the destination taper's EnabledStates.
                return destinationAdjustment.Taper.EnabledStates[((IPositionAdjustment)sourceAdjustment).Position];
            }

            if (!srcAdjExists)
            {
                return true;
            }

            return ((IPositionAdjustment)sourceAdjustment).Position == 0;
        }
    }
}
