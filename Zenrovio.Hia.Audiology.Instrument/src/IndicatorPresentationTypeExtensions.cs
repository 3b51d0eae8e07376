namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Extension method for <see cref="IndicatorPresentationType"/>.
    /// </summary>
    public static class IndicatorPresentationTypeExtensions
    {
        /// <summary>
        /// Determines whether this instance is a voice type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns><c>true</c> if this instance is a voice type; otherwise, <c>false</c>.</returns>
        public static bool IsVoice(this IndicatorPresentationType type)
        {
            // Voice and VoiceNumbers both count as voice; any other value, including the tone
            // kinds, returns false here.
            return type == Audiology.Instrument.IndicatorPresentationType.Voice ||
                  type == Audiology.Instrument.IndicatorPresentationType.VoiceNumbers;
        }

        /// <summary>
        /// Determines whether this instance is a tone type.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <returns><c>true</c> if this instance is a tone type; otherwise, <c>false</c>.</returns>
        public static bool IsTone(this IndicatorPresentationType type)
        {
            // Tone and WarbleTone both count as tone; IsVoice and IsTone never both return true
            // for one value.
            return (type == Audiology.Instrument.IndicatorPresentationType.PureTone) ||
                   (type == Audiology.Instrument.IndicatorPresentationType.WarbleTone);
        }
    }
}
