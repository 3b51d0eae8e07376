/*
 * Detects and repairs stored fitting parameters on a hearing instrument through static methods
 * that share no state. FixFitWithDisplaySettingsCorruption reads current values from the
 * instrument. It gets reference values from best-fit XML parameter sets, falling back to branding
 * sets; FindParameterInSet parses those sets using the firmware key built by GetFWConfigString.
 * When values differ, it writes the references back. SwapFitFix, SwapFitFix_ForSuite,
 * HearingAidFeatureFix and DaiFix each run fix services: they read ErrorExists, call FixProblem
 * when it is set, and then raise one FireParameterDataChanged if any fix ran.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using InspireStringEnums;
using log4net;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.DaiFixServices;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.FeatureFixServices;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.SwapFitFixServices;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Has no fields, so the methods can be called in any order and from any instrument without
    /// affecting each other.
    /// </summary>
    public static class HIAFixes
    {
        /// <summary>
        /// Returns true only when a mismatch was found and the reference values were written.
        /// Throws AudiologyException, before any write, when reference data is missing, FittingMDA
        /// is not an IFittingMdaV1, or side or style cannot be mapped.
        /// </summary>
        public static bool FixFitWithDisplaySettingsCorruption(HIAInstrument instrument, ILog log)
        {
            // These three arrays are sized by the number of base memories but indexed by
            // MemoryIndex, so memory indices are expected to run from 0 to Count-1.
            MemoryTypeID[] memTypeIDs = new MemoryTypeID[instrument.BaseMemories.Count()];
            double[] expansionAttackTC = new double[instrument.BaseMemories.Count()];
            double[] bfExpansionAttackTC = new double[instrument.BaseMemories.Count()];
            // NaN marks "not read yet" or "not found"; the checks after the lookups rely on it to
            // detect missing reference data.
            double envDetMachNoisePriorProbability = double.NaN;
            double bfEnvDetMachNoisePriorProbability = double.NaN;
            double fbcOPMArtifactReduction = double.NaN;
            double bfFBCOPMArtifactReduction = double.NaN;
            double side = double.NaN;
            double aidStyle = double.NaN;
            double volumeControlPresent = double.NaN;
            double aidType = double.NaN;
            IEnumerable<string> parameterSets = null;
            // Built once so the best-fit and branding lookups use the same firmware key.
            string fwConfig = GetFWConfigString(instrument);

            // We need to get a bunch of parameter values.  
            AudiologyInstrumentConfig config = instrument.Definition.AudiologyInstrumentConfig;
            AudiologyDataFactory dataFactory = new AudiologyDataFactory();
            // The factory is keyed by an interface name string, and the "as" cast gives null if
            // the created object does not implement IAudiologyParametersData.
            IAudiologyParametersData bfParameters = dataFactory.Create("IAudiologyParametersData") as IAudiologyParametersData;

            // Maps each memory index to its base memory type, so later passes can address the
            // memory by index; only indices 0 to 3 get a mapping.
            foreach (IMemory memory in instrument.BaseMemories)
            {
                switch (memory.MemoryIndex)
                {
                    case 0:
                        memTypeIDs[0] = MemoryTypeID.BaseMemoryAP0;
                        break;
                    case 1:
                        memTypeIDs[1] = MemoryTypeID.BaseMemoryAP1;
                        break;
                    case 2:
                        memTypeIDs[2] = MemoryTypeID.BaseMemoryAP2;
                        break;
                    case 3:
                        memTypeIDs[3] = MemoryTypeID.BaseMemoryAP3;
                        break;
                }
            }

            // Reads the current instrument-wide values at index 0 of the firmware IO memory. The
            // same identifiers are written back in the repair block, so reads and writes must stay
            // paired.
            envDetMachNoisePriorProbability = instrument.GetParamValue(MemoryTypeID.GATGPFirmwareIO, (ParamIdentifier)668, 0);
            fbcOPMArtifactReduction = instrument.GetParamValue(MemoryTypeID.GATGPFirmwareIO, (ParamIdentifier)308, 0);
            side = instrument.GetParamValue(MemoryTypeID.GATGPFirmwareIO, (ParamIdentifier)0, 0);
            aidStyle = instrument.GetParamValue(MemoryTypeID.GATGPFirmwareIO, (ParamIdentifier)27, 0);
            volumeControlPresent = instrument.GetParamValue(MemoryTypeID.GATGPFirmwareIO, (ParamIdentifier)28, 0);
            aidType = instrument.GetParamValue(MemoryTypeID.GATGPFirmwareIO, (ParamIdentifier)19, 0);

            foreach (IMemory memory in instrument.BaseMemories)
            {
                int memoryIndex = memory.MemoryIndex;

                // Current per-memory value, compared later against the best-fit value with the
                // same index.
                expansionAttackTC[memoryIndex] = instrument.GetParamValue(memTypeIDs[memoryIndex], (ParamIdentifier)166, 0);

                // Each call replaces parameterSets, so the global values below must be extracted
                // before the next memory's lookup.
                parameterSets = bfParameters.GetBestFitParameterSet(
                                        memoryIndex,
                                        config.ProductFamilyID,
                                        config.StyleID,
                                        config.Matrix.Output,
                                        config.Matrix.Gain,
                                        config.Matrix.Slope,
                                        config.DesignGroupID,
                                        config.CircuitFeaturePackageID,
                                        fwConfig);

                bfExpansionAttackTC[memoryIndex] = FindParameterInSet(parameterSets, "ExpansionAttackTC");

                // The two instrument-wide references are taken from memory 0's best-fit set only;
                // other memories contribute just their own ExpansionAttackTC.
                if (memoryIndex == 0)
                {
                    bfEnvDetMachNoisePriorProbability = FindParameterInSet(parameterSets, "EnvDetMachNoisePriorProbability");
                    bfFBCOPMArtifactReduction = FindParameterInSet(parameterSets, "FBCOPMArtifactReduction");
                }
            }

            // The branding set has no memory index, so it fills only the instrument-wide values
            // that are still NaN. A missing per-memory ExpansionAttackTC has no fallback.
            if (double.IsNaN(bfEnvDetMachNoisePriorProbability) || double.IsNaN(bfFBCOPMArtifactReduction))
            {
                // some instruments or models may challenge SBS2 parameter APIs
                // use branding parameters as a reasonable substitute
                parameterSets = bfParameters.GetBrandingParameterSet(
                                        config.ProductFamilyID,
                                        config.StyleID,
                                        config.Matrix.Output,
                                        config.Matrix.Gain,
                                        config.Matrix.Slope,
                                        config.DesignGroupID,
                                        config.CircuitFeaturePackageID,
                                        fwConfig);
                if (double.IsNaN(bfEnvDetMachNoisePriorProbability))
                {
                    bfEnvDetMachNoisePriorProbability = FindParameterInSet(parameterSets, "EnvDetMachNoisePriorProbability");
                }
                if (double.IsNaN(bfFBCOPMArtifactReduction))
                {
                    bfFBCOPMArtifactReduction = FindParameterInSet(parameterSets, "FBCOPMArtifactReduction");
                }
            }

            bfParameters = null;

            // Any missing reference value aborts the whole method before a single parameter is
            // written, so a partial repair is not possible from missing data.
            bool badSBS2Data = false;
            foreach (IMemory memory in instrument.BaseMemories)
            {
                int memoryIndex = memory.MemoryIndex;
                if (double.IsNaN(bfExpansionAttackTC[memoryIndex]))
                {
                    badSBS2Data = true;
                }
            }
            if (double.IsNaN(bfFBCOPMArtifactReduction) ||
                double.IsNaN(bfEnvDetMachNoisePriorProbability))
            {
                badSBS2Data = true;
            }

            if (badSBS2Data)
            {
                throw new AudiologyException(AudiologyTranslator.GetString(AudiologyStringKeys.UnableToGetInstrumentConfigurationVersion));
            }

            bool needsFix = false;

            foreach (IMemory memory in instrument.BaseMemories)
            {
                int memoryIndex = memory.MemoryIndex;
                // Uses a tolerance of 0.01. For example, current 0.105 against reference 0.1 gives
                // 0.005, which is no fix; 0.12 gives 0.02, which needs a fix. A NaN current value
                // makes the comparison false, so it never triggers a fix here.
                if (Math.Abs(expansionAttackTC[memoryIndex] - bfExpansionAttackTC[memoryIndex]) > 0.01)
                {
                    needsFix = true;
                    // The logging is wrapped so that a logging failure cannot stop detection;
                    // needsFix is already set before the try.
                    try
                    {
                        log.Debug("Parameters are corrupt because of ExpansionAttackTC values.  See FixFitWithDisplaySettingsCorruption function.");
                        log.Debug("    MemoryIndex = " + memoryIndex.ToString(CultureInfo.InvariantCulture));
                        log.Debug("    expansionAttackTC[i] = " + expansionAttackTC[memoryIndex].ToString(CultureInfo.InvariantCulture));
                        log.Debug("    bfExpansionAttackTC[i] = " + bfExpansionAttackTC[memoryIndex].ToString(CultureInfo.InvariantCulture));
                    }
                    catch (Exception) { }
                }
            }
            // Any of three conditions triggers a fix. The first is the noise probability differing
            // by more than 0.01. The second is the artifact reduction differing at all, compared
            // exactly with no tolerance. The third is side, style, volume control and aid type all
            // reading zero together.
            if ((Math.Abs(envDetMachNoisePriorProbability - bfEnvDetMachNoisePriorProbability) > 0.01) ||
                (fbcOPMArtifactReduction != bfFBCOPMArtifactReduction) ||
                ((side == 0.0d) && (aidStyle == 0.0d) && (volumeControlPresent == 0.0d) && (aidType == 0.0d)))
            {
                needsFix = true;
                try
                {
                    log.Debug("Parameters are corrupt because of other reasons.  See FixFitWithDisplaySettingsCorruption function:");
                    log.Debug("    envDetMachNoisePriorProbability = " + envDetMachNoisePriorProbability.ToString(CultureInfo.InvariantCulture));
                    log.Debug("    bfEnvDetMachNoisePriorProbability = " + bfEnvDetMachNoisePriorProbability.ToString(CultureInfo.InvariantCulture));
                    log.Debug("    fbcOPMArtifactReduction = " + fbcOPMArtifactReduction.ToString(CultureInfo.InvariantCulture));
                    log.Debug("    bfFBCOPMArtifactReduction = " + bfFBCOPMArtifactReduction.ToString(CultureInfo.InvariantCulture));
                    log.Debug("    side = " + side.ToString(CultureInfo.InvariantCulture));
                    log.Debug("    aidStyle = " + aidStyle.ToString(CultureInfo.InvariantCulture));
                    log.Debug("    volumeControlPresent = " + volumeControlPresent.ToString(CultureInfo.InvariantCulture));
                    log.Debug("    aidType = " + aidType.ToString(CultureInfo.InvariantCulture));
                }
                catch { }
            }

            // All target values are computed before the first SetParamValue, so every exception
            // thrown by the mapping below leaves the instrument untouched.
            if (needsFix)
            {
                // Fix the fit
                double bfSide = 0;
                double bfAidStyle = 0.0d;
                double bfAidType = 0.0d;
                double bfVolumeControlPresent = 0.0d;

                // Repair proceeds only when FittingMDA implements IFittingMdaV1; otherwise it
                // throws the same AudiologyException used for missing data.
                if (instrument.FittingMDA is IFittingMdaV1)
                {
                    IFittingMdaV1 mda = (IFittingMdaV1)instrument.FittingMDA;
                    
                    // Maps Left to 1, Right to 2 and Binaural to 3; any other Side value throws.
                    switch (instrument.Side)
                    {
                        case Side.Left:
                            bfSide = 1.0d;
                            break;
                        case Side.Right:
                            bfSide = 2.0d;
                            break;
                        case Side.Binaural:
                            bfSide = 3.0d;
                            break;
                        default:
                            {
                                throw new AudiologyException(AudiologyTranslator.GetString(AudiologyStringKeys.UnableToGetInstrumentConfigurationVersion));
                            }
                    }
                }
                else
                {
                    throw new AudiologyException(AudiologyTranslator.GetString(AudiologyStringKeys.UnableToGetInstrumentConfigurationVersion));
                }
                AudiologyInstrumentConfig fitConfig = instrument.Definition.AudiologyInstrumentConfig;
                // The shell code decides the style value directly, except for Elroto_O and
                // unlisted shells, which fall through to a StyleID lookup.
                switch (fitConfig.ShellCode)
                {
                    case ShellCode.Elroto_O:
                        fitConfig = instrument.Definition.AudiologyInstrumentConfig;
                        // For Elroto_O, unlisted styles fall back to 1, the same as BTEPP, instead
                        // of throwing.
                        switch ((Style)fitConfig.StyleID)
                        {
                            case Style.BTEPP:
                            case Style.MiniBTEPP:
                                bfAidStyle = 1.0;
                                break;
                            case Style.HalfShellRITE:
                            case Style.MicroRITE:
                                bfAidStyle = 14.0;
                                break;
                            case Style.DomeRITE:
                                bfAidStyle = 15.0;
                                break;
                            default:
                                {
                                    // New models that don't correspond to existing Zenrovio products will
                                    // have their shells configured as "undefined" on Tatra2 instruments.
                                    // Just set the fit as a BTEPP.
                                    bfAidStyle = 1.0d;
                                    break;
                                }
                        }
                        break;
                    case ShellCode.Elroto_K:
                        bfAidStyle = 2.0d;
                        break;
                    case ShellCode.Elroto_L:
                        bfAidStyle = 5.0d;
                        break;
                    case ShellCode.Elroto_M:
                        bfAidStyle = 7.0d;
                        break;
                    case ShellCode.eNSO:
                        bfAidStyle = 17.0d;
                        break;
                    default:
                        fitConfig = instrument.Definition.AudiologyInstrumentConfig;
                        // For shells not listed above, an unlisted StyleID throws, so the fit is
                        // not repaired for those styles.
                        switch ((Style)fitConfig.StyleID)
                        {
                            case Style.InCanal:
                                bfAidStyle = 3.0d;
                                break;
                            case Style.HalfShellITC:
                                bfAidStyle = 4.0d;
                                break;
                            case Style.BTERITE:
                                bfAidStyle = 6.0d;
                                break;
                            case Style.THINRITE:
                                bfAidStyle = 10.0d;
                                break;
                            case Style.MiniRITE_R:
                                // MiniRITE_R is split by circuit feature: 9 with MiniRiteR
                                // support, 8 without.
                                if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.MiniRiteR))
                                {
                                    bfAidStyle = 9.0d;
                                }
                                else
                                {
                                    bfAidStyle = 8.0d;
                                }
                                break;
                            default:
                                {
                                    throw new AudiologyException(AudiologyTranslator.GetString(AudiologyStringKeys.UnableToGetInstrumentConfigurationVersion));
                                }
                        }
                        break;
                }

                // Set to 1 when VolumeControl is supported, otherwise 2; zero is never written.
                bfVolumeControlPresent = instrument.Definition.SupportsCircuitFeature(CircuitFeatures.VolumeControl) ? 1 : 2;
                // Checks are in priority order, so an instrument supporting both MiniRiteR and
                // PushButton gets 3.
                if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.MiniRiteR))
                {
                    bfAidType = 3.0d;
                }
                else if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PushButton))
                {
                    bfAidType = 2;
                }
                else
                {
                    bfAidType = 1;
                }

                // Writes ExpansionAttackTC to every base memory, including memories whose value
                // was already within tolerance.
                foreach (IMemory memory in instrument.BaseMemories)
                {
                    int memoryIndex = memory.MemoryIndex;
                    instrument.SetParamValue(
                        memTypeIDs[memoryIndex],
                        (ParamIdentifier)166,
                        0,
                        bfExpansionAttackTC[memoryIndex],
                        false);
                }

                // The value is written only when the current value, rounded to three decimals, is
                // not 0.008. For example, 0.0084 rounds to 0.008 and is kept, while 0.0091 rounds
                // to 0.009 and is replaced.
                if (Math.Round(envDetMachNoisePriorProbability, 3, MidpointRounding.AwayFromZero) != 0.008)
                {
                    instrument.SetParamValue(
                        MemoryTypeID.GATGPFirmwareIO,
                        (ParamIdentifier)668,
                        0,
                        bfEnvDetMachNoisePriorProbability,
                        false);
                }
                // The remaining instrument-wide values are written unconditionally once any fix is
                // needed, even if they already matched.
                instrument.SetParamValue(
                    MemoryTypeID.GATGPFirmwareIO,
                    (ParamIdentifier)308,
                    0,
                    bfFBCOPMArtifactReduction,
                    false);
                instrument.SetParamValue(
                    MemoryTypeID.GATGPFirmwareIO,
                    (ParamIdentifier)0,
                    0,
                    bfSide,
                    false);
                instrument.SetParamValue(
                    MemoryTypeID.GATGPFirmwareIO,
                    (ParamIdentifier)27,
                    0,
                    bfAidStyle,
                    false);
                instrument.SetParamValue(
                    MemoryTypeID.GATGPFirmwareIO,
                    (ParamIdentifier)28,
                    0,
                    bfVolumeControlPresent,
                    false);
                instrument.SetParamValue(
                    MemoryTypeID.GATGPFirmwareIO,
                    (ParamIdentifier)19,
                    0,
                    bfAidType,
                    false);
            }

            // True means the writes above were made; false means nothing was changed.
            return needsFix;
        }
        
        /// <summary>
        /// Runs only when the configured Firmware is not Tatra2SS, otherwise returns false. It
        /// checks and fixes three services in a fixed order and returns true if any of them ran a
        /// fix.
        /// </summary>
        public static bool SwapFitFix(IAudiologyInstrument ai)
        {
            bool needtoFix = false;

            // SwapFitFix is Tatra2+, so if this isn't a Tatra2+, return false.
            if (ai.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Tatra2SS)
            {
                // Each service is built with the instrument, and ErrorExists is read before
                // FixProblem, so a service fixes only what it detected.
                SwapFitFixDirectionalOmniService omniService = new SwapFitFixDirectionalOmniService(ai);
                if (omniService.ErrorExists)
                {
                    needtoFix = true;
                    omniService.FixProblem();
                }

                SwapFitFixUserControlSwitchService userSwitchService = new SwapFitFixUserControlSwitchService(ai);
                if (userSwitchService.ErrorExists)
                {
                    needtoFix = true;
                    userSwitchService.FixProblem();
                }

                SwapFitFixDigitalRotaryVCService drvcService = new SwapFitFixDigitalRotaryVCService(ai);
                if (drvcService.ErrorExists)
                {
                    needtoFix = true;
                    drvcService.FixProblem();
                }

                // A single notification covers all three fixes. The cast requires ai to be an
                // HIAInstrument, otherwise it throws InvalidCastException.
                if (needtoFix)
                {
                    // Force a save hia message to update the performance wizard.
                    ((HIAInstrument)ai).FireParameterDataChanged();                    
                }
            }
            
            return needtoFix;
        }

        /// <summary>
        /// Runs every service returned by FeatureFixFactory.GetServices in its enumeration order
        /// and returns true if any service had an error. An empty service list returns false.
        /// </summary>
        public static bool HearingAidFeatureFix(IAudiologyInstrument ai)
        {
            bool needsFix = false;

            // The code returns a list of initialized services.
            foreach (var featureFixService in FeatureFixFactory.GetServices(ai))
            {
                if (featureFixService.ErrorExists)
                {
                    needsFix = true;
                    featureFixService.FixProblem();
                }
            }

            // One notification after the loop, however many services fixed something; the same
            // HIAInstrument cast requirement applies.
            if (needsFix)
            {
                // Force a save hia message to update the performance wizard.
                ((HIAInstrument)ai).FireParameterDataChanged();
            }
            
            return needsFix;
        }

        /// <summary>
        /// Same firmware gate, service order and notification as SwapFitFix; only the user control
        /// switch check uses the rocker-only service.
        /// </summary>
        public static bool SwapFitFix_ForSuite(IAudiologyInstrument ai)
        {
            bool needtoFix = false;

            // SwapFitFix is Tatra2+, so if this isn't a Tatra2+, return false.
            if (ai.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Tatra2SS)
            {
                SwapFitFixDirectionalOmniService omniService = new SwapFitFixDirectionalOmniService(ai);
                if (omniService.ErrorExists)
                {
                    needtoFix = true;
                    omniService.FixProblem();
                }

                // The rocker-only variant is what distinguishes this method from SwapFitFix.
                SwapFitFixUserControlSwitchService_RockerOnly userSwitchService = new SwapFitFixUserControlSwitchService_RockerOnly(ai);
                if (userSwitchService.ErrorExists)
                {
                    needtoFix = true;
                    userSwitchService.FixProblem();
                }

                SwapFitFixDigitalRotaryVCService drvcService = new SwapFitFixDigitalRotaryVCService(ai);
                if (drvcService.ErrorExists)
                {
                    needtoFix = true;
                    drvcService.FixProblem();
                }

                if (needtoFix)
                {
                    // Force a save hia message to update the performance wizard.
                    ((HIAInstrument)ai).FireParameterDataChanged();
                }
            }

            return needtoFix;
        }

        #region Private Helper Methods

        /// <summary>
        /// Builds the firmware key passed to the parameter-set lookups. It requires the instrument
        /// to be an EngineeringInstrument, otherwise the cast throws.
        /// </summary>
        private static string GetFWConfigString(HIAInstrument hiai)
        {
            string fwConfig;
            var firmwareConfig = ((EngineeringInstrument)hiai).FirmwareData.FirmwareConfig;
            // The first field is unpadded and the others are at least two digits. For example, 6,
            // 16, 11, 0, 0 gives "6.16.11.00.00".
            fwConfig = string.Format(CultureInfo.InvariantCulture, "{0}.{1:00}.{2:00}.{3:00}.{4:00}",
                                            firmwareConfig.PlatformID,
                                            firmwareConfig.PlatformVersion,
                                            firmwareConfig.FirmwareID,
                                            firmwareConfig.FittingBreakingVersion,
                                            firmwareConfig.FittingCompatibleVersion);

            return fwConfig;
        }

        /// <summary>
        /// Scans each XML string in order and returns the Value of the first element whose ID
        /// attribute equals parameterID. It returns NaN when no set contains it, including when the
        /// sequence is empty.
        /// </summary>
        private static double FindParameterInSet(IEnumerable<string> parameterSets, string parameterID)
        {
            double parameterValue = double.NaN;

            foreach (string parameterSet in parameterSets)
            {
                // Stops at the first match, so an earlier set takes precedence over later sets
                // defining the same ID.
                using (XmlTextReader reader = new XmlTextReader(new StringReader(parameterSet)))
                {
                    while (reader.Read())
                    {
                        if (reader.NodeType == XmlNodeType.Element &&
                            reader["ID"] == parameterID)
                        {
                            // XmlConvert parses culture-invariantly, so "0.5" reads the same under
                            // any locale; a missing or non-numeric Value throws instead of giving
                            // NaN.
                            parameterValue = XmlConvert.ToDouble(reader["Value"]);
                            reader.Close();
                            return parameterValue;
                        }
                    }
                    reader.Close();
                }
            }

            return parameterValue;
        }

        #endregion

        /// <summary>
        /// Dai Fix Method. This method detects DAI Bug and repairs it.
        /// </summary>
        /// <param name="ai"></param>
        public static void DaiFix(IAudiologyInstrument ai)
        {
            // Uses one DAI service; the method returns nothing, so callers cannot tell whether a
            // fix was applied.
            DaiFixService softDaiFixService = new DaiFixService(ai);

            bool needsFix = false;

            if (softDaiFixService.ErrorExists)
            {
                needsFix = true;
                softDaiFixService.FixProblem();
            }

            // Notifies only when the service reported an error; requires ai to be an HIAInstrument
            // for the cast.
            if (needsFix)
            {
                // Force a save hia message to update the performance wizard.
                ((HIAInstrument)ai).FireParameterDataChanged();
            }
        }
    }
}
