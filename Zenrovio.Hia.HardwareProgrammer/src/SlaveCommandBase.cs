/*
 * Base for slave commands. It holds the command ID, capability byte and capability bit, and its
 * default Execute throws with the ID in the message. The capability byte and bit stay at -1 until
 * their setters run, and the capabilities commands read them to place each command's bit.
 * DetermineNumberOfBytesPerWord maps a memory type to its word width for subclasses.
 */
using System.Globalization;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class SlaveCommandBase : ISlaveCommand
    {
        private int _commandID;
        private int _capabilitiesByte = -1;
        private int _bitWithinTheByte = -1;

        public SlaveCommandBase()
        {
        }

        public void SetCommandID(int commandID)
        {
            _commandID = commandID;
        }

        public void SetCapabilitiesByte(int capabilitiesByte)
        {
            _capabilitiesByte = capabilitiesByte;
        }

        public int GetCapabilitiesByte()
        {
            return _capabilitiesByte;
        }

        public void SetBitWithinTheByte(int bitWithinTheByte)
        {
            _bitWithinTheByte = bitWithinTheByte;
        }

        public int GetBitWithinTheByte()
        {
            return _bitWithinTheByte;
        }

        public virtual void Execute(VirtualInstrument vInst, byte[] command)
        {
            // Subclasses that do not override Execute end up here, so running them always fails.
            throw new System.Exception("Slave Command ID not supported -> " + _commandID.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Types 0 and 1 are 3 bytes per word, types 2 and 8 are 4, and types 3 to 7 and 9 are 1.
        /// Any other type throws, so callers never receive the int.MinValue starting value.
        /// </summary>
        protected int DetermineNumberOfBytesPerWord(int memoryType)
        {
            int numBytesPerWord = int.MinValue;

            switch (memoryType)
            {
                case 0:
                case 1:
                    numBytesPerWord = 3;
                    break;
                case 2:
                case 8:
                    numBytesPerWord = 4;
                    break;
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                case 9:
                    numBytesPerWord = 1;
                    break;
                default:
                    throw new System.Exception("Invalid memory type encountered -> " + memoryType.ToString(CultureInfo.InvariantCulture));
            }
            return numBytesPerWord;
        }
    }
}
