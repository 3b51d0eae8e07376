namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Implemented by adjustments whose voice phrase must follow the voice language.
    /// </summary>
    public interface IVoicePhraseAdjustment
    {
        /// <summary>
        /// Updates the phrase specification n voice language changed.
        /// </summary>
        void UpdatePhraseSpecificationOnVoiceLanguageChanged();
    }
}
