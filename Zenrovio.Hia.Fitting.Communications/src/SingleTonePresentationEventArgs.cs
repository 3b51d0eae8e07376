/*
 * Adds the frequency, level and level unit of one tone to the side from the base arguments; all
 * fields are readonly and set by the constructor.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Hia.Fitting.Communications
{
    public class SingleTonePresentationEventArgs : TonePresentationEventArgs
    {
        public readonly int Frequency;
        public readonly double Level;
        public readonly LevelUnit LevelUnit;

        public SingleTonePresentationEventArgs(Side side, int frequency, double level, LevelUnit levelUnit)
            : base(side)
        {
            this.Frequency = frequency;
            this.Level = level;
            this.LevelUnit = levelUnit;
        }
    }
}
