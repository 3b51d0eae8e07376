namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// The instrument and nominal values of a parameter handled by an adaptive parameter translator.
    /// </summary>
    public struct AdaptedParameterValue
    {
        /// <summary>
        /// Pairs the value a parameter has on the instrument with its nominal value, keyed by
        /// memory, parameter identifier and channel. As a struct it is copied by value.
        /// </summary>
        public Memory.MemoryTypeID MemoryType;
        public ParamIdentifier ParamIdentifier;
        public int Channel;
        public double InstrumentValue;
        public double NominalValue;
    }
}
