using System;
using System.Text;
using Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional;
using System.Runtime.InteropServices;
using System.Globalization;
using System.Resources;

namespace Zenrovio.Hia.HardwareProgrammer.HiPro4Transactional
{
    /// <summary>
    /// This class provides the capability to encapsulate information and behavior about a HiPro programmer
    /// detected by the system.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class HiProProgrammerHandle : ProgrammerHandle
    {
        /// <summary>
        /// This constructor is provided to meet .Net type system requirements.  It calls the base class
        /// constructor specifying a programmer type of HIPRO.
        /// </summary>
        public HiProProgrammerHandle()
            : base(ProgrammerType.HIPRO)
        {
            // Every new handle starts on the port read from HiPro.ini. That file is read once per
            // process, by the static constructor.
            this.ComPortNumber = _defaultComPort;
        }

        static HiProProgrammerHandle()
        {
            // Runs once, before the first handle is created. Later edits to HiPro.ini are not seen
            // by this process.
            _defaultComPort = GetDefaultComPortNumber();
             
        }

        /// <summary>Gets or sets the com port number associated with this programmer handle.</summary>
        public int ComPortNumber
        {
            // Throws if ComPort has never been set. The instance constructor always sets it.
            get { return Convert.ToInt32(m_Properties["ComPort"], CultureInfo.InvariantCulture); }
            set
            {
                // Only ports 1 to 4, and 255 for USB, are accepted. Any other value, including 0
                // and 5 and above, throws and leaves the stored port unchanged.
                if (value >= 1 && value <= 4 || value == 255)
                {
                    if (m_Properties.ContainsKey("ComPort"))
                    {
                        m_Properties["ComPort"] = value.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        m_Properties.Add("ComPort", value.ToString(CultureInfo.InvariantCulture));
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException(String.Format(CultureInfo.InvariantCulture, "ComPortNumber was {0}.  It must be between {1} and {2}", value, 1, 4));
                }
            }
        }

        /// <summary>
        /// Gets the value of the COM Port from the HiPro.ini file.  
        /// Defaults to 1 when no usable entry is found.
        /// </summary>
        private static int GetDefaultComPortNumber()
        {
            int port = 1;
            StringBuilder sb = new StringBuilder(32);
            // Reads COMPort from the [Settings] section, with "COM1" as the default. The return
            // value is the number of characters copied, so a value greater than 3 means something
            // follows the three-character prefix. For example, "COM2" gives 2. Since the file name
            // has no path, Windows looks for it in the Windows directory.
            if (GetPrivateProfileString("Settings", "COMPort", "COM1", sb, 32, "HiPro.ini") > 3)
            {
                // The first three characters are skipped whatever they are. The parsed number then
                // becomes the default port when it is a port that ComPortNumber accepts.
                int parsed;
                if (Int32.TryParse(sb.ToString().Substring(3), NumberStyles.Number, CultureInfo.InvariantCulture, out parsed)
                    && (parsed >= 1 && parsed <= 4 || parsed == 255))
                {
                    port = parsed;
                }
            }
            return port;
        }

        /// <summary>
        /// Calls the windows dll function GetPrivateProfileString which reads an ini file.
        /// </summary>
        [DllImport("Kernel32.Dll", EntryPoint = "GetPrivateProfileStringA", ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern uint GetPrivateProfileString(
            string name,
            string key,
            string defValue,
            StringBuilder value,
            int size,
            string filename);

        private static int _defaultComPort;
    }
}
