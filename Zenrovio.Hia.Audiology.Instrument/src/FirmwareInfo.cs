/*
 * Builds firmware descriptions in one of two ways: by looking up a version and group through the
 * audiology data layer, or by copying an engineering firmware record. It also converts them to and
 * from FirmwareVersion. Only Create queries data, and it throws FirmwareNotFoundException when no
 * record matches. The implicit conversion from FirmwareVersion goes through Create, so that cast
 * can reach the data layer and throw. The conversion to FirmwareVersion keeps only the version and
 * the group.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Zenrovio.Hia.Audiology.TargetGeneration;
using Zenrovio.Hia.Audiology.Data;
using Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Thrown by Create when the data lookup returns no record. Because it derives from
    /// NullReferenceException, any handler catching that type also catches it. Version holds the
    /// major.minor.build that was looked up.
    /// </summary>
    public class FirmwareNotFoundException : NullReferenceException
    {
        public FirmwareNotFoundException(Version version)
        {
            Version = version;
        }

        public Version Version { get; private set; }
    };

    /// <summary>
    /// Information about the current firmware
    /// </summary>
    [Serializable]
    public class FirmwareInfo
    {
        public Version FirmwareVersion;
        public Version MaxVersion;
        public bool CurrentForProduction;
        public int BinauralCompatibilityVersion;
        public bool ForcibleDownload;
        public int FirmwareGroup;
        private string _Description;

        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                _Description = value;
            }
        }

        /// <summary>
        /// Passes only Major, Minor and Build, so any Revision of the argument plays no part in the
        /// lookup or in the result.
        /// </summary>
        public static FirmwareInfo Create(Version version, int firmwareGroup)
        {
            return Create(version.Major, version.Minor, version.Build, firmwareGroup);
        }

        public static FirmwareInfo Create(int major, int minor, int build, int firmwareGroup)
        {
            AudiologyDataFactory adfactory = new AudiologyDataFactory();
            // The data object is obtained from the factory by its interface name, and the cast
            // throws if the factory returns another type.
            IAudiologyFirmwareData data = (IAudiologyFirmwareData)adfactory.Create("IAudiologyFirmwareData");

            Dictionary<string, object> fwInfo = data.GetFirmwareInfo(major, minor, build, firmwareGroup);
            if (fwInfo == null)
            {
                throw new FirmwareNotFoundException(new Version(major, minor, build));
            }
            // Direct casts such as this one unbox, so the stored value must be a boxed int
            // exactly. The MAXMAJOR and MAXMINOR entries go through Convert instead and also
            // accept other numeric types or numeric strings.
            int id = (int)fwInfo["ID"];
            FirmwareInfo fi = new FirmwareInfo
            {
                FirmwareVersion = new Version(major, minor, build),
                FirmwareGroup = firmwareGroup,
            };
            fi.MaxVersion = new Version(Convert.ToInt32(fwInfo["MAXMAJOR"], System.Globalization.CultureInfo.InvariantCulture),
                Convert.ToInt32(fwInfo["MAXMINOR"], System.Globalization.CultureInfo.InvariantCulture));
            fi.Description = fwInfo["DESCRIPTION"].ToString();
            fi.BinauralCompatibilityVersion = (int)fwInfo["BINAURALCOMPATIBILITYVERSION"];
            // Replaces the group taken from the argument with the group stored in the record; the
            // production check below uses this stored group.
            fi.FirmwareGroup = (int)fwInfo["FIRMWAREBUILDINSTRUMENTGROUP"];
            // The comparison ignores case, so "y" and "Y" both mark the firmware as forcible; any
            // other text gives false.
            fi.ForcibleDownload = String.Compare(fwInfo["FORCIBLE"].ToString(),
                "Y", true, System.Globalization.CultureInfo.InvariantCulture) == 0;
            fi.CurrentForProduction = data.GetIdOfProductionFirmwareForGroup(fi.FirmwareGroup) == id;
            return fi;
        }

        /// <summary>
        /// Copies an engineering record without any data lookup. It keeps all four version
        /// components and clones MaxVersion, so the two objects do not share that instance.
        /// </summary>
        public static implicit operator FirmwareInfo(Engineering.FirmwareVersionInfo fvi)
        {
            return new FirmwareInfo
            {
                BinauralCompatibilityVersion = fvi.BinauralCompatibilityVersion,
                CurrentForProduction = fvi.CurrentForProduction,
                Description = fvi.Name,
                FirmwareGroup = fvi.Group,
                FirmwareVersion = new Version(fvi.Major, fvi.Minor, fvi.Build, fvi.Revision),
                ForcibleDownload = fvi.ForcibleDownload,
                MaxVersion = (Version)fvi.MaxVersion.Clone(),
            };
        }

        public static implicit operator FirmwareVersion(FirmwareInfo fi)
        {
            return new FirmwareVersion(fi.FirmwareVersion, fi.FirmwareGroup);
        }

        /// <summary>
        /// Goes through Create, so this implicit conversion queries the data layer and can throw
        /// FirmwareNotFoundException.
        /// </summary>
        public static implicit operator FirmwareInfo(FirmwareVersion fv)
        {
            return FirmwareInfo.Create((Version)fv, fv.Group);
        }
    }
}
