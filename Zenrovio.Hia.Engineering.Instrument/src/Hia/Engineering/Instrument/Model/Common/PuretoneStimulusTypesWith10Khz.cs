/*
 * Converts PuretoneTo10KHz values to frequencies in 100 Hz steps and back, and holds one float for
 * one tone as an IPuretoneTo10KhzStimulus. With Length 1 and indexers that reject every tone but
 * the stored one, a default-constructed instance is read and written through index 0.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    public static class PuretoneTo10KHzExtensions
    {
        public static int Frequency(this PuretoneTo10KHz value)
        {
            // Enum value n maps to (n + 1) * 100 Hz, so 0 gives 100 Hz and 4 gives 500 Hz.
            return ((int)value + 1) * 100;
        }

        public static PuretoneTo10KHz PureToneTo10KHz(this int value)
        {
            // Inverse of Frequency by integer division: 500 gives 500 / 100 - 1 = 4, and 550 gives
            // 4 as well.
            return (PuretoneTo10KHz)((value / 100) - 1);
        }
    }

    public sealed class PuretoneTo10KHzStimulus : IPuretoneTo10KhzStimulus
    {
        private static readonly PuretoneTo10KHz[] SingleIndex = new PuretoneTo10KHz[1];

        private readonly PuretoneTo10KHz _tone;

        private IEnumerable<PuretoneTo10KHz> Indices;

        internal float[] Data;

        public PuretoneTo10KHzStimulus()
        {
            Indices = SingleIndex;
            // The tone is left at the enum's zero value, matching index 0.
            this.Data = new float[1];
        }

        public PuretoneTo10KHzStimulus(PuretoneTo10KHz tone, float data = 0.0f)
        {
            Indices = SingleIndex;
            this.Data = new[] { data };
            _tone = tone;
        }

        public float Value
        {
            get { return this.Data[0]; }
            set { this.Data[0] = value; }
        }

        public PuretoneTo10KHz Tone
        {
            get { return _tone; }
        }

        public float this[PuretoneTo10KHz index]
        {
            get
            {
                // A tone other than the stored one throws IndexOutOfRangeException.
                if (index != _tone)
                {
                    throw new System.IndexOutOfRangeException(string.Format(
                        CultureInfo.InvariantCulture, "This stimulus contains a value for only tone {0}", _tone));
                }
                return this.Value;
            }
            set
            {
                if (index != _tone)
                {
                    throw new System.IndexOutOfRangeException(string.Format(
                        CultureInfo.InvariantCulture, "This stimulus contains a value for only tone {0}", _tone));
                }
                this.Value = value;
            }
        }

        public int Length
        {
            get { return 1; }
        }

        public float this[int index]
        {
            // The int is cast to a tone, so index 0 matches only the zero tone.
            get { return this[(PuretoneTo10KHz)index]; }
            set { this[(PuretoneTo10KHz)index] = value; }
        }
    }
}
