using System;
using System.Globalization;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// A parameter state together with the memory block it lives in, as read from product-upgrade
    /// and firmware-upgrade instructions ("EEPROM_Memory1", parameter, channel, value).
    /// </summary>
    public class HIAParameterStateExtended
    {
        public HIAParameterStateExtended(string memoryBlock, ParamIdentifier paramIdentifier, int channelIndex, double value)
            : this(memoryBlock, paramIdentifier, channelIndex, value, true)
        {
        }

        /// <summary>
        /// The block name must be one the firmware knows (a MemoryTypeID name or one added by a
        /// firmware definition); any other name throws ArgumentException.
        /// </summary>
        public HIAParameterStateExtended(string memoryBlock, ParamIdentifier paramIdentifier, int channelIndex, double value, bool updateIndicator)
        {
            object block = memoryBlock == null ? null : MemoryTypeIDStrings.Instance.StringToEnumMap[memoryBlock];
            if (block == null)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Unknown memory block '{0}'.", memoryBlock), nameof(memoryBlock));
            }
            MemoryBlock = (MemoryTypeID)Convert.ToInt32(block, CultureInfo.InvariantCulture);
            ParameterState = new ParameterState(paramIdentifier, channelIndex, value);
            UpdateIndicator = updateIndicator;
        }

        public MemoryTypeID MemoryBlock { get; set; }

        public ParameterState ParameterState { get; private set; }

        /// <summary>
        /// Whether the stored value is acoustic rather than digital.
        /// </summary>
        public bool Acoustic { get; set; }

        /// <summary>
        /// False for parameters of an indicator block, whose writes leave the indicators alone.
        /// </summary>
        public bool UpdateIndicator { get; private set; }
    }
}
