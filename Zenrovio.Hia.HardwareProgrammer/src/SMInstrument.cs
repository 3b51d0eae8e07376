/*
 * Virtual instrument variant that owns a volume holder and checksums with a plain byte sum. The
 * constructor builds the RoxoVolume once, and the property override hands back that same instance
 * on every read, so all callers share one volume state. Initialize sets the read and write
 * pointers after the base initialization.
 */
namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class VirtualInstrumentRoxo : VirtualInstrument
    {
        private RoxoVolume _RoxoVolumeControl;
        public VirtualInstrumentRoxo(int side, IStorageManager storageManager) : base(side, storageManager)
        {
            _RoxoVolumeControl = new RoxoVolume();
        }
        public override RoxoVolume RoxoVolumeControl
        {
            get
            {
                return _RoxoVolumeControl;
            }
        }
        public override int CalculateChecksum(byte[] buffer, int offset, int len)
        {
            int returnValue = Calculate_ByteSumming_Checksum(buffer, offset, len);
            return returnValue;
        }
    
        protected override void Initialize()
        {
            // The pointers are assigned after the base call, so these values are the ones in force
            // when Initialize returns.
            base.Initialize();
            ReadPointer = 10;
            WritePointer = 0;
        }

        /// <summary>
        /// Adds len bytes starting at offset and keeps the low 16 bits. For example, bytes 0xFF,
        /// 0xFF, 0x02 sum to 0x200 and stay 0x200, while a sum of 0x10005 becomes 5. A len of 0
        /// returns 0.
        /// </summary>
        protected int Calculate_ByteSumming_Checksum(byte[] buffer, int offset, int len)
        {
            int retCheckSumm = 0;
            for (int i = 0; i < len; i++)
            {
                retCheckSumm += buffer[i + offset];
            }

            retCheckSumm &= 0xFFFF;

            return retCheckSumm;
        }
    }

    public class RoxoVolume
    {
        private int _currentVolume;
        /// <summary>
        /// Starting volume given to each new RoxoVolume.
        /// </summary>
        private static int RoxoDefaultVolume = 15;

        public RoxoVolume()
        {
            CurrentVolume = RoxoDefaultVolume;
        }

        public int CurrentVolume
        {
            get { return _currentVolume; }
            set { _currentVolume = value; }
        }
    }
}
