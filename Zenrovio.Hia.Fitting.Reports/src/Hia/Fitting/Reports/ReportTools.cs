/*
 * Shared stateless helpers for fitting reports. They colour and hide ActiveReports controls, with
 * a fixed colour for each ear side. They format level settings with a translated prefix and turn
 * possibly missing adjustments into display text, falling back to translated Disabled or
 * WarbleTone strings. They take channel and band gain values either from the adjustment or from a
 * matched model curve, depending on an instrument feature. Smaller helpers read the fitting
 * formula, guess a DSL v5 client type from age, convert images to and from Base64 and test strings
 * for blankness.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using DA=DataDynamics.ActiveReports;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Fitting.Reports
{
    internal sealed class ReportTools
    {
        internal static Color LeftSideColor = Color.FromArgb(255, 33, 121, 188);// 2179BC
        internal static Color RightSideColor = Color.FromArgb(255, 154, 22, 19);// 9A1613
        /// <summary>
        /// Any side other than Right or Left, such as a both-sides or unset value, is drawn in
        /// gray.
        /// </summary>
        internal static Color GetColorBySideID(Side sideID)
        {
            Color color = Color.Gray;
            if (sideID == Side.Right)
            {
                color = RightSideColor;
            }
            else if (sideID == Side.Left)
            {
                color = LeftSideColor;
            }
            return color;
        }

        /// <summary>
        /// Only Shape controls are recoloured, and both fill and outline get the colour so the
        /// shape renders as one solid block. Any other control type is left unchanged without an
        /// error.
        /// </summary>
        internal static void SetActiveReportControlColor(DA.ARControl control, Color color)
        {
            if (control is DA.Shape)
            {
                (control as DA.Shape).BackColor = color;
                (control as DA.Shape).LineColor = color;
            }
        }

        /// <summary>
        /// Applies the single-control rule to each entry, so non-Shape entries in the array are
        /// skipped; a null array throws at the foreach.
        /// </summary>
        internal static void SetActiveReportControlColor(DA.ARControl[] controls, Color color)
        {
            foreach (var ctrl in controls)
            {
                SetActiveReportControlColor(ctrl, color);
            }
        }

        /// <summary>
        /// Sets every control in the array to the same visibility; a null array throws at the
        /// foreach.
        /// </summary>
        internal static void ToggleControlsVisibility(DA.ARControl[] controls, bool isVisible)
        { 
            foreach (var ctrl in controls)
            {
                ToggleControlsVisibility(ctrl, isVisible);
            }
        }

        internal static void ToggleControlsVisibility(DA.ARControl control, bool isVisible)
        {
            control.Visible = isVisible;
        }

		/// <summary>
		/// Throws on a null adjustment rather than returning a default, so callers must check for a
		/// missing adjustment first.
		/// </summary>
		public static double GetAdjustmentValue(IAdjustment adjustment)
		{
			if (adjustment == null)
			{
				throw new ArgumentNullException("adjustment", "Adjustment could not be null!");
			}

			return adjustment.Value;
		}

		/// <summary>
		/// Builds the prefix from the translated Level string plus a space. With "3", the result is
		/// that word, a space and "3"; with addLevelPrefix false, the setting comes back unchanged.
		/// The translator is called even when the prefix is not used.
		/// </summary>
		public static string FormatLevelSetting(string setting, bool addLevelPrefix = true)
		{
			string levelPrefix = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ", AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Level));
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}{1}", addLevelPrefix ? levelPrefix : string.Empty, setting);
		}

		public static string FormatLevelSetting(IAudiologyInstrument instrument, string setting, bool addLevelPrefix = true)
		{
			// PFF and TatraMini settings are never prefixed, whatever their text.
			bool pff = (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.PFF) || (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.TatraMini);
			int levelSetting;
			// NumberStyles.Any also accepts surrounding whitespace, signs and group separators, so
			// " 4 " or "1,000" count as levels. A non-numeric setting such as a name, or a number
			// too large for int, is returned as it is.
			if (!pff && int.TryParse(setting, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out levelSetting))
			{
				return ReportTools.FormatLevelSetting(setting, addLevelPrefix);
			}
			else
			{
				return setting;
			}
		}

        /// <summary>
        /// A null adjustment yields the translated Disabled text instead of throwing.
        /// </summary>
        internal static string GetSafePerformanceStringFromAdjustment(IAdjustment adj)
        {
            var result = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Disabled);//1636906

            if (adj != null)
            {
                result = adj.PerformanceString;
            }

            return result;
        }

		internal static string GetSafeStringPositionStringFromAdjustment(IAdjustment adj)
		{
			var result = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Disabled);//1636906

			if (adj != null)
			{
				// The cast throws InvalidCastException if a non-null adjustment does not implement
				// IPositionAdjustment; the position is printed with invariant culture.
				result = ((IPositionAdjustment)adj).Position.ToString(System.Globalization.CultureInfo.InvariantCulture);
			}

			return result;
		}

		internal static string GetSafePerformanceStringFromAdjustmentForProductFamily(IAudiologyInstrument instrument, IAdjustment parentAdj, IAdjustment adj)
		{
			// For Opal and TopazTwo, the feature also reads as Disabled when the parent adjustment
			// is missing or its position is 0. Other families only check adj itself.
			if (instrument.IsOpal() || instrument.IsTopazTwo())
			{
				if (adj == null || parentAdj == null || ((IPositionAdjustment)parentAdj).Position == 0) return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Disabled);
				return adj.PerformanceString;
			}
			else
            {
				if (adj == null) return AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Disabled);//1636906
				return adj.PerformanceString;
			}
		}


		internal static string GetSafePerformanceStringOrWarbleToneFromAdjustment(IAdjustment adj)
        {
            // A missing adjustment is shown as the translated WarbleTone text, not as Disabled.
            var result = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.WarbleTone);

            if (adj != null)
            {
                result = adj.PerformanceString;
            }

            return result;
        }

        /// <summary>
        /// Gets the safe channel adjustment performance value from the matching model curve or from the adjustment.
        /// </summary>
        /// <param name="adjustment">The pertaining IAdjustment object from which we are retrieving our PerformanceValue.</param>
        /// <param name="matchingModelCurve">If the corresponding instrument does <em>not</em> use CareLink gain adjustment, we use this matching model curve 
        /// to get <b>MATCHED</b> value instead of the value from the adjustment.</param>
        /// <returns>The possibly matched double precision performance value of the supplied HIA Channel Adjustment from the input curve.</returns>
        internal static double GetSafeChannelAdjustmentPerformanceValue(HIAChannelAdjustmentBase adjustment, Curve matchingModelCurve)
        {
            if (adjustment == null)
            {
                throw new ArgumentNullException("adjustment", "Adjustment could not be null!");
            }

			// Follows the parent chain from channel to memory to instrument without null checks.
			// With the CareLink gain feature, the adjustment's own value is returned and the curve
			// is never read.
			if (adjustment.ParentChannel.ParentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UsesCareLinkGainAdjustment))
            {
                return adjustment.PerformanceValue;
            }

            // The curve is only required when the CareLink gain feature is absent, so a null curve
            // is accepted on the other path.
            if (matchingModelCurve == null)
            {
                throw new ArgumentNullException("matchingModelCurve", "matchingModelCurve could not be null!");
            }

            // Reads the curve at the channel's model centre frequency and rounds to a whole number
            // with midpoints away from zero, so 12.5 becomes 13 and -12.5 becomes -13.
            return Math.Round(matchingModelCurve.InterpolateToFrequency(adjustment.ParentChannel.ModelCenterFrequency), 0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// Gets the safe band adjustment performance value from the matching model curve or from the adjustment.
        /// </summary>
        /// <param name="adjustment">The pertaining HIABandAdjustment object from which we are retrieving our PerformanceValue.</param>
        /// <param name="matchingModelCurve">If the corresponding instrument does <em>not</em> use CareLink gain adjustment, we use this matching model curve 
        /// to get <b>MATCHED</b> value instead of the value from the adjustment.</param>
        /// <returns>The possibly matched double precision performance value of the supplied HIA Band Adjustment from the input curve.</returns>
        internal static double GetSafeBandAdjustmentPerformanceValue(HIABandAdjustment adjustment, Curve matchingModelCurve)
        {
            if (adjustment == null)
            {
                throw new ArgumentNullException("adjustment", "Adjustment could not be null!");
            }

			// Same rule as the channel version, but the instrument is reached through the band's
			// ParentMemory.
			if (adjustment.ParentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UsesCareLinkGainAdjustment))
            {
                return adjustment.PerformanceValue;
            }

            if (matchingModelCurve == null)
            {
                throw new ArgumentNullException("matchingModelCurve", "matchingModelCurve could not be null!");
            }

            // Reads the curve at the band's own frequency and rounds it in the same way, with
            // midpoints away from zero.
            return Math.Round(matchingModelCurve.InterpolateToFrequency(adjustment.Frequency), 0, MidpointRounding.AwayFromZero);
        }

        internal static bool IsDSLv5(IAudiologyInstrument instrument)
		{
			// The cast throws if FittingMDA does not implement IFittingMdaV1.
			return (((IFittingMdaV1)instrument.FittingMDA).FittingFormula == FittingFormula.DSL5); 
        }

        /// <summary>
        /// Checks in order: no instrument or model gives None, a client type already set on the
        /// model is returned as it is, and otherwise the type is guessed from age.
        /// </summary>
        internal static Client_Type GetUnintializedClientTypeForDSLv5(IAudiologyInstrument instrument)
        {
            if (instrument == null || instrument.Model == null)
            {
                return Client_Type.None;
            }

            if (instrument.Model.CurrentClientType != Client_Type.None)
            {
                return instrument.Model.CurrentClientType;
            }

            var age = DateTime.Now - instrument.Model.BirthDate;
            // Uses 365.25-day years from the local clock. A birth date exactly 7305 days ago gives
            // 7305 / 365.25 = 20.0, which is Adult, since the 20-year bound is inclusive.
            var ageInYears = age.TotalDays / 365.25;

            if (ageInYears >= 20d)
            {
                return Client_Type.Adult;
            }

            return Client_Type.Pediatric;
        }

        internal static string ImageToBase64String(Image image)
        {
            // Encodes as BMP by default, which is usually larger than a compressed format.
            return ImageToBase64String(image, ImageFormat.Bmp);
        }

        internal static string ImageToBase64String(Image image, ImageFormat format)
        {
            using (MemoryStream ms = new MemoryStream())
            {
                // Convert Image to byte[]
                image.Save(ms, format);
                // ToArray copies the written bytes, so the array stays valid after the using block
                // disposes the stream.
                byte[] imageBytes = ms.ToArray();

                // Convert byte[] to Base64 String
                return Convert.ToBase64String(imageBytes);
            }
        }
        internal static Image Base64StringToImage(string s)
        {
            // A string that is not valid Base64 throws FormatException here.
            byte[] imageBytes = Convert.FromBase64String(s);
            // Convert byte[] to Image
            return Image.FromStream(new MemoryStream(imageBytes));
        }

        /// <summary>
        /// A string of only whitespace counts as empty, as does null.
        /// </summary>
        internal static bool StringIsNullOrEmptySpaces(string value)
        {
            return value == null || value.Trim().Length == 0;
        }
    }
}
