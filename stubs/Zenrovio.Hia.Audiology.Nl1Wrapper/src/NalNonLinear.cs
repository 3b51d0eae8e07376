// Stand-in for the NAL-NL1 prescription library wrapper, which no registry serves: the NAL-NL1 engine and its transform tables are the vendor's and are not here, so every table comes back empty ("not available").
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Nl1Wrapper
{
    /// <summary>
    /// NAL-NL1 transforms by frequency (Hz to dB). Without the NAL-NL1 engine each one is an empty
    /// list, which the callers treat as "no data".
    /// </summary>
    public static class NalNonLinear
    {
        /// <summary>
        /// The real-ear-to-coupler difference for a date of birth (yyyymmdd, 0 = adult), NAL style,
        /// tubing and RECD source.
        /// </summary>
        public static SortedList<int, double> GetRECD(int dateOfBirth, int style, int tubing, int recdSource)
        {
            return new SortedList<int, double>();
        }

        /// <summary>
        /// The real-ear unaided gain for a sound-field direction, date of birth and REUG source.
        /// </summary>
        public static SortedList<int, double> GetREUG(int direction, int dateOfBirth, int reugSource, int reserved)
        {
            return new SortedList<int, double>();
        }

        /// <summary>
        /// The microphone location effect for a NAL style, direction and microphone location.
        /// </summary>
        public static SortedList<int, double> GetMLE(int style, int direction, int micLocation)
        {
            return new SortedList<int, double>();
        }
    }
}
