using System.ComponentModel;

namespace Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces
{
    /// <summary>
    /// Interface to control access to a specific tinnitus band
    /// </summary>
    public interface ITinnitusBandController : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the center frequency of the tinnitus stimulus generator.  If tinnitus is enabled but muted,
        /// this center frequency will not be the center frequency of the channel, since the channel is hidden.
        /// </summary>
        int StimulusDisplayFrequency { get; }

        /// <summary>
        /// Gets the high frequency of the tinnitus stimulus generator range.
        /// </summary>
        double StimulusHighFrequency { get; }

        /// <summary>
        /// Gets the low frequency of the tinnitus stimulus generator range.
        /// </summary>
        double StimulusLowFrequency { get; }

        /// <summary>
        /// Gets the level of the tinnitus stimulus generator.
        /// </summary>
        double StimulusLevel { get; }

        /// <summary>
        /// Gets the level of the tinnitus stimulus generator as an acoustic 2cc level.
        /// </summary>
        double StimulusLevelAs2cc { get; }

        /// <summary>
        /// Gets the level of the tinnitus stimulus generator as a db adjustment from neutral.
        /// </summary>
        double StimulusLevelFromAdjustment { get; }

        /// <summary>
        /// Gets the level of the tinnitus stimulus generator as a digital value.
        /// </summary>
        double StimulusLevelAsDigitalValue { get; }

        /// <summary>
        /// Nudges up the tinnitus stimulus generator band level.
        /// </summary>
        void IncrementStimulusLevel();

        /// <summary>
        /// Nudges down the tinnitus stimulus generator band level.
        /// </summary>
        void DecrementStimulusLevel();

        /// <summary>
        /// True when the band level is already at its highest step, so a further increment has no
        /// room to move it up.
        /// </summary>
        bool IsStimulusLevelMax { get; }

        /// <summary>
        /// True when the band level is already at its lowest step, so a further decrement has no
        /// room to move it down.
        /// </summary>
        bool IsStimulusLevelMin { get; }

        /// <summary>
        /// Gets whether this band can be adjusted, meaning its stimulus is turned on.
        /// </summary>
        bool Enabled { get; }

        /// <summary>
        /// Gets or sets the stimulus level position in the scale.
        /// </summary>
        int StimulusLevelPosition { get; set; }

        /// <summary>
        /// Decrements the stimulus by a number of positions
        /// </summary>
        /// <param name="numberOfPositionsToDecrement">number of positions in the scale</param>
        void DecrementStimulusLevel(int numberOfPositionsToDecrement);

        /// <summary>
        /// Increments the stimulus by a number of positions
        /// </summary>
        /// <param name="numberOfPositionsToIncrement">number of positions in the scale</param>
        void IncrementStimulusLevel(int numberOfPositionsToIncrement);


    }
}
