/*
 * A programmer handle for the CompactFlash2 programmer that keeps its settings in the inherited
 * m_Properties table under string keys. The ComPort property reads and writes the serial port name
 * under the key "ComPort".
 */
using System.Reflection;

namespace Zenrovio.Hia.HardwareProgrammer.CompactFlash2
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class CompactFlash2ProgrammerHandle : ProgrammerHandle
    {
        #region Private Constants

        private const string SComPort = "ComPort";
        #endregion

        #region Construction and Destruction
        public CompactFlash2ProgrammerHandle() : base(ProgrammerType.CompactFlash2)
        {
        }
        #endregion
        #region Public Methods and Properties

        public string ComPort
        {
            get
            {
                return GetPropertyString(SComPort);
            }

            set
            {
                SetPropertyString(SComPort, value);
            }
        }

        #endregion
        #region Private Methods and Properties

        /// <summary>
        /// Adds the key the first time and overwrites its value afterwards, so setting ComPort
        /// twice keeps only the last value.
        /// </summary>
        private void SetPropertyString(string S, string value)
        {
            if (m_Properties.ContainsKey(S))
            {
                m_Properties[S] = value;
            }
            else
            {
                m_Properties.Add(S, value);
            }
        }

        /// <summary>
        /// Casts the stored entry back to string; a null value stored through the setter comes back
        /// as null.
        /// </summary>
        private string GetPropertyString(string S)
        {
            string values = (string)m_Properties[S];
            return (values);
        }
        #endregion
    }
}
