/*
 * Exposes the translated text of an implementer's voice phrase as a string.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface ISupportTranslatedVoicePhrases
    {
        string TranslatedPhrase { get; }
    }
}
