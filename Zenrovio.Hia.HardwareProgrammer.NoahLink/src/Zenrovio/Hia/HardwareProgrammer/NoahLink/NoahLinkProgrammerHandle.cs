/*
 * NOAHlink handle that stores its name, serial number and ComPort as strings in the inherited
 * m_Properties map under fixed keys.
 */
using System.Reflection;

namespace Zenrovio.Hia.HardwareProgrammer.NoahLink
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class NoahLinkProgrammerHandle : ProgrammerHandle
    {
        public NoahLinkProgrammerHandle()
            : base(ProgrammerType.Noahlink) { }

        public string ComPort
        {
            get { return GetPropertyString(SComPort); }
            set { SetPropertyString(SComPort, value); }
        }

        public string Name
        {
            get { return GetPropertyString(SName); }
            set { SetPropertyString(SName, value); }
        }
        
        public string SerialNumber
        {
            get { return GetPropertyString(SSerialNumber); }
            set { SetPropertyString(SSerialNumber, value); }
        }

        /// <summary>
        /// The detector reads the same "SerialNumber" key through Properties, so renaming this key
        /// breaks handle matching.
        /// </summary>
        private const string SComPort = "ComPort";
        private const string SName = "Name";
        private const string SSerialNumber = "SerialNumber";

        private void SetPropertyString(string S, string value)
        {
            // An existing key is updated in place, so setting a property twice overwrites it; Add
            // runs only for a new key.
            if (m_Properties.ContainsKey(S))
            {
                m_Properties[S] = value;
                return;
            }

            m_Properties.Add(S, value);
        }

        private string GetPropertyString(string S)
        {
            // Reads through the indexer with no ContainsKey check, so a property that was never
            // set falls to the map's own missing-key behaviour.
            string propertyString = m_Properties[S];
            return propertyString;
        }
    }
}
