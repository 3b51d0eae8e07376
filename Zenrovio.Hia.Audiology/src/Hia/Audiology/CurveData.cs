/*
 * Supplies acoustic correction curves (RECD, REUG, MLE, tubing, offsets) and fixed-length limit
 * tables to the fitting code. The data comes from XML files, from DSLv5 and NAL wrapper calls, or
 * from curves carried on the request metadata. Public getters choose a source by fitting formula,
 * firmware and style, and most of them end in CreateCurveFromXMLFile. That method matches each
 * Curve element's filter children against the request object's public properties by reflection,
 * and falls back to a single unfiltered default curve when nothing matches. BuildOutputCurve then
 * parses the chosen text, adds any tubing correction and converts the result to the caller's
 * frequency keys. Each file's root element is loaded lazily and cached per instance; the
 * CurveBasedData flag is shared state that the limit getters clear for one lookup so the data
 * comes back as raw values.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Zenrovio.Framework;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Nl1Wrapper;
using Zenrovio.Hia.Audiology.NL2Wrapper;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// Each instance keeps its own cached XML roots, its own caching switch read when it is
    /// constructed, and an optional data directory, so separate instances never share loaded data.
    /// </summary>
    public class CurveData
    {
        /// <summary>
        /// File names of the curve data sets. Each is resolved by GetFullPathForFile when its
        /// accessor first loads it, so a file that is never requested is never opened.
        /// </summary>
        private const string RECD_FILE_NAME = "RECDData.xml";
        private const string IDC_FILE_NAME = "IDCData.xml";
        private const string VENT_OUT_FILE_NAME = "VentOutData.xml";
        private const string VENT_IN_FILE_NAME = "VentInData.xml";

        /// <summary>
        /// Root element names expected inside the files. OpenDataElement returns the document's
        /// root only when its name equals one of these, so each file's root must carry exactly the
        /// paired name.
        /// </summary>
        private const string VENT_OUT_DATA_NAME = "VentOutData";
        private const string VENT_IN_DATA_NAME = "VentInData";
        private const string IDC_DATA_NAME = "IDCData";
        private const string RECD_DATA_NAME = "RECDData";

        private const string REUG_FILE_NAME = "REUGData.xml";
        private const string REUG_DATA_NAME = "REUGData";

        private const string MLE_FILE_NAME = "MLEData.xml";
        private const string MLE_DATA_NAME = "MLEData";

        private const string MLE_CONSOLIDATED_FILE_NAME = "MLEConsolidatedData.xml";
        private const string MLE_CONSOLIDATED_DATA_NAME = "MLEConsolidatedData";

        private const string MLE_INSERT_TO_MOLD_FILE_NAME = "InsertToMoldData.xml";
        private const string MLE_INSERT_TO_MOLD_DATA_NAME = "InsertToMoldData";

        private const string TAF_FILE_NAME = "TubeAttenuationFactorData.xml";
        private const string TAF_DATA_NAME = "TAFData";

        private const string ESTAT_B_FILE_NAME = "ESTAT_BData.xml";
        private const string ESTAT_B_DATA_NAME = "ESTAT_BData";

        private const string ESTAT_M_FILE_NAME = "ESTAT_MData.xml";
        private const string ESTAT_M_DATA_NAME = "ESTAT_MData";

        private const string MUSIC_B_FILE_NAME = "Music_BData.xml";
        private const string MUSIC_B_DATA_NAME = "Music_BData";

        private const string MUSIC_M_FILE_NAME = "Music_MData.xml";
        private const string MUSIC_M_DATA_NAME = "Music_MData";

        private const string NAL_TUBING_FILE_NAME = "NALTubingData.xml";
        private const string NAL_TUBING_DATA_NAME = "NALTubingData";

        private const string MUSIC_INPUT_FILE_NAME = "MusicInput.xml";
        private const string MUSIC_INPUT_DATA_NAME = "MusicInputData";

        private const string OFFSET_FILE_NAME = "OffsetData.xml";
        private const string OFFSET_DATA_NAME = "OffsetData";

        private const string HIGH_FREQ_ROLL_OFF_FILE_NAME = "HighFreqRollOffData.xml";
        private const string HIGH_FREQ_ROLL_OFF_DATA_NAME = "HighFreqRollOffData";

        // contains the steepness of the high frequency roll off curve based on firmware (14 and 15),
        // used for insertion gains
        private const string HIGH_FREQ_ROLL_OFF_INSERTION_GAIN_FILE_NAME = "HighFreqRollOffInsertionGainData.xml";

        /// <summary>
        /// Read only by GetMusicOffsetMultipliersFromXml, which deserializes the whole file into an
        /// object instead of loading an element for filter matching.
        /// </summary>
        private const string MUSIC_OFFSET_MULTIPLIERS_FILE_NAME = "MusicOffsetMultiplierData.xml";

        /// <summary>
        /// The standard and twenty-four-channel limit files share one root element name;
        /// GetBestFitOCLLimit chooses between them by firmware.
        /// </summary>
        private const string BEST_FIT_OCL_LIMITS_FILE_NAME = "BestFitOCLLimitsData.xml";
        private const string BEST_FIT_OCL_LIMITS_TWENTY_FOUR_CHANNEL_FILE_NAME = "BestFitOCLLimitsDataTwentyFourChannel.xml";
        private const string BEST_FIT_OCL_LIMITS_DATA_NAME = "BestFitOCLLimitsData";

        private const string DISTORTION_GAIN_LIMIT_FILE_NAME = "DistortionGainLimitsData.xml";
        private const string DISTORTION_GAIN_LIMIT_DATA_NAME = "DistortionGainLimitsData";
        private const string FREQUENCY_TRANSLATION_ON_GAIN_DISTORTION_LIMIT_FILE_NAME = "DistortionGainLimitsFreqTransData.xml";
        private const string FREQUENCY_TRANSLATION_ON_GAIN_DISTORTION_LIMIT_DATA_NAME = "DistortionGainLimitsFreqTransData";

        private const string NOISE_GAIN_LIMIT_FILE_NAME = "NoiseGainLimitsData.xml";
        private const string NOISE_GAIN_LIMIT_DATA_NAME = "NoiseGainLimitsData";
        private const string FREQUENCY_TRANSLATION_ON_NOISE_GAIN_LIMIT_FILE_NAME = "NoiseGainLimitsFreqTransData.xml";
        private const string FREQUENCY_TRANSLATION_ON_NOISE_GAIN_LIMIT_DATA_NAME = "NoiseGainLimitsFreqTransData";

        private const string CROS_GAIN_LIMIT_FILE_NAME = "CrosGainLimitsData.xml";
        private const string CROS_GAIN_LIMIT_DATA_NAME = "CrosGainLimitsData";

        private const string MODEL_MODIFICATION_OFFSET_FILE_NAME = "ModelModificationOffsetData.xml";
        private const string MODEL_MODIFICATION_OFFSET_DATA_NAME = "ModelModificationOffsetData";

        /// <summary>
        /// Names the matcher treats specially: Data and Freqs hold the curve text, and every other
        /// child of a Curve element is a filter compared against a property of the request object.
        /// </summary>
        private const string CURVE_ELEMENT_NAME = "Curve";
        private const string DATA_ELEMENT_NAME = "Data";
        private const string FREQUENCIES_ELEMENT_NAME = "Freqs";
        /// <summary>
        /// Filters with these three names still have to match, but they are not counted, so a curve
        /// whose only filters use these names is treated as the default curve when they match.
        /// </summary>
        private const string FIRMWARE_ELEMENT_NAME = "Firmware";
        private const string PRODUCT_FAMILY_GROUP_ELEMENT_NAME = "ProductFamilyGroup";
        private const string PRODUCT_FAMILY_ELEMENT_NAME = "ProductFamily";

        private const string NON_ACOUSTIC_INPUT_FILTER_DATA_FILE_NAME = "NonAcousticInputFilterData.xml";
        private const string NON_ACOUSTIC_INPUT_FILTER_DATA_DATA_NAME = "NonAcousticInputFilterData";

        private const string NON_ACOUSTIC_TARGET_OFFSET_DATA_FILE_NAME = "NonAcousticTargetOffsetsData.xml";
        private const string NON_ACOUSTIC_TARGET_OFFSET_DATA_DATA_NAME = "NonAcousticTargetOffsetsData";

        private const string NON_ACOUSTIC_TARGET_OFFSET_TESLA_DATA_FILE_NAME = "NonAcousticTargetOffsetsTeslaData.xml";
        private const string NON_ACOUSTIC_TARGET_OFFSET_TESLA_DATA_DATA_NAME = "NonAcousticTargetOffsetsTeslaData";

        private const string AMUSIC_FILE_NAME = "AMusicOffsets.xml";
        private const string AMUSIC_DATA_NAME = "AMusicOffsetsData";

        private const string TINNITUS_LIMITS_DATA_FILE_NAME = "TinnitusLimitsData.xml";
        private const string TINNITUS_LIMITS_DATA_NAME = "TinnitusLimitsData";
        
        private const string OCLPLUS_CURRENT_LIMITS_FILE_NAME = "OCLPlusCurrentLimits.xml";
        private const string OCLPLUS_CURRENT_LIMITS_DATA_NAME = "OCLPlusCurrentLimits";

        private const string SPATIAL_HEARING_OFFSETS_FILE_NAME = "SpatialHearingOffsets.xml";
        private const string SPATIAL_HEARING_OFFSETS_DATA_NAME = "SpatialHearingOffsets";

        private const string REUG_TOLERANCE_AutoREM_FILE_NAME = "AutoRealEarREUGTolerance.xml";
        private const string REUG_TOLERANCE_AutoREM_DATA_NAME = "AutoRealEarREUGTolerance";

        /// <summary>
        /// Fixed arguments passed to the NL2 RECD query in GetNalNonlinear2TransferData; none of
        /// them is taken from the request.
        /// </summary>
        private const int NL2_RECD_MEASURE_TYPE = 0;
        private const int NL2_AID_TYPE = 2;
        
        // Defaults for data type and tubing though they will never be used.
        private const int NL2_TUBING = 5;

        private const int NL2_VENT = 1;
        private const int NL2_EAR_PIECE = 0;
        private const int NL2_COUPLER = 0;
        private const int NL2_FITTING_DEPTH = 0;

        /// <summary>
        /// Enum used by an HPF filter so that we have an accurate representation of the high frequency roll-off.
        /// </summary>
        [Obfuscation(Exclude = true)]
        private enum HighFrequencyRollOffMode
        {
            /// <summary>
            /// Chosen from the 4000 Hz audiogram value by
            /// HighFrequencyRollOffModeFromAudiogram4000Value. The member name is compared,
            /// ignoring case, with the filter text in the roll-off file, so renaming a member
            /// changes which curves match.
            /// </summary>
            Shallow = 0,
            Moderate,
            Steep
        }

        /// <summary>
        /// Cached root elements, one per data file. Each stays null until its accessor first loads
        /// it, and when caching is off it is overwritten on every access.
        /// </summary>
        private XElement m_RECDDataElement;
        private XElement m_IDCDataElement;
        private XElement m_VentOutDataElement;
        private XElement m_VentInDataElement;
        private XElement m_REUGDataElement;
        private XElement m_MLEDataElement;
        private XElement m_insertToMoldDataElement;
        private XElement m_MLEConsolidatedDataElement;
        private XElement m_TubingDataElement;
        private XElement m_oclPlusCurrentLimitsDataElement;
        private XElement m_SpatialHearingOffsetsDataElement;
        private XElement m_MusicInputDataElement;
        private XElement m_OffsetDataElement;
        private XElement m_ModelModificationOffsetDataElement;
        private XElement m_HighFreqRollOffDataElement;
        private XElement m_BestFitOCLLimitsDataElement;
        private XElement m_BestFitOCLLimitsTwentyFourChannelDataElement;
        private XElement m_DistortionGainLimitDataElement;
        private XElement m_FrequencyTranslationOnGainDistortionLimitsDataElement;
        private XElement m_DistortionGainLimitDataElement24;
        private XElement m_FrequencyTranslationOnGainDistortionLimitsDataElement24;
        private XElement m_CrosGainLimitDataElement24;
        private XElement m_TAFDataElement;
        private XElement m_eSTAT_MDataElement;
        private XElement m_eSTAT_BDataElement;
        private XElement m_Music_MDataElement;
        private XElement m_Music_BDataElement;
        private XElement m_NonAcousticInputFilterDataElement;
        private XElement m_NonAcousticTargetOffsetDataElement;
        private XElement m_NonAcousticTargetOffsetTeslaDataElement;
        private XElement m_AMusicDataElement;
        private XElement m_TinnitusLimitsDataElement;
        private XElement m_REUGToleranceForAutoRemDataElement;

        /// <summary>
        /// Empty unless the directory constructor is used. When it is set, it takes precedence over
        /// both SDK configuration paths for every file.
        /// </summary>
        private readonly string m_AlternateFileDir = string.Empty;
        /// <summary>
        /// Defaults to true; Init overrides it only with an app setting that parses as a bool.
        /// </summary>
        private bool m_AllowCaching = true;

        /// <summary>
        /// Instantiates a new object of type <see cref="CurveData" />.
        /// </summary>
        public CurveData()
        {
            // Both constructors share Init, so the caching switch and curve-based mode start the
            // same way whichever constructor is used.
            Init();
        }

        /// <summary>
        /// Instantiates a new object of type <see cref="CurveData" />.
        /// Uses the indicated path as the location of the XML file for curve based data.
        /// Uses the standard file name as opposed to specifying a single XML file.
        /// </summary>
        /// <param name="directory">Directory where curve based data files are located.</param>
        public CurveData(string directory)
        {
            // Stored as given with no existence check; a missing directory or file only shows up
            // when an accessor first loads data.
            m_AlternateFileDir = directory;
            Init();
        }

        #region Fields

        /// <summary>
        /// Initialize local variables
        /// </summary>
        private void Init()
        {
            // A missing, empty or unparsable value leaves caching on. For example, "false" turns
            // caching off so every accessor rereads its file, while "no" fails to parse and is
            // ignored.
            string cachingSetting = ConfigurationManager.AppSettings["AllowHIAXMLDataCaching"];

            bool cachingSettingTryParse;
            if (!string.IsNullOrEmpty(cachingSetting) && bool.TryParse(cachingSetting, out cachingSettingTryParse))
            {
                m_AllowCaching = cachingSettingTryParse;
            }

            // Curve-based mode is the normal state. The limit getters clear it only around a
            // single lookup and restore the previous value afterwards.
            CurveBasedData = true;
        }

        /// <summary>
        ///     Resets all values in configured elements.
        ///     @since Model specific feature.
        /// </summary>
        public void Reset()
        {
            // Setting a cached element to null forces the next accessor call to reload that file
            // from disk; elements not listed here stay cached.
            m_RECDDataElement = null;
            m_REUGDataElement = null;
            m_MLEDataElement = null;
            m_TubingDataElement = null;
            m_OffsetDataElement = null;
            m_ModelModificationOffsetDataElement = null;
            m_HighFreqRollOffDataElement = null;
            m_BestFitOCLLimitsDataElement = null;
            m_DistortionGainLimitDataElement = null;
            m_TAFDataElement = null;
            m_NonAcousticInputFilterDataElement = null;
            m_Music_MDataElement = null;
            m_Music_BDataElement = null;
            m_eSTAT_MDataElement = null;
            m_eSTAT_BDataElement = null;
            m_REUGToleranceForAutoRemDataElement = null;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Returns the saved RECD data from the HIAData file
        /// </summary>
        /// <param name="filter">Filter to search for matching XML nodes</param>
        /// <param name="outputCurveKeys">Frequencies for the returned curve</param>
        /// <returns>The matching dataset for this RECD measurement</returns>
        public Curve GetRECDCurve(AudiologyMetadata filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys)
        {
            // Delegates with corrections enabled, so a BTE RECD read from the XML file gets the
            // tubing correction added.
            return GetRECDCurve(filter, outputCurveKeys, true);
        }

        /// <summary>
        /// Returns the saved RECD data from the HIAData file
        /// </summary>
        /// <param name="filter">Filter to search for matching XML nodes</param>
        /// <param name="outputCurveKeys">Frequencies for the returned curve</param>
        /// <param name="applyAnyCorrections">Apply all of the corrections (tubing, coupler, etc.) to the RECD if required</param>
        /// <returns>The matching dataset for this RECD measurement</returns>
        public Curve GetRECDCurve(AudiologyMetadata filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys, bool applyAnyCorrections)
        {
            if (filter.OpenEar) // If this is an open ear then we don't care about the fitting formula
            {
                return CreateCurveFromXMLFile(RECDDataElement, filter, outputCurveKeys, applyAnyCorrections);
            }

            // Dispatch by formula. The filter's own RECD is used only for DSLv5; the NAL group
            // uses the file for thin-tube or open fittings and wrapper data otherwise; the older
            // formulas always read the file; any other formula throws.
            switch (filter.FittingFormula)
            {
                case FittingFormula.Dslio5Rule:
                    // A measured RECD on the filter wins only when the shell and RECD type allow
                    // custom data, the type is not Computed and a curve is present. With null keys
                    // the curve is returned at its own frequencies.
                    if (IsCustomRECDDataUsedByDSLv5(filter) && filter.RecdType != Recd_Type.Computed && filter.RECD != null)
                    {
                        if(outputCurveKeys == null)
                        {
                            return filter.RECD;
                        }
                        return Curve.SpectralConvert(filter.RECD, outputCurveKeys);
                    }

                    // Otherwise the DSLv5 wrapper supplies the curve, either its custom curve or
                    // the age-based one (see CreateDSLv5RECDData).
                    return CreateDSLv5RECDData(filter, outputCurveKeys);
                case FittingFormula.NALNonlinear:
                case FittingFormula.NAL_NL2:
                case FittingFormula.SHA:
                    // A thin-tube BTE with a known fit depth, or an open or thin-tube ear hook,
                    // takes the file curve; every other fitting falls through to the NL1 wrapper.
                    if (filter.Style == Style.ThinTubeBte && filter.FitDepth != FitDepth.Unknown)
                    {
                        return CreateCurveFromXMLFile(RECDDataElement, filter, outputCurveKeys, applyAnyCorrections);
                    }

                    if (filter.EarHook != null)
                    {
                        if (filter.EarHook.IsOpen || filter.EarHook.IsThinTube)
                        {
                            return CreateCurveFromXMLFile(RECDDataElement, filter, outputCurveKeys, applyAnyCorrections);
                        }
                    }

                    return GetNalNonlinearTransferData(Transfer_Data_Type.RECD, filter, outputCurveKeys);
                case FittingFormula.NALNonlinearZenrovio:
                case FittingFormula.Greener:
                case FittingFormula.NalNonlinearNHS_NoLongerUsed:
                    if (filter.Style == Style.ThinTubeBte && filter.FitDepth != FitDepth.Unknown)
                    {
                        return CreateCurveFromXMLFile(RECDDataElement, filter, outputCurveKeys, applyAnyCorrections);
                    }

                    if (filter.EarHook != null)
                    {
                        if (filter.EarHook.IsOpen || filter.EarHook.IsThinTube)
                        {
                            return CreateCurveFromXMLFile(RECDDataElement, filter, outputCurveKeys, applyAnyCorrections);
                        }
                    }

                    // Unlike the previous group, this one also falls back to the file when
                    // firmware is unknown, so NL1 data is used only with known firmware and a
                    // closed fitting.
                    if(filter.Firmware == Firmware.Unknown)
                    {
                        return CreateCurveFromXMLFile(RECDDataElement, filter, outputCurveKeys, applyAnyCorrections);
                    }

                    return GetNalNonlinearTransferData(Transfer_Data_Type.RECD, filter, outputCurveKeys);
                case FittingFormula.Berger:
                case FittingFormula.NAL_R:
                case FittingFormula.Pogo2:
                case FittingFormula.Libby:
                case FittingFormula.Fig6:
                case FittingFormula.DSLio:
                case FittingFormula.WFA:
                    return CreateCurveFromXMLFile(RECDDataElement, filter, outputCurveKeys, applyAnyCorrections);
                default:
                    // Some formulas that GetREUGCurve accepts are not listed in this switch and
                    // end in this exception.
                    throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Unknown fitting formula type {0} passed into getRECD curve", filter.FittingFormula));
            }
        }

        public Curve GetConsolidatedMLECurve(AudiologyMetadata filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] curveKeys)
        {
            // One product family takes a built-in table instead of the consolidated MLE file;
            // every other family goes to the file lookup without corrections.
            if (filter != null && filter.ProductFamily == ProductFamily.SoundGear)
            {
                return SoundGearMLECurve(curveKeys);
            }

            return CreateCurveFromXMLFile(MLEConsolidatedDataElement, filter, curveKeys, false);
        }

        private Curve SoundGearMLECurve(int[] curveKeys)
        {
            // Fixed values at 100 Hz steps from 100 to 10000 Hz, 100 points in all.
            // SpectralConvert maps them onto whatever keys the caller asks for.
            Curve returnCurve = new Curve
            {
                { 100, -2.11833333333333 },
                { 200, -1.98166666666667 },
                { 300, -0.934999999999995 },
                { 400, -1.14166666666667 },
                { 500, -1.245 },
                { 600, -0.0716666666666583 },
                { 700, -0.551666666666662 },
                { 800, -1.20666666666666 },
                { 900, -1.91166666666668 },
                { 1000, -1.135 },
                { 1100, -1.47666666666665 },
                { 1200, -1.87 },
                { 1300, -0.31666666666667 },
                { 1400, 1.00166666666668 },
                { 1500, 1.15333333333333 },
                { 1600, 1.96666666666666 },
                { 1700, 3.81 },
                { 1800, 3.91833333333333 },
                { 1900, 3.71833333333333 },
                { 2000, 4.68999999999999 },
                { 2100, 4.27 },
                { 2200, 4.50333333333333 },
                { 2300, 5.50666666666667 },
                { 2400, 5.27166666666667 },
                { 2500, 4.61833333333333 },
                { 2600, 5.655 },
                { 2700, 5.66833333333333 },
                { 2800, 5.675 },
                { 2900, 6.28833333333333 },
                { 3000, 6.01166666666666 },
                { 3100, 6.76 },
                { 3200, 6.06666666666666 },
                { 3300, 5.78666666666666 },
                { 3400, 5.52166666666667 },
                { 3500, 5.97 },
                { 3600, 5.83333333333332 },
                { 3700, 6.28 },
                { 3800, 6.07333333333334 },
                { 3900, 6.08166666666666 },
                { 4000, 5.89333333333334 },
                { 4100, 5.86166666666666 },
                { 4200, 5.315 },
                { 4300, 4.92666666666667 },
                { 4400, 4.48333333333333 },
                { 4500, 3.865 },
                { 4600, 3.565 },
                { 4700, 3.02666666666666 },
                { 4800, 2.46000000000001 },
                { 4900, 2.03166666666667 },
                { 5000, 1.66166666666666 },
                { 5100, 1.08333333333333 },
                { 5200, 0.330000000000005 },
                { 5300, 0.0516666666666552 },
                { 5400, -0.208333333333336 },
                { 5500, -1.035 },
                { 5600, -0.978333333333332 },
                { 5700, -1.08000000000001 },
                { 5800, -1.63999999999999 },
                { 5900, -1.83000000000001 },
                { 6000, -1.73666666666666 },
                { 6100, -1.88166666666667 },
                { 6200, -2.00333333333333 },
                { 6300, -1.60000000000001 },
                { 6400, -1.39000000000001 },
                { 6500, -1.52333333333333 },
                { 6600, -1.57166666666667 },
                { 6700, -1.59833333333334 },
                { 6800, -1.80333333333333 },
                { 6900, -1.96166666666668 },
                { 7000, -1.37 },
                { 7100, -0.961666666666659 },
                { 7200, -2.30833333333334 },
                { 7300, -0.835000000000001 },
                { 7400, -1.63 },
                { 7500, -2.51666666666667 },
                { 7600, -2.18666666666667 },
                { 7700, -1.68166666666666 },
                { 7800, -1.85166666666667 },
                { 7900, -2.12166666666667 },
                { 8000, -1.78166666666666 },
                { 8100, -1.74666666666667 },
                { 8200, -1.98833333333332 },
                { 8300, -1.84666666666666 },
                { 8400, -2.13 },
                { 8500, -2.20333333333334 },
                { 8600, -2.28166666666667 },
                { 8700, -2.995 },
                { 8800, -3.20166666666666 },
                { 8900, -3.52666666666667 },
                { 9000, -4.16 },
                { 9100, -4.23666666666666 },
                { 9200, -4.925 },
                { 9300, -4.98666666666667 },
                { 9400, -5.65333333333333 },
                { 9500, -6.5 },
                { 9600, -7.92666666666667 },
                { 9700, -10.1783333333333 },
                { 9800, -8.96333333333333 },
                { 9900, -9.16666666666666 },
                { 10000, -8.28166666666668 },
            };

            return Curve.SpectralConvert(returnCurve, curveKeys);
        }

        /// <summary>
        /// Returns the saved MLE data (constant) from the HIAData file
        /// </summary>
        /// <param name="filter">Filter to search for matching XML nodes</param>
        /// <param name="curveKeys">Frequencies for the returned curve</param>
        /// <returns>The matching dataset for this MLE constant</returns>
        public Curve GetInsertToMoldConstantCurve(AudiologyMetadata filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] curveKeys)
        {
            // No corrections are applied. GetRECDInsertCurve calls this at the custom RECD's own
            // keys so that the subtraction works on matching frequencies.
            return CreateCurveFromXMLFile(InsertToMoldDataElement, filter, curveKeys, false);
        }

        /// <summary>
        /// Returns the configured RECD to do the mold transform before the model transform, or with models to convert
        /// from HA1 to HA2 on Datastream 7.
        /// </summary>
        public Curve GetRECDInsertCurve(AudiologyMetadata filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] curveKeys)
        {
            // Only a non-computed custom RECD under DSLv5 is reworked here. Other requests use the
            // filter's cached insert RECD when present, otherwise NL2 wrapper data.
            if (filter.FittingFormula == FittingFormula.Dslio5Rule && filter.RecdType != Recd_Type.Computed && filter.RECD != null)
            {
                // Corrections are requested at the custom curve's own keys, so each subtraction
                // works point by point before the single conversion to the caller's keys at the
                // end.
                int[] recdKeys = filter.RECD.Keys.ToArray();
                Curve insertRecd = filter.RECD.CloneCurve();
                Curve insertToMoldCorrection;
                Curve ha1ToHa2Correction;
                // The RECD type says what the measurement was made with. Ear-mold types remove the
                // insert-to-mold difference; HA2 types also remove the HA1-to-HA2 difference; HA1
                // foam plug, ARE and AutoREM pass through unchanged; any other type throws.
                switch (filter.RecdType)
                {
                    case Recd_Type.HA1_EarMold:
                        insertToMoldCorrection = GetInsertToMoldConstantCurve(filter, recdKeys);
                        insertRecd = insertRecd.SubtractCurve(insertToMoldCorrection);
                        break;
                    case Recd_Type.HA2_EarMold:
                        ha1ToHa2Correction = GetHA1ToHA2Correction(filter, recdKeys);
                        insertToMoldCorrection = GetInsertToMoldConstantCurve(filter, recdKeys);
                        insertRecd = insertRecd.SubtractCurve(insertToMoldCorrection).SubtractCurve(ha1ToHa2Correction);
                        break;
                    case Recd_Type.HA2_FoamPlug:
                        ha1ToHa2Correction = GetHA1ToHA2Correction(filter, recdKeys);
                        insertRecd = insertRecd.SubtractCurve(ha1ToHa2Correction);
                        break;
                    case Recd_Type.HA1_FoamPlug:
                    case Recd_Type.ARE:
                    case Recd_Type.AutoREM:
                        break;
                    default:
                        throw new AudiologyException("Invalid configuration for custom RECD. Transducer " + filter.Transducer_Type + " RECD type " + filter.RecdType);
                }

                return Curve.SpectralConvert(insertRecd, curveKeys);
            }

            // GetCachedInsertRECD is a delegate on the filter. When it is set, it is invoked on
            // each call and its result is converted to the requested keys.
            if (filter.GetCachedInsertRECD != null)
            {
                return Curve.SpectralConvert(filter.GetCachedInsertRECD(), curveKeys);
            }

            return GetNalNonlinear2TransferData(Transfer_Data_Type.RECD, filter, curveKeys);
        }

        public Curve GetHA1ToHA2Correction(AudiologyMetadata filter, int[] keys)
        {
            // A fresh metadata object carries only the fields the tubing lookup looks at, so no
            // other state on the filter can change which tubing curve is chosen.
            AudiologyMetadata metaData = new AudiologyMetadata();
            metaData.ProductFamily = filter.ProductFamily;
            // Non-BTE shells are given the plain BTE style and every request gets the ear-hook
            // connector, so GetTube treats the path as an ear-hook BTE.
            metaData.Style = filter.ShellCode == ShellCode.BTE ? filter.Style : Style.Bte;
            metaData.ConnectorType = Connector.Earhook;
            metaData.ReceiverPartName = filter.ReceiverPartName;

            // Use tubing correction as a proxy for the HA1->HA2 Ear-hook correction required.
            // Class 2 Ear-mold -> Class 3 Ear-mold will use this correction again.
            // Tubing data file is a deprecated Datastream 2 file.
            return GetTube(metaData, keys);
        }

        /// <summary>
        /// Returns the saved IDC data from the HIAData file
        /// </summary>
        /// <param name="filter">Filter to search for matching XML nodes</param>
        /// <param name="curveKeys">Frequencies for the returned curve</param>
        /// <returns>The matching dataset for this IDC</returns>
        public Curve GetIDCCurve(AudiologyMetadata filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] curveKeys)
        {
            int[] returnKeyValues = curveKeys;
            // With null keys the file curve is returned at its own Freqs, or at the third-octave
            // set when the entry has none.
            return CreateCurveFromXMLFile(IDCDataElement, filter, returnKeyValues, false);
        }

        public Curve GetVentOutCurve(AudiologyMetadata filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] curveKeys)
        {
            return CreateCurveFromXMLFile(VentOutDataElement, filter, curveKeys, false);
        }

        public Curve GetVentInCurve(AudiologyMetadata filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] curveKeys)
        {
            return CreateCurveFromXMLFile(VentInDataElement, filter, curveKeys, false);
        }

        /// <summary>
        /// Returns the saved MLE data from the HIAData file
        /// </summary>
        /// <param name="filter">Filter to search for matching XML nodes</param>
        /// <param name="outputCurveKeys">Frequencies for the returned curve</param>
        /// <returns>The matching dataset for this MLE measurement</returns>
        public Curve GetMLECurve(AudiologyMetadata filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys)
        {
            // Dispatch by formula mirrors GetRECDCurve: DSLv5 wrapper data, NL1 data for the NAL
            // group unless the fitting is a thin-tube BTE with a known depth, and the file with
            // corrections for the rest.
            switch (filter.FittingFormula)
            {
                case FittingFormula.Dslio5Rule:
                    return CreateDSLv5MLEData(filter, outputCurveKeys);
                case FittingFormula.NALNonlinear:
                case FittingFormula.NAL_NL2:
                case FittingFormula.SHA:
                    if (filter.Style == Style.ThinTubeBte && filter.FitDepth != FitDepth.Unknown)
                    {
                        return CreateCurveFromXMLFile(MLEDataElement, filter, outputCurveKeys, true);
                    }

                    return GetNalNonlinearTransferData(Transfer_Data_Type.MLE, filter, outputCurveKeys);
                case FittingFormula.NALNonlinearZenrovio:
                case FittingFormula.Greener:
                    if (filter.Style == Style.ThinTubeBte && filter.FitDepth != FitDepth.Unknown)
                    {
                        return CreateCurveFromXMLFile(MLEDataElement, filter, outputCurveKeys, true);
                    }

                    // Known firmware sends this group to the NL1 wrapper; unknown firmware reads
                    // the MLE file.
                    if (filter.Firmware != Firmware.Unknown)
                    {
                        return GetNalNonlinearTransferData(Transfer_Data_Type.MLE, filter, outputCurveKeys);
                    }

                    return CreateCurveFromXMLFile(MLEDataElement, filter, outputCurveKeys, true);
                case FittingFormula.NalNonlinearNHS_NoLongerUsed:
                    if (filter.Style == Style.ThinTubeBte && filter.FitDepth == FitDepth.Unknown)
                    {
                        return CreateCurveFromXMLFile(MLEDataElement, filter, outputCurveKeys, true);
                    }

                    return CreateCurveFromXMLFile(MLEDataElement, filter, outputCurveKeys, true);
                case FittingFormula.Berger:
                case FittingFormula.NAL_R:
                case FittingFormula.Pogo2:
                case FittingFormula.Libby:
                case FittingFormula.Fig6:
                case FittingFormula.DSLio:
                case FittingFormula.WFA:
                    return CreateCurveFromXMLFile(MLEDataElement, filter, outputCurveKeys, true);
                default:
                    throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Unknown fitting formula type {0} passed into getMLE curve", filter.FittingFormula));
            }
        }

        /// <summary>
        /// Returns the saved REUG data from the HIAData file
        /// </summary>
        /// <param name="filter">Filter to search for matching XML nodes</param>
        /// <param name="outputCurveKeys">Frequencies for the returned curve</param>
        /// <returns>The matching dataset for this REUG measurement</returns>
        public Curve GetREUGCurve(AudiologyMetadata filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys)
        {
            // An AutoREM measurement carried on the filter overrides every formula-based source,
            // and with null keys it is returned as it is.
            if (filter.ReugType == Reug_Type.AutoREM && filter.REUGCurveFromAutoREM != null)
            {
                //use AutoREM curve
                if (outputCurveKeys == null)
                {
                    return filter.REUGCurveFromAutoREM;
                }
                return Curve.SpectralConvert(filter.REUGCurveFromAutoREM, outputCurveKeys);
            }
            
            switch (filter.FittingFormula)
            {
                // DSLv5 prefers a custom REUG type with a curve present, then NL2 data when
                // firmware is known, and only then the DSLv5 wrapper's age-based curve.
                case FittingFormula.Dslio5Rule:
                    if (filter.ReugType.IsDSLv5CustomREUGCurve() && filter.REUG != null)
                    {
                        if (outputCurveKeys == null)
                        {
                            return filter.REUG;
                        }
                        return Curve.SpectralConvert(filter.REUG, outputCurveKeys);
                    }

                    if (filter.Firmware != Firmware.Unknown)
                    {
                        return GetNalNonlinear2TransferData(Transfer_Data_Type.REUG, filter, outputCurveKeys);
                    }

                    return CreateDSLv5REUGData(filter, outputCurveKeys);
                // This group prefers NL2 data when firmware is known and falls back to NL1 data
                // otherwise.
                case FittingFormula.NALNonlinear:
                case FittingFormula.NAL_NL2:
                case FittingFormula.Elroto:
                case FittingFormula.IntelliFit:
                case FittingFormula.MaxAI:
                case FittingFormula.MusicZenrovio:
                case FittingFormula.SHA:
                    if (filter.Firmware != Firmware.Unknown)
                    {
                        return GetNalNonlinear2TransferData(Transfer_Data_Type.REUG, filter, outputCurveKeys);
                    }

                    return GetNalNonlinearTransferData(Transfer_Data_Type.REUG, filter, outputCurveKeys);
                // These formulas reverse the preference: file data for unknown firmware, NL2 data
                // otherwise.
                case FittingFormula.Berger:
                case FittingFormula.NAL_R:
                case FittingFormula.NALNonlinearZenrovio:
                case FittingFormula.WFA:
                case FittingFormula.Greener:
                    if(filter.Firmware == Firmware.Unknown)
                    {
                        return CreateCurveFromXMLFile(REUGDataElement, filter, outputCurveKeys, true);
                    }

                    return GetNalNonlinear2TransferData(Transfer_Data_Type.REUG, filter, outputCurveKeys);
                case FittingFormula.Pogo2:
                case FittingFormula.Libby:
                case FittingFormula.Fig6:
                case FittingFormula.DSLio:
                case FittingFormula.NalNonlinearNHS_NoLongerUsed:
                    return CreateCurveFromXMLFile(REUGDataElement, filter, outputCurveKeys, true);
                // This formula always uses NL2 data, whatever the firmware.
                case FittingFormula.Medtronic:
                    return GetNalNonlinear2TransferData(Transfer_Data_Type.REUG, filter, outputCurveKeys);
                default:
                    throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Unknown fitting formula type {0} passed into getREUG curve", filter.FittingFormula));
            }
        }

        public Curve GetREUGToleranceCurveForAutoRem()
        {
            // Only direct Curve children of the root are read and no filter matching is done; if
            // several Curve elements exist, the last Data and Freqs seen win.
            IEnumerable<XElement> curveElements = REUGToleranceForAutoRemDataElement.Elements(CURVE_ELEMENT_NAME);

            string dataElementValues = String.Empty;
            string frequenciesElementValues = String.Empty;
            foreach (var item in curveElements.Elements())
            {
                string currentElementName = item.Name.ToString();
                //not ordered and no filters for AutoRem tolerance curve
                if (string.Compare(currentElementName, DATA_ELEMENT_NAME, true, CultureInfo.InvariantCulture) == 0)
                {
                    dataElementValues = item.Value.ToString();
                }
                else if (string.Compare(currentElementName, FREQUENCIES_ELEMENT_NAME, true, CultureInfo.InvariantCulture) == 0)
                {
                    frequenciesElementValues = item.Value.ToString();
                }    
            }

            // Only commas separate values here, unlike BuildOutputCurve, which also splits on
            // spaces. Values with surrounding spaces still parse because NumberStyles.Float and
            // NumberStyles.Integer allow leading and trailing white space, and empty pieces from
            // trailing commas are skipped.
            char[] charSeparator = new char[] { ',' };
            string[] dataElementValueArray = dataElementValues.Split(charSeparator);
            List<double> parsedDataList = new List<double>();

            foreach (string value in dataElementValueArray)
            {
                if (value.Length > 0)
                {
                    double numericValue;
                    // The invariant culture is used so a decimal point always parses, whatever the
                    // machine's regional settings.
                    if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out numericValue))
                    {
                        throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Invalid <Data> element '{0}'.{1} Could not successfully convert to double value", dataElementValues,
                                                     Environment.NewLine));
                    }

                    parsedDataList.Add(numericValue);
                }
            }

            string[] frequenciesElementValueArray = frequenciesElementValues.Split(charSeparator);
            List<int> parsedFrequencyElementList = new List<int>();
            foreach (string value in frequenciesElementValueArray)
            {
                if (value.Length > 0)
                {
                    int numericValue;
                    if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out numericValue))
                    {
                        throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Invalid <Freqs> element '{0}'.{1} Could not successfully convert to integer value", frequenciesElementValues, Environment.NewLine));
                    }

                    parsedFrequencyElementList.Add(numericValue);
                }
            }

            // A count mismatch is logged and returns null instead of throwing, so callers must
            // handle null. For example, five frequencies with four data values gives null; two
            // empty lists give an empty curve.
            if (parsedDataList.Count != parsedFrequencyElementList.Count)
            {
                string logMessage =  string.Format(CultureInfo.InvariantCulture,"AutoREM : Invalid REUG Tolerance Curve found.  Frequency Set is: {0} --- Data is: {1}", parsedFrequencyElementList, dataElementValues);
                BasicLogManager.GetLogger(GetType()).Info(logMessage);

                return null;
            }

            Curve outputCurveTolerance = new Curve(parsedFrequencyElementList.ToArray(), parsedDataList.ToArray());
            
            return outputCurveTolerance; 
        }


        /// <summary>
        /// Returns the appropriate TAF data from the HIAData file
        /// </summary>
        /// <param name="filter">Filter to search for matching XML nodes</param>
        /// <returns>The matching dataset for this TAF measurement</returns>
        public Curve GetTAFCurve(AudiologyMetadata filter)
        {
            // No output keys are given, so the TAF curve comes back at the entry's own Freqs, or
            // at the third-octave set when the entry has none.
            return CreateCurveFromXMLFile(TAFDataElement, filter, null, false);
        }

        /// <summary>
        /// Returns the saved modelMod offset from the HIAData file
        /// </summary>
        /// <param name="audInstrumentConfig">The object from which the model is derived</param>
        /// <param name="acousticPlumbingItem">The acoustic plumbing of the model</param>
        /// <param name="outputCurveKeys">Frequencies for the returned curve</param>
        /// <returns>The matching dataset for this features modelMod</returns>
        public Curve GetModelModificationOffset(AudiologyInstrumentConfig audInstrumentConfig, AcousticPlumbingItem acousticPlumbingItem, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys)
        {
            // The wrapper exposes the config and plumbing item as properties whose names the
            // file's filter elements must use. Because it is not AudiologyMetadata, no corrections
            // are applied and firmware is treated as known when converting.
            AudInstConfigAcousticPlumbingItemMetadata metadata = new AudInstConfigAcousticPlumbingItemMetadata(audInstrumentConfig, acousticPlumbingItem);
            return CreateCurveFromXMLFile(ModelModificationOffsetDataElement, metadata, outputCurveKeys, false);
        }

        public Curve GetNonAcousticInputFilterData(MemoryEnvironment memoryEnvironment, ProductType productType, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys)
        {
            // Entries in this file are selected by MemoryEnvironment and ProductType filter
            // elements only.
            MemoryEnvironmentAndProductTypeMetadata metadata = new MemoryEnvironmentAndProductTypeMetadata(memoryEnvironment, productType);
            return CreateCurveFromXMLFile(NonAcousticInputFilterDataElement, metadata, outputCurveKeys, false);
        }

        public Curve GetNonAcousticTargetOffsetData(MemoryEnvironment memoryEnvironment, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys)
        {
            // Entries are selected by a MemoryEnvironment filter element only; the same wrapper is
            // used for the second target-offset file below.
            MemoryEnvironmentMetadata metadata = new MemoryEnvironmentMetadata(memoryEnvironment);
            return CreateCurveFromXMLFile(NonAcousticTargetOffsetDataElement, metadata, outputCurveKeys, false);
        }

        public Curve GetNonAcousticTargetOffsetTeslaData(MemoryEnvironment memoryEnvironment, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys)
        {
            MemoryEnvironmentMetadata metadata = new MemoryEnvironmentMetadata(memoryEnvironment);
            return CreateCurveFromXMLFile(NonAcousticTargetOffsetTeslaDataElement, metadata, outputCurveKeys, false);
        }

        public double[] GetBestFitOCLLimit(AudiologyInstrumentConfig aiConfig, AcousticPlumbingItem acousticPlumbingItem)
        {
            // CurveBasedData is switched off for this lookup, so BuildOutputCurve returns the raw
            // values on keys 100, 101, ... without checking them against a frequency set. The
            // finally block restores the previous mode even when the lookup throws.
            bool oldCurveBasedData = CurveBasedData;
            Curve bestFitOCLLimit;
            try
            {
                CurveBasedData = false;
                AudInstConfigAcousticPlumbingItemMetadata metadata = new AudInstConfigAcousticPlumbingItemMetadata(aiConfig, acousticPlumbingItem);
                // Firmware Two and later read the twenty-four-channel file; earlier firmware reads
                // the standard file. Both files share one root element name.
                if (aiConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.Two))
                {
                    bestFitOCLLimit = CreateCurveFromXMLFile(BestFitOCLLimitsTwentyFourChannelDataElement, metadata, null, false);
                }
                else
                {
                    bestFitOCLLimit = CreateCurveFromXMLFile(BestFitOCLLimitsDataElement, metadata, null, false);
                }
            }
            finally
            {
                CurveBasedData = oldCurveBasedData;
            }

            // Return the array of raw data from the IG_OCL_Limit.
            return bestFitOCLLimit.Values.ToArray();
        }

        public double[] GetTinnitusLimits(AudiologyInstrumentConfig aiConfig, AcousticPlumbingItem acousticPlumbingItem)
        {
            // Same pattern as GetBestFitOCLLimit: non-curve mode for one lookup, restored in
            // finally, and the values returned in file order.
            bool oldCurveBasedData = CurveBasedData;
            Curve tinnitusLimit;
            try
            {
                CurveBasedData = false;
                AudInstConfigAcousticPlumbingItemMetadata metadata = new AudInstConfigAcousticPlumbingItemMetadata(aiConfig, acousticPlumbingItem);
                tinnitusLimit = CreateCurveFromXMLFile(TinnitusLimitsDataElement, metadata, null, false);
            }
            finally
            {
                CurveBasedData = oldCurveBasedData;
            }

            return tinnitusLimit.Values.ToArray();
        }

        public double[] GetDistortionGainPositionLimit(AudiologyInstrumentConfig aiConfig, AcousticPlumbingItem acousticPlumbingItem)
        {
            // The number of values returned is whatever the matched Data element holds; no length
            // is enforced in non-curve mode.
            bool oldCurveBasedData = CurveBasedData;
            Curve distortionGainLimit;
            try
            {
                CurveBasedData = false;
                AudInstConfigAcousticPlumbingItemMetadata metadata = new AudInstConfigAcousticPlumbingItemMetadata(aiConfig, acousticPlumbingItem);
                distortionGainLimit = CreateCurveFromXMLFile(DistortionGainLimitDataElement, metadata, null, false);
            }
            finally
            {
                CurveBasedData = oldCurveBasedData;
            }

            return distortionGainLimit.Values.ToArray();
        }

        public double[] GetFrequencyTranslationOn_GainDistortionLimits(AudiologyInstrumentConfig audiologyInstrumentConfig, AcousticPlumbingItem acousticPlumbingItem)
        {
            // Same temporary switch to non-curve mode, reading the distortion limits that apply
            // when frequency translation is on.
            bool oldCurveBasedData = CurveBasedData;
            Curve distortionFreqTransLimit;
            try
            {
                CurveBasedData = false;
                AudInstConfigAcousticPlumbingItemMetadata metadata = new AudInstConfigAcousticPlumbingItemMetadata(audiologyInstrumentConfig, acousticPlumbingItem);
                distortionFreqTransLimit = CreateCurveFromXMLFile(FrequencyTranslationOnGainDistortionLimitsDataElement, metadata, null, false);
            }
            finally
            {
                CurveBasedData = oldCurveBasedData;
            }

            return distortionFreqTransLimit.Values.ToArray();
        }

        public double[] GetNoiseGainPositionLimit(AudiologyInstrumentConfig aiConfig, AcousticPlumbingItem acousticPlumbingItem)
        {
            // Same temporary switch to non-curve mode, reading the noise gain limit file.
            bool oldCurveBasedData = CurveBasedData;
            Curve noiseGainLimit;
            try
            {
                CurveBasedData = false;
                AudInstConfigAcousticPlumbingItemMetadata metadata = new AudInstConfigAcousticPlumbingItemMetadata(aiConfig, acousticPlumbingItem);
                noiseGainLimit = CreateCurveFromXMLFile(NoiseGainLimitsDataElement, metadata, null, false);
            }
            finally
            {
                CurveBasedData = oldCurveBasedData;
            }

            return noiseGainLimit.Values.ToArray();
        }

        public double[] GetFrequencyTranslationOn_NoiseGainLimits(AudiologyInstrumentConfig audiologyInstrumentConfig, AcousticPlumbingItem acousticPlumbingItem)
        {
            // Same temporary switch, reading the noise limits that apply when frequency
            // translation is on.
            bool oldCurveBasedData = CurveBasedData;
            Curve noiseFreqTransLimit;
            try
            {
                CurveBasedData = false;
                AudInstConfigAcousticPlumbingItemMetadata metadata = new AudInstConfigAcousticPlumbingItemMetadata(audiologyInstrumentConfig, acousticPlumbingItem);
                noiseFreqTransLimit = CreateCurveFromXMLFile(FrequencyTranslationOnNoiseGainLimitsDataElement, metadata, null, false);
            }
            finally
            {
                CurveBasedData = oldCurveBasedData;
            }

            return noiseFreqTransLimit.Values.ToArray();
        }

        public double[] GetCrosGainLimits(AudiologyInstrumentConfig aiConfig, AcousticPlumbingItem acousticPlumbingItem)
        {
            // Same temporary switch, reading the CROS gain limit file; the curve's values are
            // returned in file order.
            bool oldCurveBasedData = CurveBasedData;
            Curve crosGainLimit;
            try
            {
                CurveBasedData = false;
                AudInstConfigAcousticPlumbingItemMetadata metadata = new AudInstConfigAcousticPlumbingItemMetadata(aiConfig, acousticPlumbingItem);
                crosGainLimit = CreateCurveFromXMLFile(CrosGainLimitsDataElement, metadata, null, false);
            }
            finally
            {
                CurveBasedData = oldCurveBasedData;
            }

            return crosGainLimit.Values.ToArray();
        }

        public Curve GetOffset(AudiologyMetadata metadata, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys)
        {
            // The metadata itself is the filter, so file entries match its public properties
            // directly; no corrections are applied.
            return CreateCurveFromXMLFile(OffsetDataElement, metadata, outputCurveKeys, false);
        }

        public Curve GetOffset(AudiologyMetadata metadata, int inputLevel, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys)
        {
            // The wrapper adds InputLevel as a matchable property and exposes the metadata as a
            // nested AudiologyMetadata property, so metadata filters in the file must sit inside
            // an element of that name. Since the filter is not AudiologyMetadata, firmware counts
            // as known and the spectral converter is used.
            LevelDependantAudiologyMetadata levelDependantAudiologyMetadata = new LevelDependantAudiologyMetadata(inputLevel, metadata);
            return CreateCurveFromXMLFile(OffsetDataElement, levelDependantAudiologyMetadata, outputCurveKeys, false);
        }

        /// <summary>
        /// Apply the desired roll off with a common start frequency of 6k
        /// </summary>
        public void ApplyHighFrequencyRollOff(FittingFormula fittingFormula, double audiogram400KDataValue, Curve targetCurve)
        {
            // The roll-off curve is chosen by formula and by the mode from the 4000 Hz value. The
            // lookup passes no output keys, so the curve stays at its file frequencies.
            HighFreqRollOffMetaData highFreqRollOffMetaData = new HighFreqRollOffMetaData(fittingFormula, HighFrequencyRollOffModeFromAudiogram4000Value(audiogram400KDataValue));
            Curve highFrequencyRollOffCurve = CreateCurveFromXMLFile(HighFreqRollOffDataElement, highFreqRollOffMetaData, null, false);

            // -32767 marks a missing point in target curves, the same marker the DSLv5 code in
            // this class uses.
            const double nullValue = -32767;
            // The first roll-off point must be 0 dB because it anchors the curve to the target's
            // own gain at that frequency; any other value throws.
            double startFrequencyIG = highFrequencyRollOffCurve.Values[0];
            if (startFrequencyIG != 0)
            {
                throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "'{2}' data file is invalid.  Initial value for roll-off curve in not 0.0 {0}{1}", Environment.NewLine, highFreqRollOffMetaData.ToString(), HIGH_FREQ_ROLL_OFF_FILE_NAME));
            }
            
            // make sure target curve has the lookup key, if not, skip this (some products do not use ig and we do not wish to add a value if it doesn't need it)
            var igStartValue = targetCurve[highFrequencyRollOffCurve.Keys[0]];
            if (igStartValue != nullValue)
            {
                foreach (int key in highFrequencyRollOffCurve.Keys)
                {
                    // Each point becomes the anchor gain plus the roll-off offset. For example, an
                    // anchor of 20 dB and an offset of -10 at a later key set that key to 10 dB.
                    targetCurve[key] = igStartValue + highFrequencyRollOffCurve[key];
                }
            }
        }

        /// <summary>
        /// Apply the desired roll off with a start frequency of 6k or the frequency where PC is at max,
        /// whichever is less.
        /// Apply the roll off defined in HighFreqRollOffForInsertionGain by 0.015 * deltaF per kHz
        /// </summary>
        public void ApplyHighFrequencyRollOffUsingInsertionGain(FittingFormula fittingFormula, Curve targetCurve, bool applySteepRollOff)
        {
            // Apply all at 6k, with a start frequency of 6k or the frequency where PC is at max, whichever is less.
            // If "Steep" is not passed in, search through the HighFreqRollOffForInsertionGain object for the roll off based on the fittingFormula.
            // Apply the roll off defined in HighFreqRollOffForInsertionGain by 0.015 * deltaF per kHz

            double IG_HF_GainSlope = -15; // IG steep value is default
            // These are the values used when applySteepRollOff is true: a slope of -15 dB per kHz
            // starting at 6000 Hz.
            int startFrequency = 6000;
            if (!applySteepRollOff)
            {
                // Each slope entry lists formula names as strings, parsed to FittingFormula on
                // every comparison. The first entry that lists the formula wins, and a name that
                // is not a member makes Enum.Parse throw.
                HighFrequencyRollOffSlope hfr = HighFreqRollOffForInsertionGain.HighFrequencyRollOffSlopes.
                    FirstOrDefault(hfr2 => hfr2.AppliesToFittingFormula.Any(ff => (FittingFormula)Enum.Parse(typeof(FittingFormula), ff.FittingFormula) == fittingFormula));
                if (hfr == null)
                {
                    throw new ArgumentException("The fittingFormula " + fittingFormula + " does not have a declared RollOff", fittingFormula.ToString());
                }
                else
                {
                    // Slope and start frequency are stored as text in the file and converted with
                    // the invariant culture.
                    IG_HF_GainSlope = Convert.ToDouble(hfr.InsertionGainSlope, CultureInfo.InvariantCulture);
                    startFrequency = Convert.ToInt32(hfr.StartFrequency, CultureInfo.InvariantCulture);
                }
            }
            
            // add the elements needed to map the roll off curve
            bool addedStartFrequency = targetCurve.ContainsKey(startFrequency);
            // When the start frequency is not a key, it is added as -32767 and filled by log10
            // interpolation from its neighbours so the slope has an anchor; it is removed again at
            // the end.
            if(!addedStartFrequency)
            {
                targetCurve.Add(startFrequency, -32767);
                targetCurve.InterpolateMissingUsingLog10();
            }
            
            // don't use foreach here as we are modifying the list inside the foreach.
            // ToList will force a pull to the list so the foreach will not recalculate the list after each update
            var targetCurveKeys = targetCurve.Keys.Where(key => key >= startFrequency).ToList();
            // With a start of 6000 and a slope of -15, key 8000 gets deltaF 2 and becomes IG(6000)
            // - 30; key 6000 gets deltaF 0 and keeps its value.
            foreach (int key in targetCurveKeys)
            {
                // The roll-off function for insertion gain is IG(x) = IG(start) + slope * deltaF, where deltaF = (x - start) / 1000 Hz
                double deltaF = ((double)key - (double)startFrequency) / 1000;
                // Note: This overrides the original IG curve to reflect the HF rolloff function.
                targetCurve[key] = targetCurve[startFrequency] + (deltaF * IG_HF_GainSlope);
            }

            // remove the element added for calculations
            if (!addedStartFrequency)
            {
                targetCurve.Remove(startFrequency);
            }
        }

        /// <summary>
        /// Chooses the high frequency roll off mode from the audiogram value at 4000 Hz.
        /// </summary>
        /// <param name="audiogram4000Value">actual value of the 4000 Hz dB data.</param>
        /// <returns>High Frequency roll off mode to apply.</returns>
        private HighFrequencyRollOffMode HighFrequencyRollOffModeFromAudiogram4000Value(double audiogram4000Value)
        {
            // up to 70 dB HL loss
            if (audiogram4000Value <= 70)
            {
                // The boundaries are inclusive: 70 gives Shallow, 85 or 90 gives Moderate, and
                // 90.5 gives Steep.
                return HighFrequencyRollOffMode.Shallow;
            }

            // 70-90 dB  HL loss
            if (audiogram4000Value <= 90)
            {
                return HighFrequencyRollOffMode.Moderate;
            }

            // above 90 dB HL loss
            return HighFrequencyRollOffMode.Steep;
        }

        /// <summary>
        /// Get the spatial hearing offsets from the HIADATA file
        /// </summary>
        /// <param name="config">Configuration to use to choose the proper offset</param>
        /// <param name="curveKeys">Keys of the returned curve</param>
        /// <returns>A spatial hearing offset curve</returns>
        public Curve GetSpatialHearingOffsets(AudiologyMetadata config, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] curveKeys)
        {
            // The metadata is matched directly against the spatial hearing file's filters, without
            // corrections.
            return CreateCurveFromXMLFile(SpatialHearingOffsetsDataElement, config, curveKeys, false);
        }

        /// <summary>
        /// Returns the saved tube data from the HIAData file
        /// </summary>
        /// <param name="config">Filter to search for matching XML nodes</param>
        /// <param name="curveKeys">Frequencies for the returned curve</param>
        /// <returns>The matching dataset for this tube transform</returns>
        public Curve GetTube(AudiologyMetadata config, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] curveKeys)
        {
            int[] returnKeyValues = curveKeys;
            NalTubing tubing = GetTubing(config);
            // BTE requests from the families in this set skip the tubing file and take the
            // computed curve below.
            bool isTopaz2OrTopaz3ProductFamily = config.ProductFamily.IsTopazOneProductFamily() || config.ProductFamily.IsTopazTwoProductFamily() || config.ProductFamily.IsTopazThreeProductFamily() ||
                                                 config.ProductFamily.IsOpalOneProductFamily() || config.ProductFamily.IsOpalTwoProductFamily();
            if (tubing == NalTubing.Thirteen)
            {
                // File data is used for Thirteen tubing only with CIC style, or with BTE style
                // outside those families. The tubing file is not the RECD file, so no further
                // tubing correction is added inside.
                if ((config.Style == Style.CIC) || (config.Style == Style.Bte && !isTopaz2OrTopaz3ProductFamily))
                {
                    return CreateCurveFromXMLFile(NALTubingDataElement, config, returnKeyValues, true);
                }
            }

            if (tubing == NalTubing.Thirteen)
            {
                // If the style is BTE and it's Topaz then we need to use the old curve that works for Topaz, there are no saved values in HIAData that work for Topaz.
                double logBase = Math.Log10(2.0);
                // The curve is evaluated at each requested key. logMhz is 3 times log2(f/125), the
                // number of third-octave steps above 125 Hz, and the result is a negated
                // bell-shaped bump. For example, 1000 Hz gives 9 steps and about +0.50 dB; 4000 Hz
                // gives 15 steps and about -8.09 dB.
                Curve returnCurve = new Curve(returnKeyValues);

                foreach (int index in returnKeyValues)
                {
                    double logMhz = (3.0 * Math.Log10((double)index / 125.0)) / logBase;
                    double geneMed8Res = -0.5 + 9.27 * Math.Exp(-0.204 * Math.Pow((logMhz - 15.61), 2.0));
                    returnCurve[index] = -geneMed8Res;
                }

                return returnCurve;
            }

            {
                // Without Thirteen tubing the correction is zero at every requested key, so adding
                // it leaves a curve unchanged.
                Curve returnCurve = new Curve(returnKeyValues);
                returnCurve.SetAllTo(0);
                return returnCurve;
            }
        }

        /// <summary>
        /// Queries the audiology metadata to return the type of tubing model that should be used based on current state conditions.
        /// </summary>
        /// <param name="config">The configuration confirguration metadata.</param>
        /// <returns>the correct Nal tubing value.</returns>
        public static NalTubing GetTubingForConfig(AudiologyMetadata config)
        {
            // With an ear hook present, any non-thin-tube hook on a BTE shell means Thirteen
            // tubing; without one, a BTE shell that is not open-ear does. Every other case is
            // None. The NL1 RECD query uses this value.
            if (config.EarHook != null)
            {
                if ((config.Style.StyleToShellCode() == ShellCode.BTE) && !config.EarHook.IsThinTube)
                {
                    return NalTubing.Thirteen;
                }
            }
            else
            {
                if (config.Style.StyleToShellCode() == ShellCode.BTE && !config.OpenEar)
                {
                    return NalTubing.Thirteen;
                }
            }

            return NalTubing.None;
        }

        private static NalTubing GetTubing(AudiologyMetadata config)
        {
            // Decides from shell code and connector only: a BTE shell with a standard or pediatric
            // ear-hook connector gives Thirteen, and everything else gives None. GetTube uses
            // this, not GetTubingForConfig.
            if (config.ShellCode == ShellCode.BTE)
            {
                if (config.ConnectorType == Connector.Earhook || config.ConnectorType == Connector.PediatricEarhook)
                {
                    return NalTubing.Thirteen;
                }
            }

            return NalTubing.None;
        }

        /// <summary>
        /// Returns the currently set Music Input file for Music Target programs
        /// </summary>
        /// <param name="outputCurveKeys">The frequencies to spectrally convert to</param>
        public Curve GetMusicInput(string name, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys)
        {
            // Name is the only filter property, so entries in the music input file are selected by
            // a Name element compared ignoring case.
            MusicInputMetadata metadata = new MusicInputMetadata { Name = name };
            Curve musicInput = CreateCurveFromXMLFile(MusicInputDataElement, metadata, outputCurveKeys, false);

            return musicInput;
        }

        [Obfuscation(Exclude = true)]
        private class MusicInputMetadata
        {
            public string Name { get; set; }
        }

        /// <summary>
        /// Returns the ESTAT offset from the HIAData file for M+ profiles
        /// </summary>
        public Curve Get_eSTATOffset_M(AudiologyMetadata metadata, int inputLevel, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys = null)
        {
            // Null keys fall back to the default frequency set, so the returned curve is always on
            // a defined key set.
            int[] safe_outputCurveKeys = outputCurveKeys ?? Constants.DEFAULT_FREQUENCIES;

            // The wrapper nests the metadata under an AudiologyMetadata property beside
            // InputLevel, so file filters must follow that shape.
            LevelDependantAudiologyMetadata levelDependantAudiologyMetadata = new LevelDependantAudiologyMetadata(inputLevel, metadata);
            return CreateCurveFromXMLFile(ESTAT_MDataElement, levelDependantAudiologyMetadata, safe_outputCurveKeys, false);
        }

        /// <summary>
        /// Returns the ESTAT offset from the HIAData file for B+ profiles
        /// </summary>
        public Curve Get_eSTATOffset_B(AudiologyMetadata metadata, int inputLevel, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys = null)
        {
            // Same defaulting of keys and the same level-dependent wrapper, reading the B+ eSTAT
            // file.
            int[] safe_outputCurveKeys = outputCurveKeys ?? Constants.DEFAULT_FREQUENCIES;

            LevelDependantAudiologyMetadata levelDependantAudiologyMetadata = new LevelDependantAudiologyMetadata(inputLevel, metadata);
            return CreateCurveFromXMLFile(ESTAT_BDataElement, levelDependantAudiologyMetadata, safe_outputCurveKeys, false);
        }

        /// <summary>
        /// Returns the Music offset from the HIAData file for M+ profiles
        /// </summary>
        public Curve Get_MusicTargetOffset_M(AudiologyMetadata metadata, int inputLevel, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys = null)
        {
            // Same defaulting of keys and the same level-dependent wrapper, reading the M+ music
            // file.
            int[] safe_outputCurveKeys = outputCurveKeys ?? Constants.DEFAULT_FREQUENCIES;

            LevelDependantAudiologyMetadata levelDependantAudiologyMetadata = new LevelDependantAudiologyMetadata(inputLevel, metadata);
            return CreateCurveFromXMLFile(Music_MDataElement, levelDependantAudiologyMetadata, safe_outputCurveKeys, false);
        }

        /// <summary>
        /// Returns the Music offset from the HIAData file for B+ profiles
        /// </summary>
        public Curve Get_MusicTargetOffset_B(AudiologyMetadata metadata, int inputLevel, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys = null)
        {
            // Same defaulting of keys and the same level-dependent wrapper, reading the B+ music
            // file.
            int[] safe_outputCurveKeys = outputCurveKeys ?? Constants.DEFAULT_FREQUENCIES;

            LevelDependantAudiologyMetadata levelDependantAudiologyMetadata = new LevelDependantAudiologyMetadata(inputLevel, metadata);
            return CreateCurveFromXMLFile(Music_BDataElement, levelDependantAudiologyMetadata, safe_outputCurveKeys, false);
        }

        /// <summary>
        /// Returns the aMusic offset from the HIAData file
        /// </summary>
        public Curve Get_AMusicOffset(int inputLevel, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys)
        {
            // Entries in this file are selected by input level alone; there is no metadata to
            // match.
            LevelDependant levelDependant = new LevelDependant(inputLevel);
            return CreateCurveFromXMLFile(AMusicDataElement, levelDependant, outputCurveKeys, false);
        }

        public double[] GetOCLPlusCurrentLimits(AudiologyMetadata config)
        {
            // Unlike the other limit getters, this one passes the AudiologyMetadata itself as the
            // filter, so file entries match its properties directly; the mode is switched for the
            // lookup and restored in finally.
            bool oldCurveBasedData = CurveBasedData;
            Curve oclLimitCurve;
            try
            {
                CurveBasedData = false;
                oclLimitCurve = CreateCurveFromXMLFile(OCLPLusCurrentLimitsDataElement, config, null, false);
            }
            finally
            {
                CurveBasedData = oldCurveBasedData;
            }

            return oclLimitCurve.Values.ToArray();
        }

        #endregion

        #region Private methods


        /// <summary>
        /// Queries the DSLv5 so save to call this on every product... we will call this if we need to override the default data.
        /// </summary>
        /// <param name="config">Audiology metadata to pass to the DSLv5 wrapper.</param>
        /// <param name="outputKeyValues">Keys to convert the curve to</param>
        private Curve CreateDSLv5RECDData(AudiologyMetadata config, int[] outputKeyValues)
        {
            SortedList<int, double> rawRecdCurve = null;

            // The custom curve is always fetched, but it is kept only if the filter allows custom
            // data and at least one value is above -100.
            rawRecdCurve = config.DSLv5Wrapper.GetCustomRecdCurve();
            if (IsCustomRECDDataUsedByDSLv5(config) && CheckForValidDSL5Curve(rawRecdCurve))
            {
                // Every default frequency is made present: a missing point, or any value below
                // -100, is set to -32767 so later steps treat it as missing. For example, a
                // reading of -120 becomes -32767.
                foreach (int key in Constants.DEFAULT_FREQUENCIES)
                {
                    if (!rawRecdCurve.ContainsKey(key))
                    {
                        rawRecdCurve.Add(key, -32767);
                    }

                    if (rawRecdCurve[key] < -100)
                    {
                        rawRecdCurve[key] = -32767;
                    }
                }
            }
            else
            {
                // Otherwise the age-based curve is requested with a transform procedure taken from
                // the RECD type; ARE and IRE are mapped to HA1_TIP first.
                Acoustic_Transform_Procedures acousticTransformProcedures = Corrections.GetAcousticTransformProcedure(config.RecdType);
                if (acousticTransformProcedures == Acoustic_Transform_Procedures.ARE ||
                    acousticTransformProcedures == Acoustic_Transform_Procedures.IRE)
                {
                    acousticTransformProcedures = Acoustic_Transform_Procedures.HA1_TIP;
                }
            
                if (config.ShellCode == ShellCode.BTE)
                {
                    if (acousticTransformProcedures != Acoustic_Transform_Procedures.ARE || acousticTransformProcedures != Acoustic_Transform_Procedures.IRE)
                    {
                        acousticTransformProcedures = Acoustic_Transform_Procedures.HA2_MOLD;
                    }
                }

                // Age is computed from the birth date against the current time, so the result for
                // the same patient changes as they age.
                rawRecdCurve = config.DSLv5Wrapper.GetRecdCurve(Corrections.GetDSLIOAge(DateTime.Now, config.BirthDate), Corrections.GetDSLHearingAidStyle(config.Style), (int)acousticTransformProcedures);
            }

            // ITE shells add a fixed CIC correction at its keys, skipping points already marked
            // -32767 so the marker is kept.
            if (config.ShellCode == ShellCode.ITE)
            {
                Curve tatraData = TatraCorrections.CICForDSL5;
                foreach (int key in tatraData.Keys)
                {
                    if (rawRecdCurve[key] != -32767)
                    {
                        rawRecdCurve[key] = rawRecdCurve[key] + tatraData[key];
                    }
                }
            }

            // Known firmware selects the two-stage spectral conversion; unknown firmware selects
            // plain log10 interpolation.
            bool useSpectralConverter = config.Firmware != Firmware.Unknown;
            return ConvertDSLv5Curve(useSpectralConverter, rawRecdCurve, outputKeyValues);
        }

        private bool IsCustomRECDDataUsedByDSLv5(AudiologyMetadata config)
        {
            // BTE shells reject foam-plug RECD types, and every other shell rejects ear-mold
            // types; all other combinations, Computed included, return true. For example, an ITE
            // shell with HA1_EarMold gives false.
            bool returnValue = true;
            if (config.ShellCode == ShellCode.BTE)
            {
                if (config.RecdType == Recd_Type.HA1_FoamPlug || config.RecdType == Recd_Type.HA2_FoamPlug)
                {
                    returnValue = false;
                }
            } 
            else 
            {
                if (config.RecdType == Recd_Type.HA1_EarMold || config.RecdType == Recd_Type.HA2_EarMold)
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }

        private bool CheckForValidDSL5Curve(SortedList<int, double> curve)
        {
            // True when at least one value is above -100, so an empty curve, or one made only of
            // -32767 markers, is rejected.
            int validValues = 0;
            foreach (int key in curve.Keys)
            {
                if (curve[key] > -100)
                {
                    validValues++;
                }
            }

            if (validValues > 0)
            {
                return true;
            }

            return false;
        }
        
        private Curve ConvertDSLv5Curve(bool useSpectralConverter, SortedList<int, double> dslv5Curve, int[] outputKeyValues)
        {
            Curve returnCurve = null;

            // The spectral path converts first to the default frequency set and then to the output
            // keys, passing LimitingIgnoreNulls for both bounds each time; the other path copies
            // onto the output keys with log10 interpolation.
            if (useSpectralConverter)
            {
                double[] intermediateCurveData = global::Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(dslv5Curve.Keys.ToArray(), dslv5Curve.Values.ToArray(), Constants.DEFAULT_FREQUENCIES, Zenrovio.Framework.ExtensionMethod.LimitingIgnoreNulls, Zenrovio.Framework.ExtensionMethod.LimitingIgnoreNulls);
                double[] returnCurveData = global::Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(Constants.DEFAULT_FREQUENCIES, intermediateCurveData, outputKeyValues, Zenrovio.Framework.ExtensionMethod.LimitingIgnoreNulls, Zenrovio.Framework.ExtensionMethod.LimitingIgnoreNulls);
                returnCurve = new Curve(outputKeyValues, returnCurveData);
            }
            else
            {
                returnCurve = new Curve(outputKeyValues);
                Curve tempCurve = new Curve(dslv5Curve);
                returnCurve.Copy(tempCurve, InterpolationType.UseLog10Interpolation);
            }

            return returnCurve;
        }

        private Curve CreateDSLv5MLEData(AudiologyMetadata filter, int[] outputCurveKeys)
        {
            // The style picks the DSLv5 gain rule used to request the free-field-to-microphone
            // curve.
            bool useSpectralConverter = filter.Firmware != Firmware.Unknown;
            string gainRule = Corrections.GetDSLHearingAidStyle(filter.Style);
            SortedList<int, double> rawMLECurve = filter.DSLv5Wrapper.GetFFtoMicCurve(gainRule);
            return ConvertDSLv5Curve(useSpectralConverter, rawMLECurve, outputCurveKeys);
        }

        private Curve CreateDSLv5REUGData(AudiologyMetadata filter, int[] outputCurveKeys)
        {
            // Unknown firmware selects interpolation instead of the spectral converter, the same
            // rule the RECD and MLE paths use.
            bool useSpectralConverter = true;
            if (filter.Firmware == Firmware.Unknown)
            {
                useSpectralConverter = false;
            }

            string gainRule = Corrections.GetDSLHearingAidStyle(filter.Style);
            // The REUG depends on age from the birth date and on the style's gain rule; the last
            // argument is fixed.
            SortedList<int, double> rawREUGCurve = filter.DSLv5Wrapper.GetReugCurve(Corrections.GetDSLIOAge(DateTime.Now, filter.BirthDate), gainRule, 5);
            return ConvertDSLv5Curve(useSpectralConverter, rawREUGCurve, outputCurveKeys);
        }

        /// <summary>
        /// Queries the NL1 wrapper to return the transfer data requested.
        /// </summary>
        /// <param name="transferDataType">Type of transfer data to request from the wrapper.</param>
        /// <param name="metadata">Filter indicating how the query should be performed.</param>
        /// <param name="outputKeys">Keys to return the curve as, if null the data will be returned at the natives keyset.</param>
        /// <returns>A curve of the transfer data requested.</returns>
        public static Curve GetNalNonlinearTransferData(Transfer_Data_Type transferDataType, AudiologyMetadata metadata, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputKeys)
        {
            Curve curve = null;

            // Each type calls a different NL1 function: RECD depends on age, style and tubing,
            // REUG on age only, and MLE on style only; the other arguments are fixed.
            switch (transferDataType)
            {
                case Transfer_Data_Type.RECD:
                    curve = Curve.ConvertFromSortedList(NalNonLinear.GetRECD(Corrections.GetNALBirthDate(metadata.BirthDate), (int)Corrections.ConvertAudiologyStyleToNalStyle(metadata.Style), (int)GetTubingForConfig(metadata), 0));
                    break;
                case Transfer_Data_Type.REUG:
                    curve = Curve.ConvertFromSortedList(NalNonLinear.GetREUG(1, Corrections.GetNALBirthDate(metadata.BirthDate), 0, 0));
                    break;
                case Transfer_Data_Type.MLE:
                    curve = Curve.ConvertFromSortedList(NalNonLinear.GetMLE((int)Corrections.ConvertAudiologyStyleToNalStyle(metadata.Style), 0, 0));
                    break;
                default:
                    throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Unsupported type '{0}' passed to GetNalNonlinearTransferData", transferDataType));
            }
            
            int[] keys = outputKeys;
            Curve acousticCurve = Curve.SpectralConvert(curve, keys);

            return acousticCurve;
        }
        
        /// <summary>
        /// Queries the NL2 wrapper to return the transfer data requested.
        /// </summary>
        /// <param name="transferDataType">Type of transfer data to request from the wrapper.</param>
        /// <param name="filter">Filter indicating how the query should be performed.</param>
        /// <param name="outputKeys">Keys to return the curve as, if null the data will be returned at the natives keyset.</param>
        /// <returns>A curve of the transfer data requested.</returns>
        public static Curve GetNalNonlinear2TransferData(Transfer_Data_Type transferDataType, AudiologyMetadata filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputKeys)
        {
            // The NL2 wrapper fills a caller-sized array with one value per third-octave frequency
            // it defines, and the curve is built on those same keys.
            int[] defaultIEC711Keys = Zenrovio.Hia.Audiology.NL2Wrapper.NalNonLinear2.NALThirdOctaveFrequencies;
            double[] data = new double[defaultIEC711Keys.Length];
            // The filter's gender is passed to the wrapper before the query call.
            NalNonLinear2.SetGender((int)filter.GenderType);

            switch (transferDataType)
            {
                case Transfer_Data_Type.RECD:
                    NalNonLinear2.GetRECDt_indiv_NL2(data, NL2_RECD_MEASURE_TYPE, Corrections.GetNALBirthDate(filter.BirthDate),
                                                     NL2_AID_TYPE, NL2_TUBING, NL2_VENT, NL2_EAR_PIECE, NL2_COUPLER, NL2_FITTING_DEPTH);
                    break;
                case Transfer_Data_Type.REUG:
                    NalNonLinear2.GetREURindiv(data, 0, Corrections.GetNALBirthDate(filter.BirthDate), 0, 0);
                    break;
                // MLE is not offered on the NL2 path, so that type ends here with an exception.
                default:
                    throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Unsupported type '{0}' passed to GetNalNonlinearTransferData", transferDataType));
            }

            Curve curve = new Curve(defaultIEC711Keys, data);
            int[] keys = outputKeys;
            Curve acousticCurve = Curve.SpectralConvert(curve, keys);

            return acousticCurve;
        }
        
        /// <summary>
        /// Given converted data from the curve and the filter for this product query the HIAData.xml to build and return
        /// the output curve that represents this data.
        /// </summary>
        /// <param name="topElement">XML element to start searching for data at</param>
        /// <param name="filter">Object used to select the correct element data from the HIAData.xml file</param>
        private Curve CreateCurveFromXMLFile(XElement topElement, object filter, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys, bool applyAnyCorrections)
        {
            // Only direct Curve children of the root are candidates. Each is checked against the
            // filter and may add to the match lists or set the default strings.
            IEnumerable<XElement> curveElements = topElement.Elements(CURVE_ELEMENT_NAME);
            string defaultElementDataValue = string.Empty;
            string defaultElementFrequencyValue = string.Empty;
            List<string> dataElementValueList = new List<string>();
            List<string> frequencyElementValueList = new List<string>();
            foreach (XElement element in curveElements)
            {
                DoesElementMatchObjectProperties(element, filter, dataElementValueList, frequencyElementValueList, ref defaultElementDataValue, ref defaultElementFrequencyValue);
            }

            // More than one matching curve is treated as a data-file error, so the filters in a
            // file must not overlap for any request.
            if (dataElementValueList.Count > 1)
            {
                throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "'{2}' data file is invalid.  Found multiple curve matches for {0}{1}", Environment.NewLine, filter.ToString(), topElement.Name.ToString()));
            }

            // With no match, the single unfiltered curve is used; if the file has none, the
            // request cannot be served and throws.
            if (dataElementValueList.Count == 0)
            {
                // no match found, use the default curve
                if (defaultElementDataValue.Length > 0)
                {
                    dataElementValueList.Add(defaultElementDataValue);
                }
                else
                {
                    throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "'{1}' data file is invalid.  Could not find a match or default curve for {0}", filter.ToString(), topElement.Name.ToString()));
                }

                // Freqs are collected only together with Data for a matched curve, so Freqs
                // without Data is treated as impossible.
                if (frequencyElementValueList.Count > 0)
                {
                    throw new AudiologyException("How did this happen?  We do not have a match for <Data> but a match was found for <Freqs>");
                }
                
                if (defaultElementFrequencyValue.Length > 0)
                {
                    frequencyElementValueList.Add(defaultElementFrequencyValue);
                }
            }

            string dataElementValues = dataElementValueList.ElementAt(0);
            string frequenciesElementValues = null; // not used by NON curve based data.
            
            if (frequencyElementValueList.Count > 0)
            {
                if(frequencyElementValueList.Count > 1)
                {
                    throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Found too many <Freqs> entries '{0}' in '{1}'", frequencyElementValueList.Count, topElement.Name));
                }

                frequenciesElementValues = frequencyElementValueList.ElementAt(0);
            }

            Curve correctionCurveToApply = null;
            // Filters that are not AudiologyMetadata keep firmware One, so their curves go through
            // the spectral converter whenever keys are given.
            Firmware firmware = Firmware.One;
            if (filter is AudiologyMetadata)
            {
                // First apply any corrections that are needed to the curve data.
                AudiologyMetadata metadata = (AudiologyMetadata)filter;
                firmware = metadata.Firmware;

                if (applyAnyCorrections)
                {
                    // Corrections only apply to frequency curves, so asking for them in non-curve
                    // mode throws.
                    if (!CurveBasedData)
                    {
                        throw new AudiologyException("Curve data object is invalid as a request was made for curve based and the object state is non curve based");
                    }

                    // Only the RECD file gets a correction: the tubing curve for BTE fittings with
                    // known firmware that are not open-ear and whose ear hook is absent or not
                    // thin tube. The correction is built at the output keys.
                    if (string.Compare(topElement.Name.ToString(), RECD_DATA_NAME, true, CultureInfo.InvariantCulture) == 0 &&
                        metadata.Firmware != Firmware.Unknown && metadata.ShellCode == ShellCode.BTE && !metadata.OpenEar)
                    {
                        if (metadata.EarHook == null || !metadata.EarHook.IsThinTube)
                        {
                            correctionCurveToApply = GetTube(metadata, outputCurveKeys);
                        }
                    }
                }
            }

            return BuildOutputCurve(firmware, outputCurveKeys, dataElementValues, frequenciesElementValues, correctionCurveToApply);
        }

        /// <summary>
        /// Build the output curve given the data from a particular data element in the HIA data.xml file
        /// </summary>
        /// <param name="firmware">The version of firmware used, this determines how we return the curve</param>
        /// <param name="outputCurveKeys">The keys to output</param>
        /// <param name="dataElementValues">String holding the XML configuration 'data' points that define the curve</param>
        /// <param name="frequenciesElementValues">null or String holding the XML configuration 'frequency set' points that DEFINE the key values for the output curve</param>
        /// <param name="correctionCurveToApply">Corrections we have to apply to the curve before returning it, can be null</param>
        /// <returns></returns>
        private Curve BuildOutputCurve(Firmware firmware, [SuppressMessage("Microsoft.Performance", "CA1814:PreferJaggedArraysOverMultidimensional", MessageId = "Body")] int[] outputCurveKeys,
                                       string dataElementValues, string frequenciesElementValues, Curve correctionCurveToApply)
        {
            // Values may be separated by commas, spaces or both, and empty pieces are skipped; for
            // example "1, 2,,3" gives three values.
            char[] charSeparator = new char[] { ',', ' ' };
            string[] dataElementValueArray = dataElementValues.Split(charSeparator);
            int numOfDataValues = 0;
            List<double> dataElementValueList = new List<double>();
            foreach (string value in dataElementValueArray)
            {
                if (value.Length > 0)
                {
                    double numericValue;
                    if (!double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out numericValue))
                    {
                        throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Invalid <Data> element '{0}'.{1} Could not successfully convert to double value", dataElementValues,
                                                     Environment.NewLine));
                    }

                    dataElementValueList.Add(numericValue);
                    numOfDataValues++;
                }
            }

            // Without a Freqs element, the data is taken to be on the third-octave set and must
            // have exactly that many values.
            int curveLength = Constants.THIRDOCTAVE_FREQUENCIES.Length;
            int[] frequenciesArray = Constants.THIRDOCTAVE_FREQUENCIES;

            // add the curve frequencies if it exists
            if (frequenciesElementValues != null)
            {
                // A Freqs element in non-curve mode is treated as a file error, since limit data
                // is keyed synthetically.
                if (!CurveBasedData)
                {
                    throw new AudiologyException("Invalid data file a request was made for non curve based data and <Freqs> element was found." + frequenciesElementValues);
                }

                curveLength = 0;
                string[] frequenciesElementValueArray = frequenciesElementValues.Split(charSeparator);
                List<int> frequenciesArrayList = new List<int>();
                foreach (string value in frequenciesElementValueArray)
                {
                    if (value.Length > 0)
                    {
                        int numericValue;
                        if (!int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out numericValue))
                        {
                            throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Invalid <Freqs> element '{0}'.{1} Could not successfully convert to integer value", frequenciesElementValues, Environment.NewLine));
                        }

                        frequenciesArrayList.Add(numericValue);
                        curveLength++;
                    }
                }

                frequenciesArray = frequenciesArrayList.ToArray();
            }

            // Validate the integrity of the data file.
            if (CurveBasedData)
            {
                // For example, a Freqs list of five frequencies with six data values throws, and
                // the message includes both strings.
                if (numOfDataValues != curveLength)
                {
                    string errorMessage = string.Format(CultureInfo.InvariantCulture, "Invalid Curve found.  Data found that does not conform to third octave or user specified frequency set.{0}Found {1} values, expected {2} values.{0}Data is: '{3}'", Environment.NewLine, numOfDataValues, curveLength, dataElementValues);
                    if (frequenciesElementValues != null && frequenciesElementValues.Length > 0)
                    {
                        errorMessage += string.Format(CultureInfo.InvariantCulture, "{0}Freqs is '{1}'", Environment.NewLine, frequenciesElementValues);
                    }

                    throw new AudiologyException(errorMessage);
                }
            }
            else
            {
                // Non-curve data cannot be converted, so any output keys throw. The values are
                // keyed 100, 101, 102 and so on in file order; three values get keys 100 to 102.
                if (outputCurveKeys != null)
                {
                    throw new AudiologyException("Invalid condition detected.  Cannot convert non curve based data to specified output keys." + Environment.NewLine + outputCurveKeys);
                }

                List<int> keys = new List<int>(numOfDataValues);
                int key = 100;
                for (int i = 0; i < numOfDataValues; i++)
                {
                    keys.Add(key);
                    key++; // This is OK because we fix the number of keys for NON curve based objects
                }

                Curve keyLessDataCurve = new Curve(keys.ToArray(), dataElementValueList.ToArray());
                return keyLessDataCurve;
            }
            
            // Apply any corrections to the curve in a frequency dependant based dataset.
            Curve returnCurve = new Curve(frequenciesArray, dataElementValueList.ToArray());
            // The correction is added before conversion to the output keys.
            if (correctionCurveToApply != null)
            {
                returnCurve.AddCurve(correctionCurveToApply);
            }

            // Convert the curve to the requested keys.
            Curve tempCurve = returnCurve;
            // Null keys return the curve at its file frequencies. Unknown firmware copies onto the
            // keys with linear interpolation; known firmware uses the spectral converter with
            // FailIfNull for both bounds.
            if (outputCurveKeys != null)
            {
                if (firmware == Firmware.Unknown)
                {
                    tempCurve = new Curve(outputCurveKeys);
                    tempCurve.Copy(returnCurve, InterpolationType.UseLinearInterpolation);
                }
                else
                {
                    double[] tempfinalCurveContainer = global::Zenrovio.Framework.SpectralConverter.ConvertFrequencySet(returnCurve.Keys.ToArray(), returnCurve.Values.ToArray(), outputCurveKeys, Zenrovio.Framework.ExtensionMethod.FailIfNull, Zenrovio.Framework.ExtensionMethod.FailIfNull);
                    tempCurve = new Curve(outputCurveKeys, tempfinalCurveContainer);
                }
            }

            return tempCurve;
                }
        
        /// <summary>
        /// Given a data element in the HIAData.xml file and a filter object determine if this element matches the filter
        /// </summary>
        /// <param name="element">Data element in the HIAData.xml file</param>
        /// <param name="filter">Object with one or more filters used to determine if the element matches</param>
        /// <param name="dataElementValueList">List of the <Data> values found that match the filter</param>
        /// <param name="frequencyElementValueList">List of the <Freqs> values found that match the filter</param>
        /// <param name="defaultElementDataValue">Default value of the <Data> element if it is marked with no attributes (meaning use it in all cases)</param>
        /// <param name="defaultElementFrequencyValue">Default value of the <Freqs> element if it is marked with no attributes (meaning use it in all cases)</param>
        /// <returns>True if this element contains attributes that match the filter</returns>
        private bool DoesElementMatchObjectProperties(XElement element, object filter, List<string> dataElementValueList, List<string> frequencyElementValueList, ref string defaultElementDataValue, ref string defaultElementFrequencyValue)
        {
            // Children are sorted by name so that same-named filters sit together. Elements
            // sharing a name are alternatives, different names must all match, and the scan stops
            // at the first group with no match; Data and Freqs count as matched groups. For
            // example, Style BTE, Style CIC and FitDepth Deep match a CIC request at Deep but not
            // one at Shallow.
            bool returnValue = false;
            string dataValue = string.Empty;
            string freqValue = string.Empty;

            string previousElementName = string.Empty;
            // Only Curve elements feed the result lists. The same routine is reused for nested
            // filter elements, where this is false and the lists may be null.
            bool isCurvePartDefault = string.Compare(element.Name.ToString(), CURVE_ELEMENT_NAME, true, CultureInfo.InvariantCulture) == 0;

            IOrderedEnumerable<XElement> groupedCurveElements = element.Elements().OrderBy(curveElement => curveElement.Name.ToString());
            IEnumerable<XElement> curveElementEnumerator = groupedCurveElements.AsEnumerable();

            int numberOfPropertiesMatched = 0;
            foreach (XElement curveElement in curveElementEnumerator)
            {
                string curentElementName = curveElement.Name.ToString();
                // Once a group has matched, its remaining alternatives are skipped.
                if (curentElementName == previousElementName && returnValue)
                {
                    continue; // if we found a match then do not bother checking the other elements with the same name
                }

                if (curentElementName != previousElementName)
                {
                    // Leaving a group that found no match ends the scan with returnValue false, so
                    // the curve is rejected.
                    if (previousElementName.Length > 0 && !returnValue)
                    {
                        break;
                    }

                    // Each new group starts unmatched and must earn its own match.
                    returnValue = false;
                }

                if (string.Compare(curentElementName, DATA_ELEMENT_NAME, true, CultureInfo.InvariantCulture) == 0)
                {
                    dataValue = curveElement.Value.ToString();
                    returnValue = true;
                }
                else if (string.Compare(curentElementName, FREQUENCIES_ELEMENT_NAME, true, CultureInfo.InvariantCulture) == 0)
                {
                    freqValue = curveElement.Value.ToString();
                    returnValue = true;
                }
                else
                {
                    // Matched filters other than Firmware, ProductFamilyGroup and ProductFamily
                    // are counted; the count decides whether a matching curve is the default.
                    returnValue = IsMatchingPropertyFoundForElement(filter, curveElement);
                    if (returnValue && string.Compare(curentElementName, FIRMWARE_ELEMENT_NAME, true, CultureInfo.InvariantCulture) != 0 &&
                        string.Compare(curentElementName, PRODUCT_FAMILY_GROUP_ELEMENT_NAME, true, CultureInfo.InvariantCulture) != 0 &&
                        string.Compare(curentElementName, PRODUCT_FAMILY_ELEMENT_NAME, true, CultureInfo.InvariantCulture) != 0)
                    {
                        // Firmware, ProductFamilyGroup and ProductFamily are not considered when chosing the default value.
                        numberOfPropertiesMatched++;
                    }
                }

                previousElementName = curentElementName;
            }
            
            // After the loop, returnValue reflects the last group examined, and it can only be
            // true if every earlier group matched too.
            if (returnValue)
            {
                if (isCurvePartDefault)
                {
                    // A matching curve with no counted filters is the default, and finding a
                    // second one throws.
                    if (numberOfPropertiesMatched == 0)
                    {
                        // Size is 0, this must be the default curve
                        if (defaultElementDataValue.Length == 0)
                        {
                            defaultElementDataValue = dataValue;
                        }
                        else
                        {
                            throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "More than one default curve found in '{0}' file", element.Parent.Name.ToString()));
                        }

                        if (defaultElementFrequencyValue.Length == 0)
                        {
                            defaultElementFrequencyValue = freqValue;
                        }
                        else
                        {
                            throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "More than one default curve found in '{0}' file", element.Parent.Name.ToString()));
                        }
                    }
                    else
                    {
                        // A matched filtered curve must carry Data; its Freqs are optional, and
                        // without them the third-octave set applies.
                        if (dataValue.Length == 0)
                        {
                            throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "No <Data> element found for curve '{0}' in '{1}' file", element.Name.ToString(), element.Parent.Name.ToString()));
                        }

                        if (dataElementValueList != null)
                        {
                            dataElementValueList.Add(dataValue);
                        }
                        else
                        {
                            throw new ArgumentException("The data value list passed in is not valid");
                        }

                        if (freqValue.Length > 0)
                        {
                            if (frequencyElementValueList != null)
                            {
                                frequencyElementValueList.Add(freqValue);
                            }
                            else
                            {
                                throw new ArgumentException("The frequency value list passed in is not valid");
                            }
                        }
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Given an element in the hiadata.xml file determine if it matches the contents of the obj
        /// </summary>
        /// <param name="obj">Object to match for</param>
        /// <param name="element">XML data containing filter information</param>
        /// <returns>True if found, False if not</returns>
        private bool IsMatchingPropertyFoundForElement(object obj, XElement element)
        {
            string currentElementName = element.Name.ToString();
            bool returnValue = false;
            // The element's name picks a public property of the object, compared ignoring case;
            // the element's text or children are then compared with that property's value.
            Type currentClass = obj.GetType();
            // When the object is itself an enum, the element text is parsed as that enum and
            // compared; a parse failure is rethrown as AudiologyException with the parent element
            // in the message.
            if (currentClass.IsEnum)
            {
                string xmlValue = element.Value.ToString();
                try
                {
                    object enumObj = Enum.Parse(currentClass, xmlValue);
                    if (enumObj.Equals(obj))
                    {
                        return true;
                    }

                    return false;
                }
                catch (Exception ex)
                {
                    throw new AudiologyException(string.Format(CultureInfo.InvariantCulture, "Invalid file format {0}, {1}", element.Parent, ex.Message));
            }
            }

            // The first property whose name matches decides. An element that names no property
            // leaves the result false, so that curve never matches this filter type.
            PropertyInfo[] properties = currentClass.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (string.Compare(property.Name, currentElementName, true, CultureInfo.InvariantCulture) == 0)
                {
                    Type thisType = property.PropertyType;
                    // Reference types other than string are matched by recursing into the
                    // element's children against the property's value; a null value matches only
                    // an element whose text is "null".
                    if (thisType.IsClass && thisType != typeof(string))
                    {
                        object nextObj = property.GetValue(obj, null);
                        if (nextObj != null)
                        {
                            string dummy1 = string.Empty;
                            string dummy2 = string.Empty;
                            returnValue = DoesElementMatchObjectProperties(element, nextObj, null, null, ref dummy1, ref dummy2);
                        }
                        else
                        {
                            string nullEval = element.Value;
                            if (string.Compare("null", nullEval, true, CultureInfo.InvariantCulture) == 0)
                            {
                                returnValue = true;
                            }
                        }
                    }
                    else
                    {
                        // Enums, numbers and strings are compared through ToString, ignoring case,
                        // so an enum filter must use the member name and a bool may read "true" in
                        // any case.
                        string xmlValue = element.Value;
                        string objValue = property.GetValue(obj, null).ToString();

                        // because of a compatibility issue with PWX, SDK must be backwards compatible with LT7
                        // therefore assume no case sensitivity
                        if (string.Compare(objValue, xmlValue, true, CultureInfo.InvariantCulture) == 0)
                        {
                            returnValue = true;
                        }
                    }

                    break;
                }
            }

            return returnValue;
        }

        /// <summary>
        /// True for frequency curves. False makes BuildOutputCurve return raw values on synthetic
        /// keys and reject Freqs, output keys and corrections.
        /// </summary>
        private bool CurveBasedData { get; set; }

        #endregion

        #region Accessors

        /// <summary>
        /// Returns the element value that holds the RECD curves
        /// </summary>
        private XElement RECDDataElement
        {
            get
            {
                // Loads on first use, or on every use when caching is off; the condition reduces
                // to caching off or nothing cached yet.
                if (!AllowCaching || AllowCaching && m_RECDDataElement == null)
                {
                    m_RECDDataElement = OpenDataElement(RECD_FILE_NAME, RECD_DATA_NAME);
                }

                return m_RECDDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the IDC curves
        /// </summary>
        private XElement IDCDataElement
        {
            get
            {
                // Same lazy loading rule as the RECD root; Reset does not clear this field.
                if (!AllowCaching || AllowCaching && m_IDCDataElement == null)
                {
                    m_IDCDataElement = OpenDataElement(IDC_FILE_NAME, IDC_DATA_NAME);
                }

                return m_IDCDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the vent out curves
        /// </summary>
        private XElement VentOutDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_VentOutDataElement == null)
                {
                    m_VentOutDataElement = OpenDataElement(VENT_OUT_FILE_NAME, VENT_OUT_DATA_NAME);
                }

                return m_VentOutDataElement;
            }
        }
        /// <summary>
        /// Returns the element value that holds the vent in curves
        /// </summary>
        private XElement VentInDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_VentInDataElement == null)
                {
                    m_VentInDataElement = OpenDataElement(VENT_IN_FILE_NAME, VENT_IN_DATA_NAME);
                }

                return m_VentInDataElement;
            }
        }

        /// <summary>
        /// Returns the element data associated with REUG list of curves
        /// </summary>
        private XElement REUGDataElement
        {
            get
            {
                // Cleared by Reset, so the next REUG lookup after a reset rereads the file.
                if (!AllowCaching || AllowCaching && m_REUGDataElement == null)
                {
                    m_REUGDataElement = OpenDataElement(REUG_FILE_NAME, REUG_DATA_NAME);
                }

                return m_REUGDataElement;
            }
        }

        /// <summary>
        /// Returns the element data associated with REUG Tolerance list for AutoREM curves
        /// </summary>
        private XElement REUGToleranceForAutoRemDataElement
        {
            get
            {
                // Read without filter matching by GetREUGToleranceCurveForAutoRem; cleared by
                // Reset.
                if (!AllowCaching || AllowCaching && m_REUGToleranceForAutoRemDataElement == null)
                {
                    m_REUGToleranceForAutoRemDataElement = OpenDataElement(REUG_TOLERANCE_AutoREM_FILE_NAME, REUG_TOLERANCE_AutoREM_DATA_NAME);
                }

                return m_REUGToleranceForAutoRemDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the MLE curves
        /// </summary>
        private XElement MLEDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_MLEDataElement == null)
                {
                    m_MLEDataElement = OpenDataElement(MLE_FILE_NAME, MLE_DATA_NAME);
                }

                return m_MLEDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the MLE Constant curves
        /// </summary>
        private XElement InsertToMoldDataElement
        {
            get
            {
                // Used only when a custom RECD needs the insert-to-mold difference removed.
                if (!AllowCaching || AllowCaching && m_insertToMoldDataElement == null)
                {
                    m_insertToMoldDataElement = OpenDataElement(MLE_INSERT_TO_MOLD_FILE_NAME, MLE_INSERT_TO_MOLD_DATA_NAME);
                }

                return m_insertToMoldDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the MLE curves
        /// </summary>
        private XElement MLEConsolidatedDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_MLEConsolidatedDataElement == null)
                {
                    m_MLEConsolidatedDataElement = OpenDataElement(MLE_CONSOLIDATED_FILE_NAME, MLE_CONSOLIDATED_DATA_NAME);
                }

                return m_MLEConsolidatedDataElement;
            }
        }

        /// <summary>
        /// Returns the element data associated with tubing list of curves
        /// </summary>
        private XElement NALTubingDataElement
        {
            get
            {
                // Read by GetTube for Thirteen tubing outside the families handled by the computed
                // curve.
                if (!AllowCaching || AllowCaching && m_TubingDataElement == null)
                {
                    m_TubingDataElement = OpenDataElement(NAL_TUBING_FILE_NAME, NAL_TUBING_DATA_NAME);
                }

                return m_TubingDataElement;
            }
        }

        private XElement OCLPLusCurrentLimitsDataElement
        {
            get
            {
                // Same lazy loading rule; Reset does not clear this field.
                if (!AllowCaching || AllowCaching && m_oclPlusCurrentLimitsDataElement == null)
                {
                    m_oclPlusCurrentLimitsDataElement = OpenDataElement(OCLPLUS_CURRENT_LIMITS_FILE_NAME, OCLPLUS_CURRENT_LIMITS_DATA_NAME);
                }

                return m_oclPlusCurrentLimitsDataElement;
            }
        }

        /// <summary>
        /// Retursn the element data associated with spatial hearing offset values.
        /// </summary>
        private XElement SpatialHearingOffsetsDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_SpatialHearingOffsetsDataElement == null)
                {
                    m_SpatialHearingOffsetsDataElement = OpenDataElement(SPATIAL_HEARING_OFFSETS_FILE_NAME, SPATIAL_HEARING_OFFSETS_DATA_NAME);
                }

                return m_SpatialHearingOffsetsDataElement;
            }
        }

        /// <summary>
        /// Retursn the element data associated with MusicInput
        /// </summary>
        private XElement MusicInputDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_MusicInputDataElement == null)
                {
                    m_MusicInputDataElement = OpenDataElement(MUSIC_INPUT_FILE_NAME, MUSIC_INPUT_DATA_NAME);
                }

                return m_MusicInputDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the Offset curve
        /// </summary>
        private XElement OffsetDataElement
        {
            get
            {
                // Shared by both GetOffset overloads; the filter object decides which entries can
                // match.
                if (!AllowCaching || AllowCaching && m_OffsetDataElement == null)
                {
                    m_OffsetDataElement = OpenDataElement(OFFSET_FILE_NAME, OFFSET_DATA_NAME);
                }

                return m_OffsetDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the NonAcousticInputFilter curve
        /// </summary>
        private XElement NonAcousticInputFilterDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_NonAcousticInputFilterDataElement == null)
                {
                    m_NonAcousticInputFilterDataElement = OpenDataElement(NON_ACOUSTIC_INPUT_FILTER_DATA_FILE_NAME, NON_ACOUSTIC_INPUT_FILTER_DATA_DATA_NAME);
                }

                return m_NonAcousticInputFilterDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the NonAcousticTargetOffset curve
        /// </summary>
        private XElement NonAcousticTargetOffsetDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_NonAcousticTargetOffsetDataElement == null)
                {
                    m_NonAcousticTargetOffsetDataElement = OpenDataElement(NON_ACOUSTIC_TARGET_OFFSET_DATA_FILE_NAME, NON_ACOUSTIC_TARGET_OFFSET_DATA_DATA_NAME);
                }

                return m_NonAcousticTargetOffsetDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the NonAcousticTargetOffset curve
        /// </summary>
        private XElement NonAcousticTargetOffsetTeslaDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_NonAcousticTargetOffsetTeslaDataElement == null)
                {
                    m_NonAcousticTargetOffsetTeslaDataElement = OpenDataElement(NON_ACOUSTIC_TARGET_OFFSET_TESLA_DATA_FILE_NAME, NON_ACOUSTIC_TARGET_OFFSET_TESLA_DATA_DATA_NAME);
                }

                return m_NonAcousticTargetOffsetTeslaDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the ModelModificationOffset curve
        /// </summary>
        private XElement ModelModificationOffsetDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_ModelModificationOffsetDataElement == null)
                {
                    m_ModelModificationOffsetDataElement = OpenDataElement(MODEL_MODIFICATION_OFFSET_FILE_NAME, MODEL_MODIFICATION_OFFSET_DATA_NAME);
                }

                return m_ModelModificationOffsetDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the high frequency roll off curve
        /// </summary>
        private XElement HighFreqRollOffDataElement
        {
            get
            {
                // Cleared by Reset; read by ApplyHighFrequencyRollOff.
                if (!AllowCaching || AllowCaching && m_HighFreqRollOffDataElement == null)
                {
                    m_HighFreqRollOffDataElement = OpenDataElement(HIGH_FREQ_ROLL_OFF_FILE_NAME, HIGH_FREQ_ROLL_OFF_DATA_NAME);
                }

                return m_HighFreqRollOffDataElement;
            }
        }

        /// <summary>
        /// A deserialized object rather than an element, cached under the same rule as the XML
        /// roots; Reset does not clear it.
        /// </summary>
        private HighFreqRollOffInsertionGainData _highFreqRollOffForInsertionGain;
        private HighFreqRollOffInsertionGainData HighFreqRollOffForInsertionGain
        {
            get
            {
                if(!AllowCaching || (AllowCaching && _highFreqRollOffForInsertionGain == null))
                {
                    _highFreqRollOffForInsertionGain = GetHighFrequencyRollOffWithInsertionGainFromXml(HIGH_FREQ_ROLL_OFF_INSERTION_GAIN_FILE_NAME);
                }

                return _highFreqRollOffForInsertionGain;
            }
        }

        /// <summary>
        /// Returns the element value that holds the best fit OCL limit curve
        /// </summary>
        private XElement BestFitOCLLimitsDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_BestFitOCLLimitsDataElement == null)
                {
                    m_BestFitOCLLimitsDataElement = OpenDataElement(
                        BEST_FIT_OCL_LIMITS_FILE_NAME, BEST_FIT_OCL_LIMITS_DATA_NAME);
                }

                return m_BestFitOCLLimitsDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the best fit OCL limit curve
        /// </summary>
        private XElement BestFitOCLLimitsTwentyFourChannelDataElement
        {
            get
            {
                // The twenty-four-channel limits file is read into its own field, so both OCL
                // limit files can be cached at once.
                if (!AllowCaching || (AllowCaching && m_BestFitOCLLimitsTwentyFourChannelDataElement == null))
                {
                    m_BestFitOCLLimitsTwentyFourChannelDataElement =
                        OpenDataElement(BEST_FIT_OCL_LIMITS_TWENTY_FOUR_CHANNEL_FILE_NAME, BEST_FIT_OCL_LIMITS_DATA_NAME);
                }

                return m_BestFitOCLLimitsTwentyFourChannelDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the tinnitus limit curve
        /// </summary>
        private XElement TinnitusLimitsDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_TinnitusLimitsDataElement == null)
                {
                    m_TinnitusLimitsDataElement = OpenDataElement(TINNITUS_LIMITS_DATA_FILE_NAME, TINNITUS_LIMITS_DATA_NAME);
                }

                return m_TinnitusLimitsDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the distortion gain limit curve
        /// </summary>
        private XElement DistortionGainLimitDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_DistortionGainLimitDataElement == null)
                {
                    m_DistortionGainLimitDataElement = OpenDataElement(DISTORTION_GAIN_LIMIT_FILE_NAME, DISTORTION_GAIN_LIMIT_DATA_NAME);
                }

                return m_DistortionGainLimitDataElement;
            }
        }

        private XElement FrequencyTranslationOnGainDistortionLimitsDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_FrequencyTranslationOnGainDistortionLimitsDataElement == null)
                {
                    m_FrequencyTranslationOnGainDistortionLimitsDataElement = OpenDataElement(FREQUENCY_TRANSLATION_ON_GAIN_DISTORTION_LIMIT_FILE_NAME, FREQUENCY_TRANSLATION_ON_GAIN_DISTORTION_LIMIT_DATA_NAME);
                }

                return m_FrequencyTranslationOnGainDistortionLimitsDataElement;
            }
        }

        private XElement NoiseGainLimitsDataElement
        {
            get
            {
                // Uses the same lazy loading rule for the noise gain limit file.
                if (!AllowCaching || AllowCaching && m_DistortionGainLimitDataElement24 == null)
                {
                    m_DistortionGainLimitDataElement24 = OpenDataElement(NOISE_GAIN_LIMIT_FILE_NAME, NOISE_GAIN_LIMIT_DATA_NAME);
                }

                return m_DistortionGainLimitDataElement24;
            }
        }

        private XElement FrequencyTranslationOnNoiseGainLimitsDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_FrequencyTranslationOnGainDistortionLimitsDataElement24 == null)
                {
                    m_FrequencyTranslationOnGainDistortionLimitsDataElement24 = OpenDataElement(FREQUENCY_TRANSLATION_ON_NOISE_GAIN_LIMIT_FILE_NAME, FREQUENCY_TRANSLATION_ON_NOISE_GAIN_LIMIT_DATA_NAME);
                }

                return m_FrequencyTranslationOnGainDistortionLimitsDataElement24;
            }
        }

        private XElement CrosGainLimitsDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_CrosGainLimitDataElement24 == null)
                {
                    m_CrosGainLimitDataElement24 = OpenDataElement(CROS_GAIN_LIMIT_FILE_NAME, CROS_GAIN_LIMIT_DATA_NAME);
                }

                return m_CrosGainLimitDataElement24;
            }
        }

        /// <summary>
        /// Returns the element value that holds the TAF curves
        /// </summary>
        private XElement TAFDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_TAFDataElement == null)
                {
                    m_TAFDataElement = OpenDataElement(TAF_FILE_NAME, TAF_DATA_NAME);
                }

                return m_TAFDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the Music B+ curves
        /// </summary>
        private XElement Music_BDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_Music_BDataElement == null)
                {
                    m_Music_BDataElement = OpenDataElement(MUSIC_B_FILE_NAME, MUSIC_B_DATA_NAME);
                }

                return m_Music_BDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the Music M+ curves
        /// </summary>
        private XElement Music_MDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_Music_MDataElement == null)
                {
                    m_Music_MDataElement = OpenDataElement(MUSIC_M_FILE_NAME, MUSIC_M_DATA_NAME);
                }

                return m_Music_MDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the eSTAT B+ curves
        /// </summary>
        private XElement ESTAT_BDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_eSTAT_BDataElement == null)
                {
                    m_eSTAT_BDataElement = OpenDataElement(ESTAT_B_FILE_NAME, ESTAT_B_DATA_NAME);
                }

                return m_eSTAT_BDataElement;
            }
        }

        /// <summary>
        /// Returns the element value that holds the eSTAT M+ curves
        /// </summary>
        private XElement ESTAT_MDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_eSTAT_MDataElement == null)
                {
                    m_eSTAT_MDataElement = OpenDataElement(ESTAT_M_FILE_NAME, ESTAT_M_DATA_NAME);
                }

                return m_eSTAT_MDataElement;
            }
        }

        private XElement AMusicDataElement
        {
            get
            {
                if (!AllowCaching || AllowCaching && m_AMusicDataElement == null)
                {
                    m_AMusicDataElement = OpenDataElement(AMUSIC_FILE_NAME, AMUSIC_DATA_NAME);
                }

                return m_AMusicDataElement;
            }
        }


        private XElement OpenDataElement(string xmlFileName, string dataElementName)
        {
            // The whole file is read on each call; the root is returned only if its name matches,
            // otherwise the result is null.
            string fullPathName = GetFullPathForFile(xmlFileName);
            XDocument xmlFile = XDocument.Load(fullPathName);
            return xmlFile.Element(dataElementName);
        }

        private string GetFullPathForFile(string xmlFileName)
		{
			string configPath;
			// Priority is the constructor directory, then the override path if the file exists
			// there, then the standard config path. The override is checked per file, so data
			// files can be split between the two directories.
			if (m_AlternateFileDir.Length > 0)
			{
				configPath = m_AlternateFileDir;
			}
            else if(!string.IsNullOrEmpty(SDKAppSettings.ConfigurationOverridePath))
            {
                configPath = SDKAppSettings.ConfigurationOverridePath;
                if(!System.IO.File.Exists(Path.Combine(configPath, xmlFileName)))
                {
                    configPath = SDKAppSettings.ConfigPath;
                }
            }
            else
            {
                configPath = SDKAppSettings.ConfigPath;
            }

            string fileName = Path.Combine(configPath, xmlFileName);
            return fileName;
        }


        private HighFreqRollOffInsertionGainData GetHighFrequencyRollOffWithInsertionGainFromXml(string xmlFileName)
        {
            string fullPathName = GetFullPathForFile(xmlFileName);

            // The file is opened read-only with shared read access; DTD processing is ignored and
            // no resolver is set, so the reader fetches nothing outside the file.
            using (FileStream stream = new FileStream(fullPathName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(HighFreqRollOffInsertionGainData));

                HighFreqRollOffInsertionGainData highFreqRollOffInsertionGainData = (HighFreqRollOffInsertionGainData)serializer.Deserialize(reader);
                return highFreqRollOffInsertionGainData;
            }
        }

        private bool AllowCaching
        {
            // Read by every accessor; nothing in this class changes it after Init.
            get { return m_AllowCaching; }
            set {
                m_AllowCaching = value;
            }
        }
        #endregion

        public MusicOffsetMultiplierData GetMusicOffsetMultipliersFromXml()
        {
            // Not cached: every call opens and deserializes the file again.
            string fullPathName = GetFullPathForFile(MUSIC_OFFSET_MULTIPLIERS_FILE_NAME);
            
            using (FileStream stream = new FileStream(fullPathName, FileMode.Open, FileAccess.Read, FileShare.Read))
            using (XmlReader reader = XmlReader.Create(stream, new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null }))
            {
                XmlSerializer serializer = new XmlSerializer(typeof(MusicOffsetMultiplierData));
            
                MusicOffsetMultiplierData cost = (MusicOffsetMultiplierData)serializer.Deserialize(reader);
                return cost;
            }
        }

        [Obfuscation(Exclude = true)]
        private class AudInstConfigAcousticPlumbingItemMetadata
        {
            /// <summary>
            /// Flattens the config and plumbing item into public properties that file filters name.
            /// ProductFamilyGroup, Firmware and ShellCode are derived on each read from the stored
            /// family and style, and the plumbing item is matched by recursing into its element.
            /// </summary>
            private readonly ProductFamily m_ProductFamily;
            private readonly Style m_Style;
            private readonly FitDepth m_FitDepth;
            private readonly int m_PeakOutput;
            private readonly int m_Gain;
            private readonly string m_Slope;
            private readonly CircuitFeaturePackageID m_CircuitFeaturePackageID;
            private readonly AcousticPlumbingItem m_AcousticPlumbingItem;

            public AudInstConfigAcousticPlumbingItemMetadata(AudiologyInstrumentConfig aic, AcousticPlumbingItem api)
            {
                // The numeric IDs are cast straight to enums, so file filters must use the member
                // names those IDs map to.
                m_ProductFamily = (ProductFamily)aic.ProductFamilyID;
                m_Style = (Style)aic.StyleID;
                m_FitDepth = (FitDepth)aic.FitDepthID;
                m_PeakOutput = aic.Matrix.Output;
                m_Gain = aic.Matrix.Gain;
                m_Slope = aic.Matrix.Slope;
                m_CircuitFeaturePackageID = (CircuitFeaturePackageID)aic.CircuitFeaturePackageID;
                m_AcousticPlumbingItem = api;
            }

            public ProductFamily ProductFamily
            {
                get
                {
                    return m_ProductFamily;
                }
            }

            public ProductFamilyGroup ProductFamilyGroup
            {
                get
                {
                    return ProductFamily.GetProductFamilyGroup();
                }
            }

            public Firmware Firmware
            {
                get
                {
                    return ProductFamily.ToFirmware();
                }
            }

            public Style Style
            {
                get
                {
                    return m_Style;
                }
            }

            public ShellCode ShellCode
            {
                get
                {
                    return Style.StyleToShellCode();
                }
            }

            public FitDepth FitDepth
            {
                get
                {
                    return m_FitDepth;
                }
            }

            public int PeakOutput
            {
                get
                {
                    return m_PeakOutput;
                }
            }

            public int Gain
            {
                get
                {
                    return m_Gain;
                }
            }

            public string Slope
            {
                get
                {
                    return m_Slope;
                }
            }

            public CircuitFeaturePackageID CircuitFeaturePackageID
            {
                get
                {
                    return m_CircuitFeaturePackageID;
                }
            }

            public AcousticPlumbingItem AcousticPlumbingItem
            {
                get
                {
                    return m_AcousticPlumbingItem;
                }
            }

            public override string ToString()
            {
                // Appears in the file errors raised by CreateCurveFromXMLFile, so a failed lookup
                // reports every field used for matching.
                return string.Format("ProductFamily: {0}{1}Style: {2}{1}FitDepth: {3}{1}PeakOutput: {4}{1}Gain: {5}{1}Slope: {6}{1}CircuitFeaturePackageID: {7}{1}AcousticPlumbingItem: {8}"
                    , ProductFamily, Environment.NewLine, Style, FitDepth, PeakOutput, Gain, Slope, CircuitFeaturePackageID, AcousticPlumbingItem == null ? "null" : AcousticPlumbingItem.ErrorString());
            }
        }

        [Obfuscation(Exclude = true)]
        private class MemoryEnvironmentAndProductTypeMetadata
        {
            /// <summary>
            /// Carries the two keys the non-acoustic input filter file is selected by.
            /// </summary>
            private readonly MemoryEnvironment _memoryEnvironment;
            private readonly ProductType _productType;
            public MemoryEnvironmentAndProductTypeMetadata(MemoryEnvironment memEnv, ProductType productType)
            {
                _memoryEnvironment = memEnv;
                _productType = productType;
            }

            public MemoryEnvironment MemoryEnvironment
            {
                get
                {
                    return _memoryEnvironment;
                }
            }

            public ProductType ProductType
            {
                get
                {
                    return _productType;
                }
            }

            public override string ToString()
            {
                // Used only in the error messages raised when no curve, or more than one, matches.
                return string.Format("Memory Environment: {0}{1}ProductType{2}", MemoryEnvironment, Environment.NewLine, ProductType);
            }
        }

        [Obfuscation(Exclude = true)]
        private class MemoryEnvironmentMetadata
        {
            /// <summary>
            /// Single-key filter shared by both non-acoustic target offset files.
            /// </summary>
            private MemoryEnvironment _memoryEnvironment;

            public MemoryEnvironmentMetadata(MemoryEnvironment memEnv)
            {
                _memoryEnvironment = memEnv;
            }

            public MemoryEnvironment MemoryEnvironment
            {
                get
                {
                    return _memoryEnvironment;
                }
            }

            public override string ToString()
            {
                return string.Format("Memory Environment: {0}", MemoryEnvironment);
            }
        }

        [Obfuscation(Exclude = true)]
        private class LevelDependantAudiologyMetadata
        {
            /// <summary>
            /// Pairs an input level with metadata. Filters for metadata fields must be nested under
            /// an AudiologyMetadata element, which is matched by recursion.
            /// </summary>
            private AudiologyMetadata m_AudiologyMetadata;
            private int m_InputLevel;

            /// <summary>
            /// Instantiates a new object of type <see cref="LevelDependantAudiologyMetadata" />.
            /// </summary>
            /// <param name="inputLevel"></param>
            /// <param name="amd"></param>
            public LevelDependantAudiologyMetadata(int inputLevel, AudiologyMetadata amd)
            {
                m_AudiologyMetadata = amd;
                m_InputLevel = inputLevel;
            }

            public AudiologyMetadata AudiologyMetadata
            {
                get
                {
                    return m_AudiologyMetadata;
                }
            }

            public int InputLevel
            {
                get
                {
                    return m_InputLevel;
                }
            }

            public override string ToString()
            {
                return string.Format("Input Level: {0}{1}{2}", InputLevel, Environment.NewLine, AudiologyMetadata);
            }
        }

        [Obfuscation(Exclude = true)]
        private class HighFreqRollOffMetaData
        {
            /// <summary>
            /// Formula and mode are the two keys the roll-off file is selected by; the mode matches
            /// by member name, for example Moderate.
            /// </summary>
            private readonly FittingFormula m_FittingFormula;
            private readonly HighFrequencyRollOffMode m_HighFrequencyRollOffMode;
            public HighFreqRollOffMetaData(FittingFormula fittingFormula, HighFrequencyRollOffMode highFrequencyRollOffMode)
            {
                m_FittingFormula = fittingFormula;
                m_HighFrequencyRollOffMode = highFrequencyRollOffMode;
            }

            public FittingFormula FittingFormula
            {
                get
                {
                    return m_FittingFormula;
                }
            }

            public HighFrequencyRollOffMode HighFrequencyRollOffMode
            {
                get
                {
                    return m_HighFrequencyRollOffMode;
                }
            }

            public override string ToString()
            {
                return string.Format("Fitting Formula: {0}{1}High Frequency Roll Off Mode: {2}", FittingFormula, Environment.NewLine, HighFrequencyRollOffMode);
            }
        }

        [Obfuscation(Exclude = true)]
        private class LevelDependant
        {
            /// <summary>
            /// Input level alone is the filter for the aMusic offsets file.
            /// </summary>
            private readonly int _inputLevel;

            public LevelDependant(int inputLevel)
            {
                _inputLevel = inputLevel;
            }

            public int InputLevel
            {
                get
                {
                    return _inputLevel;
                }
            }

            public override string ToString()
            {
                return string.Format("Input Level: {0}", InputLevel);
            }
        }
    }
}
