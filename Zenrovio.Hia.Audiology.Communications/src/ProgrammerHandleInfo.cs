using Zenrovio.Hia.Audiology;
namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// This class wraps up information about a currently PC visible programmer.
    /// </summary>
    public class ProgrammerHandleInfo
    {
        /// <summary>
        /// This is the constructor for the ProgrammerHandleInfo.
        /// </summary>
        /// <param name="customName">A programmer name that can be customizable by the fitter with in a specific manufacturer's programmer application.</param>
        /// <param name="programmerType">The type of programmer.</param>
        /// <param name="invariantName">The non-translated name of the programmer. Needed to parse the readable string form of a handle without translated portions.</param>
        /// <param name="displayName">The name of the programmer, used to display in the GUI.</param>
        /// <param name="toolTip">A textual identifier of the programmer for the user. Usually a combination of device name and comport or serial number.</param>
        /// <param name="serialNumber">The serial number of the device, if the device has one.</param>
        /// <param name="comPort">The COM port this programmer was detected on. This is only present for a few programmer types.</param>
        /// <param name="handle">The opaque string identifier of the programmer. This should not be parsed or changed in any way.</param>
        /// <param name="isHiPro">This indicates if this programmer is a HIPRO.</param>
        /// <param name="isWireless">This indicates if this programmer can wirelessly connect to instruments.</param>
        /// <param name="isRemote">This indicates if the programmer is local or remotely connected.</param>
        public ProgrammerHandleInfo(string customName, ProgrammerType programmerType, string invariantName, string displayName, string toolTip,
            string serialNumber, string comPort, string handle, bool isHiPro, bool isHiPro2, bool isWireless, bool isRemote)
        {
            // Values are stored as given with no null checks; optional fields such as SerialNumber
            // or ComPort may be null.
            CustomName = customName;
            ProgrammerType = programmerType;
            InvariantName = invariantName;
            DisplayName = displayName;
            ToolTip = toolTip;
            SerialNumber = serialNumber;
            ComPort = comPort;
            Handle = handle;
            IsHiPro = isHiPro;
            IsHiPro2 = isHiPro2;
            IsWireless = isWireless;
            IsRemote = isRemote;
        }

        /// <summary>
        /// Gets the custom name for the programmer.
        /// </summary>
        public string CustomName { get; private set; }
        /// <summary>
        /// Gets the programmer type.
        /// </summary>
        public ProgrammerType ProgrammerType { get; private set; }
        /// <summary>
        /// Gets the invariant name of the programmer.
        /// </summary>
        public string InvariantName { get; private set; }
        /// <summary>
        /// Gets a display name for the GUI.
        /// </summary>
        public string DisplayName { get; private set; }
        /// <summary>
        /// Gets the tool tip of a GUI.
        /// </summary>
        public string ToolTip { get; private set; }
        /// <summary>
        /// Gets the serial number of the programmer.
        /// </summary>
        public string SerialNumber { get; private set; }
        /// <summary>
        /// Gets the COM port of the programmer.
        /// </summary>
        public string ComPort { get; private set; }
        /// <summary>
        /// Gets the opaque programmer string handle for the device.
        /// </summary>
        public string Handle { get; private set; }
        /// <summary>
        /// Gets a flag for if the programmer is a hipro.
        /// </summary>
        public bool IsHiPro { get; private set; }
        /// <summary>
        /// gets a flag indicating if the programmer is a HiPro 2
        /// </summary>
        public bool IsHiPro2 { get; private set; }
        /// <summary>
        /// Gets a flag for if the programmer is wireless.
        /// </summary>
        /// <remarks>For hard wired devices this will be false, otherwise true.</remarks>
        public bool IsWireless { get; private set; }
        /// <summary>
        /// Gets a flag for if the programmer is remote.
        /// </summary>
        /// <remarks>For directly connected devices this will be false, otherwise true.</remarks>
        public bool IsRemote { get; private set; }
        /// <summary>
        /// This value indicates if this programmer type can be detected in a DetectProgrammer call when it's already open
        /// </summary>
        public bool IsDetectableWhenOpen
        {
            get
            {
                // The three BLE types and the USB wireless type return false; every other type,
                // Undefined included, counts as detectable while open.
                switch (ProgrammerType)
                {
                    case ProgrammerType.USBWirelessProgrammer:
                        return false;
                    case ProgrammerType.BLEProgrammer:
                    case ProgrammerType.NoahlinkWireless:
                    case ProgrammerType.NoahlinkWireless2:
                        return false;
                    default:
                        return true;
                }
            }
        }
    }
}
