/*
 * Adds release metadata to a FirmwareVersion as settable properties; ordering and equality stay
 * those of the base, so two infos with equal version and group compare equal whatever their other
 * properties.
 */
using System;
using System.Xml.Serialization;

namespace Zenrovio.Hia.Engineering
{
    /// <summary>
    /// Firmware Version Information class.  
    /// 
    /// Engineering SDK
    /// </summary>
    public class FirmwareVersionInfo : FirmwareVersion
    {
        public FirmwareVersionInfo(Version v, int group) : base(v,group) { }

        [Obsolete("Use Version instead", false)]
        public Version FirmwareVersion
        {
            // Returns the inherited internal Version itself, not a copy.
            get { return Version; }
        }

        public Version MaxVersion { get; set; }
        public bool CurrentForProduction { get; set; }
        public string Name { get; set; }
        public int BinauralCompatibilityVersion { get; set; }
        public bool ForcibleDownload { get; set; }
    }
}
