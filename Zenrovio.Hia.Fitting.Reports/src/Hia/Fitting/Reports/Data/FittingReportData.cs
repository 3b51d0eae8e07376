/*
 * Turns the live state of a right and a left hearing instrument into the element tree of a fitting
 * report. The caller fills the public fields of FittingReportData and calls
 * CreateFittingInfoElement. That method fills a shared header, then visits each side and asks
 * private helpers for one instrument's sections: model and firmware, configuration rows, indicator
 * tones, ear-to-ear, binaural and accessory rows, audiograms, RECD, a feature-by-memory grid and
 * per-memory entries. Most helpers collect rows in a List and copy it into an array sized to the
 * row count, while the nested data-context classes return null rather than an empty array.
 * CreateMemoriesInfoSet temporarily rewrites each instrument model's coupler, view mode and input
 * stimulus and puts them back in a finally block, so it changes shared instrument state while it
 * runs.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using Zenrovio.Hia.Fitting.Reports.XmlStringBuilders;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Hia.Fitting.Reports.Data
{
    /// <summary>
    /// A plain mutable value type with public fields and no constructor. Any field a caller leaves
    /// unset keeps its default: null strings, false flags and null nullable values.
    /// CreateFittingInfoElement only reads these fields. It copies most of them into locals at the
    /// start, so the rest of the method works from those copies and from the instruments reached
    /// through CommonReportData.
    /// </summary>
    public struct FittingReportData
    {
        #region fields

        /// <summary>
        /// Supplies both instruments, the client birthdate and the software version. A side whose
        /// instrument is null is left out of the report, and its slot in haInstruments stays null.
        /// </summary>
        public CommonReportData CommonReportData;
        /// <summary>
        /// Printed as the left side's display-mode configuration row. A null or empty string leaves
        /// that row out, because GetConfigurationList tests it with string.IsNullOrEmpty.
        /// </summary>
        public string LeftDisplayMode;
        /// <summary>
        /// Same role as LeftDisplayMode, for the right instrument. The right side occupies index 0
        /// of every per-side array built from these fields.
        /// </summary>
        public string RightDisplayMode;
        /// <summary>
        /// A null value or DateTime.MinValue prints today's date in the header. For the RECD
        /// section only null is replaced, by DateTime.Now, so a MinValue date reaches the RECD
        /// builder unchanged.
        /// </summary>
        public DateTime? SessionDate;
        /// <summary>
        /// Handed to GetConfigurationList together with the left instrument. It is paired with that
        /// instrument by index through the binauralCorrections array.
        /// </summary>
        public string LeftBinauralCorrection;
        /// <summary>
        /// Handed to GetConfigurationList together with the right instrument, at index 0 of
        /// binauralCorrections.
        /// </summary>
        public string RightBinauralCorrection;
        public IGraphImageProvider ImageProvider;
        public bool IncludeGraphs;
        /// <summary>
        /// Becomes isAuxCord. It gates the special-feature and phone-alert tone rows and the Opal
        /// accessories section. It is also the showAccessories flag that adds auto-streaming and
        /// external-microphone rows to the feature grid and to the combined memory characteristics.
        /// </summary>
        public bool IncludeWirelessAccessories;

        /// <summary>
        /// True if the back-up defaults are to be applied to the NOAH defaults for Coupler, ViewMode, InputStimulus
        /// </summary>
        public bool UseDefaultsRight;
        /// <summary>
        /// True if the back-up defaults are to be applied to the NOAH defaults for Coupler, ViewMode, InputStimulus
        /// </summary>
        public bool UseDefaultsLeft;
        /// <summary>
        /// Used only for a side whose UseDefaults flag is true. A null value leaves the model's
        /// coupler as it is while memories are built. A set value replaces it until the memory
        /// entries are finished, and then the old value is put back.
        /// </summary>
        public Coupler? DefaultCoupler;
        /// <summary>
        /// The view mode to apply while building memories for a side whose UseDefaults flag is
        /// true. A null value leaves the model's view mode unchanged.
        /// </summary>
        public ViewMode? DefaultViewMode;
        /// <summary>
        /// The input stimulus to apply while building memories for a side whose UseDefaults flag is
        /// true. A null value leaves the model's input stimulus unchanged.
        /// </summary>
        public InputStimulus? DefaultInputStimulus;

        #endregion

        #region methods

        /// <summary>
        /// Delegates the whole serialization to FittingReportXmlStringBuilder, passing this struct
        /// with its current field values. The fields therefore need to be set before this call,
        /// exactly as for CreateFittingInfoElement.
        /// </summary>
        internal string CreateXml()
        {
            return FittingReportXmlStringBuilder.CreateFittingReportXmlString(this);          
        }

        /// <summary>
        /// Builds the report tree in one pass: the header first, then one InstrumentInfoElement for
        /// each side that has an instrument. The ITE check runs inside the per-side loop, so the
        /// header's patient name can still change after the header block. The header is final only
        /// when the loop ends. Each instrument's model settings are changed and then restored while
        /// its memory entries are built.
        /// </summary>
        public FittingInfoElement CreateFittingInfoElement()
        {

            // Index 0 is the right ear and index 1 is the left ear. This order must match
            // displayModes, binauralCorrections and the Side mapping below.
            IAudiologyInstrument[] instruments = new IAudiologyInstrument[2] { CommonReportData.RightInstrument, CommonReportData.LeftInstrument };
            // Display modes are indexed like the instruments. Swapping these two entries would
            // print the left display mode under the right instrument.
            string[] displayModes = new string[2] { this.RightDisplayMode, this.LeftDisplayMode };

            string patientFirstName = string.Empty;
            string patientLastName = string.Empty;
            // The birthdate is used only for the RECD section. The header's birth-date field is
            // left empty.
            DateTime birthday = CommonReportData.ClientBirthdate;
            string softwareVersion = CommonReportData.SoftwareVersion;
            // Kept nullable so the header and the RECD call can handle a missing date differently:
            // the header replaces null or MinValue with today, and the RECD call replaces only
            // null.
            var sessionDate = this.SessionDate;
            string[] binauralCorrections = new string[2] { this.RightBinauralCorrection, this.LeftBinauralCorrection };
            bool defaultsRight = UseDefaultsRight;
            bool defaultsLeft = UseDefaultsLeft;
            // The three default settings are shared by both sides. Whether a side applies them is
            // decided separately by defaultsRight and defaultsLeft.
            Coupler? defaultCoupler = this.DefaultCoupler;
            ViewMode? defaultViewMode = this.DefaultViewMode;
            InputStimulus? defaultInputStimulus = this.DefaultInputStimulus;
            // The accessories flag is carried under this name through tones, configuration
            // sections, the feature grid and the memory entries.
            bool isAuxCord = IncludeWirelessAccessories;

            FittingInfoElement fitting = new FittingInfoElement();
            #region HeaderData

            fitting.headerData = new FittingHeaderDataElement();
            // The print date always comes from DateTime.Today in the current culture's short date
            // pattern, whatever the session date is.
            fitting.headerData.printDate = DateTime.Today.ToShortDateString();
            // The software version string is copied as given, with no formatting.
            fitting.headerData.InspireOSversion = softwareVersion;

            fitting.headerData.patientData = new FittingPatientDataElement();
            // Both name parts are empty here, so the formatted name is a single space unless the
            // ITE override below replaces it.
            fitting.headerData.patientData.patientName = string.Format(CultureInfo.CurrentCulture, "{0} {1}", patientFirstName, patientLastName);
            fitting.headerData.patientData.patientBirthDate = string.Empty;

            // A session date that is null or DateTime.MinValue is treated as unset, and today's
            // date is printed instead.
            if (!sessionDate.HasValue || (sessionDate.Value == DateTime.MinValue))
            {
                // Both branches use ToShortDateString, so the printed pattern follows the current
                // culture in either case.
                fitting.headerData.sessionDate = DateTime.Today.ToShortDateString();
            }
            else
            {
                fitting.headerData.sessionDate = sessionDate.Value.ToShortDateString();
            }

            #endregion

            // The array always has two slots, even when only one side has an instrument. Code that
            // reads haInstruments has to accept a null entry.
            fitting.haInstruments = new InstrumentInfoElement[2];
            #region CreateInstrumentSet
            // Runs exactly twice. Each pass reads only its own side, except the CROS transmitter
            // step, which also reads the instrument of the other side.
            for (int instrumentIndex = 0; instrumentIndex < 2; instrumentIndex++)
            {
                // The array literal is never null, so this checks each side's instrument. A
                // missing side leaves its haInstruments slot null.
                if (instruments?[instrumentIndex] != null)
                {
                    // For any ITE instrument, the printed patient name is replaced with a fixed
                    // placeholder. This overrides the name formatted above.
                    if (instruments[instrumentIndex].Definition.AudiologyInstrumentConfig.ProductType == ProductType.ITE)
                    {
                        fitting.headerData.patientData.patientName = "Template Template";
                    }

                    fitting.haInstruments[instrumentIndex] = new InstrumentInfoElement();
                    // Counts every memory, including auto-streaming-process memories. The feature
                    // grid leaves those out of its column count, so the two numbers can differ.
                    fitting.haInstruments[instrumentIndex].memoriesCount = instruments[instrumentIndex].Memories.Count;
                    // The ID is the enum name of the side. It is derived from the loop index, not
                    // from the instrument's own Side property.
                    fitting.haInstruments[instrumentIndex].haInstrumentID = ((instrumentIndex == 0) ? Side.Right : Side.Left).ToString();
                    fitting.haInstruments[instrumentIndex].haInstrumentModel = GetProductFamilyAndStyle(instruments[instrumentIndex]);
                    // A direct cast: the identity MDA has to implement IAudiologyIdentityMdaV1, or
                    // an InvalidCastException ends the whole report.
                    fitting.haInstruments[instrumentIndex].haInstrumentSerialNumber = ((IAudiologyIdentityMdaV1)instruments[instrumentIndex].IdentityMDA).SerialNumber;
                    // The family field carries the raw ProductFamilyID, while haInstrumentModel
                    // above carries the translated model text.
                    fitting.haInstruments[instrumentIndex].family = instruments[instrumentIndex].Definition.AudiologyInstrumentConfig.ProductFamilyID;
                    // The three family flags are set independently of each other. Later steps
                    // branch on the same checks; for example, IsOpal decides whether the
                    // ear-to-ear, binaural and accessory sections are built.
                    fitting.haInstruments[instrumentIndex].isTopazOne = instruments[instrumentIndex].IsTopazOne();
                    fitting.haInstruments[instrumentIndex].isTopazTwo = instruments[instrumentIndex].IsTopazTwo();
                    fitting.haInstruments[instrumentIndex].isOpal = instruments[instrumentIndex].IsOpal();

                    // Read once here for the firmware field. GetProductFamilyAndStyle reads the
                    // firmware version again on its own to build the model name.
                    Version firmware = instruments[instrumentIndex].GetFirmwareVersion();
                    // A default firmware version leaves the firmware field unset, so the report
                    // shows nothing for it.
                    if (!firmware.IsDefaultValue())
                    {
                        // The firmware version is formatted with 4 components.
                        fitting.haInstruments[instrumentIndex].firmware = firmware.FormattedForDisplayWOLabel(4);
                    }

                    // Tones are gathered for every side, including CROS transmitters. For a
                    // transmitter the list is built and then not used, because the indicator-tone
                    // section is skipped below.
                    var indicatorTonesList = GetIndicatorTonesList(instruments[instrumentIndex], isAuxCord).ToList();
                    // Kept as a List rather than an array so that the CROS step below can
                    // overwrite one row's value in place. The array is made from the list only
                    // after that step.
                    var configurationList = GetConfigurationList(instruments[instrumentIndex], displayModes[instrumentIndex], binauralCorrections[instrumentIndex]).ToList();

                    //Reset tx_config to match ld_config since they have to be the same
                    if ((instruments[instrumentIndex].CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
                        && instruments[(instrumentIndex + 1) % 2] != null
                        && instruments[instrumentIndex].IsFaradayOrNewer()
                        && instruments[instrumentIndex].Definition.SupportsAudiologyFeature(AudiologyFeature.CrosStreamingEnabled))
                    {

                        // (instrumentIndex + 1) % 2 selects the other ear: 0 maps to 1 and 1 maps
                        // to 0.
                        IAudiologyInstrument ldInstrument = instruments[(instrumentIndex + 1) % 2];

                        // The rocker-switch row is computed from the other ear's instrument, not
                        // from this transmitter. Only its value is copied, so the transmitter's
                        // row keeps its own title. For example, when both ears have a rocker row
                        // of the same type, the transmitter's row ends up showing the other ear's
                        // rocker value.
                        MediumInfoCell tx_config = CommonXmlStringBuilderMethods.GetTransmitterRockerSwitchConfiguration(ldInstrument);
                        // FindIndex guards the Find below, so Find never returns null here. A null
                        // tx_config, or no row of the same type, leaves the list unchanged.
                        if ((tx_config != null) && (configurationList.FindIndex(x => x.type == tx_config.type) >= 0))
                        {
                            // Find returns the first row whose type matches, and only that row is
                            // updated.
                            configurationList.Find(x => x.type == tx_config.type).value = tx_config.value;
                        }
                    }

                    // maxCount equals the list length, so the array holds every row with no
                    // padding.
                    fitting.haInstruments[instrumentIndex].configurationInfo = CreateMediumInfoSetList(configurationList, configurationList.Count);

                    // CROS transmitters get no indicator-tone section.
                    if (instruments[instrumentIndex].CrosBiCrosDeviceType != CrosBiCrosDeviceType.Transmitter)
                    {
                        // The list count is passed as maxCount, so every tone row is kept and none
                        // is padded.
                        fitting.haInstruments[instrumentIndex].indicatorTonesInfo = CreateIndicatorTonesList(indicatorTonesList, indicatorTonesList.Count);
                    }

                    // Ear-to-ear, binaural-processing and accessory sections are produced only for
                    // Opal instruments. Accessories also require isAuxCord.
                    if (instruments[instrumentIndex].IsOpal())
                    {
                        // Neither list is ever null, because the helpers return an empty list when
                        // nothing applies. An empty list becomes a zero-length array, not null.
                        var configurationEarToEarList = GetConfigurationEarToEarList(instruments[instrumentIndex]).ToList();
                        var configurationBinauralProcessingList = GetConfigurationBinauralProcessingList(instruments[instrumentIndex]).ToList();

                        fitting.haInstruments[instrumentIndex].configurationEarToEarInfo = CreateMediumInfoSetList(configurationEarToEarList, configurationEarToEarList.Count);
                        fitting.haInstruments[instrumentIndex].configurationBinauralProcessingInfo = CreateMediumInfoSetList(configurationBinauralProcessingList, configurationBinauralProcessingList.Count);

                        if (isAuxCord)
                        {
                            // Like the two lists above, this list can be empty, which gives a
                            // zero-length accessories array rather than null.
                            var configuration_accessoriesList = GetConfigurationAccessoriesList(instruments[instrumentIndex]).ToList();
                            fitting.haInstruments[instrumentIndex].configurationAccessoriesInfo = CreateMediumInfoSetList(configuration_accessoriesList, configuration_accessoriesList.Count);
                        }
                    }

                    // GetConfigurationList has already cast this same MDA directly, so here the
                    // pattern match inside CreateAudiogramInfoSet succeeds whenever execution gets
                    // this far.
                    fitting.haInstruments[instrumentIndex].audiogramsInfo = CreateAudiogramInfoSet(instruments[instrumentIndex]);

                    // Read once for the RECD condition below.
                    var instrumentConfig = instruments[instrumentIndex].Definition.AudiologyInstrumentConfig;
                    // && binds tighter than ||. RECD data is therefore built when the family group
                    // is neither TopazOneStereo nor OpalStellar, or when ReportTools.IsDSLv5 is
                    // true whatever the group. For example, an OpalStellar instrument gets RECD
                    // data only with DSL v5, while an instrument of any other group always gets
                    // it.
                    if (instrumentConfig.ProductFamilyGroup != ProductFamilyGroup.TopazOneStereo 
                        && 
                        instrumentConfig.ProductFamilyGroup != ProductFamilyGroup.OpalStellar
                        || ReportTools.IsDSLv5(instruments[instrumentIndex])
                        )
                    {
                        // A null session date becomes DateTime.Now here. When this branch is
                        // skipped, recdInfo keeps its default value.
                        fitting.haInstruments[instrumentIndex].recdInfo = DataUtilities.CreateRECDInfoSet(
                        instruments[instrumentIndex],
                        birthday,
                        sessionDate ?? DateTime.Now,
                        isVerificationReport: false);
                    }

                    // The feature grid and the memory entries below both rely on
                    // GetMemoryCharacteristicsList: the grid uses its separate-row layout and the
                    // memory entries use the combined layout.
                    fitting.haInstruments[instrumentIndex].featuresInfo = CreateFeatureInfoSet(instruments[instrumentIndex], isAuxCord);
                    // Index 0 takes the right-side defaults flag and index 1 the left one,
                    // matching the order of the instruments array.
                    fitting.haInstruments[instrumentIndex].memoriesInfo = CreateMemoriesInfoSet(
                        instruments[instrumentIndex],
                        instrumentIndex == 0 ? defaultsRight : defaultsLeft,
                        defaultCoupler,
                        defaultViewMode,
                        defaultInputStimulus,
                        isAuxCord);

                }
            }
            #endregion
            // The header and both instrument slots are complete at this point. A side without an
            // instrument leaves its slot null.
            return fitting;
        }

        /// <summary>
        /// Returns the model text as the product-line name followed by the style name. A null
        /// instrument gives an empty string.
        /// </summary>
        private static string GetProductFamilyAndStyle(IAudiologyInstrument ai)
        {
            if (ai == null)
            {
                return string.Empty;
            }
            // A CROS transmitter returns before the style is looked up, so only the model-name
            // branch below uses the full configuration.
            var config = ai.Definition.AudiologyInstrumentConfig;

            // For Taos Tx, we want to always just show "Taos Tx", not "Taos Tx BTE/Mini BTE".
            if (ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
            {
                return Naming.GetTierAgnosticProductLineNameForCrosTransmitter(config.ProductFamilyID);
            }

            // Product line and style are joined with a single space in the current culture.
            string modelName = string.Format(
                CultureInfo.CurrentCulture,
                "{0} {1}",
                Naming.GetMasterProductLineName_FromProductLineIncludeID(config.ProductLineIncludeID, ai.GetFirmwareVersion(), config.Style),
                Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(ai.Definition.AudiologyInstrumentConfig.StyleID, ai.Definition.AudiologyInstrumentConfig.ProductLineIncludeID, ai.Definition.AudiologyInstrumentConfig.CircuitFeaturePackageID));
            // For example, a product-line name "X" and a style name "Y" give "X Y". An empty style
            // name leaves a trailing space.
            return modelName;
        }

        /// <summary>
        /// Builds three rows in a fixed order: air conduction, bone conduction, then UCL. Every row
        /// covers all frequencies in Audiogram.FREQUENCIES. Returns null when the instrument is
        /// null or its fitting MDA is not IFittingMdaV1.
        /// </summary>
        private static AudiogramInfoSet[] CreateAudiogramInfoSet(IAudiologyInstrument instrument)
        {
            // Collects up to three rows. It stays empty when either guard below fails, and the
            // method then returns null rather than an empty array.
            List<AudiogramInfoSet> audiogramInfoSetList = new List<AudiogramInfoSet>();
            if (instrument != null)
            {
                // The pattern match binds fitting. Any other MDA type skips all three rows.
                if (instrument.FittingMDA is IFittingMdaV1 fitting)
                {
                    // All three rows use this one frequency list, so every row has the same number
                    // of points in the same order.
                    List<int> frequencies = new List<int>(Audiogram.FREQUENCIES);
                    // The audiogram is fetched once, and all three curves are taken from it for
                    // this instrument's side.
                    Audiogram audiogram = fitting.GetAudiogramCopy(true);

                    //Air conduction
                    List<FrequencyElement> frequencyList = new List<FrequencyElement>();
                    AudiogramInfoSet audiogramInfoSet = new AudiogramInfoSet();
                    // Air-conduction thresholds for this instrument's side.
                    AudiogramCurve atlCurve = audiogram.GetATLCurve(instrument.Side);

                    foreach (int frequency in frequencies)
                    {
                        // A frequency missing from the curve still produces an element, printed as
                        // a dash, so no column is skipped.
                        frequencyList.Add(CreateFrequencyElement(frequency, atlCurve));
                    }
                    // Because every frequency is added, the array is null only when
                    // Audiogram.FREQUENCIES is empty.
                    audiogramInfoSet.frequency = frequencyList.Count != 0 ? frequencyList.ToArray() : null;

                    // The translated air-conduction text is itself a format string. It receives
                    // the translated audiogram-entry label as argument 0.
                    var valuesRepresentation = string.Format(
                        CultureInfo.CurrentCulture,
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiogramValues_AIRCONDUCTION),
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiogramValues_AudiogramEntry));

                    // The row name is the source prefix, a space, then the representation text. An
                    // unexpected threshold source throws in GetAudiogramThresholdPrefix and ends
                    // the report.
                    audiogramInfoSet.valuesRepresentationName = string.Format(
                        CultureInfo.CurrentCulture,
                        "{0} {1}",
                        GetAudiogramThresholdPrefix(fitting.AudiogramThresholdSource),
                        valuesRepresentation
                    );

                    audiogramInfoSetList.Add(audiogramInfoSet);

                    //Bone conduction
                    frequencyList = new List<FrequencyElement>();
                    audiogramInfoSet = new AudiogramInfoSet();
                    // Bone-conduction thresholds for the same side, turned into a row the same way
                    // as the air-conduction row.
                    AudiogramCurve boneCurve = audiogram.GetBoneThresholdCurve(instrument.Side);

                    foreach (int frequency in frequencies)
                    {
                        frequencyList.Add(CreateFrequencyElement(frequency, boneCurve));
                    }
                    audiogramInfoSet.frequency = frequencyList.Count != 0 ? frequencyList.ToArray() : null;

                    valuesRepresentation = string.Format(
                        CultureInfo.CurrentCulture,
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiogramValues_BONECONDUCTION),
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiogramValues_AudiogramEntry));

                    audiogramInfoSet.valuesRepresentationName = string.Format(
                        CultureInfo.CurrentCulture,
                        "{0} {1}",
                        GetAudiogramThresholdPrefix(fitting.AudiogramThresholdSource),
                        valuesRepresentation);

                    audiogramInfoSetList.Add(audiogramInfoSet);

                    //UCL
                    frequencyList = new List<FrequencyElement>();
                    audiogramInfoSet = new AudiogramInfoSet();
                    // The third row reads the UCL curve but is labelled with the MPO text key.
                    AudiogramCurve uclCurve = audiogram.GetUCLCurve(instrument.Side);

                    foreach (int frequency in frequencies)
                    {
                        frequencyList.Add(CreateFrequencyElement(frequency, uclCurve));
                    }
                    audiogramInfoSet.frequency = frequencyList.Count != 0 ? frequencyList.ToArray() : null;

                    valuesRepresentation = string.Format(
                        CultureInfo.CurrentCulture,
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiogramValues_MPO),
                        AudiologyTranslator.GetString(AudiologyStringKeys.AudiogramValues_AudiogramEntry));

                    audiogramInfoSet.valuesRepresentationName = string.Format(
                        CultureInfo.CurrentCulture,
                        "{0} {1}",
                        GetAudiogramThresholdPrefix(fitting.AudiogramThresholdSource),
                        valuesRepresentation);

                    audiogramInfoSetList.Add(audiogramInfoSet);
                }
            }

            // Empty only when the instrument is null or its fitting MDA is not IFittingMdaV1. In
            // those cases null is returned rather than a zero-length array.
            if (audiogramInfoSetList.Count == 0)
            {
                return null;
            }
            return audiogramInfoSetList.ToArray();
        }

        /// <summary>
        /// Formats one audiogram point. A missing frequency keeps the sentinel -32767, which falls
        /// outside the printable range, so the cell prints "-".
        /// </summary>
        private static FrequencyElement CreateFrequencyElement(int key, AudiogramCurve audiogramCurve)
        {
            int value = -32767;
            // Set only for a point whose type is Clip. It is checked only after the range test
            // below.
            bool isGabbed = false;

            // ContainsKey decides whether the point exists. A present point is read whatever its
            // value, while an absent one keeps the sentinel.
            if (audiogramCurve.ContainsKey(key))
            {
                // Casting to int truncates toward zero. For example, 42.7 becomes 42 and -5.5
                // becomes -5.
                value = (int)audiogramCurve[key].Value;

                isGabbed = audiogramCurve[key].AudiogramPointType == AudiogramPointType.Clip;
            }

            FrequencyElement frequencyElement = new FrequencyElement();
            // The id is the frequency key itself, so each cell lines up with its entry in
            // Audiogram.FREQUENCIES.
            frequencyElement.id = key;

            // Only values from -10 to 130 inclusive are printed. For example, 135 and -32767 both
            // print "-".
            if (value >= -10 && value <= 130)
            {
                // Because the range test comes first, a clipped point outside -10 to 130 still
                // prints a dash, not the clipped format. For example, a clipped value of 135
                // prints "-".
                if (isGabbed)
                {
                    // A point clipped by MPO is printed through the translated format string with
                    // the value as argument 0.
                    frequencyElement.value = string.Format(CultureInfo.InvariantCulture, AudiologyTranslator.GetString(AudiologyStringKeys.ValueClippedByMPO), value);
                }
                else
                {
                    // Plain values use the current culture, while the clipped format above uses
                    // the invariant culture.
                    frequencyElement.value = value.ToString(CultureInfo.CurrentCulture);
                }
            }
            else
            {
                frequencyElement.value = "-";
            }

            return frequencyElement;
        }

        /// <summary>
        /// Maps the audiogram source to its translated prefix. Any other source throws
        /// AudiologyException.
        /// </summary>
        private static string GetAudiogramThresholdPrefix(AudiogramSource source)
        {
            // Three sources are mapped. Each translated text becomes the first word of every
            // audiogram row name for the instrument.
            switch (source)
            {
                case AudiogramSource.Fitting:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiogramValues_ManualEntry);

                case AudiogramSource.InSitu:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiogramValues_ASPResult_withParentheses);

                case AudiogramSource.RecalculatedAudiogram:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiogramValues_Last_Instrument_Fitting);

                default:
                    // Throwing here aborts CreateAudiogramInfoSet and, through it,
                    // CreateFittingInfoElement as well.
                    throw new AudiologyException("Unexpected AudiogramSource from the mda");
            }
        }

        /// <summary>
        /// Returns null for a null instrument and otherwise a list that may be empty. The order of
        /// the calls below sets the order of rows in the report.
        /// </summary>
        private static IEnumerable<IndicatorTonesInfoElement> GetIndicatorTonesList(IAudiologyInstrument instrument, bool includeAccessories)
        {
            // Stays null only for a null instrument. CreateFittingInfoElement calls this method
            // only with a non-null instrument, so it always receives a list.
            List<IndicatorTonesInfoElement> itones = null;
            if (instrument != null)
            {
                // Each helper below appends rows at the end of the list, so the order of the calls
                // is the order of the rows in the report.
                itones = new List<IndicatorTonesInfoElement>();
                // The VAF circuit feature is passed as the "four memory" flag. Without it,
                // memory-change, DTMF memory-change and standby tones are skipped.
                bool isRegalOrLater = instrument.Definition.SupportsCircuitFeature(CircuitFeatures.VAF);
                // Opal and Topaz Two instruments use the long sequence below. Every other family
                // uses the shorter sequence in the else branch, which has its own row order and
                // includes the shutdown tone.
                if (instrument.IsOpal() || instrument.IsTopazTwo())
                {
                    // Low battery
                    GetIndicatorTonesLowBattery(instrument, itones);

                    // power-on
                    GetIndicatorTonesPowerOn(instrument, itones);

                    // Memory Change
                    GetIndicatorTonesMemoryChange(instrument, itones, isRegalOrLater);

                    // DTMFUnlock and Memory Change
                    GetIndicatorTonesDTMFUnlockMemoryChange(instrument, itones, isRegalOrLater);

                    // Telephone Beep Tones
                    GetIndicatorTonesTelephone(instrument, itones);

                    // Tesla-or-newer instruments report one volume-control row taken from the
                    // indicator manager. Older instruments report up to six separate volume
                    // beep-tone rows.
                    if (instrument.IsTeslaOrNewer())
                    {
                        GetIndicatorTonesTeslaVolume(instrument, itones);
                    }
                    else
                    {
                        // The legacy order is max, increase, change, decrease, intermediate, min.
                        // Each of these rows appears only when its enabled, frequency and level
                        // adjustments all exist.
                        GetIndicatorTonesVolumeMax(instrument, itones);
                        GetIndicatorTonesVolumeIncrease(instrument, itones); //VC Increase
                        GetIndicatorTonesVolumeControl(instrument, itones);
                        GetIndicatorTonesVolumeDecrease(instrument, itones); //VC decrease
                        GetIndicatorTonesVolumeIntermediate(instrument, itones);
                        GetIndicatorTonesVolumeMin(instrument, itones); //VC Min
                    }

                    // Balance
                    GetIndicatorTonesBalance(instrument, itones);

                    // Tinnitus Beep Tone
                    GetIndicatorTonesTinnitus(instrument, itones);

                    // StandbyMode
                    GetIndicatorTonesStandBy(instrument, itones, isRegalOrLater);

                    // SelfCheck
                    GetIndicatorTonesSelfCheckTopazTwo(instrument, itones);

                    // Reminder
                    GetIndicatorTonesReminderTopazTwo(instrument, itones);

                    // T2Wake
                    GetIndicatorTonesT2Wake(instrument, itones);

                    // SpecialFeature
                    if (includeAccessories)
                    {
                        // The special-feature and phone-alert rows both depend on
                        // includeAccessories, which carries the report's wireless-accessories
                        // flag.
                        GetIndicatorTonesSpecialFeature(instrument, itones);
                    }

                    // Phone Alert Indicator
                    if (includeAccessories)
                    {
                        GetIndicatorTonesCellPhone(instrument, itones);
                    }

                    // Cros
                    GetCrosStreamStart(instrument, itones);
                    // Start and stop are separate rows, start first. Each is present only when its
                    // own three adjustments exist.
                    GetCrosStreamStop(instrument, itones);

                    // iQBoost
                    GetIndicatorTonesiQBoost(instrument, itones);

                    // Accessory stream
                    GetIndicatorTonesAccessoryStreamEnabled(instrument, itones);
                }
                else
                {
                    // VCT Change
                    GetIndicatorTonesMemoryChange(instrument, itones, isRegalOrLater);

                    // VC
                    GetIndicatorTonesVolumeControl(instrument, itones);

                    // standby mode
                    GetIndicatorTonesStandBy(instrument, itones, isRegalOrLater);

                    // Telephone Mini/BTE
                    GetIndicatorTonesTelephone(instrument, itones);

                    // Low battery
                    GetIndicatorTonesLowBattery(instrument, itones);

                    // Shutdown
                    GetIndicatorTonesShutdown(instrument, itones);

                    // SelfCheck and Reminder
                    GetIndicatorTonesSelfCheckAndReminderTopazOne(instrument, itones);
                }
            }
            // Returned as the list itself. The caller materializes it with ToList before copying
            // it into an array.
            return itones;
        }

        /// <summary>
        /// T2 wake indicator tone.
        /// </summary>
        private static void GetIndicatorTonesT2Wake(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // The T2 wake row is built from the DTMF unlock beep-tone adjustments and is added
            // only when all three of them exist.
            if (instrument.Adjustments[HardCodedStrings.DTMFUnlockBeepToneEnabled] != null
                && instrument.Adjustments[HardCodedStrings.DTMFUnlockBeepToneFrequency] != null
                && instrument.Adjustments[HardCodedStrings.DTMFUnlockBeepToneLevel] != null)
            {

                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_T2Wake);
                // Every tone row follows the same scheme. The level is the numeric adjustment
                // value in the current culture. The presentation combines the enabled and
                // frequency adjustments for the product family. The state is the performance
                // string of the enabled adjustment.
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.DTMFUnlockBeepToneLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.DTMFUnlockBeepToneEnabled],
                    instrument.Adjustments[HardCodedStrings.DTMFUnlockBeepToneFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.DTMFUnlockBeepToneEnabled]);
                itones.Add(it);
            }
        }
        /// <summary>
        /// Power On Indicator tone.
        /// </summary>
        private static void GetIndicatorTonesPowerOn(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // The power-on row needs its enabled, frequency and level adjustments. If any one of
            // them is missing, the row is dropped.
            if ((instrument.Adjustments[HardCodedStrings.PowerOnBeepTonesEnabled]) != null && (instrument.Adjustments[HardCodedStrings.PowerOnBeepTonesFrequency]) != null
                && (instrument.Adjustments[HardCodedStrings.PowerOnBeepTonesLevel]) != null)
            {
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_PowerOn);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.PowerOnBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.PowerOnBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.PowerOnBeepTonesFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.PowerOnBeepTonesEnabled]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Tesla VC Indicator.
        /// </summary>
        private static void GetIndicatorTonesTeslaVolume(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // The list runs from the oldest to the newest version variant. The first one that is
            // present, enabled and set to On is reported.
            List<IndicatorID> tryInOrder = new List<IndicatorID>()
            {
                IndicatorID.VolumeControlAmerican,
                IndicatorID.VolumeControlAmericanV3_1,
                IndicatorID.VolumeControlAmericanV3_5,
                IndicatorID.VolumeControlAmericanV3_6
            };

            // If no variant is usable, no volume row is added.
            IIndicator indicator = GetFirstUsableIndicator(instrument, tryInOrder);

            if (indicator == null)
            {
                return;
            }

            IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
            it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_VolumeControlAN);
            // Level, presentation and state come from the chosen indicator's own Level, Enable and
            // Frequency members, not from adjustments looked up by name.
            it.level = ReportTools.GetAdjustmentValue(indicator.Level).ToString(CultureInfo.CurrentCulture);
            it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                instrument,
                indicator.Enable,
                indicator.Frequency);
            it.state = ReportTools.GetSafePerformanceStringFromAdjustment(indicator.Enable);
            itones.Add(it);
        }

        /// <summary>
        /// The tinnitus tone row uses the same first-usable-indicator search as the Tesla volume
        /// row, over the four tinnitus indicator variants.
        /// </summary>
        private static void GetIndicatorTonesTinnitus(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            List<IndicatorID> tryInOrder = new List<IndicatorID>()
            {
                IndicatorID.TinnitusBeepToneAmerican,
                IndicatorID.TinnitusBeepToneAmericanV3_1,
                IndicatorID.TinnitusBeepToneAmericanV3_5,
                IndicatorID.TinnitusBeepToneAmericanV3_6
            };

            // Null when none of the four variants is present, enabled and On. In that case no
            // tinnitus row is added.
            IIndicator indicator = GetFirstUsableIndicator(instrument, tryInOrder);

            if (indicator == null)
            {
                return;
            }

            IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
            // The row title reuses the tinnitus beep-tone title, the same text used for the
            // per-memory tinnitus row in GetMemoryCharacteristicsList.
            it.type = AudiologyTranslator.GetString(AudiologyStringKeys.TinnitusBeepToneTitle);
            it.level = ReportTools.GetAdjustmentValue(indicator.Level).ToString(CultureInfo.CurrentCulture);
            it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                instrument,
                indicator.Enable,
                indicator.Frequency);
            it.state = ReportTools.GetSafePerformanceStringFromAdjustment(indicator.Enable);
            itones.Add(it);
        }

        /// <summary>
        /// The balance row uses the same indicator search over four balance variants. It takes
        /// IList, so any list implementation works, unlike most sibling helpers, which take List.
        /// </summary>
        private static void GetIndicatorTonesBalance(IAudiologyInstrument instrument,
            IList<IndicatorTonesInfoElement> itones)
        {
            List<IndicatorID> tryInOrder = new List<IndicatorID>()
            {
                IndicatorID.Balance,
                IndicatorID.BalanceV3_1,
                IndicatorID.BalanceV3_5,
                IndicatorID.BalanceV3_6,
            };

            IIndicator indicator = GetFirstUsableIndicator(instrument, tryInOrder);
            if (indicator == null)
            {
                return;
            }

            IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
            it.type = AudiologyTranslator.GetString(AudiologyStringKeys.BalanceTitle);
            it.level = ReportTools.GetAdjustmentValue(indicator.Level).ToString(CultureInfo.CurrentCulture);
            it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                instrument,
                indicator.Enable,
                indicator.Frequency);
            it.state = ReportTools.GetSafePerformanceStringFromAdjustment(indicator.Enable);
            itones.Add(it);
        }

        /// <summary>
        /// Returns the first indicator, in list order, that exists, has an Enable adjustment, is
        /// enabled, and whose performance string equals the translated "On". Returns null when none
        /// qualifies. The match is on the translated text, so it depends on the current language.
        /// </summary>
        private static IIndicator GetFirstUsableIndicator(IAudiologyInstrument instrument, List<IndicatorID> volumeIndicatorIds)
        {
            // Select is lazy, so FirstOrDefault stops at the first ID that qualifies. For example,
            // if the V3_1 variant qualifies, the V3_5 and V3_6 IDs are never looked up.
            // TryGetValue turns an ID missing from the manager into null, which the filter then
            // skips.
            IIndicator indicator = volumeIndicatorIds
                .Select(id => instrument.IndicatorMgr.Indicators.TryGetValue(id, out IIndicator ind) ? ind : null)
                .FirstOrDefault(candidate => candidate != null && candidate.Enable != null && candidate.Enable.Enabled && string.Equals(candidate.Enable.PerformanceString, AudiologyTranslator.GetString(AudiologyStringKeys.On)));
            return indicator;
        }

        /// <summary>
        /// Volume control Max Indicator.
        /// </summary>
        private static void GetIndicatorTonesVolumeMax(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // The volume-max row is one of the six legacy volume rows used for instruments older
            // than Tesla. It is added only when its enabled, frequency and level adjustments all
            // exist.
            if ((instrument.Adjustments[HardCodedStrings.VCMaxBeepTonesEnabled]) != null
                && (instrument.Adjustments[HardCodedStrings.VCMaxBeepTonesFrequency]) != null
                && (instrument.Adjustments[HardCodedStrings.VCMaxBeepTonesLevel]) != null)
            {
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_VolumeControlMax);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.VCMaxBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.VCMaxBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.VCMaxBeepTonesFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.VCMaxBeepTonesEnabled]);
                itones.Add(it);
            }
        }
        /// <summary>
        /// VC Increase Indicator.
        /// </summary>
        private static void GetIndicatorTonesVolumeIncrease(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // The volume-increase row uses the same three-adjustment gate as the other legacy
            // volume rows.
            if ((instrument.Adjustments[HardCodedStrings.VCIncreaseBeepTonesEnabled]) != null
                && (instrument.Adjustments[HardCodedStrings.VCIncreaseBeepTonesFrequency]) != null
                && (instrument.Adjustments[HardCodedStrings.VCIncreaseBeepTonesLevel]) != null)
            {

                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_VolumeControlIncrease);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.VCIncreaseBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.VCIncreaseBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.VCIncreaseBeepTonesFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.VCIncreaseBeepTonesEnabled]);
                itones.Add(it);

            }
        }

        /// <summary>
        /// VC Decrease Indicator.
        /// </summary>
        private static void GetIndicatorTonesVolumeDecrease(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // The volume-decrease row uses the same three-adjustment gate as the other legacy
            // volume rows.
            if ((instrument.Adjustments[HardCodedStrings.VCDecreaseBeepTonesEnabled]) != null
                 && (instrument.Adjustments[HardCodedStrings.VCDecreaseBeepTonesFrequency]) != null
                 && (instrument.Adjustments[HardCodedStrings.VCDecreaseBeepTonesLevel]) != null)
            {
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_VolumeControlDecrease);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.VCDecreaseBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.VCDecreaseBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.VCDecreaseBeepTonesFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.VCDecreaseBeepTonesEnabled]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Volume Intermediate.
        /// </summary>
        private static void GetIndicatorTonesVolumeIntermediate(IAudiologyInstrument instrument, IList<IndicatorTonesInfoElement> itones)
        {
            // The volume-intermediate row is written with an object initializer, but its fields
            // and gate match those of the other legacy volume rows.
            if ((instrument.Adjustments[HardCodedStrings.VCIntermediateBeepTonesEnabled]) != null
                 && (instrument.Adjustments[HardCodedStrings.VCIntermediateBeepTonesFrequency]) != null
                 && (instrument.Adjustments[HardCodedStrings.VCIntermediateBeepTonesLevel]) != null)
            {
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement
                {
                    type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_VolumeControlIntermediate),
                    level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.VCIntermediateBeepTonesLevel]).ToString(CultureInfo.CurrentCulture),
                    presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                                        instrument,
                                        instrument.Adjustments[HardCodedStrings.VCIntermediateBeepTonesEnabled],
                                        instrument.Adjustments[HardCodedStrings.VCIntermediateBeepTonesFrequency]),
                    state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.VCIntermediateBeepTonesEnabled])
                };
                itones.Add(it);
            }
        }

        /// <summary>
        /// Volume Control Min Indicator.
        /// </summary>
        private static void GetIndicatorTonesVolumeMin(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // The volume-min row comes last in the legacy volume sequence.
            if ((instrument.Adjustments[HardCodedStrings.VCMinBeepTonesEnabled]) != null
                 && (instrument.Adjustments[HardCodedStrings.VCMinBeepTonesFrequency]) != null
                 && (instrument.Adjustments[HardCodedStrings.VCMinBeepTonesLevel]) != null)
            {
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_VolumeControlMin);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.VCMinBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.VCMinBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.VCMinBeepTonesFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.VCMinBeepTonesEnabled]);
                itones.Add(it);
            }
        }
        /// <summary>
        /// Self Check And Reminder Topaz One.
        /// </summary>
        private static void GetIndicatorTonesSelfCheckAndReminderTopazOne(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // The three Topaz One self-check rows are gated only on the pass-tone adjustments. The
            // fail and reminder rows read their adjustments without a null check.
            if ((instrument.Adjustments[HardCodedStrings.SelfDiagEnable]) != null
                 && (instrument.Adjustments[HardCodedStrings.SelfDiagPassBeepToneFrequency]) != null
                 && (instrument.Adjustments[HardCodedStrings.SelfDiagPassBeepToneLevel]) != null)
            {
                // The pass row takes its presentation and state from SelfDiagEnable, which is
                // shared by all three Topaz One rows. Its level and frequency are the pass tone's
                // own.
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_SelfDiagnosticsPass);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.SelfDiagPassBeepToneLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.SelfDiagEnable],
                    instrument.Adjustments[HardCodedStrings.SelfDiagPassBeepToneFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.SelfDiagEnable]);
                itones.Add(it);

                // Fail and reminder share one frequency adjustment. The pass tone has its own.
                it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_SelfDiagnosticsFail);
                // The fail level has its own adjustment, while its enabled flag is again
                // SelfDiagEnable.
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.SelfDiagFailBeepToneLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.SelfDiagEnable],
                    instrument.Adjustments[HardCodedStrings.SelfDiagFailAndReminderBeepToneFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.SelfDiagEnable]);
                itones.Add(it);

                it = new IndicatorTonesInfoElement();
                // The reminder row uses the reminder's own enabled and level adjustments but the
                // frequency adjustment it shares with the fail tone.
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_SelfDiagnosticsReminder);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.ReminderBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.ReminderBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.SelfDiagFailAndReminderBeepToneFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.ReminderBeepTonesEnabled]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Self Check Topaz Two.
        /// </summary>
        private static void GetIndicatorTonesSelfCheckTopazTwo(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // Unlike Topaz One, Topaz Two takes presentation and state from separate pass and fail
            // enable adjustments, not from SelfDiagEnable.
            if ((instrument.Adjustments[HardCodedStrings.SelfDiagEnable]) != null
                 && (instrument.Adjustments[HardCodedStrings.SelfDiagPassBeepToneFrequency]) != null
                 && (instrument.Adjustments[HardCodedStrings.SelfDiagPassBeepToneLevel]) != null)
            {
                // The Topaz Two pass row is read from the pass-specific enabled adjustment, while
                // the gate above still tests SelfDiagEnable.
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_SelfDiagnosticsPass);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.SelfDiagPassBeepToneLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.SelfDiagPassBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.SelfDiagPassBeepToneFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.SelfDiagPassBeepTonesEnabled]);
                itones.Add(it);

                it = new IndicatorTonesInfoElement();
                // The fail row is written whenever the pass-tone gate above holds. It reads the
                // fail-specific level, enabled and frequency adjustments.
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_SelfDiagnosticsFail);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.SelfDiagFailBeepToneLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.SelfDiagFailBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.SelfDiagFailBeepToneFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.SelfDiagFailBeepTonesEnabled]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Reminder Topaz Two.
        /// </summary>
        private static void GetIndicatorTonesReminderTopazTwo(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // The Topaz Two reminder has its own frequency adjustment, ReminderBeepToneFrequency,
            // instead of the shared fail-and-reminder frequency used for Topaz One.
            if ((instrument.Adjustments[HardCodedStrings.ReminderBeepTonesEnabled]) != null
                 && (instrument.Adjustments[HardCodedStrings.ReminderBeepToneFrequency]) != null
                 && (instrument.Adjustments[HardCodedStrings.ReminderBeepTonesLevel]) != null)
            {

                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                // Uses the same title text as the Topaz One reminder row, so both families print
                // the same label.
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_SelfDiagnosticsReminder);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.ReminderBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.ReminderBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.ReminderBeepToneFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.ReminderBeepTonesEnabled]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Shutdown indictator tone.
        /// </summary>
        private static void GetIndicatorTonesShutdown(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // Only the enabled adjustment is checked. The level and frequency adjustments are read
            // unchecked.
            if ((instrument.Adjustments[HardCodedStrings.ShutdownToneEnabled]) != null)
            {
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                // Shutdown is reached only from the sequence used for families other than Opal and
                // Topaz Two.
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_Shutdown);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.ShutdownToneLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.ShutdownToneEnabled],
                    instrument.Adjustments[HardCodedStrings.ShutdownToneFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.ShutdownToneEnabled]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Low Battery indictator tone.
        /// </summary>
        private static void GetIndicatorTonesLowBattery(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // Low battery is added with no existence check, so a row is always written for Opal
            // and Topaz Two instruments.
            IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
            // Low battery comes first in the Opal and Topaz Two sequence and fifth in the other
            // sequence. It is written without an existence check in both.
            it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_LowBattery);

            it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.LowBatteryBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
            it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                instrument,
                instrument.Adjustments[HardCodedStrings.LowBatteryBeepTonesEnabled],
                instrument.Adjustments[HardCodedStrings.LowBatteryBeepTonesFrequency]);

            it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.LowBatteryBeepTonesEnabled]);
            itones.Add(it);

        }

        /// <summary>
        /// Special Feature Indicator Tone.
        /// </summary>
        private static void GetIndicatorTonesSpecialFeature(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // Only the level adjustment gates this row. The enabled and frequency adjustments are
            // read unchecked.
            if (instrument.Adjustments[HardCodedStrings.SpecialFeatureBeepToneLevel] != null)
            {
                // The title uses the special-feature alert text. This helper is called only when
                // accessories are included.
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologySpecialFeature_Alert_Indicator_Tone);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.SpecialFeatureBeepToneLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.SpecialFeatureBeepToneEnabled],
                    instrument.Adjustments[HardCodedStrings.SpecialFeatureBeepToneFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.SpecialFeatureBeepToneEnabled]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Cell Phone Indicator Tone.
        /// </summary>
        private static void GetIndicatorTonesCellPhone(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            if (instrument.Adjustments[HardCodedStrings.PhoneAlertIndicatorToneLevel] != null)
            {
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                // Like the special feature, the phone-alert row is gated on its level adjustment
                // alone and is called only when accessories are included.
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.CellPhone_Alert_Indicator_Tone);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.PhoneAlertIndicatorToneLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.PhoneAlertIndicatorToneEnabled],
                    instrument.Adjustments[HardCodedStrings.PhoneAlertIndicatorToneFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.PhoneAlertIndicatorToneEnabled]);
                itones.Add(it);
            }
        }
        /// <summary>
        /// Telephone Mini BTE indictator tone.
        /// </summary>
        private static void GetIndicatorTonesTelephone(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // The telephone row needs both the telephone audio input circuit feature and the level
            // adjustment.
            if (instrument.Definition.SupportsCircuitFeature(CircuitFeatures.Telephone_Audio_Input)
                && (instrument.Adjustments[HardCodedStrings.TelephoneBeepTonesLevel]) != null)
            {
                // The telephone row appears in both sequences of GetIndicatorTonesList, at a
                // different position in each.
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_Telephone);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.TelephoneBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.TelephoneBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.TelephoneBeepTonesFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.TelephoneBeepTonesEnabled]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Stand By indictator tone.
        /// </summary>
        private static void GetIndicatorTonesStandBy(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones, bool isFourMemory)
        {
            // The standby tone is reported only when the four-memory flag is set and the enabled
            // adjustment exists.
            if (isFourMemory && (instrument.Adjustments[HardCodedStrings.StandbyBeepTonesEnabled]) != null)
            {
                // isFourMemory carries the VAF circuit-feature check made in
                // GetIndicatorTonesList.
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = instrument?.GetTranslatedSynonym(Synonyms.StandByIndicator) ?? string.Empty;
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.StandbyBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.StandbyBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.StandbyBeepTonesFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.StandbyBeepTonesEnabled]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Volume Control Change indictator tone.
        /// </summary>
        private static void GetIndicatorTonesVolumeControl(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            if ((instrument.Adjustments[HardCodedStrings.VolumeControlBeepTonesEnabled]) != null
                && (instrument.Adjustments[HardCodedStrings.VolumeControlBeepTonesLevel]) != null
                && (instrument.Adjustments[HardCodedStrings.VolumeControlBeepTonesFrequency]) != null)
            {
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                // Unlike the standby and memory-change rows, this title has no empty-string
                // fallback when the synonym lookup gives null.
                it.type = instrument.GetTranslatedSynonym(Synonyms.IndicatorVolumeControlName);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.VolumeControlBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments[HardCodedStrings.VolumeControlBeepTonesEnabled],
                    instrument.Adjustments[HardCodedStrings.VolumeControlBeepTonesFrequency]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.VolumeControlBeepTonesEnabled]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Memory Change indictator tone.
        /// </summary>
        private static void GetIndicatorTonesMemoryChange(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones, bool isFourMemory)
        {
            // A single memory-change tone is used when it exists. Otherwise, wireless-streaming
            // instruments report one row per base memory built from MemoryN adjustments, with N
            // starting at 1.
            if (isFourMemory)
            {
                if ((instrument.Adjustments[HardCodedStrings.MemoryChangeBeepTonesEnabled]) != null)
                {
                    // The single memory-change row and the per-memory rows never appear together,
                    // because the per-memory branch runs only when the single enabled adjustment
                    // is missing.
                    IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                    it.type = instrument?.GetTranslatedSynonym(Synonyms.MemoryChangeIndicator) ?? string.Empty;
                    it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments[HardCodedStrings.MemoryChangeBeepTonesLevel]).ToString(CultureInfo.CurrentCulture);
                    it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                        instrument,
                        instrument.Adjustments[HardCodedStrings.MemoryChangeBeepTonesEnabled],
                        instrument.Adjustments[HardCodedStrings.MemoryChangeBeepTonesFrequency]);
                    it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments[HardCodedStrings.MemoryChangeBeepTonesEnabled]);
                    itones.Add(it);
                }
                else if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SupportsStreaming))
                {
                    // BaseMemories is iterated, and each memory's adjustment names come from its
                    // MemoryIndex, not from its position in the loop.
                    foreach (IMemory memory in instrument.BaseMemories)
                    {
                        // For example, MemoryIndex 0 gives "Memory1IndicatorFrequency". The names
                        // are formatted in the current culture.
                        string memoryToneFrequencyAdjustment = string.Format(CultureInfo.CurrentCulture, "Memory{0}IndicatorFrequency", memory.MemoryIndex + 1);
                        string memoryToneEnabledAdjustment = string.Format(CultureInfo.CurrentCulture, "Memory{0}IndicatorEnabled", memory.MemoryIndex + 1);
                        string memoryToneLevelAdjustment = string.Format(CultureInfo.CurrentCulture, "Memory{0}IndicatorLevel", memory.MemoryIndex + 1);

                        // All three lookups run before the type test. Only the type of the
                        // frequency adjustment decides whether a row is written.
                        IInstrumentAdjustment toneFrequencyAdjustment = instrument.Adjustments[memoryToneFrequencyAdjustment];
                        IInstrumentAdjustment toneEnabledAdjustment = instrument.Adjustments[memoryToneEnabledAdjustment];
                        IInstrumentAdjustment toneLevelAdjustment = instrument.Adjustments[memoryToneLevelAdjustment];

                        // A per-memory row is written only when the frequency adjustment is a
                        // voice-phrase adjustment. Other memories are skipped.
                        if (toneFrequencyAdjustment is IMemoryVoicePhraseAdjustment)
                        {
                            // Every per-memory row gets the same title, so the rows are told apart
                            // only by their order, which follows BaseMemories.
                            IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                            it.type = instrument?.GetTranslatedSynonym(Synonyms.MemoryChangeIndicator) ?? string.Empty;
                            it.level = ReportTools.GetAdjustmentValue(toneLevelAdjustment).ToString(CultureInfo.CurrentCulture);
                            it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(instrument,
                                toneEnabledAdjustment, toneFrequencyAdjustment);
                            it.state = ReportTools.GetSafePerformanceStringFromAdjustment(toneEnabledAdjustment);
                            itones.Add(it);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// DTMF Unlock and Memory Change.
        /// </summary>
        private static void GetIndicatorTonesDTMFUnlockMemoryChange(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones, bool isFourMemory)
        {
            // The row's label is translated text keyed to TruLink streaming. It is written only
            // with the four-memory flag.
            if (isFourMemory &&
                (instrument.Adjustments["TruLinkStreamBoostMemoryChangeBeepToneEnabled"]) != null)
            {
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = instrument != null ? AudiologyTranslator.GetString(AudiologyStringKeys.TruLink_N_Stream_Memory_Change) : string.Empty;
                // The TruLink stream adjustment names are literal strings here rather than
                // HardCodedStrings members. A renamed adjustment therefore silently drops the row.
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments["TruLinkStreamBoostMemoryChangeBeepToneLevel"]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments["TruLinkStreamBoostMemoryChangeBeepToneEnabled"],
                    instrument.Adjustments["TruLinkStreamBoostMemoryChangeBeepToneFrequency"]);
                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments["TruLinkStreamBoostMemoryChangeBeepToneEnabled"]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Writes the CROS stream-start row. Its guard is an early return, the inverse of the
        /// nested-if form used by most of the other tone helpers.
        /// </summary>
        private static void GetCrosStreamStart(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // Every tone helper adds its row only when all three adjustments exist. This keeps the
            // formatting calls below from receiving null adjustments.
            if ((instrument.Adjustments["CrosStreamStartBeepTonesEnabled"]) == null
                || (instrument.Adjustments["CrosStreamStartBeepTonesFrequency"]) == null
                || (instrument.Adjustments["CrosStreamStartBeepTonesLevel"]) == null)
            {
                return;
            }

            IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
            // Gets its title from the CrosStreamStart text key, while level, presentation and
            // state follow the usual tone scheme.
            it.type = AudiologyTranslator.GetString(AudiologyStringKeys.CrosStreamStart);
            it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments["CrosStreamStartBeepTonesLevel"]).ToString(CultureInfo.CurrentCulture);
            it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                instrument,
                instrument.Adjustments["CrosStreamStartBeepTonesEnabled"],
                instrument.Adjustments["CrosStreamStartBeepTonesFrequency"]);
            it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments["CrosStreamStartBeepTonesEnabled"]);
            itones.Add(it);
        }

        /// <summary>
        /// Writes the CROS stream-stop row, mirroring GetCrosStreamStart with the Stop adjustments
        /// and title.
        /// </summary>
        private static void GetCrosStreamStop(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            if ((instrument.Adjustments["CrosStreamStopBeepTonesEnabled"]) == null
                || (instrument.Adjustments["CrosStreamStopBeepTonesFrequency"]) == null
                || (instrument.Adjustments["CrosStreamStopBeepTonesLevel"]) == null)
            {
                return;
            }

            IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
            it.type = AudiologyTranslator.GetString(AudiologyStringKeys.CrosStreamStop);
            it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments["CrosStreamStopBeepTonesLevel"]).ToString(CultureInfo.CurrentCulture);
            it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                instrument,
                instrument.Adjustments["CrosStreamStopBeepTonesEnabled"],
                instrument.Adjustments["CrosStreamStopBeepTonesFrequency"]);
            it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments["CrosStreamStopBeepTonesEnabled"]);
            itones.Add(it);
        }

        /// <summary>
        /// IQBoost indicator tone
        /// </summary>
        private static void GetIndicatorTonesiQBoost(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {
            // The iQBoost row is read from the noise-control beep-tone adjustments.
            if (instrument.Adjustments["NoiseControlBeepToneEnabled"] != null && instrument.Adjustments["NoiseControlBeepToneFrequency"] != null && instrument.Adjustments["NoiseControlBeepToneLevel"] != null)
            {

                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                // The row is titled with the TruLink iQBoost text.
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.TruLink_iQBoost);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments["NoiseControlBeepToneLevel"]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments["NoiseControlBeepToneEnabled"],
                    instrument.Adjustments["NoiseControlBeepToneFrequency"]);

                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments["NoiseControlBeepToneEnabled"]);
                itones.Add(it);
            }
        }

        /// <summary>
        /// Accessory stream indictator tone.
        /// </summary>
        private static void GetIndicatorTonesAccessoryStreamEnabled(IAudiologyInstrument instrument, List<IndicatorTonesInfoElement> itones)
        {

            // The accessory-stream row comes last in the Opal and Topaz Two sequence. It needs all
            // three accessory-stream indicator adjustments.
            if (instrument.Adjustments["AccessoryStreamIndicatorEnabled"] != null
                && instrument.Adjustments["AccessoryStreamIndicatorFrequency"] != null
                && instrument.Adjustments["AccessoryStreamIndicatorLevel"] != null)
            {
                IndicatorTonesInfoElement it = new IndicatorTonesInfoElement();
                it.type = AudiologyTranslator.GetString(AudiologyStringKeys.NameOfIndicatorType_AccessoryStreamingEnabled);
                it.level = ReportTools.GetAdjustmentValue(instrument.Adjustments["AccessoryStreamIndicatorLevel"]).ToString(CultureInfo.CurrentCulture);
                it.presentation = ReportTools.GetSafePerformanceStringFromAdjustmentForProductFamily(
                    instrument,
                    instrument.Adjustments["AccessoryStreamIndicatorEnabled"],
                    instrument.Adjustments["AccessoryStreamIndicatorFrequency"]);

                it.state = ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments["AccessoryStreamIndicatorEnabled"]);
                itones.Add(it);
            }
        }
        /// <summary>
        /// Create IndicatorTonesInfoElement array.
        /// </summary>
        private static IndicatorTonesInfoElement[] CreateIndicatorTonesList(IEnumerable<IndicatorTonesInfoElement> list, int maxCount)
        {
            // Stays null when the list is null, so a null input gives a null section rather than
            // an empty one.
            IndicatorTonesInfoElement[] indicatorTonesInfo = null;
            if (list != null)
            {
                // Sized by maxCount, not by the list. The callers in this file pass the list's
                // count, so there nothing is padded or truncated.
                indicatorTonesInfo = new IndicatorTonesInfoElement[maxCount];
                indicatorTonesInfo.Initialize();
                // The sequence is materialized once, so the count and the copy read the same
                // items.
                var tonelist = list.ToList();
                // Math.Min makes a list shorter than maxCount copy only what exists, and a longer
                // list is truncated.
                Array.Copy(tonelist.ToArray(), indicatorTonesInfo, Math.Min(tonelist.Count, maxCount));
            }

            return indicatorTonesInfo;
        }

        /// <summary>
        /// Maps a configuration row to its translated title. Values not listed return an empty
        /// string.
        /// </summary>
        public static string GetConfigurationName(FittingReportConfiguration configuration)
        {
            // A pure lookup from a configuration enum value to its translated title. The
            // configuration-row builders in this file take their titles from here.
            switch (configuration)
            {
                case FittingReportConfiguration.Matrix:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Title_Matrix);

                case FittingReportConfiguration.FittingFormula:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Title_Formula);

                case FittingReportConfiguration.SelfLearning:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Title_SelfLearning);

                // ExperienceLevelAuto and ExperienceLevel have separate titles.
                // GetConfigurationList uses the first for the auto-acclimatization state and the
                // second for the numeric experience level.
                case FittingReportConfiguration.ExperienceLevelAuto:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ExperienceLevelLabel);

                case FittingReportConfiguration.ExperienceLevel:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AppExperienceLevel);

                case FittingReportConfiguration.Pediatric:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Title_Pediatric);

                case FittingReportConfiguration.DisplayValues:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Title_DisplayValues);

                case FittingReportConfiguration.AcousticConfiguration:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Config_AcousticConfiguration);

                case FittingReportConfiguration.DisplayMode:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.DisplayMode);

                case FittingReportConfiguration.VolumeControlType:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Config_VolumeControlType);
                case FittingReportConfiguration.ReserveGain:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Config_ReserveGain);
                case FittingReportConfiguration.VolumeControlStepSize:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Config_VolumeControlStepSize);
                // The T2 entry is titled with the telecoil text. GetTouchTone uses it for the T2
                // enable row.
                case FittingReportConfiguration.T2:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Config_Telecoil);
                case FittingReportConfiguration.VolumeControlPosition:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Config_AnalogVolumeControlPosition);
                // OCLFast is titled with the fast compression page title and labels the FastOCL
                // adjustment row in GetConfigurationList.
                case FittingReportConfiguration.OCLFast:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.PageTitle_CmpCstFast);
                case FittingReportConfiguration.RemoteProgramming:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.RemoteProgramming);
                case FittingReportConfiguration.PushAndHold:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.PushAndHoldBasicControl);
                case FittingReportConfiguration.Personalization:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.PersonalizedComfortToClarivity);
                case FittingReportConfiguration.SelfDiagnostics:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.SelfCheckLabel);
                case FittingReportConfiguration.ReminderTime:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ReminderLabel);
                // PushAndHoldGT3Sec titles the power on/off row written at the end of
                // GetConfigurationList.
                case FittingReportConfiguration.PushAndHoldGT3Sec:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.PushAndHoldGT3Sec);
                case FittingReportConfiguration.RockerSwitch:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ConfigurationSettings_Control_rocker_part1);
                case FittingReportConfiguration.PushButtonConfiguration:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.ConfigurationSettings_Control_push_button_control);
                case FittingReportConfiguration.CapSwitchMode:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Config_CapSwitchMode);
                case FittingReportConfiguration.VolumeControlRange:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Config_VolumeControlRange);

                case FittingReportConfiguration.CrosBiCros:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Config_CrosBiCros);

                // Any enum value without a case gives an empty title rather than throwing.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Builds the configuration rows for one ear in report order: matrix, formula,
        /// self-learning, experience level or pediatric group, CROS/BiCROS role, display values,
        /// acoustics, display mode, instrument controls, then optional settings. Returns null for a
        /// null instrument.
        /// </summary>
        private static IEnumerable<MediumInfoCell> GetConfigurationList(IAudiologyInstrument instrument, string responseDisplayMode, string binauralCorrection)
        {
            // Stays null only for a null instrument. For any other instrument at least the matrix,
            // formula and display-values rows are added.
            List<MediumInfoCell> configurationSetElements = null;
            if (instrument != null)
            {
                // Name of the adjustment read for the fast OCL row near the end of this method.
                string ocl = "FastOCL";
                // A direct cast, so a fitting MDA that is not IFittingMdaV1 throws
                // InvalidCastException here.
                IFittingMdaV1 fittingMda = (IFittingMdaV1)instrument.FittingMDA;

                configurationSetElements = new List<MediumInfoCell>();
                // An empty string means no acoustic configuration applies, and the acoustic row is
                // then skipped.
                string acousticConfiguration = string.Empty;

                // Vent-based acoustic options take priority. The plumbing item is consulted only
                // when the instrument lacks that feature.
                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DeviceHasAcousticOptionsWithVent))
                {
                    // The option describes the connector, the vent and, for a tube connector, the
                    // tube size.
                    var option = instrument.Model.AcousticOptionWithVent;
                    // Without a connector, only the vent is shown. IIC shells add the matrix gain
                    // and an open-tip label.
                    if (option.ConnectorType == Connector.None)
                    {
                        if (instrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.IIC)
                        {
                            // For example, an IIC shell with gain G, open-tip label L and vent
                            // text V prints "G L: V".
                            acousticConfiguration = string.Format(CultureInfo.CurrentCulture, "{0} {1}: {2}",
                                instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain,
                                AudiologyTranslator.GetString(AudiologyStringKeys.AcousticConfiguration_Vent_OpenTip),
                                option.Vent.GetCatString(false));
                        }
                        else
                        {
                            acousticConfiguration = option.Vent.GetCatString(false);
                        }
                    }
                    else if (option.ConnectorType == Connector.CommonSoundCoupler_Tube)
                    {
                        // The format places the tube size before the vent, since argument 2 comes
                        // ahead of argument 1.
                        acousticConfiguration = string.Format(CultureInfo.CurrentCulture, "{0} {2}: {1}", option.ConnectorType.GetCatString(), option.Vent.GetCatString(false), option.TubeSizeString);
                    }
                    else
                    {
                        // Connectors other than none and tube print "connector: vent".
                        acousticConfiguration = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", option.ConnectorType.GetCatString(), option.Vent.GetCatString(false));
                    }
                }
                else if (instrument.Model.AcousticPlumbingItem != null)
                {
                    // A plumbing item prints its category name, a space, then its own name.
                    acousticConfiguration = string.Format(CultureInfo.CurrentCulture, "{0} {1}", instrument.Model.AcousticPlumbingItem.CategoryName, instrument.Model.AcousticPlumbingItem.Name);
                }

                MediumInfoCell infoCell = new MediumInfoCell();
                infoCell.type = GetConfigurationName(FittingReportConfiguration.Matrix);
                // Printed as peak output followed by gain, separated by "/".
                infoCell.value = string.Format(CultureInfo.CurrentCulture, "{0}/{1}", ((IAudiologyIdentityMdaV1)instrument.IdentityMDA).MatrixPeakOutput, ((IAudiologyIdentityMdaV1)instrument.IdentityMDA).MatrixGain);
                configurationSetElements.Add(infoCell);

                infoCell = new MediumInfoCell();
                infoCell.type = GetConfigurationName(FittingReportConfiguration.FittingFormula);
                // The dictionary lookup throws KeyNotFoundException for a formula that has no
                // mapping.
                infoCell.value = EnumTranslater.FittingFormulaEnumToStringMap[fittingMda.FittingFormula];
                // DSL v5 appends " - " and the client-type text. This part is formatted with the
                // invariant culture, unlike most of this method.
                if (ReportTools.IsDSLv5(instrument))
                {
                    var clientType = ReportTools.GetUnintializedClientTypeForDSLv5(instrument);
                    infoCell.value += string.Format(CultureInfo.InvariantCulture, " - {0}", EnumTranslater.Client_TypeToStringMap[clientType]);
                }
                configurationSetElements.Add(infoCell);

                // The self-learning row exists only when the instrument has the SelfLearningEnable
                // adjustment.
                var selflearning = instrument.Adjustments[HardCodedStrings.SelfLearningEnable];
                if (selflearning != null)
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.SelfLearning);
                    // Self-learning at position 0 is Off. Any other position counts as On. It is
                    // reported as "On" only if the feature is supported and some memory has an
                    // applied, not-unlearned, non-zero learned volume.
                    if (selflearning.Position == 0)
                    {
                        infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.SelfLearning_Off);
                    }
                    else
                    {
                        // FirstOrDefault(...) != null works as an existence test: a single
                        // qualifying memory is enough to print On.
                        if ((instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfLearning)
                                && instrument.Memories.FirstOrDefault(mem => mem.SelfLearning.SelfLearningApplied
                                    && !mem.SelfLearning.SelfLearningUnlearned && mem.SelfLearning.LearnedVCforUI != 0) != null))
                        {
                            infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.SelfLearning_On);
                        }
                        else
                        {
                            infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.SelfLearning_OnWithNoChanges);
                        }
                    }
                    configurationSetElements.Add(infoCell);
                }

                // Traditional fittings report either the auto-acclimatization state or the
                // experience level, never both. Pediatric groups report their group name instead.
                if (fittingMda.PediatricGroup == PediatricGroup.NoPediatric)
                {
                    // Records whether the auto-acclimatization row was written, so that the
                    // experience-level row is skipped in that case.
                    bool autoAcclimStateReported = false;
                    if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
                    {
                        // The feature is fetched only after the feature-support check passes.
                        var autoAcclimatizationFeature = instrument.GetFeature<Audiology.Feature.AutoAcclimatization.Interfaces.IAutoAcclimatizationFeature>();
                        if (autoAcclimatizationFeature.IsAutoAcclimatizationOn)
                        {
                            autoAcclimStateReported = true;
                            infoCell = new MediumInfoCell();
                            infoCell.type = GetConfigurationName(FittingReportConfiguration.ExperienceLevelAuto);
                            // The value is the feature's state text, already translated.
                            infoCell.value = autoAcclimatizationFeature.TranslatedCurrentAutoAcclimatizationState;
                            configurationSetElements.Add(infoCell);
                        }
                    }

                    if (!autoAcclimStateReported && instrument.Adjustments["ExperienceManagerLevel"] != null)
                    {
                        infoCell = new MediumInfoCell();
                        infoCell.type = GetConfigurationName(FittingReportConfiguration.ExperienceLevel);

                        // The experience level is printed only when the audiogram is valid for
                        // pure tone on this side. Otherwise, N/A is printed.
                        if (Audiogram.IsAudiogramValidForPuretone(fittingMda.GetAudiogramCopy(true), instrument.Side))
                        {
                            // Experience level is zero indexed, but user's see one indexed, so add one when printing.
                            infoCell.value = Convert.ToString(Convert.ToInt32(instrument.Adjustments["ExperienceManagerLevel"].Value, CultureInfo.InvariantCulture) + 1, CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            // N/A also covers an experience level that exists while the audiogram
                            // is not valid for pure tone on this side.
                            infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.Config_N_A);
                        }
                        configurationSetElements.Add(infoCell);
                    }
                }
                else
                {
                    // Null means no pediatric row is added.
                    string pedType = null;
                    // A pediatric group other than the three listed adds no row.
                    switch (fittingMda.PediatricGroup)
                    {
                        case PediatricGroup.StandardPediatric:
                            pedType = AudiologyTranslator.GetString(AudiologyStringKeys.Ped_StandardPediatric_v4_0);
                            break;
                        case PediatricGroup.Infant:
                            pedType = AudiologyTranslator.GetString(AudiologyStringKeys.Ped_InfancyPediatric_v4_0);
                            break;
                        case PediatricGroup.ToddlerPediatric:
                            pedType = AudiologyTranslator.GetString(AudiologyStringKeys.Ped_ToddlerPediatric_v4_0);
                            break;
                    }

                    if (pedType != null)
                    {
                        infoCell = new MediumInfoCell();
                        infoCell.type = GetConfigurationName(FittingReportConfiguration.Pediatric);
                        infoCell.value = pedType;
                        configurationSetElements.Add(infoCell);
                    }
                }

                // Transmitter and receiver map to their own texts. Any other device type leaves
                // this null, and no CROS/BiCROS row is added.
                string crosBiCrosSetting = null;
                switch (instrument.CrosBiCrosDeviceType)
                {
                    case CrosBiCrosDeviceType.Transmitter:
                        crosBiCrosSetting = AudiologyTranslator.GetString(AudiologyStringKeys.CrosBiCros_Transmit);
                        break;
                    case CrosBiCrosDeviceType.Receiver:
                        crosBiCrosSetting = AudiologyTranslator.GetString(AudiologyStringKeys.CrosBiCros_BiCrosReceive);
                        break;
                }

                if (crosBiCrosSetting != null)
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.CrosBiCros);
                    infoCell.value = crosBiCrosSetting;
                    configurationSetElements.Add(infoCell);
                }

                infoCell = new MediumInfoCell();
                infoCell.type = GetConfigurationName(FittingReportConfiguration.DisplayValues);
                string displayValue = string.Empty;
                // When the model's own print mode is not used, the display values are always
                // printed for EREG with the soundfield fixed-gain reference.
                if (instrument.Model.PrintMode == PrintMode.USE_MODEL_PRINT)
                {
                    // The model's own coupler, view mode, input stimulus and RECD type decide the
                    // text in DisplayValueFromModel.
                    displayValue = DisplayValueFromModel(instrument.Model);
                }
                else
                {
                    // The fixed text is the display-values label, the EREG name, " - ", then the
                    // soundfield fixed-gain reference name.
                    string displayValues = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValues);
                    string viewMode = EnumTranslater.ViewModeToStringMap[ViewMode.EREG];
                    string input = EnumTranslater.InputStimulusToStringMap[InputStimulus.SOUNDFIELD_FIXED_GAIN_REFERENCE];
                    displayValue = string.Format(CultureInfo.CurrentCulture, "{0} {1} - {2}", displayValues, viewMode, input);
                }

                infoCell.value = displayValue;
                configurationSetElements.Add(infoCell);

                // The acoustic row is skipped when no acoustic configuration was derived above.
                if (acousticConfiguration != string.Empty)
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.AcousticConfiguration);
                    infoCell.value = acousticConfiguration;
                    configurationSetElements.Add(infoCell);
                }

                // The display-mode string comes straight from the caller's LeftDisplayMode or
                // RightDisplayMode.
                if (!string.IsNullOrEmpty(responseDisplayMode))
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.DisplayMode);
                    infoCell.value = responseDisplayMode;
                    configurationSetElements.Add(infoCell);

                }

                // The control rows come after the display mode and before the optional rows below,
                // in the fixed order set by Build. A null result from Build adds nothing.
                var instrumentConfigurationDataContext = new InstrumentConfigurationDataContext(instrument);
                    MediumInfoCell[] instrumentConfig = instrumentConfigurationDataContext.Build();
                if (instrumentConfig != null)
                {
                    configurationSetElements.AddRange(instrumentConfig);
                }

                // The fast OCL row prints the adjustment's performance string as it is.
                var adjustment = instrument.Adjustments[ocl];
                if (adjustment != null)
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.OCLFast);
                    infoCell.value = adjustment.PerformanceString;
                    configurationSetElements.Add(infoCell);
                }

                var remoteProgramming = instrument.Adjustments["DTMFRemoteProgrammingEnable"];
                if (remoteProgramming != null)
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.RemoteProgramming);

                    // Remote programming position 1 shows the two start keys when both exist, and
                    // a plain "On" when they do not. Any other position is Off.
                    if (remoteProgramming.Position == 1)
                    {
                        // Both start keys must exist for the formatted text to be printed. If
                        // either is missing, a plain On is printed.
                        if ((instrument.Adjustments["DTMFRemoteProgrammingStartSessionFirstKey"] != null) && (instrument.Adjustments["DTMFRemoteProgrammingStartSessionSecondKey"] != null))
                        {
                            string firstBeat = instrument.Adjustments["DTMFRemoteProgrammingStartSessionFirstKey"].PerformanceString;
                            string secondBeat = instrument.Adjustments["DTMFRemoteProgrammingStartSessionSecondKey"].PerformanceString;

                            // The translated format takes the two keys' performance strings as
                            // arguments 0 and 1.
                            infoCell.value = string.Format(CultureInfo.InvariantCulture, AudiologyTranslator.GetString(AudiologyStringKeys.RemoteProgramming_On), firstBeat, secondBeat);
                        }
                        else
                        {
                            infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_On);
                        }
                    }
                    else
                    {
                        infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteProgramming_Off);
                    }

                    configurationSetElements.Add(infoCell);
                }

                // The first push-and-hold row is driven by PushAndHoldSwitchMemoriesEnabled, and
                // position 0 prints Off.
                if (instrument.Adjustments["PushAndHoldSwitchMemoriesEnabled"] != null)
                {
                    // If the medium-duration adjustment is missing, an enabled push-and-hold
                    // prints the translated "push and hold off" text.
                    string configToUse = instrument.Adjustments[HardCodedStrings.MediumDurationPushAndHoldAdjustment] != null ? instrument.Adjustments[HardCodedStrings.MediumDurationPushAndHoldAdjustment].PerformanceString : AudiologyTranslator.GetString(AudiologyStringKeys.PushAndHold_Off);
                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.PushAndHold);
                    infoCell.value = (instrument.Adjustments["PushAndHoldSwitchMemoriesEnabled"].Position == 0) ? AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off) : configToUse;
                    configurationSetElements.Add(infoCell);
                }

                // Both push-and-hold blocks may add a row with the same title when both
                // adjustments exist.
                if (instrument.Adjustments[HardCodedStrings.MediumPushAndHoldEnabled] != null)
                {
                    // In this second block, the medium-duration text is used only for Opal. Other
                    // families that have the adjustment print the push-and-hold-off text when it
                    // is enabled.
                    string configToUse = (instrument.IsOpal() && instrument.Adjustments[HardCodedStrings.MediumDurationPushAndHoldAdjustment] != null) ? instrument.Adjustments[HardCodedStrings.MediumDurationPushAndHoldAdjustment].PerformanceString : AudiologyTranslator.GetString(AudiologyStringKeys.PushAndHold_Off);
                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.PushAndHold);
                    infoCell.value = (instrument.Adjustments[HardCodedStrings.MediumPushAndHoldEnabled].Position == 0) ? AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off) : configToUse;
                    configurationSetElements.Add(infoCell);
                }

                var comfortClarityAdjustment = instrument.Adjustments["ComfortToClarity"];
                // Comfort-to-clarity is reported only for Topaz One instruments whose first memory
                // has 16 channels.
                if (comfortClarityAdjustment != null
                    && instrument.IsTopazOne() && instrument.Memories[0].Channels.Count == 16)
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.Personalization);
                    // The value goes through FormatLevelSetting with its flag set to true.
                    infoCell.value = ReportTools.FormatLevelSetting(instrument, ReportTools.GetSafePerformanceStringFromAdjustment(comfortClarityAdjustment), true);
                    configurationSetElements.Add(infoCell);
                }

                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.SelfDiagnostics);
                    // GetSelfCheckStatus returns only NoBaselineExists, Active or Unavailable, so
                    // only three of the six texts in GetSelfCheckStatusText can appear here.
                    infoCell.value = GetSelfCheckStatusText(GetSelfCheckStatus(instrument));
                    configurationSetElements.Add(infoCell);
                }

                // The reminder date is skipped for Opal instruments. A date at DateTime.MinValue
                // or DateTime.MaxValue is treated as unset.
                if (!instrument.IsOpal() && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FollowUpReminder))
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.ReminderTime);
                    // Compares dates without time. Any date strictly between the minimum and
                    // maximum dates is printed. For example, a reminder on DateTime.MaxValue.Date
                    // prints the select-date text.
                    if (instrument.ReminderDateInterval.Date > DateTime.MinValue.Date && instrument.ReminderDateInterval.Date < DateTime.MaxValue.Date)
                    {
                        // The arguments are the ReminderDateInterval performance string and the
                        // reminder date in the current short date pattern.
                        infoCell.value =
                            string.Format(
                                CultureInfo.CurrentCulture,
                                AudiologyTranslator.GetString(AudiologyStringKeys.ReminderMonthAndDate),
                                ReportTools.GetSafePerformanceStringFromAdjustment(instrument.Adjustments["ReminderDateInterval"]),
                                instrument.ReminderDateInterval.ToShortDateString());
                    }
                    else
                    {
                        infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.ReminderOnDateSelect);
                    }

                    configurationSetElements.Add(infoCell);
                }

                // The power-off push-and-hold adjustment takes precedence over the long-press
                // gesture when both exist. Position 0 prints Off.
                if ((instrument.Adjustments[HardCodedStrings.PushAndHoldSwitchPowerOnOffEnabled] != null)
                    || (instrument.Adjustments[HardCodedStrings.GestureLongPress] != null))
                {
                    // Opal and non-Opal instruments use different translated texts for the On
                    // state.
                    string valuePushAndHoldToUse = instrument.IsOpal()
                                                ? AudiologyTranslator.GetString(AudiologyStringKeys.OpalPushAndHoldGT3Sec)
                                                : AudiologyTranslator.GetString(AudiologyStringKeys.TatraPushAndHoldGT3Sec);

                    infoCell = new MediumInfoCell();
                    infoCell.type = GetConfigurationName(FittingReportConfiguration.PushAndHoldGT3Sec);
                    if (instrument.Adjustments[HardCodedStrings.PushAndHoldSwitchPowerOnOffEnabled] != null)
                    {
                        infoCell.value =
                            instrument.Adjustments[HardCodedStrings.PushAndHoldSwitchPowerOnOffEnabled].Position == 0 ? AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off) : valuePushAndHoldToUse;
                    }
                    else
                    {
                        infoCell.value =
                            instrument.Adjustments[HardCodedStrings.GestureLongPress].Position == 0 ? AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off) : valuePushAndHoldToUse;
                    }
                    configurationSetElements.Add(infoCell);
                }
            }
            return configurationSetElements;
        }

        /// <summary>
        /// Picks the display-value text from the model. ERECD shows the view mode, EREG omits it,
        /// and other couplers are described by their real-ear mode. One target audience drops the
        /// stimulus from the unaided text.
        /// </summary>
        private static string DisplayValueFromModel(Model model)
        {
            string displayValue = "";
            // ERECD is checked first, so an ERECD model whose view mode is EREG still gets the
            // three-part text that includes the view mode.
            if (model.Coupler == Coupler.ERECD)
            {
                displayValue = string.Format(CultureInfo.CurrentCulture, "{0} {1} - {2}",
                        AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValues),
                        EnumTranslater.ViewModeToStringMap[model.ViewMode],
                        EnumTranslater.InputStimulusToStringMap[model.InputStimulus]);
            }
            else if (model.ViewMode == ViewMode.EREG)
            {
                displayValue = string.Format(CultureInfo.CurrentCulture, "{0} - {1}",
                        AudiologyTranslator.GetString(AudiologyStringKeys.EREG),
                        EnumTranslater.InputStimulusToStringMap[model.InputStimulus]);
            }
            else
            {
                // For models that are neither ERECD nor EREG, the current RECD type decides the
                // real-ear mode.
                RealEarMode realEarMode = Corrections.GetRealEarMode(model.CurrentRECDType);

                // EREAR and REAR_TO_EREAR both print the EREAR text followed by the stimulus.
                if (realEarMode == RealEarMode.EREAR || realEarMode == RealEarMode.REAR_TO_EREAR)
                {
                    displayValue = string.Format(CultureInfo.CurrentCulture, "{0} - {1}",
                        AudiologyTranslator.GetString(AudiologyStringKeys.EREAR),
                        EnumTranslater.InputStimulusToStringMap[model.InputStimulus]);
                }
                else
                {
                    // The target audience is compared by string equality with the audience
                    // constant.
                    if (AudiologyTranslator.TargetAudience() == HardCodedStrings.AudienceVelradex)
                    {
                        displayValue = AudiologyTranslator.GetString(AudiologyStringKeys.UnaidedRE);
                    }
                    else
                    {
                        displayValue = string.Format(CultureInfo.CurrentCulture, "{0} - {1}",
                        AudiologyTranslator.GetString(AudiologyStringKeys.UnaidedRE),
                        EnumTranslater.InputStimulusToStringMap[model.InputStimulus]);
                    }
                }
            }
            return displayValue;
        }

        private static IEnumerable<MediumInfoCell> GetConfigurationEarToEarList(IAudiologyInstrument instrument)
        {
            // Starts as an empty list, so an instrument outside the OpalStellar group returns an
            // empty list, not null.
            List<MediumInfoCell> configurationEarToEarElements = new List<MediumInfoCell>();
            // Only OpalStellar instruments produce ear-to-ear rows. The result is never null, but
            // it may be empty.
            if (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.OpalStellar)
            {
                var instrumentConfigurationEarToEarDataContext = new InstrumentConfigurationEarToEarDataContext(instrument);
                var configuration = instrumentConfigurationEarToEarDataContext.Build();
                if (configuration != null)
                {
                    // A null result from Build leaves the empty list in place.
                    configurationEarToEarElements = configuration.ToList();
                }
            }
            return configurationEarToEarElements;
        }

        /// <summary>
        /// Unlike the ear-to-ear list, the gate here is IsOpal rather than the OpalStellar family
        /// group.
        /// </summary>
        private static IEnumerable<MediumInfoCell> GetConfigurationBinauralProcessingList(IAudiologyInstrument instrument)
        {
            List<MediumInfoCell> configurationBinauralProcessingElements = new List<MediumInfoCell>();
            if (instrument.IsOpal())
            {
                var instrumentConfigurationBinauralProcessingDataContext = new InstrumentConfigurationBinauralProcessingDataContext(instrument);
                var configuration = instrumentConfigurationBinauralProcessingDataContext.Build();
                if (configuration != null)
                {
                    configurationBinauralProcessingElements = configuration.ToList();
                }
            }

            return configurationBinauralProcessingElements;
        }

        /// <summary>
        /// No family check is done here. The caller limits this to Opal instruments that include
        /// accessories.
        /// </summary>
        private static IEnumerable<MediumInfoCell> GetConfigurationAccessoriesList(IAudiologyInstrument instrument)
        {
            // Build runs unconditionally here. A null result from Build leaves the empty list in
            // place.
            List<MediumInfoCell> configurationAccessoriesElements = new List<MediumInfoCell>();
            var instrumentConfigurationAccessoriesDataContext = new InstrumentConfigurationAccessoriesDataContext(instrument);
            var configuration = instrumentConfigurationAccessoriesDataContext.Build();
            if (configuration != null)
            {
                configurationAccessoriesElements = configuration.ToList();
            }

            return configurationAccessoriesElements;
        }

        /// <summary>
        /// Builds one memory's characteristic rows. separateFeaturesSection is true for the feature
        /// grid, which wants one row per setting. It is false for the Topaz One memory entries,
        /// which merge directionality with roll-off and wind noise with the dynamic text.
        /// </summary>
        private static List<MediumInfoCell> GetMemoryCharacteristicsList(IMemory memory, bool isDirectionalitySupported, bool showAccessories, IAudiologyInstrument instrument, bool separateFeaturesSection = false)
        {
            List<MediumInfoCell> memoryCharacteristics = null;

            if (memory != null)
            {
                // Names of per-memory adjustments looked up below.
                string vcReserveGain = "VirtualVolumeControl";
                string directionality = "Directionality";
                string fbc = "FeedbackCancellation";
                string dirLowFrequencyRolloff = "DirectionalLowFrequencyRollOff";
                string valueDirectionalityPlus = "DirectionalityPlus";

                memoryCharacteristics = new List<MediumInfoCell>();

                // Auto-streaming memories receive no characteristics. For them, the result is an
                // empty list, not null.
                if (memory.MemoryEnvironment != MemoryEnvironment.AutoStreamingProcess)
                {
                    // The reserve gain line is written only when the instrument supports neither
                    // the CAP sensor nor the ASIC acoustic-options circuit feature, and the memory
                    // has a virtual volume control adjustment.
                    if (!(memory.ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.CapSwitch)
                          || (memory.ParentInstrument.Definition.SupportsCircuitFeature(CircuitFeatures.ASIC_ACOUSTIC_OPTIONS))) //In these cases VC Reserve Gain and Cap sensor are mutually exclusive
                        )
                    {
                        if (memory.Adjustments[vcReserveGain] != null)
                        {
                            // The reserve-gain row also requires the instrument's firmware to be
                            // known.
                            if (memory.ParentInstrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Unknown)
                            {
                                MediumInfoCell infoCell = new MediumInfoCell();
                                infoCell.type = AudiologyTranslator.GetString(AudiologyStringKeys.Config_ReserveGain);
                                // The value comes from the memory's own reserve-gain property, not
                                // from the adjustment found above.
                                infoCell.value = memory.VirtualVolumeControlReserveGain.ToString(CultureInfo.CurrentCulture);
                                memoryCharacteristics.Add(infoCell);
                            }
                        }
                    }

                    // The feedback row is written for every memory that is not an auto-streaming
                    // process, and always before the directionality rows.
                    MediumInfoCell fbcInfoCell = new MediumInfoCell();
                    fbcInfoCell.type = memory.ParentInstrument.GetTranslatedSynonym(Synonyms.FeedbackCancellerName);
                    fbcInfoCell.value = ReportTools.GetSafePerformanceStringFromAdjustment(memory.Adjustments[fbc]);
                    // Appends the translated "transition in progress" text directly to the
                    // feedback value, with no separator.
                    if (memory.FeedbackCancellationState == FeedbackCancellationState.CancellingInTransition)
                    {
                        fbcInfoCell.value += AudiologyTranslator.GetString(AudiologyStringKeys.TransitionInProgress);
                    }

                    memoryCharacteristics.Add(fbcInfoCell);

                    if (isDirectionalitySupported)
                    {
                        // The features section reports directionality and low-frequency roll-off
                        // as separate rows, and adds roll-off only when it exists as a memory
                        // adjustment. The combined view puts both into one "{0} ({1})" string.
                        if (separateFeaturesSection)
                        {
                            memoryCharacteristics.Add(new MediumInfoCell()
                            {
                                type = memory.ParentInstrument.GetTranslatedSynonym(Synonyms.DirectionalSystemName),
                                value = ReportTools.GetSafePerformanceStringFromAdjustment(
                                            memory.Adjustments[directionality])
                            });

                            // Cast with as, so an adjustment that is not an IMemoryAdjustment
                            // counts as missing.
                            var dlro = memory.Adjustments[dirLowFrequencyRolloff] as IMemoryAdjustment;
                            if (dlro != null) // DLRO doesn't exist for all instrument types and firmwares
                            {
                                memoryCharacteristics.Add(new MediumInfoCell()
                                {
                                    type = AudiologyTranslator.GetString(AudiologyStringKeys.Config_DirLowFrequencyRolloff),
                                    value = ReportTools.GetSafePerformanceStringFromAdjustment(dlro)
                                });
                            }
                        }
                        else
                        {
                            // For example, directionality "A" and roll-off "B" give "A (B)".
                            string displayFormat = "{0} ({1})";
                            var directionalityInfo = new MediumInfoCell()
                            {
                                type = memory.ParentInstrument.GetTranslatedSynonym(Synonyms.DirectionalSystemWithRolloffName),
                                value = string.Format(
                                    CultureInfo.InvariantCulture,
                                    displayFormat,
                                    ReportTools.GetSafePerformanceStringFromAdjustment(
                                            memory.Adjustments[directionality]),
                                    ReportTools.GetSafePerformanceStringFromAdjustment(
                                            memory.Adjustments[dirLowFrequencyRolloff]))
                            };
                            memoryCharacteristics.Add(directionalityInfo);
                        }

                        // DirectionalityPlus is added in both layouts. Position 1 is On, and any
                        // other position is Off.
                        var directionalityPlus = memory.Adjustments[valueDirectionalityPlus];
                        if (directionalityPlus != null)
                        {
                            memoryCharacteristics.Add(new MediumInfoCell()
                            {
                                type = AudiologyTranslator.GetString(AudiologyStringKeys.CircuitFeature_DirectionalityPlus),
                                value = directionalityPlus.Position == 1
                                    ? AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_On)
                                    : AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off)
                            });
                        }
                    }

                    //WNM
                    var directAudioInputAdvanced = memory.Adjustments["DirectAudioInputAdvanced"] as HIAAdjustmentBase;
                    // Both adjustments must exist and be HIAAdjustmentBase instances for any
                    // wind-noise row to appear.
                    var dynamicAdvantage = memory.Adjustments["DynamicAdvantage"] as HIAAdjustmentBase;
                    if (directAudioInputAdvanced != null && dynamicAdvantage != null)
                    {
                        // In the features section, the wind-noise level index is capped at 2, so
                        // only the first three level descriptions appear there. Positions 3 and 4
                        // are reported on their own line below as Quiet or Max. In the combined
                        // memory view, the position is used as it is.
                        string wnmLevelDescription = directAudioInputAdvanced.PerformanceStringList[
                            Math.Min(directAudioInputAdvanced.Position, separateFeaturesSection ? 2 : int.MaxValue)]; // We only want the first three in tool strip feature.
                        // The Dynamic text is used only in the combined layout.
                        string wnmDynamic = AudiologyTranslator.GetString(AudiologyStringKeys.Dynamic);
                        if (separateFeaturesSection)
                        {
                            // In the separate layout, position 4 shows the third level description
                            // in the wind row and Max in the audio-input row. Position 1 shows the
                            // second description and adds no extra row.
                            memoryCharacteristics.Add(new MediumInfoCell()
                            {
                                type = AudiologyTranslator.GetString(AudiologyStringKeys.CircuitFeature_WindNoiseManagement),
                                value = wnmLevelDescription
                            });
                            // The dictionary has keys only for 3 and 4. A position above 4 would
                            // throw KeyNotFoundException.
                            if (directAudioInputAdvanced.Position > 2) // We only want the other nums in report > tool strip feature
                            {
                                var quietOrMaxDescriptionDictionary = new Dictionary<int, string>() { { 3, AudiologyTranslator.GetString(AudiologyStringKeys.Quiet) }, { 4, AudiologyTranslator.GetString(AudiologyStringKeys.Max) } };
                                memoryCharacteristics.Add(new MediumInfoCell()
                                {
                                    type = AudiologyTranslator.GetString(AudiologyStringKeys.CircuitFeature_AudioInputManagementAdvanced),
                                    value = quietOrMaxDescriptionDictionary[directAudioInputAdvanced.Position]
                                });
                            }
                            // Dynamic advantage gets its own On/Off row, with position 1 as On.
                            memoryCharacteristics.Add(new MediumInfoCell()
                            {
                                type = AudiologyTranslator.GetString(AudiologyStringKeys.CircuitFeature_DynamicAdvantage),
                                value = AudiologyTranslator.GetString(dynamicAdvantage.Position == 1
                                    ? AudiologyStringKeys.DisplayValue_On
                                    : AudiologyStringKeys.DisplayValue_Off),
                            });
                        }
                        else
                        {
                            // The combined row always ends with the Dynamic text, whatever the
                            // dynamic-advantage position.
                            memoryCharacteristics.Add(new MediumInfoCell()
                            {
                                type = AudiologyTranslator.GetString(AudiologyStringKeys.CircuitFeature_WindNoiseManagement),
                                value = string.Format(
                                    CultureInfo.CurrentCulture,
                                    "{0} {1}",
                                    wnmLevelDescription,
                                    wnmDynamic)
                            });
                        }
                    }

                    var fta = memory.Adjustments["FrequencyTranslationEnabled"];
                    if (fta != null)
                    {
                        var configCell = new MediumInfoCell();
                        configCell.type = AudiologyTranslator.GetString(AudiologyStringKeys.CircuitFeature_FrequencyTranslation);
                        // Off gives a single row. On adds up to two more rows, range first, then
                        // gain, each only if its adjustment exists.
                        if (fta.Position == 0)
                        {
                            configCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off);
                            memoryCharacteristics.Add(configCell);
                        }
                        else
                        {
                            configCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_On);
                            memoryCharacteristics.Add(configCell);

                            var ftaRange = memory.Adjustments["FrequencyTranslationRange"];
                            if (ftaRange != null)
                            {
                                configCell = new MediumInfoCell();
                                configCell.type = AudiologyTranslator.GetString(AudiologyStringKeys.FrequencyTranslationRangeAdjustment);
                                configCell.value = ftaRange.PerformanceString;
                                memoryCharacteristics.Add(configCell);
                            }

                            var ftaGain = memory.Adjustments["FrequencyTranslationGain"];
                            if (ftaGain != null)
                            {
                                configCell = new MediumInfoCell();
                                configCell.type = AudiologyTranslator.GetString(AudiologyStringKeys.FrequencyTranslationGainAdjustment);
                                configCell.value = ftaGain.PerformanceString;
                                memoryCharacteristics.Add(configCell);
                            }
                        }
                    }

                    // A null feature means no tinnitus row.
                    var tinnitus = memory.ParentInstrument.GetFeature<ITinnitusFeature>();
                    if (tinnitus != null)
                    {
                        MediumInfoCell tb = new MediumInfoCell();
                        tb.type = AudiologyTranslator.GetString(AudiologyStringKeys.TinnitusBeepToneTitle);
                        // The tinnitus row appears only when the stimulus is available. It shows
                        // On when the stimulus is also enabled and Off otherwise.
                        if ((tinnitus.GetMemoryController(memory.MemoryIndex).StimulusAvailable)
                            && (tinnitus.GetMemoryController(memory.MemoryIndex).StimulusEnabled))
                        {
                            tb.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_On);
                            memoryCharacteristics.Add(tb);
                        }
                        else if (tinnitus.GetMemoryController(memory.MemoryIndex).StimulusAvailable)
                        {
                            tb.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off);
                            memoryCharacteristics.Add(tb);
                        }
                    }

                    if (showAccessories)
                    {
                        // The retrieve-auto-streaming row is built only for Opal instruments. For
                        // other families the cell is created but never added.
                        MediumInfoCell retrieveAutoStreamingInfoCell = new MediumInfoCell();
                        retrieveAutoStreamingInfoCell.type = AudiologyTranslator.GetString(AudiologyStringKeys.TruLink_Retrieve_Auto_Streaming);
                        if (instrument.IsOpal())
                        {
                            var audioStreamingOverrideEnabled = memory.Adjustments["AudioStreamingOverrideEnabled"];
                            // The auto-streaming setting is an instrument adjustment, while the
                            // override is per memory.
                            var autoStreamingEnabled = instrument.Adjustments["AutoStreamingEnabled"];

                            // When auto-streaming is on for the whole instrument, each memory
                            // shows the auto-streaming-only label if its override is at position
                            // 0, and a dash otherwise. Otherwise the per-memory override decides
                            // the value, and auto-streaming memories show N/A.
                            if (autoStreamingEnabled != null && autoStreamingEnabled.Position == 1)
                            {
                                if (audioStreamingOverrideEnabled != null && audioStreamingOverrideEnabled.Position == 0)
                                {
                                    retrieveAutoStreamingInfoCell.value = instrument.GetTranslatedSynonym(Synonyms.AutoStreamingOnlyMemory);
                                }
                                else
                                {
                                    retrieveAutoStreamingInfoCell.value = "-";
                                }

                            }
                            else if (audioStreamingOverrideEnabled != null)
                            {
                                // Auto-streaming memories print N/A before the override position
                                // is read.
                                if (memory.IsAutoStreamingMemory)
                                {
                                    retrieveAutoStreamingInfoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.Config_N_A);
                                }
                                else if (audioStreamingOverrideEnabled.Position == 0)
                                {
                                    // Override position 0 is reported as On and any other position
                                    // as Off.
                                    retrieveAutoStreamingInfoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_On);
                                }
                                else
                                {
                                    retrieveAutoStreamingInfoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off);
                                }
                            }
                            else
                            {
                                retrieveAutoStreamingInfoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.Config_N_A);
                            }
                            memoryCharacteristics.Add(retrieveAutoStreamingInfoCell);
                        }
                    }

                    if (showAccessories)
                    {
                        // The per-memory microphone setting. Without it, no microphone row is
                        // added.
                        var audioStreamingMicrophoneEnabled = memory.Adjustments["AudioStreamingMicrophoneEnabledPerMemory"];

                        MediumInfoCell microphoneInfoCell = new MediumInfoCell();
                        microphoneInfoCell.type = AudiologyTranslator.GetString(AudiologyStringKeys.TruLink_External_Microphone_Memory_Setting);
                        if (audioStreamingMicrophoneEnabled != null)
                        {
                            // Telephone memories always report N/A for the external microphone,
                            // and auto-streaming memories report a dash, before the position is
                            // considered.
                            if (memory.MemoryEnvironment.IsAnyTypeOfTelephone())
                            {
                                microphoneInfoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.Config_N_A);
                            }
                            else if (audioStreamingMicrophoneEnabled.ParentMemory.IsAutoStreamingMemory)
                            {
                                microphoneInfoCell.value = "-"; // Accessory Stream Memory can not be disabled for this line when Boost is enabled.
                            }
                            else
                            {
                                if (audioStreamingMicrophoneEnabled.Enabled)
                                {
                                    // Positions 0 to 4 map to the five microphone options. Any
                                    // other position leaves the value null, but the cell is still
                                    // added.
                                    switch (audioStreamingMicrophoneEnabled.Position)
                                    {
                                        case 0:
                                            microphoneInfoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.UseDeviceMicrophoneInHearingAidMemory);
                                            break;

                                        case 1:
                                            microphoneInfoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.UseDeviceMicrophoneInMemory);
                                            break;

                                        case 2:
                                            microphoneInfoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.UseDeviceMicrophoneWithHaMic);
                                            break;

                                        case 3:
                                            microphoneInfoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.UseDeviceMicrophone_Only);
                                            break;

                                        case 4:
                                            microphoneInfoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                                            break;
                                    }
                                }
                                else
                                {
                                    microphoneInfoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.Off);
                                }
                            }
                            // Added whenever the microphone adjustment exists, including the
                            // telephone and auto-streaming cases.
                            memoryCharacteristics.Add(microphoneInfoCell);
                        }
                    }
                }
            }
            // Null only for a null memory. Otherwise it is a list, which is empty for
            // auto-streaming-process memories.
            return memoryCharacteristics;
        }

        /// <summary>
        /// Has the same copy semantics as CreateIndicatorTonesList: the array has maxCount slots, a
        /// longer list is truncated, and a null list returns null.
        /// </summary>
        private static MediumInfoCell[] CreateMediumInfoSetList(IEnumerable<MediumInfoCell> list, int maxCount)
        {
            MediumInfoCell[] mediumInfo = null;
            if (list != null)
            {
                mediumInfo = new MediumInfoCell[maxCount];
                mediumInfo.Initialize();
                var mediumInfoList = list.ToList();
                // Copies the smaller of the list count and maxCount. With maxCount equal to the
                // count, every row is kept.
                Array.Copy(mediumInfoList.ToArray(), mediumInfo, Math.Min(mediumInfoList.Count, maxCount));
            }

            return mediumInfo;
        }

        /// <summary>
        /// Builds a feature-by-memory grid. There is one FeatureInfoElement per distinct row title,
        /// and each has a slot per counted memory holding that memory's value. Titles come from
        /// environment rows and from characteristic rows in the separate-row layout.
        /// </summary>
        private static FeatureInfoElement[] CreateFeatureInfoSet(IAudiologyInstrument instrument, bool showAccessories)
        {
            List<FeatureInfoElement> features = new List<FeatureInfoElement>();

            // Auto-streaming memories are left out of both the count and the loop, so
            // memory_Instance indexes a dense array of memoryCount slots.
            int memoryCount = instrument.Memories.Count(memory => memory.MemoryEnvironment != MemoryEnvironment.AutoStreamingProcess);
            string memory_title = AudiologyTranslator.GetString(AudiologyStringKeys.Memory);
            // Shortens the localized word for "memory" to its first four characters plus "..."
            // when it is longer than 7 characters and there are more than 3 columns. For example,
            // a 9-character word becomes 4 characters followed by "...".
            if ((memory_title.Length > 7) && (memoryCount > 3))
            {
                memory_title = memory_title.Substring(0, 4) + "...";
            }

            // The column index into featureMemoryInfo. It counts only non-auto-streaming memories,
            // while the display name uses MemoryIndex.
            int memory_Instance = 0;
            // Item values are compared with these texts to choose a check mark or a dash.
            string strValueOn = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_On);
            string strValueOff = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off);

            // Row order, traced. Memory 1 lists A, B, C, giving rows A, B, C. Memory 2 lists A, D,
            // B, C. D is new and is inserted at index 1, giving A, D, B, C, and D's slot for
            // memory 1 stays null.
            foreach (var memory in instrument.Memories.Where(mem => (mem.MemoryEnvironment != MemoryEnvironment.AutoStreamingProcess)))
            {
                // Environment rows come first and characteristics second, so the first memory
                // fixes the initial row order.
                List<MediumInfoCell> memory_environment_characteristics = DataUtilities.GetMemoryEnvironmentsList(memory);
                memory_environment_characteristics.AddRange(GetMemoryCharacteristicsList(memory, instrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directional), showAccessories, instrument, separateFeaturesSection: true));

                foreach (MediumInfoCell item in memory_environment_characteristics)
                {
                    // A feature row is created the first time its name is seen. It is inserted at
                    // the item's position in the current memory's list, so the rows follow that
                    // memory's order. An insert index greater than features.Count would throw
                    // ArgumentOutOfRangeException.
                    if (features.Count(f => f.featureName == item.type) < 1)
                    {
                        // The row is sized for every counted memory. Slots for memories that lack
                        // the feature stay null.
                        features.Insert(memory_environment_characteristics.IndexOf(item), new FeatureInfoElement { featureName = item.type, featureMemoryInfo = new FeatureMemoryInfoElement[memoryCount] });
                    }
                    // For example, the title "Memo..." with MemoryIndex 1 gives "Memo... 2".
                    string memory_display_name = string.Format(CultureInfo.CurrentCulture, "{0} {1}", memory_title, (memory.MemoryIndex + 1));
                    // Auto-streaming memories swap that name for the synonym. Such memories reach
                    // this point only when their environment is not AutoStreamingProcess.
                    if (memory.IsAutoStreamingMemory)
                    {
                        memory_display_name = instrument.GetTranslatedSynonym(Synonyms.AutoStreamingOnlyMemory);
                    }
                    // Single relies on the row lookup above: there must be exactly one row per
                    // feature name. Two items with the same type in one memory's list write to the
                    // same slot, and the later item wins.
                    var featureElemenetToAddTo = features.Single(f => f.featureName == item.type);
                    // An Off value prints the dash string. An On value sets showCheckMark and
                    // keeps the On text. Any other value prints as it is.
                    featureElemenetToAddTo.featureMemoryInfo[memory_Instance] = new FeatureMemoryInfoElement()
                    {
                        memoryID = memory.MemoryIndex,
                        memoryName = memory_display_name,
                        value = item.value == strValueOff ? HardCodedStrings.DashString : item.value,
                        showCheckMark = item.value == strValueOn
                    };
                }
                // Advanced once per counted memory, after all of its items are placed.
                memory_Instance++;
            }

            // The filter runs only over the row objects. Null memory slots inside
            // featureMemoryInfo are kept.
            var validFeatures = features.Where(feature => feature != null).ToArray();
            foreach (var feature in validFeatures)
            {
                // Feature names longer than 31 characters are cut to 31 characters followed by
                // "...". For example, a 40-character name becomes 34 characters long.
                if (feature.featureName.Length > 31)
                {
                    feature.featureName = feature.featureName.Substring(0, 31) + "...";
                }
            }

            return validFeatures;
        }

        /// <summary>
        /// Builds one entry per memory, temporarily switching the instrument model's coupler, view
        /// mode and input stimulus so that per-memory values are read under a known display setup.
        /// When useDefaults is true, only the settings that have a default value are replaced,
        /// using the no-event setters, and only those are saved for restoring. When useDefaults is
        /// false, all three settings are saved and then forced to ERECD, EREG and the soundfield
        /// fixed-gain reference through the ordinary property setters. Returns null when the
        /// instrument is null.
        /// </summary>
        private static MemoryInfoElement[] CreateMemoriesInfoSet(IAudiologyInstrument instrument, bool useDefaults, Coupler? defaultCoupler, ViewMode? defaultViewMode, InputStimulus? defaultInputStimulus, bool showAccessories)
        {
            // Null only for a null instrument, in which case the model is never touched.
            List<MemoryInfoElement> memories = null;
            if (instrument != null)
            {
                // A null here means that setting was not changed, so the finally block leaves it
                // alone.
                Coupler? currentCoupler = null;
                ViewMode? currentViewMode = null;
                InputStimulus? currentInputStimulus = null;
                if (useDefaults)
                {
                    if (defaultCoupler.HasValue)
                    {
                        currentCoupler = instrument.Model.Coupler;
                        // Each old value is saved just before its write, so only settings that are
                        // actually replaced are restored.
                        instrument.Model.SetCouplerWithOutEvents(defaultCoupler.Value);
                    }

                    if (defaultViewMode.HasValue)
                    {
                        currentViewMode = instrument.Model.ViewMode;
                        instrument.Model.SetViewModeWithNoEvents(defaultViewMode.Value);
                    }

                    if (defaultInputStimulus.HasValue)
                    {
                        currentInputStimulus = instrument.Model.InputStimulus;
                        instrument.Model.SetInputStimulusWithOutEvents(defaultInputStimulus.Value);
                    }
                }
                else
                {
                    // Previous values are captured before the model is overwritten. Reversing
                    // these lines would restore the forced values instead of the user's.
                    currentCoupler = instrument.Model.Coupler;
                    currentViewMode = instrument.Model.ViewMode;
                    currentInputStimulus = instrument.Model.InputStimulus;
                    // The ordinary property setters are used here, unlike the no-event setters in
                    // the defaults branch.
                    instrument.Model.Coupler = Coupler.ERECD;
                    instrument.Model.ViewMode = ViewMode.EREG;
                    instrument.Model.InputStimulus = InputStimulus.SOUNDFIELD_FIXED_GAIN_REFERENCE;
                }

                // The finally block puts back every setting whose previous value was captured
                // above, even if building a memory entry throws. A setting left null was never
                // changed, so it is skipped.
                try
                {
                    string memType = AudiologyTranslator.GetString(AudiologyStringKeys.Memory);
                    memories = new List<MemoryInfoElement>();

                    // Evaluated once and used for every memory.
                    bool isDirectionalitySupported = instrument.Definition.SupportsCircuitFeature(CircuitFeatures.Directional);

                    // The Dsl and DslStereo families skip the channel-adjustment cells built
                    // below.
                    bool hasEarhookPlumbing = (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Dsl
                        || instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.DslStereo);

                    // Iterates all memories, auto-streaming ones included, unlike
                    // CreateFeatureInfoSet.
                    foreach (IMemory memory in instrument.Memories)
                    {
                        // characteristicList receives the padded rows. characteristicsList, inside
                        // the Topaz One block, collects the raw rows.
                        List<MediumInfoCell> characteristicList = new List<MediumInfoCell>();
                        MemoryInfoElement memoryInfo = new MemoryInfoElement();
                        // The element is added to the list before its fields are filled. A memory
                        // that fails the later conditions still produces an entry with only its
                        // ID, band and channel counts, and name.
                        memories.Add(memoryInfo);
                        memoryInfo.memoryID = memory.MemoryIndex;

                        if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsTopazOneProductFamily())
                        {
                            // Only Topaz One instruments set isEnabled. For other families it
                            // keeps its default value.
                            memoryInfo.isEnabled = (memory.MemoryEnvironment != MemoryEnvironment.AutoStreamingProcess);
                        }
                        memoryInfo.bandsCount = memory.Bands.Count;
                        memoryInfo.channelsCount = memory.Channels.Count;
                        // A disabled auto-streaming memory gets an empty name.
                        if (memory.IsAutoStreamingMemory)
                        {
                            if (memory.Enabled)
                            {
                                // An enabled auto-streaming memory is named with the translated
                                // auto-streaming synonym.
                                memoryInfo.memoryName = instrument.GetTranslatedSynonym(Synonyms.AutoStreamingOnlyMemory);
                            }
                            else
                            {
                                memoryInfo.memoryName = string.Empty;
                            }
                        }
                        else
                        {
                            // Non-streaming memories are named "<memory> N - <environment>" with N
                            // starting at 1.
                            memoryInfo.memoryName = string.Format(CultureInfo.InvariantCulture, "{0} {1} - {2}", memType, memory.MemoryIndex + 1, memory.CurrentEnvironmentName);
                        }
                        // Memories whose environment is AutoStreamingProcess stop here with only
                        // their ID, counts and name.
                        if (memory.MemoryEnvironment != MemoryEnvironment.AutoStreamingProcess)
                        {
                            // The current setting is formatted in the invariant culture, while the
                            // label is formatted in the current culture.
                            memoryInfo.currentSettings = string.Format(CultureInfo.CurrentCulture, "{0}  {1}", AudiologyTranslator.GetString(AudiologyStringKeys.CurrentSetting), memory.CurrentSettings.ToString(CultureInfo.InvariantCulture));
                            if (instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsTopazOneProductFamily())
                            {
                                List<MediumInfoCell> characteristicsList = new List<MediumInfoCell>();

                                characteristicsList.AddRange(DataUtilities.GetMemoryEnvironmentsList(memory));
                                // Called with the combined layout, because separateFeaturesSection
                                // defaults to false.
                                characteristicsList.AddRange(GetMemoryCharacteristicsList(memory, isDirectionalitySupported, showAccessories, instrument));

                                // Pads the characteristics list with empty cells up to the next
                                // even size, with a minimum of 6 and a maximum of 14. For example,
                                // 7 items become 8 and 11 items become 12. Lists of 4 or fewer
                                // items are kept unpadded. Lists of 15 or more items reach
                                // GetResizedArray with a size of 14, so Array.Resize drops the
                                // items after the 14th.
                                if (characteristicsList.Count > 12)
                                {
                                    characteristicList.AddRange(GetResizedArray(characteristicsList.ToArray(), 14));
                                }
                                else if (characteristicsList.Count > 10)
                                {
                                    characteristicList.AddRange(GetResizedArray(characteristicsList.ToArray(), 12));
                                }
                                else if (characteristicsList.Count > 8)
                                {
                                    characteristicList.AddRange(GetResizedArray(characteristicsList.ToArray(), 10));
                                }
                                else if (characteristicsList.Count > 6)
                                {
                                    characteristicList.AddRange(GetResizedArray(characteristicsList.ToArray(), 8));
                                }
                                else if (characteristicsList.Count > 4)
                                {
                                    characteristicList.AddRange(GetResizedArray(characteristicsList.ToArray(), 6));
                                }
                                else
                                {
                                    characteristicList.AddRange(characteristicsList);
                                }
                                // An empty list, which happens when both sources give nothing,
                                // stores null instead of an empty array.
                                memoryInfo.memoryInfoSets = (characteristicList.Count > 0) ? characteristicList.ToArray() : null;

                                // There is a single channels-info slot. Its adjustment array has
                                // one cell per channel, indexed by band index.
                                int channelsInfoArraySize = 1;
                                int chCount = memory.Channels.Count;
                                int channelsInfo_arr_index = 0;

                                // The single slot stays null when the condition below fails.
                                memoryInfo.channelsInfo = new ChannelsAdjustmentElement[channelsInfoArraySize];

                                // Channel cells are created only when the family has no earhook
                                // plumbing and the instrument lacks the channel-switch-count
                                // feature.
                                if (!hasEarhookPlumbing && !instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ChannelSwitchCount))
                                {
                                    memoryInfo.channelsInfo[channelsInfo_arr_index] = new ChannelsAdjustmentElement();
                                    // One SimpleInfoCell slot per channel. Slots whose index no
                                    // band uses stay null.
                                    memoryInfo.channelsInfo[channelsInfo_arr_index].channelAdjustment = new SimpleInfoCell[chCount];
                                    foreach (Band band in memory.Bands)
                                    {
                                        // Each band's BandIndex must be below chCount, the channel
                                        // count, or this indexing throws IndexOutOfRangeException.
                                        memoryInfo.channelsInfo[channelsInfo_arr_index].channelAdjustment[band.BandIndex] = new SimpleInfoCell();
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    // Restoring uses the no-event setters in both branches. This holds even when
                    // the settings were changed through the ordinary property setters in the
                    // useDefaults == false branch.
                    if (currentCoupler.HasValue)
                    {
                        instrument.Model.SetCouplerWithOutEvents(currentCoupler.Value);
                    }

                    if (currentViewMode.HasValue)
                    {
                        instrument.Model.SetViewModeWithNoEvents(currentViewMode.Value);
                    }

                    if (currentInputStimulus.HasValue)
                    {
                        instrument.Model.SetInputStimulusWithOutEvents(currentInputStimulus.Value);
                    }
                }
            }

            // The null-conditional keeps a null result for a null instrument. Otherwise the array
            // holds one entry per memory.
            return memories?.ToArray();
        }

        /// <summary>
        /// Resizes the array to newSize and fills every null slot with a new T. If newSize is
        /// larger, the new trailing slots become default objects. If it is smaller, the trailing
        /// items are cut off.
        /// </summary>
        private static T[] GetResizedArray<T>(T[] array, int newSize) where T : class, new()
        {
            // Resize keeps the first items, up to the smaller of the old and new sizes, in an
            // array of newSize. For example, a 7-item array resized to 8 keeps its 7 items and
            // gains one null slot, which the loop fills.
            Array.Resize(ref array, newSize);
            for (int index = 0; index < array.Length; index++)
            {
                // Null items already present in the source are filled as well, not only the new
                // slots.
                if (array[index] == null)
                {
                    // The new() constraint guarantees a parameterless constructor for T.
                    array[index] = new T();
                }
            }
            return array;
        }

        /// <summary>
        /// Any status without a case throws ArgumentException.
        /// </summary>
        private static string GetSelfCheckStatusText(SelfCheckStatus status)
        {
            switch (status)
            {
                case SelfCheckStatus.BaselineExistsButNoResults:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.SelfCheck_Status_BaselineButNoTest);
                case SelfCheckStatus.Fail:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Fail);
                case SelfCheckStatus.NoBaselineExists:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.SelfCheck_Status_NoBaseline);
                case SelfCheckStatus.Pass:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Pass);
                case SelfCheckStatus.Unavailable:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.SelfCheck_Status_Unavailable);
                case SelfCheckStatus.Active:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.Reminder_Active);
                default:
                    // The parameter name is passed as the second argument of ArgumentException.
                    throw new ArgumentException("Invalid enum value", "status");
            }
        }

        /// <summary>
        /// A supported instrument with no baseline gives NoBaselineExists. A baseline with one of
        /// the four listed completed states gives Active. Every other case, including other
        /// completed states, gives Unavailable.
        /// </summary>
        private static SelfCheckStatus GetSelfCheckStatus(IAudiologyInstrument instrument)
        {
            // Perform a check to determine if self check is supported
            if (instrument != null && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics))
            {
                ISelfDiagnostics selfDiagnostics = instrument.SelfDiagnostics;
                // Without a captured baseline, the status is NoBaselineExists whatever the
                // completed state is.
                if (selfDiagnostics.BaselineCaptured)
                {
                    DiagnosticsCompletedState completedState = selfDiagnostics.DiagnosticsCompletedState;
                    switch (completedState)
                    {
                        case DiagnosticsCompletedState.MicroControllerTestAndAmericanConfigurationPass:
                        case DiagnosticsCompletedState.NormalUsage:
                        case DiagnosticsCompletedState.SelfCheckResultsExpired:
                        case DiagnosticsCompletedState.ManualInitialTestFailed:
                            // These four completed states all count as Active, including a failed
                            // manual initial test and expired results.
                            return SelfCheckStatus.Active;

                        default:
                            // Any other completed state falls through to Unavailable.
                            break;
                    }
                }
                else
                {
                    return SelfCheckStatus.NoBaselineExists;
                }
            }

            // Also reached for a null instrument or one without the self-diagnostics feature.
            return SelfCheckStatus.Unavailable;
        }

        #endregion

        #region nested classes

        /// <summary>
        /// Base class for the section builders. Build returns null instead of an empty array when
        /// no row applies.
        /// </summary>
        private abstract class InstrumentDataContextBase
        {
            /// <summary>
            /// Set once in the constructor and shared by every row getter of a derived class.
            /// </summary>
            protected readonly IAudiologyInstrument _instrument;

            protected InstrumentDataContextBase(IAudiologyInstrument instrument)
            {
                _instrument = instrument;
            }

            public abstract MediumInfoCell[] Build();
        }


        /// <summary>
        /// Builds the control rows for the instrument. Each getter returns null when its row does
        /// not apply, and Build removes those nulls.
        /// </summary>
        private class InstrumentConfigurationDataContext
            : InstrumentDataContextBase
        {
            /// <summary>
            /// Captured at construction. GetVCPosition uses it to choose between the BTE and ITE
            /// label tables.
            /// </summary>
            private readonly ProductType _ProductType;
            /// <summary>
            /// The gain adjustment whose taper size and position give the analog knob label.
            /// </summary>
            private readonly IAdjustment _GainAdjustment;

            public InstrumentConfigurationDataContext(IAudiologyInstrument instrument)
                : base(instrument)
            {
                _ProductType = _instrument.Definition.AudiologyInstrumentConfig.ProductType;
                _GainAdjustment = _instrument.VolumeControlManager.GainAdjustment;

                // IsTopazOrGreater is true for the TopazOneStereo and OpalStellar groups only.
                IsTopaz = _instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.TopazOneStereo;
                IsOpal = _instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.OpalStellar;
                IsTopazOrGreater = IsTopaz || IsOpal;
            }

            /// <summary>
            /// IsTopaz and IsOpal only feed IsTopazOrGreater.
            /// </summary>
            private bool IsTopaz { get; }
            private bool IsOpal { get; }

            private bool IsTopazOrGreater { get; }

            /// <summary>
            /// The Hydra and Jaguar families get no volume-control-type row.
            /// </summary>
            private MediumInfoCell GetVCType()
            {
                if ((_instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsHydraProductFamily()) || (_instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily()))
                {
                    return null;
                }

                MediumInfoCell ret_vc_type = null;
                // No type row is written for push-button, digital cycle-switch, digital switch or
                // digital rotary controls.
                if ((_instrument.VolumeControlManager.VolumeControlType != PhysicalVolumeControlType.PushButton)
                    && (_instrument.VolumeControlManager.VolumeControlType != PhysicalVolumeControlType.DigitalCycleSwitch)
                    && (_instrument.VolumeControlManager.VolumeControlType != PhysicalVolumeControlType.DigitalSwitch)
                    && (_instrument.VolumeControlManager.VolumeControlType != PhysicalVolumeControlType.Digital))
                {
                    ret_vc_type = new MediumInfoCell();
                    ret_vc_type.type = GetConfigurationName(FittingReportConfiguration.VolumeControlType);

                    // None prints not-available. Otherwise the digital rotary check comes before
                    // the analog one, and if neither is enabled the row prints Off.
                    if (_instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.None)
                    {
                        ret_vc_type.value = AudiologyTranslator.GetString(AudiologyStringKeys.Config_NOT_AVAILABLE);
                    }
                    else if (_instrument.UserControlManager.IsDigitalRotaryVolumeControlEnabled)
                    {
                        ret_vc_type.value = AudiologyTranslator.GetString(AudiologyStringKeys.Config_Digital_Rotary);
                    }
                    else if (_instrument.UserControlManager.IsAnalogRotaryVolumeControlEnabled)
                    {
                        ret_vc_type.value = AudiologyTranslator.GetString(AudiologyStringKeys.Config_Analog_Rotary);
                    }
                    else
                    {
                        ret_vc_type.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off);
                    }
                }
                return ret_vc_type;
            }

            private MediumInfoCell GetStepSize()
            {
                MediumInfoCell ret_vc_step_size = null;

                // Analog rotary controls have no step-size row. Their knob position is reported by
                // GetVCPosition instead.
                if (_instrument.VolumeControlManager.VolumeControlType != PhysicalVolumeControlType.Analog)
                {
                    if (!_instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsHydraProductFamily() &&
                        !_instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily())
                    {
                        ret_vc_step_size = new MediumInfoCell();
                        ret_vc_step_size.type = GetConfigurationName(FittingReportConfiguration.VolumeControlStepSize);
                        // N/A is the default, and it stays when no volume control is enabled.
                        ret_vc_step_size.value = AudiologyTranslator.GetString(AudiologyStringKeys.Config_N_A);
                        if (_instrument.VolumeControlManager.IsAnyVolumeControlEnabled)
                        {
                            if (_instrument.Adjustments[HardCodedStrings.VolumeControlStepSize] != null)
                            {
                                // The step size is read from the taper at the current position and
                                // truncated to whole dB. For example, a taper value of 2.5 prints
                                // "2dB". The taper must be a List<double>, or the cast throws.
                                ret_vc_step_size.value = string.Format(CultureInfo.CurrentCulture, "{0}dB",
                                    (int)((List<double>)_instrument.Adjustments[HardCodedStrings.VolumeControlStepSize].Taper)[_instrument.Adjustments[HardCodedStrings.VolumeControlStepSize].Position]);
                            }
                            else
                            {
                                // Without the step-size adjustment, the manager's StepSize is
                                // printed with the same "dB" suffix.
                                ret_vc_step_size.value = string.Format(CultureInfo.CurrentCulture, "{0}dB", _instrument.VolumeControlManager.StepSize);
                            }
                        }
                    }
                }

                return ret_vc_step_size;
            }

            /// <summary>
            /// The reserve-gain row. The Hydra and Jaguar families get none.
            /// </summary>
            private MediumInfoCell GetReserveGain()
            {
                if (_instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsHydraProductFamily() ||
                    _instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily())
                {
                    return null;
                }

                MediumInfoCell ret_vc_reserve_gain = null;

                // Without a physical control, the reserve gain row appears as N/A only when the
                // firmware is known. With a control that is disabled and unknown firmware, the row
                // is dropped.
                if (_instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.None)
                {
                    if (_instrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Unknown)
                    {
                        ret_vc_reserve_gain = new MediumInfoCell();
                        ret_vc_reserve_gain.type = GetConfigurationName(FittingReportConfiguration.ReserveGain);
                        ret_vc_reserve_gain.value = AudiologyTranslator.GetString(AudiologyStringKeys.Config_N_A);
                    }
                }
                else
                {
                    ret_vc_reserve_gain = new MediumInfoCell();
                    ret_vc_reserve_gain.type = GetConfigurationName(FittingReportConfiguration.ReserveGain);
                    ret_vc_reserve_gain.value = AudiologyTranslator.GetString(AudiologyStringKeys.Config_N_A);
                    if (_instrument.VolumeControlManager.IsAnyVolumeControlEnabled)
                    {
                        // An enabled control prints the instrument-wide reserve gain in the
                        // current culture.
                        ret_vc_reserve_gain.value = _instrument.InstrumentReserveGain.ToString(CultureInfo.CurrentCulture);
                    }
                    else if (_instrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Unknown)
                    {
                        return null;
                    }
                }
                return ret_vc_reserve_gain;
            }

            /// <summary>
            /// The telecoil row, present when the manager exposes a T2 enable adjustment.
            /// </summary>
            private MediumInfoCell GetTouchTone()
            {
                MediumInfoCell ret_touch_tone = null;
                if (_instrument.VolumeControlManager.T2EnableAdjustment != null)
                {
                    ret_touch_tone = new MediumInfoCell();
                    ret_touch_tone.type = GetConfigurationName(FittingReportConfiguration.T2);
                    ret_touch_tone.value = (_instrument.VolumeControlManager.IsT2Enabled ? AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_On) : AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off));
                }
                return ret_touch_tone;
            }

            private MediumInfoCell GetVCPosition()
            {
                MediumInfoCell ret_vc_position = null;
                if (_instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.Analog)
                {
                    ret_vc_position = new MediumInfoCell();
                    ret_vc_position.type = GetConfigurationName(FittingReportConfiguration.VolumeControlPosition);
                    // Defaults to N/A. It stays N/A when the analog rotary is disabled, when the
                    // product type is not Topaz-or-greater, BTE or ITE, or when the position is
                    // outside 0 to 15.
                    string positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.Config_N_A);
                    if (_instrument.UserControlManager.IsAnalogRotaryVolumeControlEnabled)
                    {
                        // Topaz-or-greater families use the BTE label table whatever their product
                        // type.
                        if (IsTopazOrGreater || _ProductType == ProductType.Bte)
                        {
                            // Only 16-position tapers are supported, and the 16 positions map onto
                            // 8 labels. For example, BTE positions 1 and 2 map to label 2. Any
                            // other taper size throws AudiologyException.
                            if (((List<double>)_GainAdjustment.Taper).Count == 16)
                            {
                                // Position 6 maps to label 4, and position 15 maps to label 8.
                                // Label 1 has only position 0, and label 8 has three positions.
                                switch (_GainAdjustment.Position)
                                {
                                    case 0:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.RotaryControlPosition_1);
                                        break;
                                    case 1:
                                    case 2:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.RotaryControlPosition_2);
                                        break;
                                    case 3:
                                    case 4:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.RotaryControlPosition_3);
                                        break;
                                    case 5:
                                    case 6:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.RotaryControlPosition_4);
                                        break;
                                    case 7:
                                    case 8:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.RotaryControlPosition_5);
                                        break;
                                    case 9:
                                    case 10:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.RotaryControlPosition_6);
                                        break;
                                    case 11:
                                    case 12:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.RotaryControlPosition_7);
                                        break;
                                    case 13:
                                    case 14:
                                    case 15:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.RotaryControlPosition_8);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Cannot figure out custom VC labels for a taper with {0} positions.", ((List<double>)_GainAdjustment.Taper).Count));
                            }
                        }
                        else if (_ProductType == ProductType.ITE)
                        {
                            if (((List<double>)_GainAdjustment.Taper).Count == 16)
                            {
                                // ITE labels run in reverse. For example, positions 0 and 1 map to
                                // label 8 and positions 14 and 15 map to label 2. No position maps
                                // to label 1.
                                switch (_GainAdjustment.Position)
                                {
                                    case 0:
                                    case 1:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.ITERotaryControlPosition_8);
                                        break;
                                    case 2:
                                    case 3:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.ITERotaryControlPosition_7);
                                        break;
                                    case 4:
                                    case 5:
                                    case 6:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.ITERotaryControlPosition_6);
                                        break;
                                    case 7:
                                    case 8:
                                    case 9:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.ITERotaryControlPosition_5);
                                        break;
                                    case 10:
                                    case 11:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.ITERotaryControlPosition_4);
                                        break;
                                    case 12:
                                    case 13:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.ITERotaryControlPosition_3);
                                        break;
                                    case 14:
                                    case 15:
                                        positionValue = AudiologyTranslator.GetString(AudiologyStringKeys.ITERotaryControlPosition_2);
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Cannot figure out custom VC labels for a taper with {0} positions.", ((List<double>)_GainAdjustment.Taper).Count));
                            }
                        }
                    }
                    // For families outside the analog branch this method returns null, so Build
                    // drops the row.
                    ret_vc_position.value = positionValue;
                }
                return ret_vc_position;
            }
            /// <summary>
            /// The order of the Add calls sets the order of the rows in the report.
            /// </summary>
            public override MediumInfoCell[] Build()
            {
                List<MediumInfoCell> configurationElements = new List<MediumInfoCell>();
                // GetVCType comes first and the telecoil row last. The rocker, push-button and
                // cap-switch rows come from the shared builder, each called with its flag set to
                // true.
                configurationElements.Add(GetVCType());
                configurationElements.Add(CommonXmlStringBuilderMethods.GetRockerSwitchConfiguration(_instrument, true));
                configurationElements.Add(CommonXmlStringBuilderMethods.GetPushButtonConfiguration(_instrument, true));
                configurationElements.Add(CommonXmlStringBuilderMethods.GetCapSwitchMode(_instrument, true));
                configurationElements.Add(GetVCPosition());
                configurationElements.Add(GetStepSize());
                configurationElements.Add(GetReserveGain());
                configurationElements.Add(GetTouchTone());
                // Getters signal a row that does not apply by returning null, and those nulls are
                // removed here before the array is made.
                configurationElements.RemoveAll(info => info == null);

                return configurationElements.Count != 0 ? configurationElements.ToArray() : null;
            }
        }

        /// <summary>
        /// The ear-to-ear section, used only for OpalStellar instruments.
        /// </summary>
        private class InstrumentConfigurationEarToEarDataContext
            : InstrumentDataContextBase
        {

            public InstrumentConfigurationEarToEarDataContext(IAudiologyInstrument instrument)
                : base(instrument)
            {
            }

            /// <summary>
            /// Position 0 is Off and any other position is On. Returns null when the named
            /// adjustment is missing.
            /// </summary>
            private MediumInfoCell CreateMediumInfoCellFromAdjustmentName(string adjustmentName, string mediumInfoCellType)
            {
                MediumInfoCell infoCell = null;
                if (_instrument.Adjustments[adjustmentName] != null)
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = mediumInfoCellType;
                    // Position 0 is Off and any other position is On.
                    infoCell.value = _instrument.Adjustments[adjustmentName].Position == 0 ? AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off) : AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_On);
                }
                return infoCell;
            }

            /// <summary>
            /// Always returns a cell. The caller decides whether the row applies.
            /// </summary>
            private MediumInfoCell CreateMediumInfoCellFromAdjustmentPosition(bool enabled, string mediumInfoCellType)
            {
                MediumInfoCell infoCell = new MediumInfoCell();
                infoCell.type = mediumInfoCellType;
                infoCell.value = !enabled ? AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off) : AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_On);
                return infoCell;
            }

            public override MediumInfoCell[] Build()
            {
                List<MediumInfoCell> configurationElements = new List<MediumInfoCell>();

                // Each ear-to-ear row appears only when some gesture can take that function. It
                // shows On when such a gesture is set to the function with its E2E flag set.
                bool hasVCForE2E = _instrument.UserControlManager.GestureAdjustments.Any(gesture => gesture.SupportsBeingSetToVolumeControl);
                if (hasVCForE2E)
                {
                    bool isVCForE2EEnable = _instrument.UserControlManager.GestureAdjustments.Any(gesture => gesture.PositionAsUserControlFunction.IsVolumeControl() && gesture.IsE2EAdjustmentSet);
                    configurationElements.Add(CreateMediumInfoCellFromAdjustmentPosition(isVCForE2EEnable, AudiologyTranslator.GetString(AudiologyStringKeys.E2E_VolumeControl)));
                }

                bool hasMemoryForE2E = _instrument.UserControlManager.GestureAdjustments.Any(gesture => gesture.SupportsBeingSetToMemory);
                if (hasMemoryForE2E)
                {
                    bool isMemoryForE2EEnable = _instrument.UserControlManager.GestureAdjustments.Any(gesture => gesture.PositionAsUserControlFunction.IsMemoryChange() && gesture.IsE2EAdjustmentSet);
                    configurationElements.Add(CreateMediumInfoCellFromAdjustmentPosition(isMemoryForE2EEnable, AudiologyTranslator.GetString(AudiologyStringKeys.E2E_MemoryChange)));
                }

                bool hasMuteForE2E = _instrument.UserControlManager.GestureAdjustments.Any(gesture => gesture.SupportsBeingSetToMute);
                if (hasMuteForE2E)
                {
                    bool isMuteForE2EEnable = _instrument.UserControlManager.GestureAdjustments.Any(gesture => gesture.PositionAsUserControlFunction.IsMuteToggle() && gesture.IsE2EAdjustmentSet);
                    configurationElements.Add(CreateMediumInfoCellFromAdjustmentPosition(isMuteForE2EEnable, AudiologyTranslator.GetString(AudiologyStringKeys.E2E_MuteToggle)));
                }

                // The self-check ear-to-ear row depends only on its adjustment existing, not on
                // any gesture.
                configurationElements.Add(CreateMediumInfoCellFromAdjustmentName(HardCodedStrings.E2ESelfCheckInitializationEnabled, AudiologyTranslator.GetString(AudiologyStringKeys.E2E_SelfCheck)));

                configurationElements.RemoveAll(info => info == null);

                return configurationElements.Count != 0 ? configurationElements.ToArray() : null;
            }
        }

        /// <summary>
        /// The binaural-processing section, built for Opal instruments.
        /// </summary>
        private class InstrumentConfigurationBinauralProcessingDataContext
            : InstrumentDataContextBase
        {
            public InstrumentConfigurationBinauralProcessingDataContext(IAudiologyInstrument instrument)
                : base(instrument)
            {
            }

            /// <summary>
            /// Uses the same Off/On mapping as the ear-to-ear helper: position 0 is Off, and any
            /// other position is On.
            /// </summary>
            private MediumInfoCell CreateMediumInfoCell(string adjustmentName, string mediumInfoCellType)
            {
                MediumInfoCell infoCell = null;
                if (_instrument.Adjustments[adjustmentName] != null)
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = mediumInfoCellType;
                    infoCell.value = _instrument.Adjustments[adjustmentName].Position == 0 ? AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off) : AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_On);
                }
                return infoCell;
            }

            public override MediumInfoCell[] Build()
            {
                List<MediumInfoCell> configurationElements = new List<MediumInfoCell>();

                // Each binaural row is added only when its adjustment exists.
                configurationElements.Add(CreateMediumInfoCell(HardCodedStrings.E2EDynamicDirectionalityEnabled, AudiologyTranslator.GetString(AudiologyStringKeys.MemorySettingsForCat_CircuitFeature_DynamicDirectionality)));

                // The machine-noise label depends on whether the sensitivity-setting feature is
                // present.
                string machineNoiseText = (_instrument.Has(AudiologyFeature.MachineNoiseSensitivitySetting)) ? AudiologyTranslator.GetString(AudiologyStringKeys.TruLink_MachineNoiseReduction) : AudiologyTranslator.GetString(AudiologyStringKeys.MemorySettingsForCat_CircuitFeature_MachineNoise);
                // The row is absent when the machine-noise adjustment is missing, whichever label
                // was chosen.
                configurationElements.Add(CreateMediumInfoCell(HardCodedStrings.E2EMachineNoiseEnabled, machineNoiseText));

                configurationElements.Add(CreateMediumInfoCell(HardCodedStrings.E2EWindNoiseManagementEnabled, AudiologyTranslator.GetString(AudiologyStringKeys.WindManagement)));

                configurationElements.Add(CreateMediumInfoCell(HardCodedStrings.E2EMusicAdaptationEnabled, AudiologyTranslator.GetString(AudiologyStringKeys.MemorySettingsForCat_CircuitFeature_MusicAdaptation)));

                configurationElements.RemoveAll(info => info == null);

                return configurationElements.Count != 0 ? configurationElements.ToArray() : null;
            }
        }

        /// <summary>
        /// The accessories section: remote control, special feature and audio streaming, in that
        /// order.
        /// </summary>
        private class InstrumentConfigurationAccessoriesDataContext
            : InstrumentDataContextBase
        {
            public InstrumentConfigurationAccessoriesDataContext(IAudiologyInstrument instrument)
                : base(instrument)
            {

            }

            /// <summary>
            /// The remote control row is always added. Unified takes precedence over Standard, and
            /// Off is used when neither adjustment exists or both are at position 0.
            /// </summary>
            private MediumInfoCell GetRemoteControl()
            {
                MediumInfoCell infoCell = null;
                var remoteControlEnabled = _instrument.Adjustments["RemoteControlEnabled"];
                var cellPhoneControlEnabled = _instrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"];

                infoCell = new MediumInfoCell();
                infoCell.type = AudiologyTranslator.GetString(AudiologyStringKeys.REMOTE_CONTROL);

                if (remoteControlEnabled != null && remoteControlEnabled.Position != 0)
                {
                    infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Unified);
                }
                else if (cellPhoneControlEnabled != null && cellPhoneControlEnabled.Position != 0)
                {
                    infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Standard);
                }
                else
                {
                    infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off);
                }

                return infoCell;
            }

            /// <summary>
            /// The special-feature row. It is absent when the RemoteControlSpecialFeature
            /// adjustment is missing.
            /// </summary>
            private MediumInfoCell GetSpecialFeature()
            {
                var specialFeature = _instrument.Adjustments["RemoteControlSpecialFeature"];

                if (specialFeature == null)
                {
                    return null;
                }

                // Only position 1 counts as enabled here. This differs from GetRemoteControl,
                // which treats any non-zero position as enabled.
                var isRemoteControlEnabled = new List<IAdjustment>() {
                     _instrument.Adjustments["CellPhoneEntertainmentDeviceEnabled"],
                     _instrument.Adjustments["RemoteControlEnabled"] }.Any(adj => adj != null && adj.Position == 1);

                // When neither remote-control adjustment is at position 1, the value is the
                // ReminderOnDateSelect translated text instead of the feature's performance
                // string.
                MediumInfoCell infoCell = new MediumInfoCell()
                {
                    type = AudiologyTranslator.GetString(AudiologyStringKeys.MemorySettingsForCat_CircuitFeature_SpecialFeature),
                    value = (isRemoteControlEnabled) ? _instrument.Adjustments["RemoteControlSpecialFeature"].PerformanceString : AudiologyTranslator.GetString(AudiologyStringKeys.ReminderOnDateSelect)
                };
                return infoCell;
            }


            private MediumInfoCell GetAudioStreaming()
            {
                MediumInfoCell infoCell = null;
                var enabledAdjustment = _instrument.Adjustments["AudioStreamingEnabled"];
                var modeAdjustment = _instrument.Adjustments["AudioStreamingMode"];

                // Without the enabled adjustment, the audio-streaming row is absent.
                if (enabledAdjustment != null)
                {
                    infoCell = new MediumInfoCell();
                    infoCell.type = AudiologyTranslator.GetString(AudiologyStringKeys.MemorySettingsForCat_AudioStreaming);

                    // If we're not enabled, might as well assign this value and be done with it.
                    if (enabledAdjustment.Position == 0)
                    {
                        infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.DisplayValue_Off);
                    }
                    else
                    {
                        // When streaming is enabled but no mode adjustment exists, the row is
                        // dropped. Modes other than 0 and 1 print their own performance string.
                        if (modeAdjustment != null)
                        {
                            if (modeAdjustment.Position == 0)
                            {
                                infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.TruLink_Stream_Every_Memory);
                            }
                            else if (modeAdjustment.Position == 1)
                            {
                                infoCell.value = AudiologyTranslator.GetString(AudiologyStringKeys.TruLink_Stream_Memory_Independent);
                            }
                            else
                            {
                                infoCell.value = modeAdjustment.PerformanceString;
                            }
                        }
                        else
                        {
                            return null;
                        }
                    }
                }

                return infoCell;
            }

            public override MediumInfoCell[] Build()
            {
                List<MediumInfoCell> configurationElements = new List<MediumInfoCell>();
                // Remote control comes first. Its getter never returns null, so this section
                // always has at least one row and Build never returns null.
                configurationElements.Add(GetRemoteControl());
                configurationElements.Add(GetSpecialFeature());
                configurationElements.Add(GetAudioStreaming());
                configurationElements.RemoveAll(info => info == null);

                return configurationElements.Count != 0 ? configurationElements.ToArray() : null;
            }
        }

        #endregion
    }
}
