using System;

namespace Zenrovio.Hia.Audiology
{
    /// <summary>
    /// The level conversions and open-ear tables the Roxo instrument base uses.
    /// </summary>
    public static partial class Corrections
    {
        /// <summary>
        /// The frequencies (every 1 Hz up to this bound) of the open-ear tables below, so any
        /// model frequency finds its value.
        /// </summary>
        private const int OpenEarTableHighestFrequency = 24000;

        /// <summary>
        /// Converts a sound pressure level to hearing level at the frequency: the level minus the
        /// RETSPL of that frequency (the inverse of <see cref="FromHLToSPL"/>). A missing level,
        /// or a frequency whose RETSPL is missing, gives Constants.NO_DATA.
        /// </summary>
        public static double FromSPLToHL(long frequency, double soundPressureLevel)
        {
            double retspl;
            if (soundPressureLevel == Constants.NO_DATA
                || frequency < int.MinValue || frequency > int.MaxValue
                || !RetsplData.Value.TryGetValue((int)frequency, out retspl)
                || retspl == Constants.NO_DATA)
            {
                return Constants.NO_DATA;
            }
            return soundPressureLevel - retspl;
        }

        /// <summary>
        /// The level at a frequency on the straight line between two (frequency, level) points,
        /// on a logarithmic frequency axis (levels are interpolated per octave). Equal
        /// frequencies give the low level.
        /// </summary>
        public static double InteroperateLevelByFreq(double lowLevel, double highLevel, double lowFrequency, double highFrequency, double frequency)
        {
            if (lowFrequency <= 0 || highFrequency <= 0 || frequency <= 0)
            {
                throw new ArgumentOutOfRangeException("frequency", "Frequencies must be above 0 Hz.");
            }
            if (lowFrequency == highFrequency)
            {
                return lowLevel;
            }
            double fraction = Math.Log(frequency / lowFrequency) / Math.Log(highFrequency / lowFrequency);
            return lowLevel + fraction * (highLevel - lowLevel);
        }

        /// <summary>
        /// The real-ear unaided gain of an open ear: 0 dB at every frequency (the direct path passes the input unchanged).
        /// </summary>
        public static readonly Lazy<Curve> OpenEarRealEarUnaidedGainData =
            new Lazy<Curve>(() => CreateOpenEarTable(0));

        /// <summary>
        /// The highest output an open-ear fitting may reach at each frequency. The table sets no
        /// limit.
        /// </summary>
        public static readonly OpenEarGainLimitTable OpenEarGainLimits = new OpenEarGainLimitTable();

        private static Curve CreateOpenEarTable(double value)
        {
            Curve table = new Curve(OpenEarTableHighestFrequency + 1);
            for (int frequency = 0; frequency <= OpenEarTableHighestFrequency; frequency++)
            {
                table.Add(frequency, value);
            }
            return table;
        }

        /// <summary>
        /// The open-ear output limits, made on first use.
        /// </summary>
        public sealed class OpenEarGainLimitTable
        {
            private readonly Lazy<Curve> m_table = new Lazy<Curve>(() => CreateOpenEarTable(double.MaxValue));

            public Curve Table
            {
                get { return m_table.Value; }
            }
        }
    }
}
