using System;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class VirtualInstrumentTatra : VirtualInstrument
    {
        #region Private Variables
        private bool _RF_Status = true;
        #endregion
        #region Constructor
        public VirtualInstrumentTatra(int side, IStorageManager storageManager) : base(side, storageManager)
        {
            // The table has to be built before any checksum call, because CRC_16_CCITT indexes
            // into it.
            CRCTbl = new ushort[256];
            InitCRCTable();
        }
        #endregion
        #region Public Properties
        public override bool RF_Status
        {
            get
            {
                return _RF_Status;
            }
            set
            {
                _RF_Status = value;
            }
        }
        #endregion
        #region Public Functions
        /// <summary>
        /// Calculates the CRC-16 checksum of a part of the buffer.
        /// </summary>
        /// <param name="buffer">The data.</param>
        /// <param name="offset">The offset of the first byte.</param>
        /// <param name="len">The number of bytes.</param>
        /// <returns>The checksum.</returns>
        public override int CalculateChecksum(byte[] buffer, int offset, int len)
        {
            // CRC-16 with polynomial 0x1021, starting at 0xFFFF, processed most significant bit
            // first and with no final XOR. Each call starts again from 0xFFFF.
            int checksum = Calculate_CRC_16_Checksum( buffer, offset, len);
            return checksum;
        }
        #endregion
        #region Private Properties
        protected ushort CRC16 { get; set; }
        protected ushort[] CRCTbl { get; set; }
        #endregion
        #region Private Function
        protected  override void Initialize()
        {
            base.Initialize();
            // The SSI control structure is at the beginning of the GPB.
            // I don't really need to compute this.  It is a constant offset and the same offset for every Tatra.
            ReadPointer = 12;
            WritePointer = 0;
        }
        private Int32 Calculate_CRC_16_Checksum(byte[] buffer, int offset, int len)
        {
            InitCRC();
            ushort ans = 0;
            // When len is 0 the loop does not run and the result is 0, not the 0xFFFF starting
            // value.
            for (int i = 0; i < len; i++)
            {
                ans = CRC_16_CCITT(buffer[i + offset]);
            }
            return Convert.ToInt32(ans);
        }
        private ushort CRC_16_CCITT(Byte next)
        {
            ushort d = (ushort)(0xff & next);
            // Table lookup on the top byte of the running CRC combined with the next data byte by
            // XOR, then a shift by 8 bits. This handles a whole byte per step.
            ushort tbl_idx = (ushort)((CRC16 >> 8) ^ d);
            CRC16 = (ushort)((CRC16 << 8) ^ (CRCTbl[tbl_idx]));
            return CRC16;
        }
        private void InitCRC()
        {
            CRC16 = 0xffff;
        }
        /// <summary>
        /// Entry i is the CRC remainder of byte i placed in the high byte and shifted through eight
        /// steps of polynomial 0x1021.
        /// </summary>
        private void InitCRCTable()
        {
            int i;
            for ( i = 0; i < 256; i++)
            {
                ushort temp = 0;
                ushort a = (ushort)((ushort)i << 8);
                for (int j = 0; j < 8; j++)
                {
                    if (((temp ^ a) & 0x8000) > 0)
                    {
                        temp = (ushort)((temp << 1) ^ 0x1021);
                    }
                    else
                    {
                        temp <<= 1;
                    }
                    a <<= 1;
                }
                CRCTbl[i] = temp;
            }
        }        
        #endregion
    }
}
