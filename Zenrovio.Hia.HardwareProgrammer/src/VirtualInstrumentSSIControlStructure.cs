using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.HardwareProgrammer
{
    /// <summary>
    /// Field-by-field view of the SSI control structure for the virtual instrument. Each field's
    /// position comes from a name-to-offset map that is supplied per instrument, so different
    /// instrument families can use different layouts.
    /// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class VirtualInstrumentSSIControlStructure
    {
        #region Private Consts

        /// <summary>
        /// These are keys into the offsets map, not offsets themselves; their spelling, including
        /// "Tranfer", must match the keys the map was built with.
        /// </summary>
        private const string SSI_Status_0_Offset = "SSI_Status_0";
        private const string SSI_Status_1_Offset = "SSI_Status_1";
        private const string SSI_Slave_Command_Offset = "SSI_Slave_Command";
        private const string SSI_DSPInterruptVector_Offset = "SSI_DSPInterruptVector";
        private const string SSI_Target_Mem_Offset = "SSI_Target_Mem";
        private const string SSI_Tranfer_Length_Offset = "SSI_Tranfer_Length";
        private const string SSI_Tranfer_Length_High_Offset = "SSI_Tranfer_Length_High";
        private const string SSI_Tranfer_Length_Med_Offset = "SSI_Tranfer_Length_Med";
        private const string SSI_Tranfer_Length_Low_Offset = "SSI_Tranfer_Length_Low";
        private const string SSI_Target_Addr_High_Offset = "SSI_Target_Addr_High";
        private const string SSI_Target_Addr_Med_Offset = "SSI_Target_Addr_Med";
        private const string SSI_Target_Addr_Low_Offset = "SSI_Target_Addr_Low";
        private const string SSI_Reserved_1_Offset = "SSI_Reserved_1";
        private const string SSI_Buffer_Addr_High_Offset = "SSI_Buffer_Addr_High";
        private const string SSI_Buffer_Addr_Low_Offset = "SSI_Buffer_Addr_Low";
        private const string SSI_GeneralPurposeBuffer_Offset = "SSI_GeneralPurposeBuffer";

        #endregion

        #region Private Variables

        private int _genPurposeBufLength;
        private Dictionary<string, int> _offsets;
        private byte[] _ssiControlStructureBuffer;
        private int _rtdOffset;
        private int _rtdLength;
        private VirtualInstrument _virtualInstrument;
        
        #endregion

        #region Costructors

        /// <summary>
        /// Size of the buffer is the largest offset plus the general purpose buffer length. This
        /// assumes the general purpose buffer is the highest field in the layout. An empty offsets
        /// map throws from Max().
        /// </summary>
        public VirtualInstrumentSSIControlStructure(VirtualInstrument virtualInstrument, Dictionary<string, int> offsets, int genPurposeBufLength, int rtdOffset, int rtdLength)
        {
            _virtualInstrument = virtualInstrument;
            _offsets = offsets;
            _genPurposeBufLength = genPurposeBufLength;
            _rtdOffset = rtdOffset;
            _rtdLength = rtdLength;
            _ssiControlStructureBuffer = new byte[_genPurposeBufLength + _offsets.Values.Max()];
        }
        
        #endregion

        #region Public Members
        public byte[] Buffer
        {
            get { return _ssiControlStructureBuffer; }
        }
        #endregion
        
        #region Private Methods
        /// <summary>
        /// A layout that does not define a field throws here, so each field is only usable on
        /// instruments whose map includes it.
        /// </summary>
        private int GetOffset(string offsetName)
        {
            int value;
            if (_offsets.TryGetValue(offsetName, out value))
            {
                return value;
            }
            throw new Exception("SSI Control Structure offset not supported -> " + offsetName);
        }

        #endregion

        #region Public Get Members

        public int Status_Byte0_Offset
        {
            get { return GetOffset(SSI_Status_0_Offset); }
        }
        public int Status_Byte1_Offset
        {
            get { return GetOffset(SSI_Status_1_Offset); }
        }

        public int Slave_Command_Offset
        {
            get { return GetOffset(SSI_Slave_Command_Offset); }
        }

        public int DSPInterruptVector_Offset
        {
            get { return GetOffset(SSI_DSPInterruptVector_Offset); }
        }

        public int Target_Mem_Offset
        {
            get { return GetOffset(SSI_Target_Mem_Offset); }
        }

        public int Tranfer_Length_Offset
        {
            get { return GetOffset(SSI_Tranfer_Length_Offset); }
        }

        public int Tranfer_Length_High_Offset
        {
            get { return GetOffset(SSI_Tranfer_Length_High_Offset); }
        }

        public int Tranfer_Length_Med_Offset
        {
            get { return GetOffset(SSI_Tranfer_Length_Med_Offset); }
        }

        public int Tranfer_Length_Low_Offset
        {
            get { return GetOffset(SSI_Tranfer_Length_Low_Offset); }
        }
        
        public int Target_Addr_High_Offset
        {
            get { return GetOffset(SSI_Target_Addr_High_Offset); }
        }

        public int Target_Addr_Med_Offset
        {
            get { return GetOffset(SSI_Target_Addr_Med_Offset); }
        }

        public int Target_Addr_Low_Offset
        {
            get { return GetOffset(SSI_Target_Addr_Low_Offset); }
        }


        public int Reserved_1_Offset
        {
            get { return GetOffset(SSI_Reserved_1_Offset); }
        }

        public int Buffer_Addr_High_Offset
        {
            get { return GetOffset(SSI_Buffer_Addr_High_Offset); }
        }

        public int Buffer_Addr_Low_Offset
        {
            get { return GetOffset(SSI_Buffer_Addr_Low_Offset); }
        }        

        public int GeneralPurposeBuffer_Offset
        {
            get { return GetOffset(SSI_GeneralPurposeBuffer_Offset); }
        }         
        #endregion

        #region Public Properties

        /// <summary>
        /// Convenience method for accessing the slave command in the SSI control structure
        /// </summary>
        /// <remarks>
        /// This prevents the need for SSI emulator code to have to navigate the SSI control structure.
        /// </remarks>
        public int Slave_Command
        {
            get
            {
                return Buffer[Slave_Command_Offset];
            }
        }

        /// <summary>
        /// Convenience method for accessing the DSP interrupt vector in the SSI control structure
        /// </summary>
        /// <remarks>
        /// This prevents the need for SSI emulator code to have to navigate the SSI control structure.
        /// </remarks>
        public int DSPInterruptVector
        {
            get
            {
                return Buffer[DSPInterruptVector_Offset];
            }
        }

        /// <summary>
        /// Convenience method for accessing the target memory in the SSI control structure
        /// </summary>
        /// <remarks>
        /// This prevents the need for SSI emulator code to have to navigate the SSI control structure.
        /// </remarks>
        public int Target_Mem
        {
            get
            {
                return Buffer[Target_Mem_Offset];
            }
        }

        /// <summary>
        /// Convenience method for accessing the transfer length in the SSI control structure
        /// </summary>
        /// <remarks>
        /// This prevents the need for SSI emulator code to have to navigate the SSI control structure.
        /// </remarks>
        public int Tranfer_Length
        {
            // The width depends on the application ID. Roxo uses one byte. Tatra 4, Tatra 5 and
            // Faraday use three bytes, high first, so 0x01,0x02,0x03 gives 0x010203 = 66051. Any
            // other family uses two bytes, high then low.
            get
            {
                int tranLength = Int32.MinValue;

               // Each branch reads only the offsets that family's layout defines, so a missing key
               // throws only for the family that needs it.
               if (ApplicationID.IsRoxoAppID(_virtualInstrument.AppID))
               {
                   tranLength = Buffer[Tranfer_Length_Offset];
               }
               else if (ApplicationID.IsTatra4AppID(_virtualInstrument.AppID) || ApplicationID.IsTatra5AppID(_virtualInstrument.AppID) || ApplicationID.IsFaradayAppID(_virtualInstrument.AppID))
               {
                   tranLength = (Buffer[Tranfer_Length_High_Offset] << 16) + (Buffer[Tranfer_Length_Med_Offset] << 8) + (Buffer[Tranfer_Length_Low_Offset]);
               }
               else
               {
                   tranLength = (Buffer[Tranfer_Length_High_Offset] << 8) + Buffer[Tranfer_Length_Low_Offset];
               }
                return tranLength;
            }
        }

        /// <summary>
        /// Convenience method for accessing the target address in the SSI control structure
        /// </summary>
        /// <remarks>
        /// This prevents the need for SSI emulator code to have to navigate the SSI control structure.
        /// </remarks>
        public int Target_Addr
        {
            // Roxo addresses are 16 bits, high then low. All other families use 24 bits, so
            // 0x00,0x12,0x34 gives 0x1234 for both widths.
            get
            {
                int targetAddr = Int32.MinValue;

                if (ApplicationID.IsRoxoAppID(_virtualInstrument.AppID))
                {
                    targetAddr = (Buffer[Target_Addr_High_Offset] << 8) + Buffer[Target_Addr_Low_Offset];
                }
                else
                {
                    targetAddr = (Buffer[Target_Addr_High_Offset] << 16) + (Buffer[Target_Addr_Med_Offset] << 8) + Buffer[Target_Addr_Low_Offset];
                }
                return targetAddr;
            }
        }

        /// <summary>
        /// Convenience method for accessing the buffer address in the SSI control structure
        /// </summary>
        /// <remarks>
        /// This prevents the need for SSI emulator code to have to navigate the SSI control structure.
        /// </remarks>
        public int Buffer_Addr_Offset
        {            
            get
            {
                int buf_addr = Int32.MinValue;                
                // Always 16 bits, high then low; for example 0x01,0x00 gives 256.
                buf_addr = (Buffer[Buffer_Addr_High_Offset] << 8) + Buffer[Buffer_Addr_Low_Offset];                
                return buf_addr;
            }
        }

        public int RTDOffset
        {
            get { return _rtdOffset; }
        }

        public int RTDLength
        {
            get { return _rtdLength; }
        }
        #endregion
    }
}
