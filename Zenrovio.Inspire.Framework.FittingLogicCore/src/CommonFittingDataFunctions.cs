using System;
using Zenrovio.Hia.Audiology;
using System.Collections.Generic;
using System.Globalization;
using Zenrovio.Hia.Audiology.Definition;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;
using System.Reflection;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using System.Text;
using System.Data;
using System.Linq;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Hia.Audiology.Instrument.Indicators;
using System.Drawing;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Framework.Xml;
using Zenrovio.Framework.Logging;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// This class will parse input and return useable data for the Fitting Frameworks
    /// </summary>
    public class CommonFittingDataFunctions
    {
        #region Public Methods


        public static bool CheckBinauralFittingCompatibility(AudiologyInstrumentConfig config1, AudiologyInstrumentConfig config2, out CompatibilityFailureReason failureReason, CrosBiCrosDeviceType crosDeviceType1 = CrosBiCrosDeviceType.HearingAidOnly, CrosBiCrosDeviceType crosDeviceType2 = CrosBiCrosDeviceType.HearingAidOnly, bool isSimulate = false, bool deviceOneIsDemoUnit = false, bool deviceTwoIsDemoUnit = false)
        {
            return AudiologyInstrumentBuilder.BinauralFittingCompatibility(config1, config2, out failureReason, crosDeviceType1, crosDeviceType2, isSimulate, deviceOneIsDemoUnit, deviceTwoIsDemoUnit);
        }

        /// <summary>
        /// Determine if a fitting instrument is valid or not.
        /// </summary>
        /// <param name="fittingInstrument">The fitting instrument, to test, containing an instrument this time.</param>
        /// <returns>Whether or not the instrument is valid.</returns>
        public static bool IsValidFittingInstrument(FittingInstrument fittingInstrument)
        {
            if (fittingInstrument == null)
            {
                return false;
            }

            if (fittingInstrument.Instrument == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Get the side that is supported based on the right and left instruments.
        /// </summary>
        /// <param name="rightInstrument">The instrument designated for the right ear.</param>
        /// <param name="leftInstrument">The instrument designated for the left ear.</param>
        /// <returns>The side that has a valid instrument.</returns>
        public static Side GetSupportedSide(FittingInstrument rightInstrument, FittingInstrument leftInstrument)
        {
            if (IsValidFittingInstrument(rightInstrument) && IsValidFittingInstrument(leftInstrument))
            {
                return Side.Both;
            }

            if (IsValidFittingInstrument(rightInstrument))
            {
                return Side.Right;
            }

            if (IsValidFittingInstrument(leftInstrument))
            {
                return Side.Left;
            }

            throw new Exception("No instruments are valid");
        }

        /// <summary>
        /// Gets the string representation of the specified side for MCAB.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns>returns the string representation of the specifided side for MCAB</returns>
        public static string GetSideText(Side side)
        {
            return GetSideText(side, false);
        }

        /// <summary>
        /// Gets the string representation of the specified side
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="isWPF">Whether or not the string is to be used in source that is using WPF</param>
        /// <returns>
        /// returns the string representation of the specifided side for MCAB
        /// </returns>
        public static string GetSideText(Side side, bool isWPF)
        {
            switch (side)
            {
                case Side.Both:
                    if (!isWPF)
                    {
                        return UITranslator.GetString(InspireStringKeys.BinauralText);
                    }

                    return UITranslator.GetString(InspireStringKeys.Side_Both);

                case Side.Left:
                    return UITranslator.GetString(InspireStringKeys.LeftText);
                case Side.Right:
                    return UITranslator.GetString(InspireStringKeys.RightText);
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Gets the correct name of the mobile memory for the instrument.
        /// </summary>
        /// <param name="ai">Audiology instrument instance.</param>
        /// <returns>correct name of the mobile memory from for the instrument.</returns>
        public static string GetCorrectMobileMemoryName(IAudiologyInstrument ai)
        {
            if (ai == null)
            {
                return string.Empty;
            }

            if (!ai.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer2_4GHz())
            {
                return UITranslator.GetString(InspireStringKeys.Mobile);
            }
            else
                //"Partner Play" replaces "Mobile" when the instrument supports 2.4
            {
                return UITranslator.GetString(InspireStringKeys.PartnerPlay);
            }
        }

        /// <summary>
        /// Determines if the current ACL curve contains ACL points.
        /// </summary>
        /// <param name="ACLCurve">The current ACL audiogram points.</param>
        /// <param name="ff">Fitting Formula</param>
        /// <returns>True if it contains valid ACL points, false if it does not.</returns>
        public static bool DoesCurveContainValidACLPoints(AudiogramCurve ACLCurve, FittingFormula ff)
        {
            if (ACLCurve == null)
            {
                return false;
            }

            Audiogram audiogram = new Audiogram();
            audiogram.SetATLCurve(Side.Right, ACLCurve);
            return audiogram.Valid(Side.Right, ff);
        }

        /// <summary>
        /// Determines if the the current active audiogram curve is valid.
        /// </summary>
        /// <param name="side">The side to check being either left or right</param>
        /// <param name="audiogram">The active audiogram curve</param>
        /// <param name="ff">Fitting Formula</param>
        /// <returns>True if the current audiogram is valid otherwise false.</returns>
        public static bool IsAudiogramValid(Side side, Audiogram audiogram, FittingFormula ff)
        {
            if (audiogram == null)
            {
                return false;
            }

            return audiogram.Valid(side, ff);
        }

        /// <summary>
        /// Determines if Severe-to-Profound Hearing Loss is present (ie audiogram has values
        /// in the 55-65+ HL range for 500, 1k, 2k, and 4k
        /// </summary>
        /// <param name="side">The side to check being either left or right</param>
        /// <param name="audiogram">The active audiogram</param>
        /// <param name="ff">The fitting formula of the instrument</param>
        /// <returns><c>true</c> if the active audigram has values in the 55-65+ HL range for 500, 1k, 2k, and 4k</returns>
        public static bool IsSevereToProfoundHearingLossPresent(Side side, Audiogram audiogram, FittingFormula ff)
        {
            if (audiogram == null)
            {
                return false;
            }

            // Formulas that use bone conduction points are judged on the bone threshold curve, all
            // others on the air threshold curve, for the same side.
            AudiogramCurve upperCurve = ff.UsesBoneConductionAudiogramPoints() ? audiogram.GetBoneThresholdCurve(side) : audiogram.GetATLCurve(side);

            // The curve is chosen before validation, but it is not read until the audiogram has
            // passed Valid for this side and formula.
            if (!audiogram.Valid(side, ff))
            {
                return false;
            }

            int[] validFreqs = new int[] { 500, 1000, 2000, 4000 };

            // Only points at 500, 1000, 2000 and 4000 Hz count; other frequencies on the curve are
            // ignored. v.Value.Value assumes each kept point has a value, and Average throws on an
            // empty list, which the Valid check above is relied on to prevent.
            var thresholdValue = upperCurve.Where(x => validFreqs.Contains(x.Key)).Select(v => v.Value.Value).ToList();

            // severe when the average is above 55 and any of the 500, 1k, 2k, or 4k values is above 65
            if (thresholdValue.Average() > 55)
            {
                return thresholdValue.Any(x => x > 65);
            }

            return false;
        }

        /// <summary>
        /// Determines the fitting formula for Initial Fit, evaluating best fit conditions
        /// </summary>
        /// <param name="fittingInstrument">Active fitting instrument for which to determine the fitting formula</param>
        /// <param name="pediatricGroup">The pediatric group.</param>
        /// <param name="defaultFittingFormula">The default fitting formula to use when Spatial Hearing Best Fit doesn't meet the criteria</param>
        /// <returns>The fitting formula</returns>
        public static FittingFormula DetermineFittingFormulaForInitialFitOperation(FittingInstrument fittingInstrument, PediatricGroup pediatricGroup, FittingFormula defaultFittingFormula)
        {
            // Only instruments with DynamicKneepointControl can be moved to SpatialHearingBestFit.
            // A null Instrument makes the comparison false and falls through to the default
            // formula. fittingInstrument itself must not be null.
            if (fittingInstrument.Instrument?.Has(AudiologyFeature.DynamicKneepointControl) == true)
            {
                var currentAudiogram = AudiogramManager.Instance.CurrentAudiogram;

                if (currentAudiogram == null)
                {
                    // With no current audiogram the best fit criteria cannot be checked, so
                    // SpatialHearingBestFit is returned without checking.
                    return FittingFormula.SpatialHearingBestFit;
                }

                // preprocess so we are ready for the determine best fit later.
                AudiogramProcessor.DoAudiogramProcessing(currentAudiogram, Side.Both, FittingFormula.SpatialHearingBestFit);
                AudiogramCurve ipsiAirLoss = currentAudiogram.GetATLCurve(fittingInstrument.Side);
                AudiogramCurve contraAirLoss = currentAudiogram.GetATLCurve(fittingInstrument.Side.GetOppositeSide());
                var contraOtherInstrumentFittingFormula = GetOtherSideFittingFormula(fittingInstrument.Instrument);
                // Only the ipsilateral curve is translated; the contralateral curve is passed as
                // read. The other side's formula may be the -1 value from
                // GetOtherSideFittingFormula when there is no paired instrument.
                var spatialHearingBestFitMeetsCriteria = CommonFunctions.IsSpatialHearingBestFitCandidate(Audiogram.TranslateATLCurve(ipsiAirLoss), pediatricGroup, contraAirLoss, defaultFittingFormula, contraOtherInstrumentFittingFormula);

                if (spatialHearingBestFitMeetsCriteria)
                {
                    return FittingFormula.SpatialHearingBestFit;
                }
            }

            return defaultFittingFormula;
        }

        /// <summary>
        /// Determines the fitting formula for the other side instrument
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <returns>FittingFormula, if other side instrument not valid, returns -1</returns>
        public static FittingFormula GetOtherSideFittingFormula(IAudiologyInstrument instrument)
        {
            var otherSideInstrument = instrument?.GetOtherSideInstrument();

            if (otherSideInstrument == null)
            {
                // -1 is not a named formula. It is a sentinel meaning no other side instrument, so
                // callers must not pass it to name lookups as if it were a real formula.
                return (FittingFormula)(-1);
            }

            var otherSideFF = ((IFittingMdaV1)otherSideInstrument.FittingMDA).FittingFormula;
            return otherSideFF;
        }

        /// <summary>
        /// Verifies the input level.
        /// </summary>
        /// <param name="inputLevel">The input level.</param>
        /// <exception cref="Exception">Gets thrown if an invalid input level is specified.</exception>
        public static void VerifyInputLevel(double inputLevel)
        {
            if (!IsValidInputLevel(inputLevel))
            {
                throw new Exception("Invalid Input Level fed to VerifyInputLevel");
            }
        }

        /// <summary>
        /// Determines whether [is valid input level] [the specified input level].
        /// </summary>
        /// <param name="inputLevel">The input level.</param>
        /// <returns></returns>
        public static bool IsValidInputLevel(double inputLevel)
        {
            // Zero and negative levels are rejected. NaN also fails this comparison and is
            // rejected, while positive infinity passes.
            return inputLevel > 0;
        }

        /// <summary>
        /// determines the equalness between a and b
        /// ie, if they are the same frequency and value, its the same data
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool CheckCurveEquality(SortedList<int, double> a, SortedList<int, double> b)
        {
            // if they're both null, they're the same data - (no change)
            if (a == null && b == null)
            {
                return true;
            }

            // if one and only one is null, they have changed
            if (a == null || b == null)
            {
                return false;
            }

            // if the curve is a different size, they have changed
            if (a.Count != b.Count)
            {
                return false;
            }

            // This compares by index, which works because SortedList keeps keys in ascending
            // order. Two lists with the same pairs therefore line up position by position.
            for (int i = 0; i < a.Count; i++)
            {
                // Values are compared with exact double equality, so 40.0 and 40.0000001 count as
                // a change.
                if (a.Keys[i] != b.Keys[i] || a.Values[i] != b.Values[i])
                {
                    return false; // not equal
                }
            }

            // otherwise - they are equal - no changes, return true
            return true;
        }

        /// <summary>
        /// Determines whether the specified audiogram curves are equal
        /// </summary>
        /// <param name="a">Audiogram curve A</param>
        /// <param name="b">Audiogram curve B</param>
        /// <returns><c>true</c> if both audiogram curves are considered equal</returns>
        public static bool CheckCurveEquality(AudiogramCurve a, AudiogramCurve b)
        {
            // both the same data if both are null
            if (a == null && b == null)
            {
                return true;
            }

            // one is null and the other isn't - therefore clearly different data
            if (a == null || b == null)
            {
                return false;
            }

            // if the count is different they are not equal
            if (a.Count != b.Count)
            {
                return false;
            }

            SortedList<int, double> aData = new SortedList<int, double>(a.Count);
            SortedList<int, double> bData = new SortedList<int, double>(b.Count);

            for (int i = 0; i < a.Count; i++)
            {
                var aCurve = a.Values[i];
                var bCurve = b.Values[i];

                // Points differ here if their point types differ in any way, unlike the
                // estimated-aware variant below.
                if (aCurve.AudiogramPointType != bCurve.AudiogramPointType)
                {
                    return false;
                }

                // Add throws on a duplicate key. AudiogramCurve keys are expected to be unique
                // frequencies.
                aData.Add(a.Keys[i], aCurve.Value);
                bData.Add(b.Keys[i], bCurve.Value);
            }

            return CheckCurveEquality(aData, bData);
        }

        /// <summary>
        /// Determines whether the specified audiogram curves are equal (accounts for same Estimated points in the curves with different values)
        /// </summary>
        /// <param name="a">Audiogram curve A</param>
        /// <param name="b">Audiogram curve B</param>
        /// <returns><c>true</c> if both audiogram curves are considered equal</returns>
        public static bool CheckCurveEqualityConsideringEstimatedPoints(AudiogramCurve a, AudiogramCurve b)
        {
            // both the same data if both are null
            if (a == null && b == null)
            {
                return true;
            }

            // one is null and the other isn't - therefore clearly different data
            if (a == null || b == null)
            {
                return false;
            }

            // if the count is different they are not equal
            if (a.Count != b.Count)
            {
                return false;
            }

            SortedList<int, double> aData = new SortedList<int, double>(a.Count);
            SortedList<int, double> bData = new SortedList<int, double>(b.Count);

            for (int i = 0; i < a.Count; i++)
            {
                var aCurve = a.Values[i];
                var bCurve = b.Values[i];

                // check to see if one point has the estimated flag and the other doesn't
                if (aCurve.AudiogramPointType != bCurve.AudiogramPointType)
                {
                    // If one point has the estimated flag turned on and the other doesn't - return data changed
                    if ((aCurve.AudiogramPointType == AudiogramPointType.Estimated) || (bCurve.AudiogramPointType == AudiogramPointType.Estimated))
                    {
                        return false;
                    }
                }

                aData.Add(a.Keys[i], aCurve.Value);
                bData.Add(b.Keys[i], bCurve.Value);
            }

            return CheckCurveEquality(aData, bData);
        }

        /// <summary>
        /// Determines whether the translated audiogram sides are equal.
        /// </summary>
        /// <param name="a">One audiogram</param>
        /// <param name="b">Another audiogram</param>
        /// <param name="aSide">The side of Audiogram A to use in the comparison</param>
        /// <param name="bSide">The side of Audiogram B to use in the comparison</param>
        /// <returns><c>true</c> if all of the translated audiograms are equal between the different sides</returns>
        public static bool IsEntireTranslatedAudiogramSideEqual(Audiogram a, Audiogram b, Side aSide, Side bSide)
        {
            if (a == null && b == null)
            {
                return true;
            }

            // By this point at least one audiogram is non-null, so only one of the next two checks
            // can apply.
            if (a == null && b != null)
            {
                return false;
            }

            if (a != null && b == null)
            {
                return false;
            }

            // Air threshold, bone threshold, in-situ UCL and UCL must all match for the sides to
            // count as equal. The comparison stops at the first curve that differs.
            if (CheckCurveEqualityConsideringEstimatedPoints(a.GetATLCurve(aSide), b.GetATLCurve(bSide))
                            && CheckCurveEqualityConsideringEstimatedPoints(a.GetBoneThresholdCurve(aSide), b.GetBoneThresholdCurve(bSide))
                            && CheckCurveEqualityConsideringEstimatedPoints(a.GetInSituUCLCurve(aSide), b.GetInSituUCLCurve(bSide))
                            && CheckCurveEqualityConsideringEstimatedPoints(a.GetUCLCurve(aSide), b.GetUCLCurve(bSide))
                            )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether the entire untranslated audiogram sides are equal.
        /// </summary>
        /// <param name="a">One audiogram</param>
        /// <param name="b">Another audiogram</param>
        /// <param name="aSide">The side of Audiogram A to use in the comparison</param>
        /// <param name="bSide">The side of Audiogram B to use in the comparison</param>
        /// <returns><c>true</c> if all of the untranslated audiograms are equal between the different sides</returns>
        public static bool IsEntireUntranslatedAudiogramSideEqual(Audiogram a, Audiogram b, Side aSide, Side bSide)
        {
            if (a == null && b == null)
            {
                return true;
            }

            if (a == null && b != null)
            {
                return false;
            }

            if (a != null && b == null)
            {
                return false;
            }

            if (CheckCurveEquality(a.GetATLCurve(aSide), b.GetATLCurve(bSide))
                            && CheckCurveEquality(a.GetBoneThresholdCurve(aSide), b.GetBoneThresholdCurve(bSide))
                            && CheckCurveEquality(a.GetInSituUCLCurve(aSide), b.GetInSituUCLCurve(bSide))
                            && CheckCurveEquality(a.GetUCLCurve(aSide), b.GetUCLCurve(bSide))
                            )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets the name of the instrument.
        /// </summary>
        /// <param name="productLineIncludeID">The product line include ID.</param>
        /// <param name="fwConfig">The firmware config.</param>
        /// <param name="style">The style.</param>
        /// <returns>Product Line Name</returns>
        public static string GetInstrumentName(int productLineIncludeID, IFirmwareConfiguration fwConfig, Style style)
        {
            var name = Naming.GetMasterProductLineName_FromProductLineIncludeID(productLineIncludeID, fwConfig, style);

            return name ?? string.Empty;
        }

        /// <summary>
        /// Gets the name of the instrument.
        /// </summary>
        /// <param name="instrument"></param>
        /// <returns>Product Line Name</returns>
        public static string GetInstrumentName(IAudiologyInstrument instrument)
        {
            int productLineIncludeID = instrument.Definition.AudiologyInstrumentConfig.ProductLineIncludeID;
            Version version = instrument.GetFirmwareVersion();
            Style style = instrument.Definition.AudiologyInstrumentConfig.Style;
            // The demo flag is only available on V6 fitting MDAs. Older MDAs are treated as not
            // demo.
            var isDemoUnit = instrument.FittingMDA is IFittingMdaV6 fittingMdaV6 && fittingMdaV6.IsDemoUnit;

            var name = Naming.GetMasterProductLineName_FromProductLineIncludeID(productLineIncludeID, version, style);

            if (name == null)
            {
                return string.Empty;
            }

            if (isDemoUnit)
            {
                // The demo format string wraps the product line name, so the unwrapped name must
                // be resolved first. A null name returns empty before any wrapping happens.
                name = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.DemoUnitProductName), name);
            }

            return name;
        }

        /// <summary>
        /// Gets the name of the instrument.
        /// </summary>
        /// <param name="productLineIncludeID">The product line include ID.</param>
        /// <param name="version">The version.</param>
        /// <param name="style">The style.</param>
        /// <returns>Product Line Name</returns>
        public static string GetInstrumentName(int productLineIncludeID, Version version, Style style)
        {
            var name = Naming.GetMasterProductLineName_FromProductLineIncludeID(productLineIncludeID, version, style);

            return name ?? string.Empty;
        }

        /// <summary>
        /// Gets the name of the style.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns></returns>
        public static string GetStyleName(AudiologyInstrumentConfig config)
        {
            var name = Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(config.StyleID, config.ProductLineIncludeID, config.CircuitFeaturePackageID);

            return name ?? string.Empty;
        }

        /// <summary>
        /// Gets the display string for the instrument.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns></returns>
        public static string GetMatrixDisplayString(AudiologyInstrumentConfig config)
        {
            var matrixDisplayString = Matrix.ToString(config.Matrix.Output, config.Matrix.Gain, "");

            return matrixDisplayString ?? string.Empty;
        }

        /// <summary>
        /// Gets the volume control string.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns></returns>
        public static string GetVolumeControlString(AudiologyInstrumentConfig config)
        {
            string volumeControlText = Naming.GetTextVolumeControl(config.CircuitFeaturePackageID);
            if (string.IsNullOrEmpty(volumeControlText))
            {
                volumeControlText = "N/A";
            }

            return volumeControlText;
        }

        /// <summary>
        /// Gets the memory string.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns></returns>
        public static string GetMemoryString(AudiologyInstrumentConfig config)
        {
            return Naming.GetTextMemory(config.CircuitFeaturePackageID);
        }

        /// <summary>
        /// Gets the telephone string.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns></returns>
        public static string GetTelephoneString(AudiologyInstrumentConfig config)
        {
            string telephoneText = Naming.GetTextTelephoneOrCoil(config.CircuitFeaturePackageID);
            if (string.IsNullOrEmpty(telephoneText))
            {
                telephoneText = "N/A";
            }

            return telephoneText;
        }

        /// <summary>
        /// Gets the directional string.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <returns></returns>
        public static string GetDirectionalString(AudiologyInstrumentConfig config)
        {
            string directionalText = Naming.GetTextDirectional(config.CircuitFeaturePackageID);
            if (string.IsNullOrEmpty(directionalText))
            {
                directionalText = "N/A";
            }

            return directionalText;
        }

        /// <summary>
        /// Gets the name of the instrument.
        /// </summary>
        /// <param name="config">The config.</param>
        /// <param name="version">The version.</param>
        /// <returns></returns>
        public static string GetInstrumentName(AudiologyInstrumentConfig config, Version version)
        {
            // A null version is passed straight through to the product line naming lookup.
            var name = GetInstrumentName(config.ProductLineIncludeID, version, config.Style);

            return name ?? string.Empty;
        }

        /// <summary>
        /// Returns a full instrument config text - as used in the Instrument Window
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        public static string GetFullInstrumentConfigText(AudiologyInstrumentConfig config)
        {
            StringBuilder sbConfig = new StringBuilder();

            try
            {
                // A null version is passed here, so families whose naming depends on firmware
                // version may resolve differently than the version-aware overloads.
                sbConfig.Append(GetInstrumentName(config, null));

                string styleText = GetStyleName(config);
                string matrix = GetMatrixDisplayString(config);

                sbConfig.Append(" ");
                sbConfig.Append(styleText);
                sbConfig.Append(" ");
                sbConfig.Append(matrix);

                string volumeControl = Naming.GetTextVolumeControl(config.CircuitFeaturePackageID);
                // Optional parts are only appended when they have text, so missing features add no
                // stray separators. The memory part below is always appended, even when it is
                // empty.
                if (volumeControl != null && volumeControl != string.Empty && volumeControl.Length > 0)
                {
                    sbConfig.Append(" ");
                    sbConfig.Append(volumeControl);
                }

                string memory = Naming.GetTextMemory(config.CircuitFeaturePackageID);

                if (memory == null)
                {
                    memory = string.Empty;
                }

                sbConfig.Append(" ");
                sbConfig.Append(memory);

                string phoneCoil = Naming.GetTextTelephoneOrCoil(config.CircuitFeaturePackageID);

                if (phoneCoil != null && phoneCoil != string.Empty && phoneCoil.Length > 0)
                {
                    sbConfig.Append(" ");
                    sbConfig.Append(phoneCoil);
                }

                string directionality = Naming.GetTextDirectional(config.CircuitFeaturePackageID);

                if (directionality != null && directionality != string.Empty && directionality.Length > 0)
                {
                    sbConfig.Append(" ");
                    sbConfig.Append(directionality);
                }
            }
            catch (Exception ex)
            {
                var logger = BasicLogManager.GetLogger(typeof(CommonFittingDataFunctions));

                // The exception variable is not passed to the logger. The exception is rethrown,
                // so callers still see the failure.
                logger.SwallowedExceptionDebug(1, string.Empty);

                throw;
            }

            return sbConfig.ToString();
        }

        /// <summary>
        /// Log information about an instrument.
        /// </summary>
        /// <param name="text">Value to display before the instrument description.</param>
        /// <param name="side">Instrument side.</param>
        /// <param name="config">Instrument config.</param>
        /// <param name="SerialNumber">The instrument serial number</param>
        /// <param name="version">The Instrument's version (only needed for Pb7</param>
        public static void LogInstrument(string text, Side side, AudiologyInstrumentConfig config, string SerialNumber, Version version = null)
        {
            IBasicLog log = BasicLogManager.GetLogger(typeof(CommonFittingDataFunctions));

            // The invariant culture keeps log lines the same whatever the user's locale.
            log.Info(string.Format(CultureInfo.InvariantCulture, "{0} {1} Instrument:", text, side));
            log.Info("Serial Number   = " + SerialNumber);

            log.Info("Instrument Name = " + GetInstrumentName(config.ProductLineIncludeID, version, config.Style));
            log.Info("Style Name      = " + Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(config.StyleID, config.ProductLineIncludeID, config.CircuitFeaturePackageID));
            log.Info("Matrix          = " + Matrix.ToString(config.Matrix.Output, config.Matrix.Gain, ""));

            string volumeControl = Naming.GetTextVolumeControl(config.CircuitFeaturePackageID);
            // Unlike the tooltip and config text helpers, the text here is not null-checked before
            // Length is read.
            if (volumeControl.Length > 0)
            {
                log.Info("Volume Control  = " + volumeControl);
            }

            log.Info("Memory          = " + Naming.GetTextMemory(config.CircuitFeaturePackageID));

            string phoneCoil = Naming.GetTextTelephoneOrCoil(config.CircuitFeaturePackageID);
            if (phoneCoil.Length > 0)
            {
                log.Info("Telephone/Coil  = " + phoneCoil);
            }

            string directionality = Naming.GetTextDirectional(config.CircuitFeaturePackageID);

            if (directionality.Length > 0)
            {
                log.Info("Directional     = " + directionality);
            }
        }

        /// <summary>
        /// gets a text-based html version of instrument config info
        /// </summary>
        /// <param name="side"></param>
        /// <param name="config"></param>
        /// <param name="version">Version may be needed depending on Productline (used for Models 80 and 90)</param>
        /// <returns>html text</returns>
        public static string GetInstrumentToolTipHTML(Side side, AudiologyInstrumentConfig config, Version version)
        {
            StringBuilder stringBuilder = new StringBuilder();

            GetInstrumentToolTipHTMLHelper(side, config, stringBuilder, true, version);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// gets a text-based html version of instrument config info
        /// </summary>
        /// <param name="side"></param>
        /// <param name="config"></param>
        /// <returns>html text</returns>
        public static string GetInstrumentToolTipHTML(Side side, AudiologyInstrumentConfig config)
        {
            StringBuilder stringBuilder = new StringBuilder();

            GetInstrumentToolTipHTMLHelper(side, config, stringBuilder, true, null);

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Helper method for GetInstrumentToolTipHTML
        /// </summary>
        /// <param name="side"></param>
        /// <param name="config"></param>
        /// <param name="stringBuilder">html code</param>
        /// <param name="writeFooter">flag to determine if html footer should be appended</param>
        /// <param name="version">May be necessary depending on the ProductFamily (for models 80 and 90)</param>
        private static void GetInstrumentToolTipHTMLHelper(Side side, AudiologyInstrumentConfig config, StringBuilder stringBuilder, bool writeFooter, Version version)
        {
            // A null builder is logged and skipped rather than thrown, so the caller gets whatever
            // it already held.
            if (stringBuilder == null)
            {
                BasicLogManager.GetLogger(typeof(CommonFittingDataFunctions)).Error("StringBuilder in GetInstrumentToolTipHTMLHelper is null");
                return;
            }

            Font titleFont = FontTheme.GetFont(ThemeFont.InspireTooltipTitle);
            Font font = FontTheme.GetFont(ThemeFont.InspireTooltipText);

            try
            {
                string name = GetInstrumentName(config.ProductLineIncludeID, version, config.Style);

                if (name == null)
                {
                    name = string.Empty;
                }

                // begin HTML
                stringBuilder.Append("<body bgcolor=white text=black gfc=silver grad=vert><table>");

                // name/model of aid
                stringBuilder.Append("<tr align=center><td><font face='");
                stringBuilder.Append(titleFont.Name);
                // Point size is written with the invariant culture so that a comma decimal
                // separator never ends up in the markup.
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "' size='{0}'>", titleFont.SizeInPoints.ToString(CultureInfo.InvariantCulture));
                stringBuilder.Append(name);
                stringBuilder.Append("</td></tr>");

                // horizontal line
                stringBuilder.Append("<tr><td><hr color=");
                // Any side other than Right, including Both, uses the left ear colour.
                stringBuilder.Append(ColorTranslator.ToHtml(side == Side.Right ? ColorTheme.GetColor(ThemeColor.RightEarTreatmentColor) : ColorTheme.GetColor(ThemeColor.LeftEarTreatmentColor)));
                stringBuilder.Append(" width=95 align=center></td></tr>");

                // aid settings
                stringBuilder.Append("<tr><td><font face='");
                stringBuilder.Append(font.Name);
                stringBuilder.AppendFormat(CultureInfo.InvariantCulture, "' size='{0}'><table>", font.SizeInPoints.ToString(CultureInfo.InvariantCulture));

                // The style arguments here are StyleID, ProductLineIncludeID and
                // CircuitFeaturePackageID, the same ones GetStyleName passes.
                string styleText = Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(config.StyleID, config.ProductLineIncludeID, config.CircuitFeaturePackageID);
                if (styleText == null)
                {
                    styleText = string.Empty;
                }

                string matrix = Matrix.ToString(config.Matrix.Output, config.Matrix.Gain, "");
                if (matrix == null)
                {
                    matrix = string.Empty;
                }

                // add both on the same line
                stringBuilder.Append("<tr><td>&bull;</td><td>");
                stringBuilder.Append(styleText);
                stringBuilder.Append(" ");
                stringBuilder.Append(matrix);
                stringBuilder.Append("</td></tr>");

                // is there an entry for volume control?
                string volumeControl = Naming.GetTextVolumeControl(config.CircuitFeaturePackageID);

                if (volumeControl != null && volumeControl != string.Empty && volumeControl.Length > 0)
                {
                    // add it as well - not sure of the '&bull;' vs. 'line-spacing' choice
                    stringBuilder.Append("<tr><td>&bull;</td><td>");
                    stringBuilder.Append(volumeControl);
                    stringBuilder.Append("</td></tr>");
                }

                string memory = Naming.GetTextMemory(config.CircuitFeaturePackageID);

                if (memory == null)
                {
                    memory = string.Empty;
                }

                stringBuilder.Append("<tr><td>&bull;</td><td>");
                stringBuilder.Append(memory);
                stringBuilder.Append("</td></tr>");

                // do we have a phone/coil
                string phoneCoil = Naming.GetTextTelephoneOrCoil(config.CircuitFeaturePackageID);

                //need to make sure these are not empty and not just spaces so we don't get blank lines in html
                if (phoneCoil != null && phoneCoil != string.Empty && phoneCoil.Length > 0)
                {
                    stringBuilder.Append("<tr><td>&bull;</td><td>");
                    stringBuilder.Append(phoneCoil);
                    stringBuilder.Append("</td></tr>");
                }

                // do we have directionality
                string directionality = Naming.GetTextDirectional(config.CircuitFeaturePackageID);

                //need to make sure these are not empty and not just spaces so we don't get blank lines in html
                if (directionality != null && directionality != string.Empty && directionality.Length > 0)
                {
                    stringBuilder.Append("<tr><td>&bull;</td><td>");
                    stringBuilder.Append(directionality);
                    stringBuilder.Append("</td></tr>");
                }

                // The overload that takes a FittingInstrument passes false so it can add its
                // serial, DAI and firmware rows inside the open table, then closes the markup
                // itself.
                if (writeFooter)
                {
                    // end HTML
                    stringBuilder.Append("</table></td></tr></table></body>");
                }
            }
            catch (Exception ex)
            {
                var logger = BasicLogManager.GetLogger(typeof(CommonFittingDataFunctions));

                logger.SwallowedExceptionDebug(1, string.Empty);

                throw;
            }
        }

        /// <summary>
        /// Gets formatted instrument info for use at the tooltip (from the grid)
        /// </summary>
        /// <param name="side"></param>
        /// <param name="fittingInstrument"></param>
        /// <returns></returns>
        public static string GetInstrumentToolTipHTML(Side side, FittingInstrument fittingInstrument)
        {
            AudiologyInstrumentConfig config = fittingInstrument.Instrument.Definition.AudiologyInstrumentConfig;

            try
            {
                // Need access to the StringBuilder so we don't have to reinvent the wheel here.
                StringBuilder sb = new StringBuilder();
                // Firmware version is read from the instrument so version-dependent product names
                // resolve correctly.
                GetInstrumentToolTipHTMLHelper(side, config, sb, false, fittingInstrument.Instrument.GetFirmwareVersion());

                // append the extra text from the fitting instrument: the serial number (needed!) and the version
                string serialNumber = fittingInstrument.SerialNumber;
                if (!string.IsNullOrEmpty(serialNumber))
                {
                    sb.Append("<tr><td>&bull;</td><td>");
                    sb.Append(UITranslator.GetString(InspireStringKeys.SerialNumber));
                    sb.Append(": ");
                    sb.Append(serialNumber);
                    sb.Append("</td></tr>");
                }

                // Memory 0 is read here. The DAI row appears only for positions 2 and 3, and that
                // position indexes its own performance string list.
                if (fittingInstrument.Instrument.GetMemory(0).Adjustments.ContainsKey("DirectAudioInput"))
                {
                    var da = fittingInstrument.Instrument.GetMemory(0).Adjustments["DirectAudioInput"];

                    if (da.Position == 2 || da.Position == 3)
                    {
                        sb.Append("<tr><td>&bull;</td><td>");
                        sb.Append(da.PerformanceStringList[da.Position]);
                        sb.Append("</td></tr>");
                    }
                }

                var version = fittingInstrument.Instrument.GetFirmwareVersion();
                // A default (unset) firmware version is not shown.
                if (!version.IsDefaultValue())
                {
                    sb.Append("<tr><td>&bull;</td><td>");
                    sb.AppendFormat(CultureInfo.InvariantCulture, "{0}", version.FormattedForDisplay(4));
                    sb.Append("</td></tr>");
                }

                // This closes the markup left open by the helper call that passed writeFooter as
                // false.
                sb.Append("</table></td></tr></table></body>");  // end HTML
                return sb.ToString();
            }
            catch (Exception)
            {
                var logger = BasicLogManager.GetLogger(typeof(CommonFittingDataFunctions));
                logger.SwallowedExceptionDebug(1, string.Empty);

                // Any failure yields the literal "Unknown" tooltip instead of throwing, unlike the
                // other tooltip overloads, which rethrow.
                return "Unknown";
            }
        }

        /// <summary>
        /// Log the Fitting Formula
        /// </summary>
        /// <param name="text">Description of fitting formula</param>
        /// <param name="ff">Fitting formula to log</param>
        public static void LogFittingFormula(string text, FittingFormula ff)
        {
            BasicLogManager.GetLogger(typeof(CommonFittingDataFunctions)).Info(string.Format(CultureInfo.InvariantCulture, " {0} Fitting Formula: {1}", text, ff.ToString()));
        }

        /// <summary>
        /// Log an Audiogram
        /// </summary>
        /// <param name="text">Description of audiogram</param>
        /// <param name="audiogram">Audiogram</param>
        public static void LogAudiogram(string text, Audiogram audiogram)
        {
            if (audiogram == null)
            {
                return;
            }

            IBasicLog log = BasicLogManager.GetLogger(typeof(CommonFittingDataFunctions));

            DataSet set = new DataSet();
            // The audiogram is serialized into a DataSet so the whole state can be logged as XML
            // in a single line.
            audiogram.SerializeState(set);

            BasicLogManager.GetLogger(typeof(CommonFittingDataFunctions)).Info(string.Format(CultureInfo.InvariantCulture, " {0} Audiogram: {1}", text, set.GetXml()));
        }

        /// <summary>
        /// Determines whether the specified instrument requires birthday.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <returns></returns>
        public static bool RequiresBirthday(IAudiologyInstrument instrument)
        {
            if (instrument == null)
            {
                return false;
            }

            FittingFormula ff = ((IFittingMdaV1)instrument.FittingMDA).FittingFormula;

            return RequiresBirthday(ff);
        }

        /// <summary>
        /// Determines whether the specified fitting formula requires birthday.
        /// </summary>
        /// <param name="ff">The ff.</param>
        /// <returns></returns>
        public static bool RequiresBirthday(FittingFormula ff)
        {
            // Only these formulas need a birthday. Every other formula, including unknown values,
            // returns false.
            switch (ff)
            {
                case FittingFormula.DSL5i:
                case FittingFormula.Greener:
                case FittingFormula.NALNonlinear:
                case FittingFormula.NALNonlinearZenrovio:
                case FittingFormula.NAL_NL2:
                case FittingFormula.SpatialHearingBestFit:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns an instance of a specified fitting formula for an undo transaction.
        /// </summary>
        /// <param name="ff">The ff.</param>
        /// <returns></returns>
        public static string GetFittingFormulaUndoText(FittingFormula ff)
        {
            return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.UndoTransactionText_AutomaticFittingFormulaChange), GetFriendlyFittingFormulaName(ff));
        }

        /// <summary>
        /// Gets the friendly name for a Fitting Formula Enumeration
        /// </summary>
        /// <param name="fittingFormula">Fitting formula which needs a text name</param>
        public static string GetFriendlyFittingFormulaName(FittingFormula fittingFormula)
        {
            string ff = string.Empty;

            // Each formula maps to a resource key for its display name. Formulas not listed leave
            // the key empty.
            switch (fittingFormula)
            {
                case FittingFormula.Berger:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_BERGER";
                    break;
                case FittingFormula.DSLio:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_DSLIO";
                    break;
                case FittingFormula.Fig6:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_Fig6";
                    break;
                case FittingFormula.WFA:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_WFA";
                    break;
                case FittingFormula.NAL_NL2:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_NALNL2";
                    break;
                case FittingFormula.NALNonlinear:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_NALNL1";
                    break;
                case FittingFormula.NALNonlinearZenrovio:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_NALNL1_Zenrovio";
                    break;
                case FittingFormula.NAL_RP:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_NALR";
                    break;
                case FittingFormula.Pogo2:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_POGOII";
                    break;
                case FittingFormula.Libby:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_LIBBY";
                    break;
                case FittingFormula.DSL5i:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_DSLIO5";
                    break;
                case FittingFormula.Greener:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_Greener";
                    break;
                case FittingFormula.Medtronic:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_Medtronic";
                    break;
                case FittingFormula.SpatialHearingBestFit:
                    ff = "PFS_UI_Shell_UserPreferencesXML_FittingFormula_SHA";
                    break;
                default:
                    break;
            }

            // A lookup failure, including one for the empty key of an unlisted formula, yields an
            // empty name rather than an exception.
            try
            {
                return UITranslator.GetString(ff);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the correct display name value for the Y axis.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="coupler">The coupler.</param>
        /// <param name="viewMode">The view mode.</param>
        /// <returns></returns>
        public static string GetYAxisDisplayName(IAudiologyInstrument instrument, Coupler coupler, ViewMode viewMode)
        {
            // Logic taken from Insight's RealtimeManager.GetDisplayCurvesForCouplerTypeAndViewMode()

            switch (viewMode)
            {
                case ViewMode.DB_HL:
                    switch (coupler)
                    {
                        case Coupler.Zwislocki:
                            return UITranslator.GetString(InspireStringKeys.Text_dB_HL_2cc);
                        case Coupler.ITE_REM:
                            return UITranslator.GetString(InspireStringKeys.Text_dB_HL_REAR);
                    }

                    break;

                case ViewMode.OutPut:
                    switch (coupler)
                    {
                        case Coupler.Zwislocki:
                            return UITranslator.GetString(InspireStringKeys.Text_dB_SPL_2cc);

                        case Coupler.ITE_REM:
                            {
                                // For REM in SPL, the first supported model wins: AutoREM, then
                                // advanced real-ear model error, then measured RECD. Each model
                                // chooses between measured REAR and predicted REAR wording.
                                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoRealEarMeasurement))
                                {
                                    return instrument.Model.UseAutoREMModelError
                                                       ? UITranslator.GetString(InspireStringKeys.Text_dB_SPL_REAR)
                                                       : UITranslator.GetString(InspireStringKeys.Text_dB_SPL_REAR_Predicted);
                                }

                                if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AdvancedRealEarModelError))
                                {
                                    return instrument.Model.UseAdvancedRealEarModelError
                                                       ? UITranslator.GetString(InspireStringKeys.Text_dB_SPL_REAR)
                                                       : UITranslator.GetString(InspireStringKeys.Text_dB_SPL_REAR_Predicted);
                                }

                                return instrument.Model.UseMeasuredRECD
                                                   ? UITranslator.GetString(InspireStringKeys.Text_dB_SPL_REAR)
                                                   : UITranslator.GetString(InspireStringKeys.Text_dB_SPL_REAR_Predicted);
                            }
                    }

                    break;
            }

            // Couplers or view modes without a case, and HL couplers not listed, produce no axis
            // label.
            return string.Empty;
        }

        /// <summary>
        /// Gets the speech banana low point curve.
        /// </summary>
        /// <param name="displayMode">The display mode.</param>
        /// <returns>The low point curve - point C</returns>
        public static Curve GetSpeechBananaLowPointCurve(SpeechBananaDisplayMode displayMode)
        {
            // These are the fixed HL levels for the lower edge of the speech region across 250 to
            // 6000 Hz. The high-point curve sits 30 dB above most of these points.
            Curve curve = new Curve(7);
            curve.Add(250, 18.5);
            curve.Add(500, 28.8);
            curve.Add(1000, 26.8);
            curve.Add(2000, 15.5);
            curve.Add(3000, 10.5);
            curve.Add(4000, 9.8);
            curve.Add(6000, 10.3);

            if (displayMode == SpeechBananaDisplayMode.dbSPL)
            {
                var keys = curve.Keys.ToArray();
                foreach (var key in keys)
                {
                    // The conversion takes an integer level, and Convert.ToInt32 rounds half to
                    // even. For example, 18.5 becomes 18 and 28.8 becomes 29 before conversion, so
                    // SPL points lose the decimal.
                    curve[key] = Corrections.FromHLToSPL(key, Convert.ToInt32(curve[key]));
                }
            }

            return curve;
        }

        /// <summary>
        /// Gets the speech banana high point curve.
        /// </summary>
        /// <param name="displayMode">The display mode.</param>
        /// <returns>The high point curve - point D</returns>
        public static Curve GetSpeechBananaHighPointCurve(SpeechBananaDisplayMode displayMode)
        {
            Curve curve = new Curve(7);
            curve.Add(250, 48.5);
            curve.Add(500, 58.8);
            curve.Add(1000, 56.8);
            curve.Add(2000, 45.5);
            curve.Add(3000, 40.5);
            curve.Add(4000, 39.5);
            curve.Add(6000, 40.3);

            if (displayMode == SpeechBananaDisplayMode.dbSPL)
            {
                // Keys are copied to an array first, because assigning values while enumerating
                // the live key collection could invalidate the enumerator.
                foreach (var key in curve.Keys.ToArray())
                {
                    curve[key] = Corrections.FromHLToSPL(key, Convert.ToInt32(curve[key]));
                }
            }

            return curve;
        }

        /// <summary>
        /// Gets the target curves from the specified target, or null if the target is null
        /// </summary>
        /// <returns></returns>
        public static Dictionary<InputLevel, Curve> GetDisplayCurvesFromTarget(Target target)
        {
            if (target == null)
            {
                return null;
            }

            var dict = new Dictionary<InputLevel, Curve>();
            dict.Add(InputLevel.Soft, FilterTargetFrequenciesForDisplay(target, target.SoftTargetCurve));
            dict.Add(InputLevel.Average, FilterTargetFrequenciesForDisplay(target, target.AverageTargetCurve));
            dict.Add(InputLevel.Loud, FilterTargetFrequenciesForDisplay(target, target.LoudTargetCurve));
            dict.Add(InputLevel.HeadRoom, FilterTargetFrequenciesForDisplay(target, target.MaxTargetCurve));
            return dict;
        }

        /// <summary>
        /// Filters the target frequencies for display.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="curveToFilter">The curve to filter.</param>
        /// <returns>Copy of the curve, filtered for 250 - 4000, IO and Open ear frequencies exposed</returns>
        public static Curve FilterTargetFrequenciesForDisplay(Target target, Curve curveToFilter)
        {
            // Null or all-invalid curves are returned as the same instance, not a copy, so callers
            // must not modify them.
            if (curveToFilter == null || curveToFilter.CountOfValid == 0)
            {
                return curveToFilter;
            }

            Curve result = (Curve)curveToFilter.Clone();

            if (!result.ContainsKey(250))
            {
                // -32767 marks an invalid point. Adding it at 250 Hz and spectrally converting
                // with Replace gives the 250 Hz display point a value derived from the rest of the
                // curve.
                result.Add(250, -32767);
                result = Curve.SpectralConvert(result, null, ExtensionMethod.NONE);
            }

            foreach (var key in result.Keys.ToArray())
            {
                // Only 250 to 4000 Hz inclusive survives. Example: keys 125, 250, 6000 end up as
                // 250 only.
                if (key < 250 || key > 4000)
                {
                    result.Remove(key);
                }
                else
                {
                    // In Zwislocki_2cc and Open ear mode, frequencies below 1000 Hz are extremely difective, so exclude targets there.
                    if (key < 1000 && target.Coupler == Coupler.Zwislocki && target.OpenEar)
                    {
                        result.Remove(key);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the air threshold (ATL) curve for display, which has been translated for the display mode (HL or SPL).
        /// </summary>
        /// <returns></returns>
        public static Curve GetAirThresholdCurveForDisplay(FittingInstrument fi)
        {
            if (fi.Target != null)
            {
                return AudiogramManager.Instance.TranslateAudiogramCurveForFittingDisplay(
                        AudiogramManager.AudiogramCurveType.Threshold, fi);
            }

            return null;
        }

        /// <summary>
        /// Both -32767 and its tenth, -3276.7, mark an unset audiogram point. The float literals
        /// match values stored as float exactly.
        /// </summary>
        public static bool VerifyAudiogramPointValue(float pointValue)
        {
            if (pointValue == -32767f)
            {
                return false;
            }

            if (pointValue == -3276.7f)
            {
                return false;
            }

            return true;
        }

        public static bool VerifyAudiogramPointValue(string pointValue)
        {
            // This parses with the invariant culture, so "-3276.7" must use a dot. Text that is
            // not a number throws FormatException.
            return VerifyAudiogramPointValue(float.Parse(pointValue, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns true if, for Binaural Fitting, both instruments support a physical volume control.
        /// If only one of two instruments supports a physical volume control then returns false.
        /// </summary>
        /// <returns></returns>
        public static bool AreAllInstrumentsPhysicalVolumeControl(IAudiologyInstrument instrument1, IAudiologyInstrument instrument2)
        {
            string key = "PhysicalVolumeControl";
            // When one instrument is null the answer depends only on the other. If both are null,
            // the next line throws.
            if (instrument1 == null)
            {
                return instrument2.Adjustments.ContainsKey(key);
            }

            if (instrument2 == null)
            {
                return instrument1.Adjustments.ContainsKey(key);
            }

            return instrument2.Adjustments.ContainsKey(key) && instrument1.Adjustments.ContainsKey(key);
        }

        /// <summary>
        /// Logs DataLog information.
        /// </summary>
        /// <param name="dataLog">The Data Log</param>
        /// <param name="side">The Side</param>
        public static void LogDataLogData(IDataLogV1 dataLog, Side side)
        {
            IBasicLog log = BasicLogManager.GetLogger(typeof(CommonFittingDataFunctions));

            log.Info(string.Format(CultureInfo.InvariantCulture, "--- *BEGIN* Logging the DataLog for side {0}---- ", side));

            try
            {
                LogProperties(dataLog, log);

                // Log the detailed DataLog Memory information.
                foreach (MemoryType mt in Enum.GetValues(typeof(MemoryType)))
                {
                    try
                    {
                        var dataLogMemoryInfo = dataLog.GetDataLogMemory(mt);
                        if (dataLogMemoryInfo != null)
                        {
                            log.Info(string.Format(CultureInfo.InvariantCulture, "---- *BEGIN* Logging the DataLogMemory {0}", mt));
                            LogProperties(dataLogMemoryInfo, log);
                            log.Info(string.Format(CultureInfo.InvariantCulture, "---- *END* Logging the DataLogMemory {0}", mt));
                        }
                    }
                    catch (Exception exc)
                    {
                        log.Info(string.Format(CultureInfo.InvariantCulture, "--- *ERROR* Error while logging Data Log Memory Data {0} {1}", exc.Message, exc.StackTrace));
                    }
                }
            }
            catch (Exception exc)
            {
                log.Info(string.Format(CultureInfo.InvariantCulture, "--- *ERROR* Error while logging Data Log Data {0} {1}", exc.Message, exc.StackTrace));
            }
            finally
            {
                log.Info(string.Format(CultureInfo.InvariantCulture, "--- *END* Logging the DataLog for side {0}---- ", side));
            }
        }

        private static void LogProperties(object objectToLog, IBasicLog log)
        {
            // Use Reflection to log the properties for the current object
            Type type = objectToLog.GetType();

            // DeclaredOnly limits logging to properties declared on the runtime type, so inherited
            // properties are not logged.
            var flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly | BindingFlags.GetProperty;
            var properties = type.GetProperties(flags);
            foreach (PropertyInfo info in properties)
            {
                // Every public getter is invoked. A property that throws aborts the whole object,
                // and the exception is caught by the caller's handlers.
                object value = type.InvokeMember(info.Name, BindingFlags.GetProperty, null, objectToLog, null, CultureInfo.InvariantCulture);

                log.Info(string.Format(CultureInfo.InvariantCulture, "{0} = {1}", info.Name, value));
            }
        }

        /// <summary>
        /// Clones a curve.
        /// </summary>
        /// <param name="curveToCopy">The curve to copy.</param>
        /// <returns></returns>
        public static Curve CloneCurve(Curve curveToCopy)
        {
            if (curveToCopy == null)
            {
                return null;
            }

            var curve = new Curve();
            // The target curve starts empty and source keys are unique, so in practice only the
            // Add branch runs.
            foreach (var key in curveToCopy.Keys)
            {
                if (curve.ContainsKey(key))
                {
                    curve[key] = curveToCopy[key]; // Replace
                }
                else
                {
                    curve.Add(key, curveToCopy[key]); // Add
                }
            }

            return curve;
        }

        /// <summary>
        /// Determine what compression treatment an instrument employs as to well how to display it.
        /// </summary>
        /// <param name="instrument"></param>
        /// <returns></returns>
        public static CompressionAdjustmentType GetCompressionAdjustmentType(IAudiologyInstrument instrument)
        {
            // Memory 0, channel 0 decides the compression style, and per-channel thresholds are
            // checked first. The three keys are checked in order of precedence.
            if (instrument.GetMemory(0).Channels[0].Adjustments.ContainsKey("LowThreshold"))
            {
                return CompressionAdjustmentType.PerChannelThreshold;
            }

            if (instrument.GetMemory(0).Adjustments.ContainsKey("ThresholdSpectrumType"))
            {
                return CompressionAdjustmentType.PerMemoryThresholdWithSpectrumType;
            }

            if (instrument.GetMemory(0).Adjustments.ContainsKey("ThresholdLowFrequencyFlat"))
            {
                return CompressionAdjustmentType.PerMemoryThresholdWithoutSpectrumType;
            }

            // An instrument with none of the three adjustments gets an exception rather than a
            // default display type.
            throw new Exception("Instrument doesn't support any known Compression adjustment configuration");
        }

        /// <summary>
        /// Deep copy of a curve supporting the Spectral Editor
        /// </summary>
        /// <param name="curve">The curve to be copied.</param>
        /// <returns></returns>
        public static Curve CurveCopy(Curve curve)
        {
            // Unlike CloneCurve, a null curve throws here.
            if (curve == null)
            {
                throw new Exception();
            }

            // Create an empty curve
            Curve curveCopy = new Curve();
            if (curve.Count == 0)
            {
                return curveCopy;   //if nothing to copy, return empty curve (as per logic above)
            }

            // Take the first curves initial values to build the new curve
            for (int index = 0; index < curve.Count; ++index)
            {
                curveCopy.Add(curve.GetKey(index), curve.GetByIndex(index));
            }

            return curveCopy;
        }

        /// <summary>
        /// Does Smart Copy fitting
        /// </summary>
        /// <param name="sourceInstrument">The source instrument with data to copy</param>
        /// <param name="destinationInstrument">The destination instrument data to copy to</param>
        /// <param name="side">The channel where copy occurs</param>
        /// <param name="isDirty">Indicates if instrument was updated</param>
        /// <param name="pairingAddressWasSet">Indicates if the pairing address was updated (Binaural only)</param>
        public static void DoSmartCopyFitting(IAudiologyInstrument sourceInstrument, IAudiologyInstrument destinationInstrument, Side side, out bool isDirty, out bool pairingAddressWasSet)
        {
            // Parameters excluded from deserialization stay excluded for the whole copy, and the
            // transaction is disposed even if the copy throws.
            using (destinationInstrument.BeginExcludeParametersFromDeserializationTransaction(sourceInstrument))
            {
                CopyHelper.DoSmartCopyFitting(sourceInstrument, destinationInstrument, side, out isDirty, out pairingAddressWasSet);
            }

            // This is reached only when the copy does not throw, so tracking reflects completed
            // copies only.
            TrackData.TrackPairAddressCopiedOverDuringSession(pairingAddressWasSet);
        }

        /// <summary>
        /// 132 is the level compared against for the warning. The unit is set by its callers.
        /// </summary>
        public static int FDA_WARNING_LEVEL => 132;

        /// <summary>
        /// Performs the actual CROS Upgrade/Downgrade.
        /// </summary>
        /// <param name="receiver">The receiver.</param>
        /// <param name="transmitter">The transmitter.</param>
        /// <param name="agent">The agent.</param>
        public static bool DoCrosUpgradeDowngrade(IAudiologyInstrument receiver, IAudiologyInstrument transmitter, CommunicationAgent agent)
        {
            bool crosUpdated = false;
            // An upgrade is attempted only when the tiers differ and the transmitter's firmware
            // info lists a tier update for the receiver's family ID.
            if (transmitter.Definition.AudiologyInstrumentConfig.ProductFamily.Tier() != receiver.Definition.AudiologyInstrumentConfig.ProductFamily.Tier())
            {
                FeatureCommandAgent agentFeature = agent.GetFeatureCommandAgent(transmitter.Side);

                int receiverFamily = receiver.Definition.AudiologyInstrumentConfig.ProductFamilyID;

                HAFirmwareFieldUpgradeInfo firmwareInfo = agentFeature.GetHAFirmwareFieldUpgradeInfo();

                if (firmwareInfo.CrosBiCrosTierUpdateAvailable && firmwareInfo.CrosBiCrosTierUpdateDictionary.ContainsKey(receiverFamily))
                {
                    crosUpdated = true;
                    IAsyncResult iresult = agentFeature.BeginHAFirmwareFieldUpgrade(null, null, 0, firmwareInfo.CrosBiCrosTierUpdateDictionary[receiverFamily]);
                    // This blocks the calling thread until the field upgrade finishes, with no
                    // timeout.
                    iresult.AsyncWaitHandle.WaitOne();
                }
            }

            return crosUpdated;
        }

        /// <summary>
        /// Performs the WiCrosSynchronization and returns whether or not to prompt for a firmware upgrade
        /// </summary>
        /// <returns>Whether a firmware upgrade is required</returns>
        /// <param name="receiver">The HA</param>
        /// <param name="transmitter">The Receiver</param>
        /// <param name="voiceLanguageChanged">Indicates if the voice language was changed</param>
        public static bool DoWiCrosSynchronization(IAudiologyInstrument receiver, IAudiologyInstrument transmitter, out bool voiceLanguageChanged)
        {
            // Synchronization is wrapped in an undo transaction on the transmitter side. It is
            // aborted and the exception rethrown on failure, and ended only on success.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(string.Empty, transmitter.Side);
            bool firmwareUpgradeRequired;
            try
            {
                firmwareUpgradeRequired = WiCrosSynchronizer.Synchronize(receiver, transmitter, out voiceLanguageChanged);
            }
            catch
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionAbort();
                throw;
            }

            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd();

            return firmwareUpgradeRequired;
        }

        /// <summary>
        /// Replaces valid receivers
        /// </summary>
        /// <param name="agent">The CommAgent</param>
        /// <param name="receiver">The receiver that previously worked on the Producer</param>
        /// <param name="transmitter">The Producer's current ai</param>
        public static void DoReceiverChangeOnTransmitter(CommunicationAgent agent, IAudiologyInstrument receiver, IAudiologyInstrument transmitter)
        {
            //if we need to switch acoustic plumbing, the response we get needs to be sent along to the next request.
            object asyncState = "ReceiverGainChangeRetainSettingsProxy";
            // The transmitter is cloned so the swap works from a snapshot instead of the live
            // instrument.
            IAudiologyInstrument currentInstrument = (IAudiologyInstrument)transmitter.Clone();
            IFittingMdaV1 fittingMdaForTransmitter = (IFittingMdaV1)transmitter.FittingMDA;

            agent.GetFeatureCommandAgent(transmitter.Side).DoSwapFit(null, asyncState, false, currentInstrument,
                    receiver.Definition.AudiologyInstrumentConfig.Matrix,
                    transmitter.Model.AcousticOptionWithVent.Vent,
                    transmitter.Model.AcousticOptionWithVent.AcousticPlumbingItem != null ? transmitter.Model.AcousticOptionWithVent.AcousticPlumbingItem.Id : -1, //plumbingId
                    transmitter.Model.AcousticOptionWithVent.EarpieceType,
                    transmitter.Model.AcousticOptionWithVent.EarbudType,
                    transmitter.Model.AcousticOptionWithVent.ConnectorType,
                    transmitter.Model.AcousticOptionWithVent.TubeSizeString,
                    fittingMdaForTransmitter.RICReceiverType,
                    new MockProgressObserver(),
                    GetUserPreferenceVoiceLanguagePosition(transmitter), true, true);
        }

        /// <summary>
        /// Performs WiCros HA/ReceiverSwitch
        /// Call this to set the receiver side on the HA that is not applicable on mobile memory 2
        /// </summary>
        ///
        /// <param name="side">The side</param>
        /// <param name="agent">The CommAgent</param>
        /// <returns>Success flag</returns>
        public static bool DoWiCrosConversion(Side side, CommunicationAgent agent)
        {
            // Both sides are processed one at a time, and processing stops at the first side that
            // has no instrument or hits a communication error. Sides done before the failure stay
            // converted.
            foreach (Side localSide in side.GetSingleSideIterator())
            {
                IAudiologyInstrument currentInstrument = agent.GetAudiologyInstrument(localSide);

                if (currentInstrument == null)
                {
                    return false;
                }

                // reset crosBicrosDevice type
                string newDeviceType = string.Empty;
                string oldDeviceType = string.Empty;

                if (currentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HA)
                {
                    newDeviceType = "Receiver";
                    oldDeviceType = "HA";
                }
                else
                {
                    newDeviceType = "HA";
                    oldDeviceType = "Receiver";
                }

                // The log shows the side that was requested, which may be Both, rather than the
                // single side in progress.
                BasicLogManager.GetLogger(typeof(CommonFittingDataFunctions)).Info(string.Format(CultureInfo.InvariantCulture, "CROS Conversion - {0} Side. From {1} to {2}", side, oldDeviceType, newDeviceType));

                try
                {
                    // HA becomes None and anything else becomes HA. The log wording above calls
                    // None a Receiver.
                    agent.GetFeatureCommandAgent(localSide).SetCrosBiCrosDeviceType(currentInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.HA
                        ? CrosBiCrosDeviceType.HearingAidOnly
                        : CrosBiCrosDeviceType.HA);
                }
                catch (CommunicationsException)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Returns the position of the voice language to be applied to an instrument
        /// </summary>
        /// <param name="ai">instrument</param>
        /// <returns>The position of the voice language.</returns>
        public static int GetUserPreferenceVoiceLanguagePosition(IAudiologyInstrument ai)
        {
            // The preference may be stored as a number or as display text. A numeric value is
            // converted to this instrument's voice set ID before being looked up in the taper.
            IInstrumentAdjustment voiceLanguageAdjustment = ai.Adjustments["VoiceLanguage"];
            if (voiceLanguageAdjustment != null)
            {
                GeneralTabUserPreferencesFacade userPrefsGeneral = new GeneralTabUserPreferencesFacade();
                string preferenceValue = userPrefsGeneral.VoiceLanguage;
                double tapervalue = 0;

                var isNumber = double.TryParse(preferenceValue, NumberStyles.Any, CultureInfo.InvariantCulture, out tapervalue);
                if (isNumber)
                {
                    tapervalue = LanguageSets.ConvertIndicatorGen3VoiceSetIdForInstrument(tapervalue, ai);
                    if (voiceLanguageAdjustment.Taper.Contains(tapervalue))
                    {
                        return voiceLanguageAdjustment.Taper.IndexOf(tapervalue);
                    }
                }
                else if (voiceLanguageAdjustment.PerformanceStringList.Contains(preferenceValue))
                {
                    return Array.IndexOf(voiceLanguageAdjustment.PerformanceStringList, preferenceValue);
                }
            }

            // The instrument default is used when there is no adjustment, or the preference
            // matches neither the taper nor the strings.
            return ai.DefaultVoiceLanguagePosition;
        }

        /// <summary>
        /// Shows the voice indicator download error message.
        /// </summary>
        /// <param name="ai">The AudiologyInstrument.</param>
        public static void ShowVoiceIndicatorDownloadErrorMessage(IAudiologyInstrument ai)
        {
            if (ai == null)
            {
                return;
            }

            string message = UITranslator.GetString(InspireStringKeys.Fitting_voiceIndicatorNotWorkingText);

            bool useV2VoiceIndicator = ai?.Has(AudiologyFeature.IndicatorsGen2_12_4ForS8) == true;

            if (useV2VoiceIndicator)
            {
                message = UITranslator.GetString(InspireStringKeys.Fitting_voiceIndicatorV2NotWorkingText);
            }

            SimpleCustomWpfMessageBox.Show(message, UITranslator.GetString(InspireStringKeys.BestSoundText));
        }

        private static Dictionary<string, string> GetTinnitusLevelDictionary(
            IEnumerable<int> tinnitusBandIndexes,
            double[] stimulusLevels
        )
        {
            var tinnitusLevels = new Dictionary<string, string>();
            foreach (int bandIndex in tinnitusBandIndexes)
            {
                var key = "Band " + bandIndex.ToString(CultureInfo.InvariantCulture);
                // Each band index is used both as the key suffix and as the array index, so
                // stimulusLevels must have an entry for every index passed in. Example: index 2
                // maps to "Band 2".
                tinnitusLevels[key] = stimulusLevels[bandIndex].ToString(CultureInfo.InvariantCulture);
            }

            return tinnitusLevels;
        }

        /// <summary>
        /// Gets the formatted tinnitus band levels for data tracking's use.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <returns></returns>
        public static Dictionary<string, string> GetTinnitusBandLevelsForDataTracking(
            IAudiologyInstrument ai,
            int memoryIndex
        )
        {
            ITinnitusFeature tinnitusFeature = ai.GetFeature<ITinnitusFeature>();
            // Indices 0 to BandCount minus 1. The range is lazy and gets enumerated again by the
            // dictionary helper, which is harmless because Range is pure.
            var tinnitusIndices = Enumerable.Range(start: 0, count: tinnitusFeature.BandCount);

            double[] tinnitusLevelsForDataTracking = tinnitusIndices
                                                     .Select(
                                                         bandIndex =>
                                                                 tinnitusFeature.GetBandController(
                                                                                            memoryIndex,
                                                                                            bandIndex
                                                                                        ).StimulusLevelAs2cc
                                                     ).ToArray();

            return GetTinnitusLevelDictionary(
                tinnitusIndices,
                tinnitusLevelsForDataTracking
            );
        }

        /// <summary>
        /// Gets the formatted minimum detecton levels for data tracking's use.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        public static Dictionary<string, string> GetMinimumDetectionLevelsForDataTracking(IAudiologyInstrument ai)
        {
            ITinnitusFeature tinnitusFeature = ai.GetFeature<ITinnitusFeature>();
            var tinnitusIndices = Enumerable.Range(start: 0, count: tinnitusFeature.BandCount);
            // The detection levels array must hold at least BandCount entries, or the band lookup
            // goes out of range.
            var minimumDetectionLevels = tinnitusFeature.GetMinimumDetectionLevels().ToArray();

            return GetTinnitusLevelDictionary(tinnitusIndices, minimumDetectionLevels);
        }

        /// <summary>
        /// Gets the formatted minimum masking levels for data tracking's use.
        /// </summary>
        /// <param name="ai">The instrument.</param>
        public static Dictionary<string, string> GetMinimumMaskingLevelsForDataTracking(IAudiologyInstrument ai)
        {
            ITinnitusFeature tinnitusFeature = ai.GetFeature<ITinnitusFeature>();
            var tinnitusIndices = Enumerable.Range(start: 0, count: tinnitusFeature.BandCount);
            var minimumMaskingLevels = tinnitusFeature.GetMinimumMaskingLevels().ToArray();

            return GetTinnitusLevelDictionary(tinnitusIndices, minimumMaskingLevels);
        }

        #endregion Public Methods

        public class MockProgressObserver : IProgressObserver
        {
            public void UpdateProgress(int percentComplete, int progressID)
            {
            }
        }
    }
}
