/*
 * Builds a snapshot of what changed on one fitting instrument between its stored cloud baseline
 * and its current state, for use in generating cloud changesets. The static factory is the only
 * way to get an instance; it splits the baseline and current instrument serializations into
 * per-memory-block digital XML, does the same for the fitting MDA, and compares each pair. The
 * block comparison is delegated to GetModifiedParametersDuringCloudFitting. The MDA comparison is
 * done here, with audiogram-style point groups widened so that they change as a whole. Acoustic
 * serializations are then taken only for the blocks that changed, and every result is stored in
 * the read-only-from-outside properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Inspire.Cloud;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.Cloud {
    /// <summary>
    /// Class for creating instances of CloudFittingChangesetComponents that are initialized with the appropriate
    /// set of information to be able to generate cloud changesets.
    /// </summary>
    public partial class CloudFittingChangesetComponents {
        /// <summary>
        /// Private so that instances come only from GenerateComponentsFromFittingInstrument.
        /// </summary>
        private CloudFittingChangesetComponents() { }

        public static CloudFittingChangesetComponents GenerateComponentsFromFittingInstrument(FittingInstrument fi) {
            CloudFittingChangesetComponents retval = new CloudFittingChangesetComponents();

            // quick return if instrument is from LIVE (or any other non-HIA source)
            if (fi.Source == FittingInstrumentSource.Live) {
                // For a Live instrument all seven properties stay null, so callers must be ready
                // for null dictionaries rather than empty ones.
                return retval;
            }

            // The baseline side always comes from the serialization stored in CloudInformation,
            // not from the live instrument object.
            var originalMemoryBlockDigitals = XmlTatraInstrumentDeserializer.CreateDictionaryOfMemoryBlockSectionXML(fi.CloudInformation.FittingBaselineInstrumentSerialization);
            Dictionary<MemoryTypeID, string> finalMemoryBlockDigitals;
            // Asynchronous remote fittings serialize the current state as Digital_LightWeight, all
            // others as Digital_HeavyWeight; the same flag is passed on to the block comparison so
            // both sides are compared consistently.
            if (fi.CloudInformation.IsAsynchronousRemoteFitting) {
                finalMemoryBlockDigitals = XmlTatraInstrumentDeserializer
                    .CreateDictionaryOfMemoryBlockSectionXML(
                        fi.Instrument.Serialize(SerializationType.Digital_LightWeight));
            } else {
                finalMemoryBlockDigitals = XmlTatraInstrumentDeserializer
                    .CreateDictionaryOfMemoryBlockSectionXML(
                        fi.Instrument.Serialize(SerializationType.Digital_HeavyWeight));
            }
            // The keys of this map are the changed memory blocks, and they drive which acoustic
            // serializations are produced below.
            var changedParametersPerMemoryBlock =
                    GetModifiedParametersDuringCloudFitting(originalMemoryBlockDigitals, 
                        finalMemoryBlockDigitals, fi.CloudInformation.IsAsynchronousRemoteFitting);

            // from cloud team: Baseline fitting MDA should reflect state when you started fitting this instrument.
            var originalFittingMdaFieldMap =
                XmlTatraInstrumentDeserializer.CreateDictionaryOfFittingMdaXML(fi.CloudInformation
                    .FittingBaselineFittingMDASerialization);
            // The current MDA comes from the instrument's FittingMDA XML and is parsed the same
            // way as the baseline, so field names line up for comparison.
            var finalFittingMdaFieldMap =
                XmlTatraInstrumentDeserializer.CreateDictionaryOfFittingMdaXML(
                    fi.Instrument.FittingMDA.GetXml());

            // Yields field name to current value for every relevant field that differs, plus any
            // group members added to complete a group.
            var changedFittingMdaWithValues = GetFittingMdaFieldDifferencesWithValues(fi, originalFittingMdaFieldMap, finalFittingMdaFieldMap);

            // Only memory blocks with changed parameters get an acoustic serialization; unchanged
            // blocks are absent from this dictionary.
            var finalBlockSerializationAcoustic = GetModifiedMemoryBlockSerializationsAcoustic(fi, changedParametersPerMemoryBlock.Select(x => x.Key));

            retval.OriginalMemoryBlockSerializationsDigital = originalMemoryBlockDigitals;
            retval.OriginalFittingMdaFieldMap = originalFittingMdaFieldMap;
            retval.FinalMemoryBlockSerializationsDigital = finalMemoryBlockDigitals;
            retval.FinalMemoryBlockSerializationsAcoustic = finalBlockSerializationAcoustic;
            retval.FinalFittingMdaFieldMap = finalFittingMdaFieldMap;

            retval.ChangedParametersPerMemoryBlock = changedParametersPerMemoryBlock;
            retval.ChangedFittingMdaParametersWithValues = changedFittingMdaWithValues;

            return retval;
        }

        /// <summary>
        /// Digital XML per memory block, keyed by MemoryTypeID, as it was at the cloud baseline.
        /// </summary>
        public Dictionary<MemoryTypeID, string> OriginalMemoryBlockSerializationsDigital { get; private set; }
        public Dictionary<MemoryTypeID, string> FinalMemoryBlockSerializationsDigital { get; private set; }
        /// <summary>
        /// Covers only the blocks that are keys of ChangedParametersPerMemoryBlock, unlike the two
        /// digital maps, which cover every block parsed.
        /// </summary>
        public Dictionary<MemoryTypeID, string> FinalMemoryBlockSerializationsAcoustic { get; private set; }

        /// <summary>
        /// Fitting MDA field name to serialized value, parsed from the baseline and the current MDA
        /// XML respectively.
        /// </summary>
        public Dictionary<string, string> OriginalFittingMdaFieldMap { get; private set; }
        public Dictionary<string, string> FinalFittingMdaFieldMap { get; private set; }

        public Dictionary<MemoryTypeID, IEnumerable<ParamIdentifier>> ChangedParametersPerMemoryBlock { get; private set; }
        /// <summary>
        /// Field name to its current value; audiogram, bone conduction and UCL points appear either
        /// not at all or as a complete set of eleven.
        /// </summary>
        public Dictionary<string, string> ChangedFittingMdaParametersWithValues { get; private set; }

        /// <summary>
        /// Iterates only the original map's keys, so fields present only in the current map are
        /// never reported, and every original key must exist in the current map or the indexer
        /// throws KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, string> GetFittingMdaFieldDifferencesWithValues(FittingInstrument fi, Dictionary<string, string> originalFittingMdaFields, Dictionary<string, string> currentFittingMdaFields) {
            Dictionary<string, string> fittingMdaFieldDifferencesWithValues = new Dictionary<string, string>();
            foreach (string fittingMdaKey in originalFittingMdaFields.Keys) {
                // Values are compared as strings with !=, so any textual difference counts as a
                // change.
                if (IsFittingMdaFieldRelevantForCloudChangeset(fittingMdaKey) && originalFittingMdaFields[fittingMdaKey] != currentFittingMdaFields[fittingMdaKey]) {
                    fittingMdaFieldDifferencesWithValues[fittingMdaKey] = currentFittingMdaFields[fittingMdaKey];
                }
            }

            // audiogram thresholds are a weird case.  The UI allows the user to modify these individually, but Inspire
            // expects them to be updated as a group.  Therefore, we need to check for individual audiogram points in the changes,
            // and if we have one, add the other audiogram points.  This way, the changeset that we generate will properly modify 
            // the entire set of audiogram thresholds.
            
            AddAudiogramThresholdParametersIfNeeded(fittingMdaFieldDifferencesWithValues, originalFittingMdaFields);
            // The three group completions run after the plain diff, because each one looks at the
            // diff to decide whether its group was touched.
            AddBoneConductionThresholdParametersIfNeeded(fittingMdaFieldDifferencesWithValues, originalFittingMdaFields);
            AddUclParametersIfNeeded(fittingMdaFieldDifferencesWithValues, originalFittingMdaFields);
            return fittingMdaFieldDifferencesWithValues;
        }

        /// <summary>
        /// Groups AudiogramThreshold0 through AudiogramThreshold10 so a change to any one point
        /// sends all eleven.
        /// </summary>
        private static void AddAudiogramThresholdParametersIfNeeded(Dictionary<string, string> differences,
            Dictionary<string, string> originalFittingMdaFields) {
            var audiogramThresholdMdaFields = new HashSet<string> {
                "AudiogramThreshold0",
                "AudiogramThreshold1",
                "AudiogramThreshold2",
                "AudiogramThreshold3",
                "AudiogramThreshold4",
                "AudiogramThreshold5",
                "AudiogramThreshold6",
                "AudiogramThreshold7",
                "AudiogramThreshold8",
                "AudiogramThreshold9",
                "AudiogramThreshold10"
            };
            AddAudiogramPointsIfNeeded(differences, originalFittingMdaFields, audiogramThresholdMdaFields);
        }

        /// <summary>
        /// Same as the air-conduction case, for BoneConductionThreshold0 through
        /// BoneConductionThreshold10.
        /// </summary>
        private static void AddBoneConductionThresholdParametersIfNeeded(Dictionary<string, string> differences,
            Dictionary<string, string> originalFittingMdaFields) {
            var audiogramThresholdMdaFields = new HashSet<string> {
                "BoneConductionThreshold0",
                "BoneConductionThreshold1",
                "BoneConductionThreshold2",
                "BoneConductionThreshold3",
                "BoneConductionThreshold4",
                "BoneConductionThreshold5",
                "BoneConductionThreshold6",
                "BoneConductionThreshold7",
                "BoneConductionThreshold8",
                "BoneConductionThreshold9",
                "BoneConductionThreshold10"
            };
            AddAudiogramPointsIfNeeded(differences, originalFittingMdaFields, audiogramThresholdMdaFields);
        }

        /// <summary>
        /// Same group completion for UCL0 through UCL10.
        /// </summary>
        private static void AddUclParametersIfNeeded(Dictionary<string, string> differences,
            Dictionary<string, string> originalFittingMdaFields) {
            var audiogramThresholdMdaFields = new HashSet<string> {
                "UCL0",
                "UCL1",
                "UCL2",
                "UCL3",
                "UCL4",
                "UCL5",
                "UCL6",
                "UCL7",
                "UCL8",
                "UCL9",
                "UCL10"
            };
            AddAudiogramPointsIfNeeded(differences, originalFittingMdaFields, audiogramThresholdMdaFields);
        }

        /// <summary>
        /// Example: if only AudiogramThreshold3 went from "20" to "25", differences holds that one
        /// entry; the other ten names are then added with their original values, giving eleven
        /// entries. Those ten were not in the diff, so their original and current values match, and
        /// using the original map changes nothing. Each name in the group must exist in the
        /// original map or the indexer throws.
        /// </summary>
        private static void AddAudiogramPointsIfNeeded(Dictionary<string, string> differences, Dictionary<string, string> originalFittingMdaFields, HashSet<string> parametersToAdd) {
            // If no member of the group changed, the group is left out entirely.
            if (differences.Keys.Any(x => parametersToAdd.Contains(x))) {
                foreach (var mdaElement in parametersToAdd) {
                    // Changed points keep their new values; only the missing members are filled
                    // in.
                    if (!differences.ContainsKey(mdaElement)) {
                        differences.Add(mdaElement, originalFittingMdaFields[mdaElement]);
                    }
                }
            }
        }

        private static bool IsFittingMdaFieldRelevantForCloudChangeset(string mdaElement) {
            // Only this exact field name is excluded from the MDA diff; other
            // MusicAdaptationLevelMemory fields still count.
            if (mdaElement == "MusicAdaptationLevelMemory4") {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true only for the user profile primary memory, the four user programs,
        /// IncrementingProgramAdjacentMemory and StreamingProfile; every other type gives false.
        /// </summary>
        private static bool IsMemoryTypeRelevantForMemorySpecificCloudChangesets(MemoryTypeID memoryType) {
            switch (memoryType) {
                case MemoryTypeID.MemoryBlockUserProfilePrimaryMemory:
                case MemoryTypeID.MemoryBlockUserProfileUserProgram1:
                case MemoryTypeID.MemoryBlockUserProfileUserProgram2:
                case MemoryTypeID.MemoryBlockUserProfileUserProgram3:
                case MemoryTypeID.MemoryBlockUserProfileUserProgram4:
                case MemoryTypeID.IncrementingProgramAdjacentMemory:
				case MemoryTypeID.StreamingProfile:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// An exclusion list: the thirteen listed types give false, and every other type, including
        /// any not named here, gives true.
        /// </summary>
        private static bool IsMemoryTypeRelevantForInstrumentWideCloudChangesets(MemoryTypeID memoryType) {
            switch (memoryType) {
                case MemoryTypeID.GlobalUclAdjustmentV2:
                case MemoryTypeID.GlobalNoiseReductionSensitivityAdjustmentsOnly:
                case MemoryTypeID.AutoAcclimatizationV2:
                case MemoryTypeID.GlobalRES:
                case MemoryTypeID.GlobalFittingRange:
                case MemoryTypeID.MemoryBlockAutofitSettings:
                case MemoryTypeID.MemoryBlockAutofitControl:
                case MemoryTypeID.TinnitusSystem:
                case MemoryTypeID.TinnitusReporterBasic:
                case MemoryTypeID.TinnitusAdvanced:
                case MemoryTypeID.AcclimatizationIndicator:
                case MemoryTypeID.FeatureUsageStatistics:
                case MemoryTypeID.FeatureLogging:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// With no modified blocks, this returns an empty dictionary without touching the
        /// instrument. Otherwise fi.Instrument is expected to be an HIAInstrument, because the
        /// as-cast yields null for any other type.
        /// </summary>
        private static Dictionary<MemoryTypeID, string> GetModifiedMemoryBlockSerializationsAcoustic(FittingInstrument fi, IEnumerable<MemoryTypeID> modifiedMemoryBlocks) {
            HIAInstrument hiaInstrument = fi.Instrument as HIAInstrument;
            Dictionary<MemoryTypeID, string> retvalDict = new Dictionary<MemoryTypeID, string>();
            foreach (MemoryTypeID memoryType in modifiedMemoryBlocks) {
                // Each block is serialized from the engineering instrument in Acoustic format,
                // keyed by the same MemoryTypeID.
                string serializedParameters = hiaInstrument.EngineeringInstrument.SerializeParametersByMemoryType(memoryType, Zenrovio.Hia.Engineering.Instrument.EngineeringInstrument.SerializationParameterFormat.Acoustic);
                retvalDict[memoryType] = serializedParameters;
            }

            return retvalDict;
        }

        /// <summary>
        /// A substring test, so any field whose name contains the root matches, for example
        /// MusicAdaptationLevelMemory0 through MusicAdaptationLevelMemory6.
        /// </summary>
        private static bool IsMdaFieldMusicAdaptation(string mdaField) {
            return mdaField.Contains(MUSIC_ADAPTATION_MDA_FIELD_NAME_ROOT);
        }

        private static string MUSIC_ADAPTATION_MDA_FIELD_NAME_ROOT = "MusicAdaptationLevelMemory";
    }
}
