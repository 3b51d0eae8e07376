/*
 * Adds formatting helpers to System.Version and defines DevelopmentVersionInfo, an obsolete
 * mutable struct with four version fields and its own parsing, comparison and display rules. Both
 * display paths put the version text into the translated TG_FIRMWARE_VERSION string using the
 * current culture. The plain number strings use the invariant culture. DevelopmentVersionInfo
 * converts implicitly to Version.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Engineering;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.Instrument
{
    #region Version Extensions

    public static class VersionExtensions
    {
        /// <summary>
        /// Determine whether the Version object is version 0.0.0.0
        /// </summary>
        /// <returns>Whether the passed in version is "0.0.0.0"
        /// </returns>
        public static bool IsDefaultValue(this Version v)
        {
            return v.CompareTo(new Version()) == 0;
        }

        /// <summary>
        /// Formats version information into 2 digit Major Minor string
        /// </summary>
        public static string ToMajorMinorString(this Version v)
        {
            // Only Minor is padded: 3.5 gives "3.05" and 12.10 gives "12.10".
            return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", v.Major, v.Minor.ToString("D2", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Formats version information into "d2.d2.d2" string (e.g. leading 0s in single digit values)
        /// </summary>
        public static string ToMajorMinorBuildString(this Version v)
        {
            // Each field is padded to at least two digits, so 1.2.3 gives "01.02.03". The
            // undefined Build of a two-part Version is -1 and formats as "-01".
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}.{1}.{2}",
                v.Major.ToString("D2", CultureInfo.InvariantCulture),
                v.Minor.ToString("D2", CultureInfo.InvariantCulture),
                v.Build.ToString("D2", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Formats version information into "d2.d2.d2.d2" string (e.g. leading 0s in single digit values)
        /// </summary>
        public static string ToMajorMinorBuildRevisionString(this Version v)
        {
            // Pads all four fields the same way; a Version built with fewer components holds -1 in
            // each missing one.
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}.{1}.{2}.{3}",
                v.Major.ToString("D2", CultureInfo.InvariantCulture),
                v.Minor.ToString("D2", CultureInfo.InvariantCulture),
                v.Build.ToString("D2", CultureInfo.InvariantCulture),
                v.Revision.ToString("D2", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Formats firmware version for UI.
        /// </summary>
        /// <param name="fieldCount">Output build and revision if additional info is important.  For most UI, important stuff is always in the first two fields, 
        /// which is sufficient to identify the firmware target.</param>
        /// <returns>Firmware version in "v.n.x.y" format, before localization.</returns>
        public static string FormattedForDisplay(this Version v, int fieldCount = 4)
        {
            // Passes fieldCount on to FormattedForDisplayWOLabel and wraps the result in the
            // translated label.
            return FormatFirmwareVersion(v.FormattedForDisplayWOLabel(fieldCount));
        }

        private static string FormatFirmwareVersion(string firmwareVersion)
        {
            var translation = AudiologyTranslator.GetString(AudiologyStringKeys.TG_FIRMWARE_VERSION);
            return string.Format(CultureInfo.CurrentCulture, translation, firmwareVersion);
        }

        /// <summary>
        /// Formats unknown firmware version for UI.
        /// </summary>
        /// <returns>Firmware version in "v.n.x.y" format, before localization.  The output is fixed for Unknown.</returns>
        public static string UnknownFirmwareDisplayString(this Version v)
        {
            // Ignores v and always shows "?.??" inside the label.
            return FormatFirmwareVersion("?.??");
        }

        public static string FormattedForDisplayWOLabel(this Version v, int fieldCount = 4)
        {
            if (v.Build == 0 && v.Revision == 0)
            {
                return v.ToString(2);
            }
            else
            {
                if (fieldCount >= 4)
                {
                    return v.ToString();
                }
                return v.ToString(fieldCount);
            }
        }
    }

    /// <summary>
    /// Marked obsolete with a warning, not an error, because the second argument is false.
    /// </summary>
    [Obsolete("Use System.Version and the extensions available in the Zenrovio.Hia.Audiology.Instrument namespace", false)]
    [Serializable]
    public struct DevelopmentVersionInfo
    {
        public int Major;
        public int Minor;
        public int Build;
        public int Revision;

        /// <summary>
        /// Determine whether the Version object is version 0.0.0.0
        /// </summary>
        /// <returns>Whether the version is "0.0.0.0"
        /// </returns>
        public bool IsDefaultValue
        {
            get
            {
                return (this.Major == 0 && this.Minor == 0 && this.Build == 0 && this.Revision == 0);
            }
        }

        /// <summary>
        /// Formats version information into 2 digit Major Minor string
        /// </summary>
        public string ToMajorMinorString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0}.{1}",
                this.Major,
                this.Minor.ToString("D2", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// The pattern is not anchored, so the first digits.digits pair anywhere in the string is
        /// taken: "v12.3-beta" gives 12.3 with Build and Revision 0. Input with no such pair, or
        /// with a number too large for Int32, ends in ArgumentException.
        /// </summary>
        public static DevelopmentVersionInfo FromMajorMinorString(string majorMinorString)
        {
            Match match = Regex.Match(majorMinorString, @"(\d+)\.(\d+)");
            if (match.Success)
            {
                DevelopmentVersionInfo v = new DevelopmentVersionInfo();
                if (Int32.TryParse(match.Groups[1].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out v.Major) &&
                    Int32.TryParse(match.Groups[2].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out v.Minor))
                {
                    return v;
                }
            }
            throw new ArgumentException("Input string must be of the form Major.Minor");
        }

        /// <summary>
        /// Formats firmware version for UI.
        /// </summary>
        /// <returns>Firmware version in "v.n.x.y" format, before localization.</returns>
        public string FormattedForDisplay
        {
            get
            {
                // Uses the shortened form from FormattedForDisplayWOLabel inside the translated
                // label.
                return FormatFirmwareVersion(FormattedForDisplayWOLabel);
            }
        }

        private static string FormatFirmwareVersion(string firmwareVersion)
        {
            var translation = AudiologyTranslator.GetString(AudiologyStringKeys.TG_FIRMWARE_VERSION);
            return string.Format(CultureInfo.CurrentCulture, translation, firmwareVersion);
        }

        /// <summary>
        /// Formats unknown firmware version for UI.
        /// </summary>
        /// <returns>Firmware version in "v.n.x.y" format, before localization.  The output is fixed for Unknown.</returns>
        public static string UnknownFirmwareDisplayString
        {
            get
            {
                return FormatFirmwareVersion("?.??");
            }
        }

        public string FormattedForDisplayWOLabel
        {
            get
            {
                string result = string.Empty;
                if (this.Build == 0 && this.Revision == 0)
                {
                    result = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", this.Major, this.Minor);
                }
                else if (this.Revision == 0)
                {
                    result = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", this.Major, this.Minor, this.Build);
                }
                else
                {
                    result = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", this.Major, this.Minor, this.Build, this.Revision);
                }
                return result;
            }
        }

        public override int GetHashCode()
        {
            // Combines the four fields by XOR, so versions that are equal under == hash alike.
            return this.Major ^ this.Minor ^ this.Build ^ this.Revision;
        }

        /// <summary>
        /// Overwrites all four fields of this instance; because this is a struct, only the variable
        /// the method is called on changes.
        /// </summary>
        public void Copy(DevelopmentVersionInfo version)
        {
            this.Major = version.Major;
            this.Minor = version.Minor;
            this.Build = version.Build;
            this.Revision = version.Revision;
        }

        public override bool Equals(object obj)
        {
            // Equality is field by field, through the == operator below.
            DevelopmentVersionInfo other = (DevelopmentVersionInfo)obj;
            return (this == other);
        }
        public static bool operator ==(DevelopmentVersionInfo version1, DevelopmentVersionInfo version2)
        {
            return (version1.Major == version2.Major && version1.Minor == version2.Minor && version1.Build == version2.Build && version1.Revision == version2.Revision);
        }
        public static bool operator !=(DevelopmentVersionInfo version1, DevelopmentVersionInfo version2)
        {
            return !(version1 == version2);
        }

        public static bool operator >(DevelopmentVersionInfo version1, DevelopmentVersionInfo version2)
        {
            bool returnVal = false;
            if (version1.Major > version2.Major)
            {
                returnVal = true;
            }
            else if (version1.Major == version2.Major)
            {
                if (version1.Minor > version2.Minor)
                {
                    returnVal = true;
                }
                else if (version1.Minor == version2.Minor)
                {
                    if (version1.Build > version2.Build)
                    {
                        returnVal = true;
                    }
                    else if (version1.Build == version2.Build)
                    {
                        if (version1.Revision > version2.Revision)
                        {
                            returnVal = true;
                        }
                    }
                }
            }
            return returnVal;
        }
        /// <summary>
        /// Built from &gt; and ==, so it follows the same field-by-field order.
        /// </summary>
        public static bool operator >=(DevelopmentVersionInfo version1, DevelopmentVersionInfo version2)
        {
            return (version1 > version2 || version1 == version2);
        }
        /// <summary>
        /// Mirror of &gt;, deciding at the first field that is smaller.
        /// </summary>
        public static bool operator <(DevelopmentVersionInfo version1, DevelopmentVersionInfo version2)
        {
            bool returnVal = false;
            if (version1.Major < version2.Major)
            {
                returnVal = true;
            }
            else if (version1.Major == version2.Major)
            {
                if (version1.Minor < version2.Minor)
                {
                    returnVal = true;
                }
                else if (version1.Minor == version2.Minor)
                {
                    if (version1.Build < version2.Build)
                    {
                        returnVal = true;
                    }
                    else if (version1.Build == version2.Build)
                    {
                        if (version1.Revision < version2.Revision)
                        {
                            returnVal = true;
                        }
                    }
                }
            }
            return returnVal;
        }
        public static bool operator <=(DevelopmentVersionInfo version1, DevelopmentVersionInfo version2)
        {
            return (version1 < version2 || version1 == version2);
        }

        /// <summary>
        /// Always produces a four-component Version; the Version constructor throws
        /// ArgumentOutOfRangeException if any field is negative.
        /// </summary>
        public static implicit operator Version(DevelopmentVersionInfo vi)
        {
            return new Version(vi.Major, vi.Minor, vi.Build, vi.Revision);
        }
    }

    #endregion
}
