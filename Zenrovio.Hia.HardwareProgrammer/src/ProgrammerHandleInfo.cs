/*
 * Carries a parsed, display-oriented description of one programmer handle, filled once through the
 * constructor and read-only afterwards. ProgrammerHandleParser builds it, and BLEProgrammerType
 * derives a finer BLE device kind from the custom and invariant names.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    public class ProgrammerHandleInfo
    {
        public ProgrammerHandleInfo(
            string customName,
            ProgrammerType programmerType,
            string invariantName,
            string serialNumber,
            string comPort,
            string handle,
            bool isHiPro,
            bool isHiPro2,
            bool isWireless,
            bool isRemote)
        {
            CustomName = customName;
            ProgrammerType = programmerType;
            InvariantName = invariantName;
            SerialNumber = serialNumber;
            ComPort = comPort;
            Handle = handle;
            IsHiPro = isHiPro;
            IsHiPro2 = isHiPro2;
            IsWireless = isWireless;
            IsRemote = isRemote;
        }

        public string CustomName { get; private set; }
        public ProgrammerType ProgrammerType { get; private set; }
        public string InvariantName { get; private set; }
        /// <summary>
        /// DisplayName and ToolTip have private setters that nothing in this class assigns, so they
        /// stay null.
        /// </summary>
        public string DisplayName { get; private set; }
        public string ToolTip { get; private set; }
        public string SerialNumber { get; private set; }
        public string ComPort { get; private set; }
        /// <summary>
        /// The full handle string this info was parsed from.
        /// </summary>
        public string Handle { get; private set; }
        public bool IsHiPro { get; private set; }
        public bool IsHiPro2 { get; private set; }
        public bool IsWireless { get; private set; }
        public bool IsRemote { get; private set; }
        public ProgramHandleInfoBLEProgrammerType BLEProgrammerType
        {
            get
            {
                // Only BLEProgrammer handles get a specific kind; every other type, or a custom
                // name with an unrecognized prefix, yields Unknown.
                if (ProgrammerType == ProgrammerType.BLEProgrammer)
                {
                    // Prefixes are checked on the lower-cased custom name, so "NoahLink 1" counts
                    // as noahlink.
                    var comparisonString = CustomName.ToLowerInvariant();
                    if (comparisonString.StartsWith("noahlink"))
                    {
                        // Exact, case-sensitive match against the name GetInvariantName returns
                        // for firmware 3.0 and above; any other invariant name gives
                        // NoahlinkWireless.
                        if (InvariantName.Equals("Noahlink Wireless 2"))
                            return ProgramHandleInfoBLEProgrammerType.NoahlinkWireless2;
                        else
                            return ProgramHandleInfoBLEProgrammerType.NoahlinkWireless;
                    }
                    else if (comparisonString.StartsWith("bluegiga"))
                    {
                        return ProgramHandleInfoBLEProgrammerType.TruLink;
                    }
                    else if (comparisonString.StartsWith("nordic"))
                    {
                        return ProgramHandleInfoBLEProgrammerType.NordicBLEDongle;
                    }
                    else if (comparisonString.StartsWith("telriria"))
                    {
                        return ProgramHandleInfoBLEProgrammerType.ZenvaTec;
                    }
                }
                return ProgramHandleInfoBLEProgrammerType.Unknown;
            }
        }
    }
}
