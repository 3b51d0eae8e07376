using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Engineering.Instrument.Tatra
{
    /// <summary>
    /// The speech-set parameters of the phrase-specific memory the speech level translator writes,
    /// as parameter identifiers.
    /// </summary>
    public enum SpeechPhraseSpecificParameter
    {
        LevelSlope = ParamIdentifier.LevelSlope,
        MemoryLevel = ParamIdentifier.MemoryLevel,
        BackgroundNoise = ParamIdentifier.BackgroundNoise
    }
}
