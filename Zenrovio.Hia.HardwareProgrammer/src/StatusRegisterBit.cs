/*
 * Holds where one named status bit lives, as a byte index and a bit position within that byte,
 * plus a DefaultValue that the status register sets at construction when it equals 1.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    public class StatusRegisterBit
    {
        private int _statusByte;
        private int _bitWithinTheByte;
        private int _defaultValue;

        public StatusRegisterBit()
        {

        }

        public int StatusByte
        {
            get { return _statusByte; }
            set { _statusByte = value; }
        }

        public int BitWithinTheByte
        {
            get { return _bitWithinTheByte; }
            set { _bitWithinTheByte = value; }
        }

        public int DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }
    }
}
