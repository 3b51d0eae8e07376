/*
 * Converts Puretone values to frequencies in 100 Hz steps and back, and holds one float for one
 * tone as an IPuretoneStimulus. The stimulus has Length 1 and its indexers accept only its own
 * tone, so generic code that builds it with the parameterless constructor and writes index 0
 * reaches that value.
 */
using System.Collections.Generic;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Instrument.Model.Common
{
    public static class PuretoneExtensions
    {
        public static int Frequency(this Puretone value)
        {
            // Enum value n maps to (n + 1) * 100 Hz, so 0 gives 100 Hz and 9 gives 1000 Hz.
            return ((int) value + 1)*100;
        }

        public static bool Is100HzFrequency(this int value)
        {
            return value%100 == 0;
        }

        public static Puretone PureTone(this int value)
        {
            // Integer division drops any remainder, so 1000 and 1050 both give 1000 / 100 - 1 = 9.
            return (Puretone) ((value/100) - 1);
        }
    }

    public sealed class PuretoneStimulus : IPuretoneStimulus
    {
        private static readonly Puretone[] SingleIndex = new Puretone[1];

        private readonly Puretone _tone;

        private IEnumerable<Puretone> Indices;

        internal float[] Data;

        public PuretoneStimulus()
        {
            Indices = SingleIndex;
            // The tone stays at the enum's zero value, so only index 0 passes the indexers.
            Data = new float[1];
        }

        public PuretoneStimulus(Puretone tone, float data = 0.0f)
        {
            Indices = SingleIndex;
            Data = new[] {data};            
            _tone = tone;
        }

        public float Value
        {
            get { return Data[0]; }
            set { Data[0] = value; }
        }

        public Puretone Tone
        {
            get { return _tone; }
        }

        public float this[Puretone index]
        {
            get
            {
                // Only the stored tone is accepted, since one value is held.
                if (index != _tone)
                {
                    throw new System.IndexOutOfRangeException(string.Format(
                        CultureInfo.InvariantCulture, "This stimulus contains a value for only tone {0}", _tone));
                }
                return Value;
            }
            set
            {
                if (index != _tone)
                {
                    throw new System.IndexOutOfRangeException(string.Format(
                        CultureInfo.InvariantCulture, "This stimulus contains a value for only tone {0}", _tone));
                }
                Value = value;
            }
        }

        public int Length
        {
            get { return 1; }
        }

        public float this[int index]
        {
            // Index 0 reaches Value only when the tone is the zero value.
            get { return this[(Puretone) index]; }
            set { this[(Puretone) index] = value; }
        }
    }
}
