using Zenrovio.Hia.Audiology.InstrumentBase;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Groups ProgrammerType values by transport. The wireless and wired lists are checked on their
    /// own, so a value can be in neither. SpeedPortProgrammer is wired yet also skips the COM port.
    /// </summary>
    public static class ProgrammerTypeExtensions
    {
        /// <summary>
        /// Check if the programmer is a BLE type.
        /// </summary>
        /// <param name="type">Given <see cref="ProgrammerType"/>.</param>
        /// <returns><c>true</c> if the <see cref="ProgrammerType"/> is literally a BLE type. <c>false</c> otherwise.</returns>
        public static bool IsBLEProgrammer(this ProgrammerType type)
        {
            switch (type)
            {
                case ProgrammerType.BLEProgrammer:
                case ProgrammerType.NoahlinkWireless:
                case ProgrammerType.NoahlinkWireless2:
                case ProgrammerType.NordicBLEDongle:
                case ProgrammerType.ZenvaTec:
                    {
                        return true;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Check if the programmer is a wired type.
        /// </summary>
        /// <param name="type">Given <see cref="ProgrammerType"/>.</param>
        /// <returns><c>true</c> if the <see cref="ProgrammerType"/> is literally a wired type. <c>false</c> otherwise.</returns>
        public static bool IsWiredProgrammer(this ProgrammerType type)
        {
            switch (type)
            {
                // Undefined counts as wired, so a programmer type that was never set is treated
                // like a cable device.
                case ProgrammerType.Undefined:
                case ProgrammerType.HIPRO:
                case ProgrammerType.CompactFlash2:
                case ProgrammerType.SpeedPortProgrammer:
                case ProgrammerType.TurboHIPRO:
                    {
                        return true;
                    }
                // Types missing from both lists, such as USBWirelessProgrammer and
                // Sharc2Programmer, are neither BLE nor wired.
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// True for programmers that are reached without a serial COM port. This list is not the
        /// same as the BLE list: NoahlinkWireless2 and ZenvaTec are left out, and
        /// USBWirelessProgrammer and Sharc2Programmer are included.
        /// </summary>
        public static bool IgnoreComPort(this ProgrammerType type)
        {
            switch(type)
            {
                case ProgrammerType.USBWirelessProgrammer:
                case ProgrammerType.SpeedPortProgrammer:
                case ProgrammerType.BLEProgrammer:
                case ProgrammerType.NoahlinkWireless:
                case ProgrammerType.NordicBLEDongle:
                case ProgrammerType.Sharc2Programmer:
                    return true;

                default:
                    return false;
            }
        }
    }
}
