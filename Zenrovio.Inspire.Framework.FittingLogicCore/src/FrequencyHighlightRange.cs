/*
 * Holds a minimum and a maximum frequency as integers, stored exactly as given and read-only
 * outside the class.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore {
    public class FrequencyHighlightRange {

        public FrequencyHighlightRange( int minFrequency, int maxFrequency ) {
            MinFrequency = minFrequency;
            MaxFrequency = maxFrequency;
        }

        public int MinFrequency { get; private set; }
        public int MaxFrequency { get; private set; }
    }
}
