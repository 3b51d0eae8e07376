/*
 * Sets up an HIAInstrument's adjustments and their starting values after the instrument is
 * created, and checks the result. ReflectInnerInstrument does this inside a model change sequence.
 * It can load creation parameters and MDA defaults, and it builds the adjustment objects. It fills
 * each memory's max output, max gain and compression threshold adjustments from arrays returned by
 * overridable getters. When asked, it also reflects the adjustments and repairs memory
 * environments. It then checks that GLoud, GSoft and band start positions agree, and throws one
 * combined report if they do not. The remaining helpers add volume-control and beep-tone
 * adjustments by circuit feature, and read circuit features for a package id.
 */
using log4net;
using Zenrovio.Hia.Audiology.BestFit;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public abstract partial class HIAInstrumentBuilder : ICachingInstrumentBuilder
    {
        /// <summary>
        /// loadParameters decides whether creation parameters and MDA defaults are written, and it
        /// is passed on to every default-value getter. reflectAdjustments decides whether
        /// adjustments are reflected and memory environments repaired. The final validity check
        /// runs only if the try block completes without throwing.
        /// </summary>
        private void ReflectInnerInstrument(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument, bool loadParameters, bool reflectAdjustments)
        {
            // This runs before the model change sequence is opened, so an exception here leaves no
            // sequence for the finally block to close.
            CheckParameters(hiaInstrument);

            ((HIAModelAdapter)hiaInstrument.Model.ModelAdapter).ModelChangeSequenceStarting();

            // The finally block closes the sequence opened just above on every path, including the
            // UnrecognizedCircuitException thrown further down.
            try
            {
                if (loadParameters)
                {
                    LoadCreationParameters(hiaInstrument.EngineeringInstrument, audiologyInstrumentConfig);

                    // Memory-block change events are held back while the iOS auto-stream memory
                    // name and the MDA defaults are written, and they resume at the end of this
                    // block.
                    hiaInstrument.EngineeringInstrument.SuspendMemoryBlockDataChangedEvent();

                    // Both must hold: the product family is a 2.4 GHz wireless family and the
                    // instrument has CompleteWireless.
                    if (audiologyInstrumentConfig.ProductFamily.Is2_4GhzWirelessProductFamily() &&
                        hiaInstrument.Has(AudiologyFeature.CompleteWireless))
                    {
                        hiaInstrument.SetiOSAutoStreamMemoryName();
                    }

                    SetFittingMDADefaultValues(hiaInstrument);

                    hiaInstrument.EngineeringInstrument.ResumeMemoryBlockDataChangedEvent();
                }
                // The translator is assigned on every call, whether or not parameters were loaded.
                hiaInstrument.EngineeringInstrument.ParamValues.AdaptiveParameterTranslator = CreateAdaptiveParameterTranslator(hiaInstrument);

                // The adjustment objects must exist before the loops below write values into them.
                FillInstrumentWithAdjustmentsObjects(audiologyInstrumentConfig, hiaInstrument);
                // The caller reads the keys "ocl" and "gain" from this dictionary. A dictionary
                // without one of them makes the indexer throw KeyNotFoundException.
                Dictionary<string, double[]> pcGainAndOCLValues = GetDefaultGainAndOCLFromPC(hiaInstrument, loadParameters, audiologyInstrumentConfig, hiaInstrument.EngineeringInstrument);
                Dictionary<string, double[]> pcFOGGainAndOCLValues = GetFOGGainAndOCLFromPC(hiaInstrument, loadParameters, audiologyInstrumentConfig, hiaInstrument.EngineeringInstrument);
                // Only the thresholds are checked for null. Null means no parameter sets matched
                // this configuration, and the error message includes the configuration text.
                double[] pcCompThresholds = GetDefaultCompressionThresholdFromPC(hiaInstrument, loadParameters, audiologyInstrumentConfig, hiaInstrument.EngineeringInstrument);
                if (pcCompThresholds == null)
                {
                    throw new UnrecognizedCircuitException("No parametersets found for this instrument configuration (" + audiologyInstrumentConfig.ToString() + ").");
                }
                ParamIdentifier uscVolumeMHzId = hiaInstrument.GetParamID(ParamIdentifier.bankMaxNTMhz);
                MemoryTypeID memType = hiaInstrument.GetMemoryType(MemoryTypeID.GOSD);
                double[] pcOcsValues = Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions.GetChannelParameterValues(hiaInstrument, loadParameters, audiologyInstrumentConfig, hiaInstrument.EngineeringInstrument, memType, uscVolumeMHzId);

                // Every memory gets the same arrays. Max output receives both the default and the
                // FOG "ocl" values; max gain receives the default "gain" values.
                foreach (IMemory memory in hiaInstrument.GetAllMemories())
                {
                    FillAllMaxOutputAdjustmentsWithValues(memory, pcGainAndOCLValues["ocl"], pcFOGGainAndOCLValues["ocl"]);
                    FillAllMaxGainAdjustmentsWithGainAtCompThresholdValues(memory, pcGainAndOCLValues["gain"]);
                    FillAllCompressionThresholdAdjustmentsWithValues(memory, pcCompThresholds);
                }

                // This is filled once for the whole instrument, outside the per-memory loop.
                FillOclPlusAdjustmentWithValues(hiaInstrument, pcOcsValues);

                // Each memory gets a new SelfLearningBase tied to its MemoryIndex, which replaces
                // any object already assigned.
                if (hiaInstrument.Has(AudiologyFeature.SelfLearning))
                {
                    foreach (IMemory memory in hiaInstrument.GetAllMemories())
                    {
                        memory.SelfLearning = new SelfLearningBase(hiaInstrument, memory.MemoryIndex);
                    }
                }

                if (reflectAdjustments)
                {
                    IFittingMdaV1 mda = (IFittingMdaV1)hiaInstrument.FittingMDA;

                    // An item id of 0 is treated as unset, so a default plumbing item is chosen
                    // only in that case.
                    if (mda.AcousticPlumbingItemId == 0)
                    {
                        SetDefaultAcousticPlumbingItem(hiaInstrument, loadParameters);
                    }

                    // This runs after the default item may have been set, so the model takes its
                    // vent and plumbing item from the updated MDA.
                    hiaInstrument.Model.SetModelingVentAndAcousticPlumbingItemFromMDAWithoutLevelUpdates(loadParameters);

                    ReflectInstrumentAdjustments(hiaInstrument, false);
                    ReflectAllMemoryAdjustments(hiaInstrument, false, false);

                    Firmware firmwareFamily = hiaInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.ToFirmware();
                    bool shouldCompressionThresholdsBeResetForThisCircuitType =
                        firmwareFamily != Firmware.Helix &&
                        firmwareFamily != Firmware.HelixIOS;

                    if (shouldCompressionThresholdsBeResetForThisCircuitType)
                    {
                        pcCompThresholds = GetDefaultCompressionThresholdFromPC(hiaInstrument, true, audiologyInstrumentConfig, hiaInstrument.EngineeringInstrument);
                        foreach (IMemory memory in hiaInstrument.GetAllMemories())
                        {
                            FillAllCompressionThresholdAdjustmentsWithValues(memory, pcCompThresholds);
                        }
                    }

                    // This runs after reflection, so a memory whose environment is missing from
                    // its environment list ends up with a valid one.
                    EnsureMemoriesAreSetValid(hiaInstrument);

                    hiaInstrument.VolumeControlManager.RefreshIsAnyVolumeControlEnabled();

                    // This is called with a list holding only IndicatorID.INVALID.
                    Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions.CalculateAvailableIndicatorAndAlertState(hiaInstrument, false, new List<IndicatorID> { IndicatorID.INVALID });
                }

                // This hook runs whatever reflectAdjustments is. The base version is empty.
                SetParametersForWhichNoAdjustmentWasCreated(hiaInstrument);
            }
            finally
            {
                ((HIAModelAdapter)hiaInstrument.Model.ModelAdapter).ModelChangeSequenceFinished(true, false);
            }

            // This runs after the model change sequence has closed, and it throws
            // AudiologyException if any position rule fails.
            CheckAidIsStartingInValidState(hiaInstrument);
        }

        /// <summary>
        /// An extension point for subclasses to set parameters that have no adjustment object. The
        /// base does nothing.
        /// </summary>
        protected virtual void SetParametersForWhichNoAdjustmentWasCreated(HIAInstrument hiaInstrument)
        {
        }

        /// <summary>
        /// The default reads thresholds for the GAIN_ATTRIBUTES memory type. A null result makes
        /// ReflectInnerInstrument throw UnrecognizedCircuitException.
        /// </summary>
        protected virtual double[] GetDefaultCompressionThresholdFromPC(HIAInstrument hiaInstrument, bool loadParameters, AudiologyInstrumentConfig audiologyInstrumentConfig, EngineeringInstrument engineeringInstrument)
        {
            return Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions.GetCompressionThresholdsFromPC(hiaInstrument, loadParameters, audiologyInstrumentConfig, engineeringInstrument, MemoryTypeID.GAIN_ATTRIBUTES);
        }

        /// <summary>
        /// The default reads OCL from HLS_BX_Olevel and gain from HLS_BX_GAIN. Overrides must still
        /// return the "ocl" and "gain" keys.
        /// </summary>
        protected virtual Dictionary<string, double[]> GetDefaultGainAndOCLFromPC(HIAInstrument hiaInstrument, bool loadParameters, AudiologyInstrumentConfig audiologyInstrumentConfig, EngineeringInstrument engineeringInstrument)
        {
            return Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions.GetOCLAndGainValuesFromPC(hiaInstrument, loadParameters, audiologyInstrumentConfig, engineeringInstrument, ParamIdentifier.HLS_BX_Olevel, ParamIdentifier.HLS_BX_GAIN);
        }

        /// <summary>
        /// This is the FOG variant over the same two parameters, with false as the last argument.
        /// The caller uses only its "ocl" entry.
        /// </summary>
        protected virtual Dictionary<string, double[]> GetFOGGainAndOCLFromPC(HIAInstrument hiaInstrument, bool loadParameters, AudiologyInstrumentConfig audiologyInstrumentConfig, EngineeringInstrument engineeringInstrument)
        {
            return Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.CommonAdjustmentFunctions.GetFOGOCLAndGainValuesFromPC(hiaInstrument, loadParameters, audiologyInstrumentConfig, engineeringInstrument, ParamIdentifier.HLS_BX_Olevel, ParamIdentifier.HLS_BX_GAIN, false);
        }

        private static void EnsureMemoriesAreSetValid(IAudiologyInstrument ai)
        {
            // Loop thru all memories and ensure they have an environment that is available
            // and has been mapped to a MemoryIndex.
            //
            // The list of available environments is fetched from the most recent EnvironmentList
            // firmware structure within the instrument's memory.

            List<IMemory> memories = ai.GetAllMemories().ToList();

            foreach (IMemory memory in memories)
            {
                // The bool result, which says whether the environment was reassigned, is discarded
                // here.
                EnsureMemoryIsSetValid(memory);
            }
        }

        /// <summary>
        /// Will change the Memory.MemoryEnvironemnt to the one mapped to the MemoryIndex if the current memory.MemoryEnvironemnt is
        /// not mapped or available.  The mapping to the environments come from the environmentList firmware struct.
        /// </summary>
        /// <param name="memory">Memory to check</param>
        /// <returns>true if the memory was changed</returns>
        private static bool EnsureMemoryIsSetValid(IMemory memory)
        {
            bool changed = false;
            // If this list is empty, Any returns false and the first branch's envItems[0] access
            // throws IndexOutOfRangeException.
            EnvironmentItem[] envItems = memory.GetEnvironmentList();
            // The current environment counts as mapped when any list entry has an equal
            // MemoryEnvironment.
            bool environmentMapped = envItems.Any(env => env.MemoryEnvironment == memory.MemoryEnvironment);
            if (environmentMapped == false)
            {
                // if its not in the list then we place it in Universal memory color, or if NFMI crossdevice and is a streaming memory
                changed = true;
                // Example: on a HearingAidOnly device, an unmapped memory takes the first list
                // entry. On any other device type it takes Mem11, unless it is an auto-streaming
                // memory on an instrument that supports NFMI WiCros.
                if (memory.ParentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HearingAidOnly
                    || IsAutoStreamingMemoryIndexForNFMICrosDevice(memory))
                {
                    memory.MemoryEnvironment = envItems[0].MemoryEnvironment;
                }
                else
                {
                    memory.MemoryEnvironment = MemoryEnvironment.Mem11;
                }
            }

            // This is true only when the environment was reassigned.
            return changed;
        }

        private static bool IsAutoStreamingMemoryIndexForNFMICrosDevice(IMemory memory)
        {
            // Both must hold: the parent instrument supports NFMI WiCros and this memory is its
            // auto-streaming memory.
            return memory.ParentInstrument.SupportsNFMIWiCros() && memory.IsAutoStreamingMemory;
        }

        /// <summary>
        /// Three rules are checked for every channel of every memory. GLoud must not start below
        /// GSoft. No band in the channel's frequency range may start below GSoft. At least one of
        /// those bands must start exactly at GSoft.
        /// </summary>
        private void CheckAidIsStartingInValidState(HIAInstrument hiaInstrument)
        {
            // sb1 collects all errors so we can list them together (like some sort of debug report).
            // sb2 lists the band positions of the current channel.
            StringBuilder sb1 = new StringBuilder();
            // sb2 is cleared for each channel and lists that channel's in-range bands, so a
            // failure can show them.
            StringBuilder sb2 = new StringBuilder();
            foreach (IMemory mem in hiaInstrument.GetAllMemories())
            {
                foreach (IChannel chan in mem.Channels)
                {
                    // Rule 1. Example: GLoud at 2 with GSoft at 4 adds one line to sb1.
                    if (chan.Adjustments["GLoud"].Position <
                        chan.Adjustments["GSoft"].Position)
                    {
                        const string FMT = "  Mem[{0}].Chan[{1}].{2} starts at {3} which cannot be less than {4} which starts at {5}.\r\n";
                        const string COL = "GLoud";
                        const string GSOFT_ADJ_NAME = "GSoft";
                        sb1.AppendFormat(CultureInfo.CurrentCulture, FMT, mem.MemoryIndex, chan.ChannelIndex, COL,
                            chan.Adjustments["GLoud"].Position, GSOFT_ADJ_NAME,
                            chan.Adjustments["GSoft"].Position);
                    }

                    // Display the position of the GSoft entry then list its Bands so the user can easily match the begin column header with its Band values.
                    // Then report any error if any validation rule fails.
                    bool foundMatchingGSoft = false;
                    sb2.Length = 0;
                    foreach (var band in mem.Bands)
                    {
                        // Both frequency bounds are inclusive. Example: for a 500–1000 channel, a
                        // band displayed at 1000 is checked, and so is a band displayed at 500.
                        if (band.DisplayFrequency >= chan.LowFrequency &&
                            band.DisplayFrequency <= chan.HighFrequency)
                        {
                            if (band.Adjustment.Position == chan.Adjustments["GSoft"].Position)
                            {   // this assumes only 1 band can have a Position matching the GSoft bit
                                foundMatchingGSoft = true;
                            }

                            // Rule 2 compares each in-range band's own start position against the
                            // channel's GSoft position.
                            if (band.Adjustment.Position < chan.Adjustments["GSoft"].Position)
                            {
                                    const string FMT = "  Mem[{0}].Band[{1}] starts at {2} which cannot be less than {3} which starts at {4}.\r\n";
                                const string COL = "GSoft";
                                    sb1.AppendFormat(CultureInfo.CurrentCulture, FMT, mem.MemoryIndex, band.BandIndex, band.Adjustment.Position, COL, chan.Adjustments["GSoft"].Position);
                            }

                            // Example: bands 3 and 4 at positions 5 and 7 give "[3]=5, [4]=7".
                            if (sb2.Length != 0)
                            {
                                sb2.Append(", ");
                            }
                            sb2.AppendFormat(CultureInfo.CurrentCulture, "[{0}]={1}", band.BandIndex, band.Adjustment.Position);
                        }
                    }
                    // Rule 3. A channel with no bands in its frequency range never sets the flag,
                    // so it always fails here and shows an empty band list.
                    if (!foundMatchingGSoft)
                    {
                            const string FMT = "  Mem[{0}].Chan[{1}].{2} starts at {3} and the bands in this channel start at {4}.  One of the bands MUST have the same Position.\r\n";
                            const string GOSD_ADJ_NAME = "GSoft";
                            sb1.AppendFormat(CultureInfo.CurrentCulture, FMT, mem.MemoryIndex, chan.ChannelIndex, GOSD_ADJ_NAME, chan.Adjustments["GSoft"].Position, sb2);
                    }
                }
            }

            // Errors from all memories and channels are collected first and reported in one
            // exception.
            if (sb1.Length > 0)
            {   // Put all the errors into one message for the user/support.
                const string ISSUE_MSG = "This instrument is starting in an invalid state.  Choose a different instrument.  The reason this is happening is because the ParameterSets need to be fixed.  The actual problem is:\r\n\r\n";
                throw new AudiologyException(ISSUE_MSG + sb1);
            }
        }

        /// <summary>
        /// Nothing changes when no plumbing items are available. Otherwise the fitting default is
        /// assigned while LoadParamsOnAcousticPlumbingItemChange temporarily equals
        /// bLoadParameters.
        /// </summary>
        private static void SetDefaultAcousticPlumbingItem(IAudiologyInstrument audInst, bool bLoadParameters)
        {
            AcousticPlumbingItems items = audInst.Model.AvailableAcousticPlumbingItems;
            if (items.Count > 0)
            {
                // The earlier flag value is saved here and restored right after the assignment.
                bool existingSetting = audInst.Model.LoadParamsOnAcousticPlumbingItemChange;

                audInst.Model.LoadParamsOnAcousticPlumbingItemChange = bLoadParameters;
                audInst.Model.AcousticPlumbingItem = items.FittingDefault;

                audInst.Model.LoadParamsOnAcousticPlumbingItemChange = existingSetting;
            }
        }

        /// <summary>
        /// Reads circuit feature ids for a package from the first column as Int32 and casts each to
        /// CircuitFeatures. The HashSet drops duplicates, and an empty result throws
        /// UnrecognizedCircuitException that includes the package id.
        /// </summary>
        private static HashSet<CircuitFeatures> ValidCircuitFeatures(int circuitFeaturePackageID)
        {
            HashSet<CircuitFeatures> circuitFeatureSet = new HashSet<CircuitFeatures>();
            AudiologyDataFactory dataFactory = new AudiologyDataFactory();
            // The "as" cast gives null if the factory returns a different type.
            ILassenInstrumentBuilderData cibData = dataFactory.Create("ILassenInstrumentBuilderData") as ILassenInstrumentBuilderData;
            using (IDataReader reader = cibData.GetCircuitFeaturesByPackage(circuitFeaturePackageID))
            {
                try
                {
                    while (reader.Read())
                    {
                        int cf = reader.GetInt32(0);
                        circuitFeatureSet.Add((CircuitFeatures)cf);
                    }
                }
                finally
                {
                    // The reader is closed explicitly here and then disposed by the enclosing
                    // using block.
                    reader.Close();
                }
            }

            if (!circuitFeatureSet.Any())
            {
                throw new UnrecognizedCircuitException("This is an invalid CircuitFeatureID: " + circuitFeaturePackageID);
            }

            return circuitFeatureSet;
        }
        /// <summary>
        /// This adds nothing unless the definition supports AnalogVC. Otherwise it adds the analog
        /// rotate, enable and style-dependent control adjustments, then all three beep-tone groups.
        /// </summary>
        private void AddAnalogVCAdjustments(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.AnalogVC))
            {
                AddInstrumentAdjustmentToInstrument(CreateAnalogRotateAdjustment(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreatePhysicalVolumeControlAdjustmentEnable(), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreatePhysicalVolumeControlAdjustment((Style)audiologyInstrumentConfig.StyleID), hiaInstrument);

                AddVCBeepToneAdjustments(hiaInstrument);
            }
        }
        /// <summary>
        /// When DigitalVolumeControl is supported, the rotate and rotate-E2E adjustments are always
        /// added. The enable and style-dependent control adjustments are skipped when the
        /// instrument has RemoveCIDigitalVolumeControl.
        /// </summary>
        private void AddDigitalVCAdjustments(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.DigitalVolumeControl))
            {
                AddInstrumentAdjustmentToInstrument(CreateDigitalRotateAdjustment(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateRotateE2EAdjustment(hiaInstrument), hiaInstrument);
                if (!hiaInstrument.Has(AudiologyFeature.RemoveCIDigitalVolumeControl))
                {
                    AddInstrumentAdjustmentToInstrument(CreateDigitalVolumeControlAdjustmentEnable(hiaInstrument), hiaInstrument);
                    AddInstrumentAdjustmentToInstrument(CreateDigitalVolumeControlAdjustment((Style)audiologyInstrumentConfig.StyleID), hiaInstrument);
                }

                AddVCBeepToneAdjustments(hiaInstrument);
            }
        }

        /// <summary>
        /// Adds the frequency, level and enabled groups in that order, each as a value, max and min
        /// adjustment.
        /// </summary>
        private void AddVCBeepToneAdjustments(HIAInstrument hiaInstrument)
        {
            AddVCBeepToneFrequency(hiaInstrument);
            AddVCBeepToneLevel(hiaInstrument);
            AddVCBeepToneEnabled(hiaInstrument);
        }

        /// <summary>
        /// This does not use AddVCBeepToneAdjustments. Each beep-tone group also gets increase and
        /// decrease variants, and the level group comes from AddCapSwitchVCBeepToneLevel.
        /// </summary>
        private void AddCapSwitchVCAdjustments(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitchVolumeControl))
            {
                AddInstrumentAdjustmentToInstrument(CreateCapSwitchVolumeControlAdjustment((Style)audiologyInstrumentConfig.StyleID), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateCapSwitchSleepModeEnableAdjustment(), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateGestureCapacativeSweep(hiaInstrument), hiaInstrument);

                // Beep Tone Adjustments:
                AddVCBeepToneFrequency(hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateVCIncreaseBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateVCDecreaseBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
                AddCapSwitchVCBeepToneLevel(hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateVCIncreaseBeepToneLevelAdjustment(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateVCDecreaseBeepToneLevelAdjustment(hiaInstrument), hiaInstrument);
                AddVCBeepToneEnabled(hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateVCIncreaseBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
                AddInstrumentAdjustmentToInstrument(CreateVCDecreaseBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
            }
        }

        /// <summary>
        /// This adds a single adjustment, and only when the instrument has RemoteOnlyVoumeControl.
        /// </summary>
        private void AddRemoteOnlyVCAdjustments(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument hiaInstrument)
        {
            if (hiaInstrument.Has(AudiologyFeature.RemoteOnlyVoumeControl))
            {
                AddInstrumentAdjustmentToInstrument(CreateRemoteOnlyVolumeControlAdjustment(), hiaInstrument);
            }
        }

        /// <summary>
        /// Adds the value, max and min frequency adjustments, all with the default
        /// AddInstrumentAdjustmentToInstrument overload.
        /// </summary>
        private void AddVCBeepToneFrequency(HIAInstrument hiaInstrument)
        {
            AddInstrumentAdjustmentToInstrument(CreateVCBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateVCMaxBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateVCMinBeepToneFrequencyAdjustment(hiaInstrument), hiaInstrument);
        }

        /// <summary>
        /// All three level adjustments are added with the extra true argument.
        /// </summary>
        private void AddVCBeepToneLevel(HIAInstrument hiaInstrument)
        {
            AddInstrumentAdjustmentToInstrument(CreateVCBeepToneLevelAdjustment(hiaInstrument), hiaInstrument, true);
            AddInstrumentAdjustmentToInstrument(CreateVCMaxBeepToneLevelAdjustment(hiaInstrument), hiaInstrument, true);
            AddInstrumentAdjustmentToInstrument(CreateVCMinBeepToneLevelAdjustment(hiaInstrument), hiaInstrument, true);
        }

        /// <summary>
        /// This differs from AddVCBeepToneLevel in one way: only the level value gets the true
        /// argument, while max and min use the two-argument overload.
        /// </summary>
        private void AddCapSwitchVCBeepToneLevel(HIAInstrument hiaInstrument)
        {
            AddInstrumentAdjustmentToInstrument(CreateVCBeepToneLevelAdjustment(hiaInstrument), hiaInstrument, true);
            AddInstrumentAdjustmentToInstrument(CreateVCMaxBeepToneLevelAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateVCMinBeepToneLevelAdjustment(hiaInstrument), hiaInstrument);
        }

        /// <summary>
        /// Adds the value, max and min enabled adjustments, all with the default overload.
        /// </summary>
        private void AddVCBeepToneEnabled(HIAInstrument hiaInstrument)
        {
            AddInstrumentAdjustmentToInstrument(CreateVCBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateVCMaxBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
            AddInstrumentAdjustmentToInstrument(CreateVCMinBeepToneEnabledAdjustment(hiaInstrument), hiaInstrument);
        }

    }
}
