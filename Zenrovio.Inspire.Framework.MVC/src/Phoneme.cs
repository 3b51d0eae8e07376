namespace Zenrovio.Inspire.Framework.MVC
{
	/// <summary>
	/// Represents a phoneme used as an input
	/// </summary>
	public class Phoneme
	{
        /// <summary>
        /// Creates a new Phoneme instance
        /// </summary>
        /// <param name="text"></param>
        /// <param name="frequency"></param>
        /// <param name="level"></param>
        public Phoneme( string text, int frequency, double level )
		{
            // No validation: frequency, level and text are stored as given, and text may be null.
            _frequency = frequency;
			_level = level;
            _text = text;
		}

        /// <summary>
        /// Returns the frequency, in Hz
        /// </summary>
        public int Frequency
		{
            get
            {
                return _frequency;
            }
		}

        /// <summary>
        /// Returns the level, in dB
        /// </summary>
        public double Level
		{
            get
            {
                return _level;
            }
		}

        /// <summary>
        /// Returns the text reperesentation of this phoneme, suitable for display
        /// </summary>
        public string Text
		{
            get
            {
                return _text;
            }
		}

        /// <summary>
        /// Set only in the constructor, so a phoneme cannot change after creation.
        /// </summary>
        private int _frequency;
		private double _level;
        private string _text;
	}
}
