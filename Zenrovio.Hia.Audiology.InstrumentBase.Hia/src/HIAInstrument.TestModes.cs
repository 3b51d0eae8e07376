/*
 * Puts a hearing instrument into and out of test modes in which its output can be measured, and
 * computes the reference test gain. EnterTestMode does nothing while either the AidInTestMode or
 * the UserTestMode flag on FittingMDA is set. Both clinician modes load full-on gain parameters
 * with a removal list of memory entries, then zero noise and adaptive features in memory 0. The
 * seated reference gain mode also sets up memories 1 to 3 and moves the volume control using the
 * model's 90 dB output and 50 dB gain. The user self-fitting mode only turns adaptive features
 * off. ExitTestMode clears both flags and re-enables telephone switch parameters;
 * ExitTestModeDuringRead calls it and also resets telecoil-related firmware values.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Data;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public abstract partial class HIAInstrument : AudiologyInstrumentBase
    {
        #region public methods

        /// <summary>
        /// Because the Obsolete attribute is marked as an error, every call site fails to compile;
        /// the body is still the base override. It loads the full-on gain parameters, copies the
        /// vent's acoustic plumbing item into the engineering model, then reflects the adjustments
        /// with false as the last flag.
        /// </summary>
        [Obsolete("Use EnterTestMode instead, this method will go away after Lyon release", true)]
        public override void SetToFullOnGain()
        {
            HIAInstrumentBuilder.LoadFullOnGainParameters(this, Definition.AudiologyInstrumentConfig);

            // The null-conditional covers both a missing vent option and a vent without a plumbing
            // item; in either case the engineering model's plumbing item is left as it was.
            if (Model.AcousticOptionWithVent?.AcousticPlumbingItem != null)
            {
                m_engineeringInstrument.Model.ModelData.SetAcousticPlumbingItem(Model.AcousticOptionWithVent.AcousticPlumbingItem.Id);
            }

            HIAInstrumentBuilder.ReflectInstrumentAndMemoryAdjustments(this, true, false);
        }

        /// <summary>
        /// Sets to full on with a removal list, 
        /// the key is the state of the beginning text you want to remove starting in the memories, aka XmlList
        /// the Value is the ending text, so with a empty child node, you would send in <Memory></Memory> so
        /// the Key = <Memory and the Value = ></Memory>
        /// </summary>
        /// <param name="RemovalList"></param>
        private void SetToFullOnGainWithRemovalList(IDictionary<string, string> RemovalList)
        {
            // Follows the same three steps as SetToFullOnGain, but the builder also gets the
            // removal list, and the reflect call passes true as its last flag instead of false.
            HIAInstrumentBuilder.LoadFullOnGainParametersIncludingRemovalList(this, Definition.AudiologyInstrumentConfig, RemovalList);

            if (Model.AcousticOptionWithVent?.AcousticPlumbingItem != null)
            {
                m_engineeringInstrument.Model.ModelData.SetAcousticPlumbingItem(Model.AcousticOptionWithVent.AcousticPlumbingItem.Id);
            }

            HIAInstrumentBuilder.ReflectInstrumentAndMemoryAdjustments(this, true, true);
        }

        /// <summary>
        /// The HIAInstrumenTypes may have a LXF that doesn't have a Memory for "TestMode", so override in the 
        /// HIAInstrumentTypes and send in a new removal dictionary to remove the entries you don't need.
        /// </summary>
        protected virtual Dictionary<string, string> GetTestModeMemoryRemovalList()
        {
            // Each key is the opening text of a Memory element and each value is its closing tag,
            // so the default list names RAM_Memory2 to RAM_Memory4 and keeps RAM_Memory1. A new
            // dictionary is built on every call, so EnterTestMode can add entries to it without
            // changing the default.
            Dictionary<string, string> RemovalList = new Dictionary<string, string>();
            RemovalList.Add("<Memory Type=\"RAM_Memory2\"", "</Memory>");
            RemovalList.Add("<Memory Type=\"RAM_Memory3\"", "</Memory>");
            RemovalList.Add("<Memory Type=\"RAM_Memory4\"", "</Memory>");
            return RemovalList;
        }

        /// <summary>
        /// Prepare the instrument so the user or a clinician can produce the output of the hearing instrument.
        /// </summary>
        public override bool EnterTestMode(TestMode testMode)
        {
            // If a test mode is already active, the method returns false and changes nothing. To
            // switch between modes, ExitTestMode must be called first so that both flags are
            // cleared.
            if (((IFittingMdaV1)FittingMDA).AidInTestMode || ((IFittingMdaV1)FittingMDA).UserTestMode)
            {
                return false;
            }

            // clear linked memories
            Memories.LinkedMemories.Clear();

            // The stimulus is set before any adjustment changes are made.
            // MoveVCToReferenceTestGain sets it again before it reads the model.
            Model.InputStimulus = InputStimulus.QuietRoom;

            switch (testMode)
            {
                // Both clinician modes run the code below. Only ClinicianForSeatedReferenceGain
                // also switches the cap switch to sweep volume and sets memory 0 to NoRmeQuiet. It
                // also sets ExperienceManagerLevel, when that adjustment exists, to position 3 if
                // the six-position feature is supported and to 2 otherwise. At the end it calls
                // CompleteReferenceGainTestMode.
                case TestMode.ClinicianForSeatedReferenceGain:
                case TestMode.ClinicianForInsituGain:
                    if (testMode == TestMode.ClinicianForSeatedReferenceGain)
                    {
                        //for BTE devices that don't have the program button, we use the sweep volume touch control when in this mode.
                        this.SetCapSwitchToSweepVolumeTouchMemory();

                        // for consistency we need to ensure the memory and slider are the same
                        if (base.Adjustments["ExperienceManagerLevel"] != null)
                        {
                            //if a device supports 6 position hearosun then they should be able to hit training setting 3 dot or highest  M17072-647 
                            int position = Definition.SupportsAudiologyFeature(AudiologyFeature.SixPositionHearosun) ? 3 : 2;
                            ((IPositionAdjustment)base.Adjustments["ExperienceManagerLevel"]).Position = position;
                        }
                        // The environment is set before AidInTestMode and before the full-on load,
                        // so the load runs with memory 0 already in the quiet environment.
                        Memories[0].SetEnvironment(MemoryEnvironment.NoRmeQuiet, 0);
                    }
                    ((IFittingMdaV1)FittingMDA).AidInTestMode = true;

                    // The list starts from the overridable default. AidInTestMode has already been
                    // set to true just above this line.
                    Dictionary<string, string> RemovalList = GetTestModeMemoryRemovalList();
                    //0610-066-01 requires us to remove certain memories from the LXF for newer firmware versions.
                    if (HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher(this))
                    {
                        // The MECO entries are added to the default list only when
                        // IsEvanstonFirmwareVersionOrHigher is true.
                        Dictionary<string, string> MECORemovalList = CommonFunctions.GetMECORemovalList();
                        foreach (KeyValuePair<string, string> pair in MECORemovalList)
                        {
                            // Dictionary.Add throws ArgumentException if a MECO key is already in
                            // the list. That exception would leave the method after AidInTestMode
                            // has been set and before any gain is loaded.
                            RemovalList.Add(pair.Key, pair.Value);
                        }
                    }

                    // Every adjustment change below is made after this load, so those changes act
                    // on the full-on parameter state.
                    SetToFullOnGainWithRemovalList(RemovalList);

                    // Turn off foreground noise
                    if (Memories[0].Adjustments["MusicAdaptation"] != null)
                    {
                        ((IPositionAdjustment)Memories[0].Adjustments["MusicAdaptation"]).Position = 0;
                    }

                    /*Set the aggressiveness for RIC and RITE*/
                    if ((Definition.AudiologyInstrumentConfig.ProductFamilyID == 724) || (Definition.AudiologyInstrumentConfig.ProductFamilyID == 748) || (Definition.AudiologyInstrumentConfig.ProductFamilyID == 745) || (Definition.AudiologyInstrumentConfig.ProductFamilyID == 746) ||
                        (Definition.AudiologyInstrumentConfig.ProductFamilyID == 743) || (Definition.AudiologyInstrumentConfig.ProductFamilyID == 744))
                    {
                        // This only applies to the six listed ProductFamilyID values, and only
                        // when the matrix gain is at least 55. For example, 55 qualifies and 54
                        // skips the whole block. The GSoft and GLoud lookups are not null-checked,
                        // so every channel of memory 0 must define both.
                        if (Definition.AudiologyInstrumentConfig.Matrix.Gain >= 55)
                        {
                            foreach (IChannel channel in Memories[0].Channels)
                            {
                                ((IPositionAdjustment)channel.Adjustments["GSoft"]).Position = 0;
                                ((IPositionAdjustment)channel.Adjustments["GLoud"]).Position = 0;
                            }

                            // This test reads the Style property, while the RIC test further down
                            // casts StyleID.
                            if (Definition.AudiologyInstrumentConfig.Style == Style.RITE)
                            {
                                // The value 0.8 is written to channel indices 0 to 7 of
                                // RAM_Memory1, a fixed eight entries whatever the number of
                                // channels in the memory.
                                SetParamValue(MemoryTypeID.RAM_Memory1, ParamIdentifier.CH_AGGR_LVL, 0, 0.8);
                                SetParamValue(MemoryTypeID.RAM_Memory1, ParamIdentifier.CH_AGGR_LVL, 1, 0.8);
                                SetParamValue(MemoryTypeID.RAM_Memory1, ParamIdentifier.CH_AGGR_LVL, 2, 0.8);
                                SetParamValue(MemoryTypeID.RAM_Memory1, ParamIdentifier.CH_AGGR_LVL, 3, 0.8);
                                SetParamValue(MemoryTypeID.RAM_Memory1, ParamIdentifier.CH_AGGR_LVL, 4, 0.8);
                                SetParamValue(MemoryTypeID.RAM_Memory1, ParamIdentifier.CH_AGGR_LVL, 5, 0.8);
                                SetParamValue(MemoryTypeID.RAM_Memory1, ParamIdentifier.CH_AGGR_LVL, 6, 0.8);
                                SetParamValue(MemoryTypeID.RAM_Memory1, ParamIdentifier.CH_AGGR_LVL, 7, 0.8);
                            }
                        }
                    }

                    // NoiseManagement is zeroed only in memory 0, and only when the adjustment
                    // exists.
                    if ((Memories[0].Adjustments["NoiseManagement"] != null))
                    {
                        ((IPositionAdjustment)Memories[0].Adjustments["NoiseManagement"]).Position = 0;
                    }

                    var styleId = (Style)Definition.AudiologyInstrumentConfig.StyleID;
                    if (styleId == Style.RIC)
                    {
                        // Expansion and quiet gain reduction are zeroed only for RIC styles whose
                        // ProductFamilyGroup is None.
                        if (Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.None)
                        {
                            if (Memories[0].Adjustments["QuietGainReduction"] != null)
                            {
                                ((IPositionAdjustment)Memories[0].Adjustments["QuietGainReduction"]).Position = 0;
                            }

                            if (Memories[0].Adjustments["Expansion"] != null)
                            {
                                ((IPositionAdjustment)Memories[0].Adjustments["Expansion"]).Position = 0;
                            }
                        }
                    }

                    // On Evanston-or-higher firmware, QuietGainReduction is set to 0 through
                    // HIAAdjustmentBase's internal setter rather than through the Position
                    // property. The call is skipped when the position is already 0. If the
                    // adjustment is not an HIAAdjustmentBase, the cast throws.
                    if (HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher(this))
                    {
                        if (Memories[0].Adjustments["QuietGainReduction"] != null)
                        {
                            if (((IPositionAdjustment)Memories[0].Adjustments["QuietGainReduction"]).Position != 0)
                            {
                                ((HIAAdjustmentBase)Memories[0].Adjustments["QuietGainReduction"]).SetPositionInternallyWithoutParameterChanges(0);
                            }
                        }
                    }

                    //Turn off directionality for humpback devices
                    if (Definition.AudiologyInstrumentConfig.ProductFamily.IsHumpbackProductFamily())
                    {
                        ((IPositionAdjustment)Memories[0].Adjustments["Directionality"]).Position = 0;
                    }

                    // The humpback Directionality lookup just above has no null check, so those
                    // product families must define Directionality in memory 0. Frequency
                    // translation and TNR are then turned off in every enabled memory, not only in
                    // memory 0.
                    TurnOffFrequencyTranslationForAllMemories();

                    TurnOffTNRForAllMemories();

                    // This runs after all the memory 0 changes, so the model output it measures
                    // for the volume control already includes them.
                    if (testMode == TestMode.ClinicianForSeatedReferenceGain)
                    {
                        CompleteReferenceGainTestMode();
                    }

                    ((HIAModelAdapter)Model.ModelAdapter).ManuallyFireModelChangedEvent(0);

                    break;
                // The self-fitting mode loads no full-on gain and changes no memory environments.
                // It sets only its own flag and zeroes the adaptive features in every enabled
                // memory.
                case TestMode.UserForSelfFitting:
                    ((IFittingMdaV1)FittingMDA).UserTestMode = true;

                    // Turn off any non-deterministic adjustments
                    TurnAdaptiveFeaturesOffForAllMemories();

                    break;
                default:
                    // An undefined enum value throws here. By this point the linked memories have
                    // already been cleared and the stimulus has been changed, but neither flag has
                    // been set.
                    throw new ArgumentOutOfRangeException("testMode", testMode.ToString(),
                                                          "Test mode not valid enum value.");
            }

            // Disable processing and output.
            SetParamValue(MemoryTypeID.RAM_PatientConfiguration, ParamIdentifier.ProcMode_HA, 0);

            // This is reached only after ProcMode_HA in the patient configuration has been written
            // as 0, which happens for both valid modes.
            return true;
        }

        /// <summary>
        /// Returns at once when the feature is unsupported. Otherwise it skips disabled memories
        /// and memories without the adjustment, and the cast assumes the adjustment is positional.
        /// </summary>
        private void TurnOffFrequencyTranslationForAllMemories()
        {
            if (!Definition.SupportsAudiologyFeature(AudiologyFeature.FrequencyTranslation))
            {
                return;
            }

            foreach (IMemory memory in Memories)
            {
                IAdjustment freqTransEnabledAdjustment
                    = memory.Adjustments["FrequencyTranslationEnabled"];

                if (memory.Enabled && freqTransEnabledAdjustment != null)
                {
                    ((IPositionAdjustment)freqTransEnabledAdjustment).Position = 0;
                }
            }
        }

        /// <summary>
        /// Works in the same way as TurnOffFrequencyTranslationForAllMemories, using the
        /// TransientNoiseReduction feature flag and adjustment.
        /// </summary>
        private void TurnOffTNRForAllMemories()
        {
            if (!Definition.SupportsAudiologyFeature(AudiologyFeature.TransientNoiseReduction))
            {
                return;
            }

            foreach (IMemory memory in Memories)
            {
                IAdjustment TNRMaskAdjustment
                    = memory.Adjustments["TransientNoiseReduction"];

                if (memory.Enabled && TNRMaskAdjustment != null)
                {
                    ((IPositionAdjustment)TNRMaskAdjustment).Position = 0;
                }
            }
        }

        /// <summary>
        /// Walks GetAllMemories rather than Memories. TurnAdaptiveFeaturesOff repeats the Enabled
        /// check, so passing a disabled memory would do nothing anyway.
        /// </summary>
        private void TurnAdaptiveFeaturesOffForAllMemories()
        {
            IEnumerable<IMemory> memories = GetAllMemories();
            foreach (IMemory memory in memories)
            {
                if (memory.Enabled)
                {
                    TurnAdaptiveFeaturesOff(memory.MemoryIndex, true);
                }
            }
        }

        /// <summary>
        /// Each name goes through TurnAdaptiveFeatureOff, so a name that a device lacks is skipped
        /// rather than failing. Directionality is zeroed only when the flag is true. The
        /// model-changed event fires once for this memory, after all the positions are set.
        /// </summary>
        private void TurnAdaptiveFeaturesOff(int memoryIndex, bool turnDirectionalityOff)
        {
            IMemory memory = GetMemory(memoryIndex);

            if (!memory.Enabled)
            {
                return;
            }

            // Feature names are keys in the dictionary.
            TurnAdaptiveFeatureOff(memory, "QuietGainReduction");
            TurnAdaptiveFeatureOff(memory, "WindNoiseGainReduction");
            TurnAdaptiveFeatureOff(memory, "MachineNoiseGainReduction");
            TurnAdaptiveFeatureOff(memory, "OtherSpeechGainReduction");
            TurnAdaptiveFeatureOff(memory, "NoiseAdaptationGainReduction");
            TurnAdaptiveFeatureOff(memory, "FeedbackCancellation");

            if (turnDirectionalityOff)
            {
                TurnAdaptiveFeatureOff(memory, "Directionality");
            }

            TurnAdaptiveFeatureOff(memory, "DirectionalLowFrequencyRollOff");
            TurnAdaptiveFeatureOff(memory, "NoiseManagement");
            TurnAdaptiveFeatureOff(memory, "NoiseOnlyGainReduction");
            TurnAdaptiveFeatureOff(memory, "SingleMicNoiseReduction");
            TurnAdaptiveFeatureOff(memory, "MonauralNoiseReduction");
            TurnAdaptiveFeatureOff(memory, "MusicAdaptation");
            TurnAdaptiveFeatureOff(memory, "TransientNoiseReduction");
            TurnAdaptiveFeatureOff(memory, "NaturalEarEnabled");

            ((HIAModelAdapter)Model.ModelAdapter).ManuallyFireModelChangedEvent(memoryIndex);
        }

        /// <summary>
        /// A null lookup counts as a missing feature. Adjustments that exist but are disabled keep
        /// their position.
        /// </summary>
        private void TurnAdaptiveFeatureOff(IMemory memory, string adaptiveAdjustmentName)
        {
            IMemoryAdjustment adjustment = memory.Adjustments[adaptiveAdjustmentName];

            if (adjustment != null && adjustment.Enabled)
            {
                ((IPositionAdjustment)adjustment).Position = 0;
            }
        }

        /// <summary>
        /// Max gain is applied first to every enabled memory except memory 0, which already has the
        /// full-on load. Memory 0 then gets Directionality 0 and its adaptive features off. With
        /// exactly two memories, memory 1 has its adaptive features and directionality turned off.
        /// With four or more, memory 1 becomes a directional quiet memory, memory 2 a telephone
        /// memory with EnableMT 0, and memory 3 one with EnableMT 1. With one or three memories,
        /// neither branch runs. The volume control is moved last.
        /// </summary>
        private void CompleteReferenceGainTestMode()
        {
            //Puts all memories to the correct state based on test mode for Clinician for Seated Reference Gain Mode. Originally this was in the BESTFitSoftwareMode. Moved it here to be used by all software.  

            const int directionalMemory = 1;
            const int telephoneMemory = 2;
            const int autoTelephoneMemory = 3;

            // Memory 0 is excluded here. It already holds the full-on gain parameters loaded in
            // EnterTestMode.
            foreach (IMemory memory in BaseMemories.Where(m => m.Enabled && m.MemoryIndex > 0))
            {
                SetToMaxGain(memory.MemoryIndex);
            }
            //set M1 (old M0) on linked device to have no directionality and no adaptive features.    
            int memoryForDirectionalityAndAdaptation = 0;
            // Directionality is zeroed here, so the call below passes false rather than touching
            // it again.
            if (Memories[memoryForDirectionalityAndAdaptation].Adjustments.ContainsKey("Directionality"))
            {
                ((IPositionAdjustment)Memories[memoryForDirectionalityAndAdaptation].Adjustments["Directionality"]).Position = 0;
            }

            TurnAdaptiveFeaturesOff(memoryForDirectionalityAndAdaptation, false);

            // Example: with three memories, neither branch matches, so memories 1 and 2 keep max
            // gain but their adaptive features are left unchanged.
            if (Memories.Count == 2)
            {
                TurnAdaptiveFeaturesOff(1, true);
            }
            else if (Memories.Count >= 4)
            {
                // DIR MEM
                memoryForDirectionalityAndAdaptation = directionalMemory;
                // Directionality is set to 1 after the environment change, and the call below
                // passes false so that this directional setting survives.
                if (Memories[memoryForDirectionalityAndAdaptation].Adjustments.ContainsKey("Directionality"))
                {
                    Memories[memoryForDirectionalityAndAdaptation].SetEnvironment(MemoryEnvironment.NoRmeQuiet, memoryForDirectionalityAndAdaptation);
                    ((IPositionAdjustment)Memories[memoryForDirectionalityAndAdaptation].Adjustments["Directionality"]).Position = 1;
                    ((HIAModelAdapter)Model.ModelAdapter).ManuallyFireModelChangedEvent(memoryForDirectionalityAndAdaptation);
                }
                TurnAdaptiveFeaturesOff(memoryForDirectionalityAndAdaptation, false);


                // MHaT
                memoryForDirectionalityAndAdaptation = telephoneMemory;
                // The condition checks TelecoilEnabled, but the code then reads EnableMT without a
                // check, so any memory with TelecoilEnabled must also define EnableMT.
                if (Memories[memoryForDirectionalityAndAdaptation].Adjustments.ContainsKey("TelecoilEnabled"))
                {
                    Memories[memoryForDirectionalityAndAdaptation].SetEnvironment(MemoryEnvironment.Telephone, memoryForDirectionalityAndAdaptation);
                    // Max gain is applied again after the environment switch, so the telephone
                    // environment starts at max gain too.
                    SetToMaxGain(telephoneMemory);
                    ((IPositionAdjustment)Memories[memoryForDirectionalityAndAdaptation].Adjustments["EnableMT"]).Position = 0;
                    ((HIAModelAdapter)Model.ModelAdapter).ManuallyFireModelChangedEvent(memoryForDirectionalityAndAdaptation);
                }
                // Unlike memory 1, this memory also has directionality turned off.
                TurnAdaptiveFeaturesOff(memoryForDirectionalityAndAdaptation, true);


                // MATr
                memoryForDirectionalityAndAdaptation = autoTelephoneMemory;
                // Same sequence as memory 2, except that EnableMT is set to 1.
                if (Memories[memoryForDirectionalityAndAdaptation].Adjustments.ContainsKey("TelecoilEnabled"))
                {
                    Memories[memoryForDirectionalityAndAdaptation].SetEnvironment(MemoryEnvironment.Telephone, memoryForDirectionalityAndAdaptation);
                    SetToMaxGain(autoTelephoneMemory);
                    ((IPositionAdjustment)Memories[memoryForDirectionalityAndAdaptation].Adjustments["EnableMT"]).Position = 1;
                    ((HIAModelAdapter)Model.ModelAdapter).ManuallyFireModelChangedEvent(memoryForDirectionalityAndAdaptation);
                }
                TurnAdaptiveFeaturesOff(memoryForDirectionalityAndAdaptation, true);
            }

            // This must run after all the memory changes, because it reads the model's output and
            // gain for memory 0.
            MoveVCToReferenceTestGain();
        }

        /// <summary>
        /// Returns the value stored by the most recent MoveVCToReferenceTestGain run, before the
        /// volume offset is clamped.
        /// </summary>
        public double ReferenceTestGain
        {
            get { return _referenceTestGain; }
        }

        /// <summary>
        /// Sets the VC position at the same time is setting the reference test gain.
        /// In this case we defined reference test gain as:
        /// Moving up the VC at the right value, to get to 77db for output, and getting the average gain for 1000, 1600 and 2500Hz 
        /// (50db input). We then move down (if need it) the total to get that many dBs to and output of 77.
        /// </summary>
        public void MoveVCToReferenceTestGain()
        {
            //calculate RTG and calculate necessary VC need to be set to.
            Curve tempCurve = new Curve();

            // The three probe frequencies start at 0. The same curve is filled first with output
            // and then with gain.
            tempCurve.Add(1000, 0);
            tempCurve.Add(1600, 0);
            tempCurve.Add(2500, 0);
            Model.InputStimulus = InputStimulus.QuietRoom;

            // Example: an average output of 110 at 90 dB input and an average gain of 40 at 50 dB
            // input give a reference gain of 33 and a difference of 110 - 77 - 40 = -7. The volume
            // control target is then Taper[0] - 7.
            Model.GetAcousticOutput(0, ModelConsumerType.BestFit, 90, tempCurve);
            double sumOutput = (tempCurve[1000] + tempCurve[1600] + tempCurve[2500]) / 3.0;
            Model.GetAcousticGain(0, ModelConsumerType.BestFit, 50, tempCurve);
            double sumInput = (tempCurve[1000] + tempCurve[1600] + tempCurve[2500]) / 3.0;
            double difference = sumOutput - 77.0 - sumInput;
            // The reference gain is stored before the clamp below, so it can differ from the
            // offset actually applied.
            _referenceTestGain = sumOutput - 77.0; //Making this available through hiainstrument so we do not have to re-calculate inside BESTFitSoftwarMode.
            // A positive difference is clamped to 0. Example: an average gain of 30 gives +3, so
            // the target becomes Taper[0] itself and the volume is never raised above that value.
            if (difference > 0)
            {
                difference = 0;
            }
            // A virtual volume control in memory 0 takes priority. Its position becomes the taper
            // position nearest to Taper[0] plus the difference, and that same position is then
            // copied to the other enabled memories.
            if (Memories[0].Adjustments.ContainsKey("VirtualVolumeControl"))
            {
                IAdjustment virtualVolumeControlAdjustment = Memories[0].Adjustments["VirtualVolumeControl"];
                double targetvcValue;
                targetvcValue = virtualVolumeControlAdjustment.Taper[0] + difference;
                ((IPositionAdjustment)virtualVolumeControlAdjustment).Position = virtualVolumeControlAdjustment.Taper.FindNearestPositionForValue(targetvcValue);

                // Memory 1 is copied whenever there are two or more memories. Memories 2 and 3 are
                // copied only when there are at least four, so with three memories memory 2 is
                // left as it is. These lookups have no check, so those memories must define
                // VirtualVolumeControl.
                if (Memories.Count > 1)
                {
                    if (Memories[1].Enabled)
                    {
                        ((IPositionAdjustment)Memories[1].Adjustments["VirtualVolumeControl"]).Position = ((IPositionAdjustment)virtualVolumeControlAdjustment).Position;
                    }
                    if (Memories.Count >= 4)
                    {
                        if (Memories[2].Enabled)
                        {
                            ((IPositionAdjustment)Memories[2].Adjustments["VirtualVolumeControl"]).Position = ((IPositionAdjustment)virtualVolumeControlAdjustment).Position;
                        }
                        if (Memories[3].Enabled)
                        {
                            ((IPositionAdjustment)Memories[3].Adjustments["VirtualVolumeControl"]).Position = ((IPositionAdjustment)virtualVolumeControlAdjustment).Position;
                        }
                    }
                }
            }
            else
            {
                // Without a virtual control, the instrument-level controls are tried in order:
                // physical, digital, cap switch, DTMF, then remote-only. Only the first one found
                // is moved. If none exists, the volume stays where it is, but the reference gain
                // is still stored.
                if (Adjustments.ContainsKey("PhysicalVolumeControl"))
                {
                    IAdjustment physicalVolumeControlAdjustment = Adjustments["PhysicalVolumeControl"];
                    double targetvcValue;
                    targetvcValue = physicalVolumeControlAdjustment.Taper[0] + difference;
                    ((IPositionAdjustment)physicalVolumeControlAdjustment).Position = physicalVolumeControlAdjustment.Taper.FindNearestPositionForValue(targetvcValue);
                }
                else if (Adjustments.ContainsKey("DigitalVolumeControl"))
                {
                    IAdjustment digitalVolumeControlAdjustment = Adjustments["DigitalVolumeControl"];
                    double targetvcValue;
                    targetvcValue = digitalVolumeControlAdjustment.Taper[0] + difference;
                    ((IPositionAdjustment)digitalVolumeControlAdjustment).Position = digitalVolumeControlAdjustment.Taper.FindNearestPositionForValue(targetvcValue);
                }
                else if (Adjustments.ContainsKey("CapSwitchVolumeControl"))
                {
                    IAdjustment capSwitchVolumeControlAdjustment = Adjustments["CapSwitchVolumeControl"];
                    double targetvcValue;
                    targetvcValue = capSwitchVolumeControlAdjustment.Taper[0] + difference;
                    ((IPositionAdjustment)capSwitchVolumeControlAdjustment).Position = capSwitchVolumeControlAdjustment.Taper.FindNearestPositionForValue(targetvcValue);
                }
                else if (Adjustments.ContainsKey("DTMFVolumeControl"))
                {
                    IAdjustment DTMFVolumeControlAdjustment = Adjustments["DTMFVolumeControl"];
                    double targetvcValue;
                    targetvcValue = DTMFVolumeControlAdjustment.Taper[0] + difference;
                    ((IPositionAdjustment)DTMFVolumeControlAdjustment).Position = DTMFVolumeControlAdjustment.Taper.FindNearestPositionForValue(targetvcValue);
                }
                else if (Adjustments.ContainsKey("RemoteOnlyVolumeControl"))
                {
                    IAdjustment RemoteOnlyVolumeControlAdjustment = Adjustments["RemoteOnlyVolumeControl"];
                    double targetvcValue;
                    targetvcValue = RemoteOnlyVolumeControlAdjustment.Taper[0] + difference;
                    ((IPositionAdjustment)RemoteOnlyVolumeControlAdjustment).Position = RemoteOnlyVolumeControlAdjustment.Taper.FindNearestPositionForValue(targetvcValue);
                }
            }
        }

        /// <summary>
        /// Both flags are cleared first, which lets EnterTestMode run again. The full-on parameters
        /// and zeroed adjustments set on entry are not restored here.
        /// </summary>
        public override void ExitTestMode()
        {
            ((IFittingMdaV1)FittingMDA).UserTestMode = false;
            ((IFittingMdaV1)FittingMDA).AidInTestMode = false;

            // Memory 0 is skipped. The return inside the switch stops the loop at the first
            // AutomaticTelephone or ATREnabled memory, so only that one has its telephone switch
            // parameters turned back on.
            foreach (IMemory memory in Memories.Where(m => m.MemoryIndex >= 1))
            {
                switch (memory.MemoryEnvironment)
                {
                    case MemoryEnvironment.AutomaticTelephone:
                    case MemoryEnvironment.ATREnabled:
                        ((HIAMemory)memory).TurnTelephoneSwitchParametersOnOrOff(true);
                        return;
                }
            }
        }

        public override void ExitTestModeDuringRead()
        {
            // The flags and telephone switch handling from ExitTestMode come first, then the
            // resets that are specific to a read.
            ExitTestMode();
            // first we set the following parameters

            // For a style 19 mhat memory, we need to make sure the mic gain is set to 0 .  Style 19 mhat has the mic gain topped out
            // to hit the required SPL.  If we putt it in mhat mode, then take it out of test mode, we need to turn the micgain down to 0.
            // this is necessary when there is an on/off switch on the back of the device.
            for (int memoryIndex = 0; memoryIndex < 4; memoryIndex++)
            {
                // Only indices 0 to 3 that have no memory in BaseMemories are reset. Example: if
                // BaseMemories holds indices 0 and 1, TEL_MIC_GAIN_ADJ is zeroed for indices 2 and
                // 3.
                if (BaseMemories.All(m => m.MemoryIndex != memoryIndex))
                {
                    MemoryTypeID memoryType = CommonAdjustmentFunctions.GetFirmwareMemory(memoryIndex);

                    Zenrovio.Hia.Engineering.Firmware.Interfaces.IParamDefinition paramDef = GetParamDefinition(memoryType, ParamIdentifier.TEL_MIC_GAIN_ADJ);

                    // When that memory's firmware area lacks the parameter, the value is written
                    // to the patient configuration at the memory index instead.
                    if (paramDef == null)
                    {
                        //the exception is if we found a memory that is disabled that we dont have the second memory environment loaded into
                        this.SetParamValue(MemoryTypeID.RAM_PatientConfiguration, ParamIdentifier.TEL_MIC_GAIN_ADJ, memoryIndex, 0, false);
                    }
                    else
                    {
                        SetParamValue(memoryType, ParamIdentifier.TEL_MIC_GAIN_ADJ, 0);
                    }
                }
            }

            // set the environment switches to off and back on. This ensures that the enable telephone / telecoil / etc parameters
            // include the generation of the 
            // Processing_HA.Lx.Memy.Environment.AutoTelephoneMemory etc parameters.
            // This is necessary in cases where an environment is in an inconsistent state in firmware.
            foreach (IMemory memory in BaseMemories)
            {
                // Each toggle ends at 1, so the enable state stays the same after the read. The
                // adjustment lookups have no check, so each environment must define its matching
                // enable adjustment.
                switch (memory.MemoryEnvironment)
                {
                    case MemoryEnvironment.AutomaticTelephone:
                        ((IPositionAdjustment)memory.Adjustments["AutocoilEnabled"]).Position = 0;
                        ((IPositionAdjustment)memory.Adjustments["AutocoilEnabled"]).Position = 1;
                        break;
                    case MemoryEnvironment.Telephone:
                    case MemoryEnvironment.TelecoilPlusMic:
                        ((IPositionAdjustment)memory.Adjustments["TelecoilEnabled"]).Position = 0;
                        ((IPositionAdjustment)memory.Adjustments["TelecoilEnabled"]).Position = 1;
                        break;
                    case MemoryEnvironment.ATREnabled:
                        ((IPositionAdjustment)memory.Adjustments["ATREnabled"]).Position = 0;
                        ((IPositionAdjustment)memory.Adjustments["ATREnabled"]).Position = 1;
                        break;
                    case MemoryEnvironment.Telephone2:
                        ((IPositionAdjustment)memory.Adjustments["TelephoneEnabled"]).Position = 0;
                        ((IPositionAdjustment)memory.Adjustments["TelephoneEnabled"]).Position = 1;
                        break;
                    case MemoryEnvironment.Telecoil:
                        {
                            // A Telecoil memory zeroes TC_MODE_THRSH_P in its own firmware memory
                            // when that parameter exists. Otherwise, if the patient configuration
                            // defines InterferenceMemory at this index, that entry is set to the
                            // memory's own index.
                            MemoryTypeID memoryType = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);

                            //we need to yank out the long telecoil threshold because we set the time constant to 0 in test mode.
                            Zenrovio.Hia.Engineering.Firmware.Interfaces.IParamDefinition paramDef = GetParamDefinition(memoryType, ParamIdentifier.TC_MODE_THRSH_P);

                            if (paramDef == null)
                            {
                                paramDef = GetParamDefinition(MemoryTypeID.RAM_PatientConfiguration, ParamIdentifier.InterferenceMemory, memory.MemoryIndex);
                                if (paramDef != null)
                                {
                                    SetParamValue(MemoryTypeID.RAM_PatientConfiguration, ParamIdentifier.InterferenceMemory, memory.MemoryIndex, memory.MemoryIndex, false);
                                }
                            }
                            else
                            {
                                SetParamValue(memoryType, ParamIdentifier.TC_MODE_THRSH_P, 0);
                            }
                        }

                        break;
                }

            }

            //9870-2905 do this to all devices in test mode
            if (Definition.SupportsAudiologyFeature(AudiologyFeature.ActiveGainControl))
            {
                // ModStatus in RAM_SDS is set to 1 whenever ActiveGainControl is supported,
                // whichever test mode was active.
                SetParamValue(MemoryTypeID.RAM_SDS, ParamIdentifier.ModStatus, 1);
            }
        }

        /// <summary>
        /// Applies max gain to every memory that GetAllMemories returns, with no Enabled filter,
        /// unlike CompleteReferenceGainTestMode.
        /// </summary>
        public override void SetToMaxGain()
        {
            foreach (IMemory instrumentMemory in GetAllMemories())
            {
                SetToMaxGain(instrumentMemory.MemoryIndex);
            }
        }

        #endregion
    }
}
