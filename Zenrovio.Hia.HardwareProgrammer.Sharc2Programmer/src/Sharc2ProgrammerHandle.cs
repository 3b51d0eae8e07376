// The Sharc2 programmer driver's programmer handle, the same class as Zenrovio.Hia.HardwareProgrammer.USBWirelessProgrammer's USBWirelessProgrammerHandle.cs of the USB
// wireless programmer driver.
using System.Reflection;

namespace Zenrovio.Hia.HardwareProgrammer.Sharc2Programmer
{
    /// <summary>
    /// This is the Sharc2ProgrammerHandle class that provides support for the 
    /// ProgrammerHandle base class.  The methods of this class are specific 
    /// to a USB wireless programmer handle.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class Sharc2ProgrammerHandle : ProgrammerHandle
    {
        /// <summary>
        /// These key strings must match the names other code uses to read Properties, such as
        /// "DevicePath" in the detector.
        /// </summary>
        private const string SDevicePath  = "DevicePath";
        private const string SSerialNumber  = "SerialNumber";
        private const string SLoginHandle   = "LoginHandle";

        /// <summary>
        /// Initializes a new instance of the Sharc2ProgrammerHandle class.
        /// </summary>
        public Sharc2ProgrammerHandle()
            : base(ProgrammerType.Sharc2Programmer)
        {
        }

        /// <summary>
        /// The device path of the USB wireless programmer.
        /// </summary>
        public string DevicePath
        {
            get
            {
                // This reads the dictionary indexer directly, so reading before a set throws
                // instead of returning null.
                return (GetPropertyString(SDevicePath));
            }
            set
            {
                SetPropertyString(SDevicePath, value);
            }
        }

        /// <summary>
        /// The serial number of the USB programmer.
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return (GetPropertyString(SSerialNumber));
            }
            set
            {
                SetPropertyString(SSerialNumber, value);
            }
        }

        // Stores a string property that we can later access.
        private void SetPropertyString(string S, string value)
        {
            // First store the whole text field.
            if (m_Properties.ContainsKey(S))
            {
                m_Properties[S] = value;
            }
            else
            {
                m_Properties.Add(S, value);
            }
        }

        // Retrieves a string property that we have stored earlier.
        private string GetPropertyString(string S)
        {
            // First get the whole text field.
            string propertyValue = m_Properties[S];

            return (propertyValue);
        }
    }
}
