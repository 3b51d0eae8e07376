using System;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;

namespace Zenrovio.Hia.Engineering.Instrument
{
    /// <summary>
    /// Stores a Engineering Instrument configuration.
    /// </summary>
    /// <remarks>
    /// Should work in both environments... basically checks to make sure we have a Gain Calc object
    /// in the electrical model (for server environment).
    /// </remarks>
    public interface IEngineeringInstrumentConfig : ISerializerProvider
    {
        /// <summary>
        /// Tells which kind of model this configuration serializes.
        /// </summary>
        EngineeringInstrumentConfigType Type { get; }
    }
}
