using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    /// <summary>
    /// Used to translate between emulated ParamIdentifiers and the real ParamIdentifiers associated with the firmware.
    /// </summary>
    public interface IParameterIdentifierTranslator
    {
        /// <summary>
        /// Translates between emulated and non-emulated ParamIdentifiers
        /// </summary>
        bool SupportsParamIdentifierTranslation(ParamIdentifier paramIdentifier, out ParamIdentifier translatedParamIdentifier);
    }
}
