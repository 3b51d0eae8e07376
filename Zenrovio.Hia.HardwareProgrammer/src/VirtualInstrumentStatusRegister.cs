/*
 * Emulates an instrument's status register as a small byte array whose bit layout the caller
 * supplies as a map from bit name to StatusRegisterBit. The constructor sizes the array from the
 * highest StatusByte in that map, then sets every bit whose DefaultValue is 1. Each named Set or
 * Clear method looks the name up with GetStatusBit, then ORs in or masks out one bit, so a name
 * missing from the map throws rather than being ignored. GetStatusRegister hands readers a copy of
 * the bytes, IsStatusBitSet tests one bit, and StatusBitExists lets callers probe the map first.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.HardwareProgrammer
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class VirtualInstrumentStatusRegister
    {
        #region Public Consts
        /// <summary>
        /// These strings are only keys into the injected map; the byte and bit each one lands on
        /// come from that map, so a map that spells a key differently leaves the matching methods
        /// throwing.
        /// </summary>
        public const string Running_Bit = "Running";
        public const string Busy_Bit = "Busy";
        public const string AutoExec_Bit = "AutoExec";
        public const string Muted_Bit = "Muted";
        public const string FittingSession_Bit = "FittingSession";
        public const string SIN_GEN_Active_Bit = "SIN_GEN_Active";
        public const string NOISE_GEN_Active_Bit = "NOISE_GEN_Active";
        public const string TestMode_Bit = "TestMode";
        public const string RTD_Active_Bit = "RTD_Active";
        public const string RF_Enabled_Bit = "RF_Enabled";
        public const string HeaderChecksumInvalid_Bit = "HeaderChecksumInvalid";
        public const string DataChecksumInvalid_Bit = "DataChecksumInvalid";
        public const string EEPROMWriteError_Bit = "EEPROMWriteError";
        public const string EEPROM_VALID_Bit = "EEPROM_VALID";
        public const string Invalid_Status_Bit = "Invalid_Status";

        public const string UserInterfaceEnable = "UserInterfaceEnable";

        public const string Resistive_ID_Valid = "Resistive_ID_Valid";

        public const string MobileAppSession_Bit = "MobileAppSession";

        public const string NFMI_Enabled_Bit = "NFMI_Enabled";

        #endregion

        #region Private Variables

        /// <summary>
        /// The caller's map is kept by reference, so later edits to it or to its mutable
        /// StatusRegisterBit entries change how names resolve.
        /// </summary>
        private Dictionary<string, StatusRegisterBit> _statusRegisterBits;
        /// <summary>
        /// Register bytes are indexed by StatusByte; the length is fixed at construction.
        /// </summary>
        private byte[] _statusRegister;
        private VirtualInstrument _virtualInstrument;
        
        #endregion

        #region Constructor
        public VirtualInstrumentStatusRegister(VirtualInstrument virtualInstrument, Dictionary<string, StatusRegisterBit> statusRegisterBits)
        {
            _virtualInstrument = virtualInstrument;
            _statusRegisterBits = statusRegisterBits;
            // Aggregate keeps the name with the largest StatusByte and keeps the earlier one on
            // ties, so for bits in bytes 0, 0 and 2 it picks the byte-2 name. An empty map makes
            // Aggregate throw InvalidOperationException.
            string maxBitName = _statusRegisterBits.Keys.Aggregate((i, j) => _statusRegisterBits[i].StatusByte >= _statusRegisterBits[j].StatusByte ? i : j);
            // The length is the highest StatusByte plus one, so a highest byte of 2 gives a 3-byte
            // register and every mapped non-negative StatusByte has a slot.
            _statusRegister = new byte[_statusRegisterBits[maxBitName].StatusByte + 1];
            //Clear the status register.		
            Array.Clear(_statusRegister, 0, _statusRegister.Length);
            // Defaults are applied only after the array exists, because SetStatusBit indexes into
            // it.
            InitializeStatusRegisterToDefaults();
        }
        #endregion

        #region Public Functions
        /// <summary>
        /// Each Set/Clear pair down to ClearMobileAppSession_Bit has this shape: resolve the name,
        /// then change that one bit, leaving the other bits of the same byte as they were.
        /// </summary>
        public void SetRunningBit()
        {
            SetStatusBit(GetStatusBit(Running_Bit));
        }

        public void ClearRunningBit()
        {
            ClearStatusBit(GetStatusBit(Running_Bit));
        }

        public void SetBusy_Bit()
        {
            SetStatusBit(GetStatusBit(Busy_Bit));
        }

        public void ClearBusy_Bit()
        {
            ClearStatusBit(GetStatusBit(Busy_Bit));
        }

        public void SetAutoExec_Bit()
        {
            SetStatusBit(GetStatusBit(AutoExec_Bit));
        }

        public void ClearAutoExec_Bit()
        {
            ClearStatusBit(GetStatusBit(AutoExec_Bit));
        }

        public void SetMuted_Bit()
        {
            SetStatusBit(GetStatusBit(Muted_Bit));
        }

        public void ClearMuted_Bit()
        {
            ClearStatusBit(GetStatusBit(Muted_Bit));
        }

        public void SetFittingSession_Bit()
        {
            SetStatusBit(GetStatusBit(FittingSession_Bit));
        }

        public void ClearFittingSession_Bit()
        {
            ClearStatusBit(GetStatusBit(FittingSession_Bit));
        }

        public void SetSIN_GEN_Active_Bit()
        {
            SetStatusBit(GetStatusBit(SIN_GEN_Active_Bit));
        }

        public void ClearSIN_GEN_Active_Bit()
        {
            ClearStatusBit(GetStatusBit(SIN_GEN_Active_Bit));
        }

        public void SetNOISE_GEN_Active_Bit()
        {
            SetStatusBit(GetStatusBit(NOISE_GEN_Active_Bit));
        }

        public void ClearNOISE_GEN_Active_Bit()
        {
            ClearStatusBit(GetStatusBit(NOISE_GEN_Active_Bit));
        }

        public void SetTestMode_Bit()
        {
            SetStatusBit(GetStatusBit(TestMode_Bit));
        }

        public void ClearTestMode_Bit()
        {
            ClearStatusBit(GetStatusBit(TestMode_Bit));
        }

        public void SetRTD_Active_Bit()
        {
            SetStatusBit(GetStatusBit(RTD_Active_Bit));
        }

        public void ClearRTD_Active_Bit()
        {
            ClearStatusBit(GetStatusBit(RTD_Active_Bit));
        }

        public void SetRF_Enabled_Bit()
        {
            SetStatusBit(GetStatusBit(RF_Enabled_Bit));
        }

        public void ClearRF_Enabled_Bit()
        {
            ClearStatusBit(GetStatusBit(RF_Enabled_Bit));
        }

        public void SetHeaderChecksumInvalid_Bit()
        {
            SetStatusBit(GetStatusBit(HeaderChecksumInvalid_Bit));
        }

        public void ClearHeaderChecksumInvalid_Bit()
        {
            ClearStatusBit(GetStatusBit(HeaderChecksumInvalid_Bit));
        }

        public void SetDataChecksumInvalid_Bit()
        {
            SetStatusBit(GetStatusBit(DataChecksumInvalid_Bit));
        }

        public void ClearDataChecksumInvalid_Bit()
        {
            ClearStatusBit(GetStatusBit(DataChecksumInvalid_Bit));
        }

        public void SetEEPROMWriteError_Bit()
        {
            SetStatusBit(GetStatusBit(EEPROMWriteError_Bit));
        }

        public void ClearEEPROMWriteError_Bit()
        {
            ClearStatusBit(GetStatusBit(EEPROMWriteError_Bit));
        }

        public void SetEEPROM_VALID_Bit()
        {
            SetStatusBit(GetStatusBit(EEPROM_VALID_Bit));
        }

        public void ClearEEPROM_VALID_Bit()
        {
            ClearStatusBit(GetStatusBit(EEPROM_VALID_Bit));
        }

        public void SetInvalid_Status_Bit()
        {
            SetStatusBit(GetStatusBit(Invalid_Status_Bit));
        }

        public void ClearInvalid_Status_Bit()
        {
            ClearStatusBit(GetStatusBit(Invalid_Status_Bit));
        }

        public void SetUserInterfaceEnable_Bit()
        {
            SetStatusBit(GetStatusBit(UserInterfaceEnable));
        }

        public void ClearUserInterfaceEnable_Bit()
        {
            ClearStatusBit(GetStatusBit(UserInterfaceEnable));
        }

        public void SetResistive_ID_Valid_Bit()
        {
            SetStatusBit(GetStatusBit(Resistive_ID_Valid));
        }

        public void ClearResistive_ID_Valid_Bit()
        {
            ClearStatusBit(GetStatusBit(Resistive_ID_Valid));
        }

        public void SetNFMI_Enabled_Bit()
        {
            SetStatusBit(GetStatusBit(NFMI_Enabled_Bit));
        }

        public void ClearNFMI_Enabled_Bit()
        {
            ClearStatusBit(GetStatusBit(NFMI_Enabled_Bit));
        }

        public void SetMobileAppSession_Bit()
        {
            SetStatusBit(GetStatusBit(MobileAppSession_Bit));
        }

        public void ClearMobileAppSession_Bit()
        {
            ClearStatusBit(GetStatusBit(MobileAppSession_Bit));
        }

        /// <summary>
        /// Returns a copy, so callers can inspect or keep the bytes without changing the register;
        /// later bit changes do not show up in a copy taken earlier.
        /// </summary>
        public byte[] GetStatusRegister()
        {
            byte[] temp = new byte[_statusRegister.Length];
            Array.Copy(_statusRegister, temp ,_statusRegister.Length);
            return temp;
        }
        #endregion

        #region Pblic Properties
        /// <summary>
        /// Equals the highest mapped StatusByte plus one.
        /// </summary>
        public int StatusRegsiterLength
        {
            get { return _statusRegister.Length; }
        }
        #endregion

        #region Private Functions
        /// <summary>
        /// Only bits whose DefaultValue is exactly 1 are set, and no bit is cleared here, so a bit
        /// set earlier stays set when this runs again after construction; any other DefaultValue
        /// leaves its bit unchanged.
        /// </summary>
        public void InitializeStatusRegisterToDefaults()
        {           
            foreach (var statusBit in _statusRegisterBits)
            {
                if (statusBit.Value.DefaultValue == 1)
                {
                    SetStatusBit(GetStatusBit(statusBit.Key));
                }
            }
        }

        /// <summary>
        /// Checks to see if a specific status bit is set
        /// </summary>
        /// <param name="statusBitName">bit name in the status register</param>
        /// <returns>True if the bit is set otherwise false</returns>
        public bool IsStatusBitSet(string statusBitName)
        {
            // An unknown name throws from GetStatusBit instead of returning false, so call
            // StatusBitExists first to test the name.
            if (GetStatusBitValue(GetStatusBit(statusBitName)) != 0)
            {
                return true;
            }
            return false;
        }

        public bool StatusBitExists(string statusBitName)
        {
            bool exists = false;
            StatusRegisterBit value;
            // Only the map is consulted; the register bytes are never read.
            if (_statusRegisterBits.TryGetValue(statusBitName, out value))
            {
                exists = true;
            }
            return exists;
        }
        #endregion

        #region Private Methods
        private StatusRegisterBit GetStatusBit(string statusBitName)
        {
            StatusRegisterBit value;
            if (_statusRegisterBits.TryGetValue(statusBitName, out value))
            {
                return value;
            }
            // A plain Exception carrying the requested name is thrown for any name absent from the
            // map.
            throw new Exception("Status Register Bit not supported -> " + statusBitName);
        }
        private void ClearStatusBit(StatusRegisterBit statusRegBit)
        {
            // The single-bit mask is inverted and ANDed in: for BitWithinTheByte 3 the mask is
            // 0x08, inverted 0xF7, so only bit 3 is cleared. BitWithinTheByte is expected to be 0
            // to 7, and a StatusByte past the array end throws IndexOutOfRangeException.
            _statusRegister[statusRegBit.StatusByte] &= (byte)~(1 << statusRegBit.BitWithinTheByte);
        }
        private void SetStatusBit(StatusRegisterBit statusRegBit)
        {
            // The mask is ORed in; for BitWithinTheByte 5 it is 0x20, so setting a bit that is
            // already set changes nothing.
            _statusRegister[statusRegBit.StatusByte] |= (byte)(1 << (statusRegBit.BitWithinTheByte));
        }
        private byte GetStatusBitValue(StatusRegisterBit statusRegBit)
        {
            byte value = 0;
            // The masked result is normalised to 0 or 1, so a set bit 7 reads as 1 rather than
            // 0x80.
            if ((_statusRegister[statusRegBit.StatusByte] & (byte)(1 << (statusRegBit.BitWithinTheByte))) != 0)
            {
                value = 1;
            }
            return value;
        }

        #endregion
    }
}
