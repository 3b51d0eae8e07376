using Zenrovio.Hia.Audiology;
namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Class specifically designed to hold information retrieved from the remote PC
    /// </summary>
    public class RemoteProgrammerHandleInfo : ProgrammerHandleInfo
    {
        /// <summary>
        /// This is the constructor for the ProgrammerHandleInfo.
        /// </summary>
        /// <param name="customName">A programmer name that can be customizable by the fitter with in a specific manufacturer's programmer application.</param>
        /// <param name="programmerType">The type of programmer.</param>
        /// <param name="invariantName">The non-translated name of the programmer. Needed to parse the readable string form of a handle without translated portions.</param>
        /// <param name="displayName">The name of the programmer: used to display in the GUI</param>
        /// <param name="toolTip">A textual identifier of the programmer for the user. Usually a combination of device name and comport or serial number.</param>
        /// <param name="serialNumber">The serial number of the device, if the device has one.</param>
        /// <param name="comPort">The COM port this programmer was detected on. This is only present for a few programmer types.</param>
        /// <param name="handle">The opaque string identifier of the programmer. This should not be parsed or changed in any way.</param>
        /// <param name="isHiPro">This indicates if this programmer is a HIPRO.</param>
        /// <param name="isWireless">This indicates if this programmer can wirelessly connect to instruments.</param>
        /// <param name="isRemote">This indicates if the programmer is local or remotely connected.</param>
        /// <param name="status">This indicates if the status</param>
        public RemoteProgrammerHandleInfo(string customName, ProgrammerType programmerType, string invariantName, string displayName,
                    string toolTip, string serialNumber, string comPort, string handle, bool isHiPro,
                    bool isWireless, bool isRemote, string status)
            : this(customName, programmerType, invariantName, displayName, toolTip, serialNumber, comPort, handle, isHiPro, false, isWireless, isRemote, status) { }

        /// <summary>
        /// This is the constructor for the ProgrammerHandleInfo.
        /// </summary>
        /// <param name="customName">A programmer name that can be customizable by the fitter with in a specific manufacturer's programmer application.</param>
        /// <param name="programmerType">The type of programmer.</param>
        /// <param name="invariantName">The non-translated name of the programmer. Needed to parse the readable string form of a handle without translated portions.</param>
        /// <param name="displayName">The name of the programmer: used to display in the GUI</param>
        /// <param name="toolTip">A textual identifier of the programmer for the user. Usually a combination of device name and comport or serial number.</param>
        /// <param name="serialNumber">The serial number of the device, if the device has one.</param>
        /// <param name="comPort">The COM port this programmer was detected on. This is only present for a few programmer types.</param>
        /// <param name="handle">The opaque string identifier of the programmer. This should not be parsed or changed in any way.</param>
        /// <param name="isHiPro">This indicates if this programmer is a HIPRO.</param>
        /// <param name="isHiPro2">This indicates if this programmer is a HIPRO with 192 EEPROM capabilities</param>
        /// <param name="isWireless">This indicates if this programmer can wirelessly connect to instruments.</param>
        /// <param name="isRemote">This indicates if the programmer is local or remotely connected.</param>
        /// <param name="status">This indicates if the status</param>
        public RemoteProgrammerHandleInfo(string customName, ProgrammerType programmerType, string invariantName, string displayName,
                    string toolTip, string serialNumber, string comPort, string handle, bool isHiPro,
                    bool isHiPro2, bool isWireless, bool isRemote, string status)
            : base(customName, programmerType, invariantName, displayName, toolTip, serialNumber, comPort, handle, isHiPro, isHiPro2, isWireless, isRemote)
        {
            // Status is only stored, so its meaning comes from the remote handle it was parsed
            // from.
            Status = status;
        }

        /// <summary>
        /// Status field
        /// </summary>
        public string Status { get; private set; }
    }
}
