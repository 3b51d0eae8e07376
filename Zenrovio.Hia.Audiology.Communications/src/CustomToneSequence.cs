using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Represents a custom tone sequence that can be played to a hearing aid. The custom 
    /// tone sequence must be passed to the IInstrument.Play(CustomToneSequence) method for 
    /// playing. The sequence of tones are defined in the constructor, while the properties 
    /// are singular in nature.
    /// </summary>
    public class CustomToneSequence
    {
        // The list that will hold the frequency of each tone in the CustomToneSequence.
        private readonly List<int> _tones;

        /// <summary>
        /// Creates an instance of a custom tone sequence to send to the hearing aid.
        /// </summary>
        public CustomToneSequence(IEnumerable<int> toneFrequencies)
        {
            // Copies the input, so later changes to the caller's collection do not change the
            // sequence; a null argument throws.
            _tones = new List<int>(toneFrequencies);
        }

        /// <summary>
        /// Gets the fixed list of tones to play in the custom tone sequence.
        /// </summary>
        public int[] SetupToneFrequencies { get { return _tones.ToArray(); } }

        /// <summary>
        /// Gets or sets the acoustic level to play the selected tone in dB SPL.
        /// </summary>
        public Double AcousticLevel { get; set; }

        /// <summary>
        /// Gets or sets the index of a tone to play within the aid.
        /// </summary>
        public Int32 ToneIndexToPlay { get; set; }

        /// <summary>
        /// Gets or sets the amount of time in seconds to wait before repeating a played tone within the aid.
        /// </summary>
        public double RepeatDelay { get; set; }

        /// <summary>
        /// Gets or sets the amount of times to play the tone within the aid.
        /// This value is ignored if InfiniteRepeat is set to true.
        /// </summary>
        public Int32 TimesToPlayTone { get; set; }

        /// <summary>
        /// Gets or sets a flag to indicate whether the tone within the aid is to be played infinitely.
        /// </summary>
        public bool InfiniteRepeat { get; set; }

        /// <summary>
        /// Gets or sets a flag to indicate whether the aid should delay the playing of the tone the first time.
        /// </summary>
        public bool WaitForAid { get; set; }
    }
}
