/*
 * Packs and unpacks a 32-bit hardware minor revision: bits 31-28 hold the slot A SAW filter ID,
 * 27-24 slot B, 23-20 the SURF crystal ID and 15-0 the minor revision, while bits 19-16 stay zero
 * when packing. One constructor builds the packed value from the parts and the other parses the
 * parts out of a packed value. Either way, all five fields are filled. ToString prints the packed
 * value in decimal.
 */
using System;
using System.Globalization;

namespace Zenrovio.Sharc2SDK
{
    public class HWMinorRevision
    {
        #region Constants
        private const byte SAW_Filter_ID_Size_Mask = 0x0F;
        private const uint SAW_Filter_ID_Slot_A_Mask = 0xF0000000;
        private const uint SAW_Filter_ID_Slot_B_Mask = 0x0F000000;
        private const byte SURF_Crystal_ID_Size_Mask = 0x0F;
        private const uint SURF_Crystal_ID_Mask = 0x00F00000;
        private const uint Minor_Version_Mask = 0x0000FFFF;
        #endregion

        #region Private Properties
        private byte m_SAW_Filter_ID_Slot_A;
        private byte m_SAW_Filter_ID_Slot_B;
        private byte m_SURF_Crystal_ID;
        private ushort m_Minor_Revision;
        private uint m_HW_Minor_Revision;
        #endregion

        #region Constructors
        /// <summary>
        /// Packing keeps only the low 4 bits of each ID and the 16 bits of the minor revision.
        /// </summary>
        public HWMinorRevision(
            byte SAW_Filter_ID_Slot_A,
            byte SAW_Filter_ID_Slot_B,
            byte SURF_Crystal_ID,
            ushort Minor_Revision)
        {
            m_SAW_Filter_ID_Slot_A = SAW_Filter_ID_Slot_A;
            m_SAW_Filter_ID_Slot_B = SAW_Filter_ID_Slot_B;
            m_SURF_Crystal_ID = SURF_Crystal_ID;
            m_Minor_Revision = Minor_Revision;
            BuildHWMinorVersion();
        }

        public HWMinorRevision(uint HWMinorRevision)
        {
            m_HW_Minor_Revision = HWMinorRevision;
            ParseHWMinorVersion();
        }
        #endregion

        #region Public Properties
        public byte SAW_Filter_ID_Slot_A { get { return m_SAW_Filter_ID_Slot_A; } }
        public byte SAW_Filter_ID_Slot_B { get { return m_SAW_Filter_ID_Slot_B; } }
        public byte SURF_Crystal_ID { get { return m_SURF_Crystal_ID; } }
        public ushort Minor_Revision { get { return m_Minor_Revision; } }
        public uint HW_Minor_Revision { get { return m_HW_Minor_Revision; } }
        #endregion

        #region Public Methods
        /// <summary>
        /// Uses invariant culture, so the example packed value 0x12300010 always prints as
        /// 305135632.
        /// </summary>
        public override String ToString()
        {
            return this.HW_Minor_Revision.ToString(CultureInfo.InvariantCulture);
        }
        #endregion

        #region Private Methods
        private void BuildHWMinorVersion()
        {
            // Worked example: slot A 1, slot B 2, crystal 3 and minor 0x0010 give 0x12300010.
            m_HW_Minor_Revision =
                ((uint)(SAW_Filter_ID_Slot_A & SAW_Filter_ID_Size_Mask) << 28) |
                ((uint)(SAW_Filter_ID_Slot_B & SAW_Filter_ID_Size_Mask) << 24) |
                ((uint)(SURF_Crystal_ID & SURF_Crystal_ID_Size_Mask) << 20) |
                (Minor_Revision & Minor_Version_Mask);
        }

        private void ParseHWMinorVersion()
        {
            // Parsing 0x12300010 returns 1, 2, 3 and 0x10; bits 19-16 are ignored, so a value with
            // any of them set is not rebuilt exactly from its parts.
            m_SAW_Filter_ID_Slot_A = (byte)(((HW_Minor_Revision & SAW_Filter_ID_Slot_A_Mask) >> 28) & SAW_Filter_ID_Size_Mask);
            m_SAW_Filter_ID_Slot_B = (byte)(((HW_Minor_Revision & SAW_Filter_ID_Slot_B_Mask) >> 24) & SAW_Filter_ID_Size_Mask);
            m_SURF_Crystal_ID = (byte)(((HW_Minor_Revision & SURF_Crystal_ID_Mask) >> 20) & SURF_Crystal_ID_Size_Mask);
            m_Minor_Revision = (ushort)(HW_Minor_Revision & Minor_Version_Mask);
        }
        #endregion
    }
}
