/*
 * Turns one side's audiogram into eleven hearing loss simulator amplitudes and passes them to the
 * simulator sound environment. RefreshEffect copies the audiogram thresholds onto a curve over
 * Audiogram.FREQUENCIES and interpolates the gaps. It then negates each level into an int,
 * converts the values to floats and logs them as frequency,value pairs. Without an audiogram, or
 * with an empty curve, every amplitude stays 0 and is still sent.
 */
namespace Zenrovio.Inspire.Main.Managers
{
    using System;
    using System.Linq;
    using System.Text;
    using System.Globalization;
    using System.Windows.Forms;

    using Zenrovio.Framework.Logging;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Controls.General;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;

    using Zenrovio.Inspire.Framework.UserPreferences;

    class HearingLossEffectManager
    {
        public static void RefreshEffect(bool enabled, Audiogram audiogram, Side side)
        {
            // One slot per entry of Audiogram.FREQUENCIES, in the same order. A new int array
            // starts at all zeros, which is what gets sent when no curve is available.
            int[] chart = new int[11];
            if (audiogram != null)
            {
                // TranslateATLCurve converts the side's ATL curve; a null or empty result takes
                // the else branch.
                Curve audiogramCurve = Audiogram.TranslateATLCurve(audiogram.GetATLCurve(side));
                if (audiogramCurve != null && audiogramCurve.Count > 0)
                {
                    // Keyed by every standard frequency, so each later lookup by freq finds an
                    // entry once missing points are interpolated.
                    Curve workingCurve = new Curve(Audiogram.FREQUENCIES);
                    MergeAudiogramCurveWithWorkingCurve(audiogramCurve, workingCurve);
                    // Fills the points the audiogram did not supply from the measured ones around
                    // them.
                    workingCurve.InteroplateMissing();
                    int lowestFrequency, highestFrequency;
                    double lowestFrequencyLevel, highestFrequencyLevel;
                    // Gets the smallest and largest entries of FREQUENCIES and the curve levels
                    // there, used to clamp frequencies outside that range.
                    GetCurveTolerances(workingCurve, out lowestFrequency, out highestFrequency, out lowestFrequencyLevel, out highestFrequencyLevel);
                    for (int i = 0; i < Audiogram.FREQUENCIES.Length; i++)
                    {
                        int freq = Audiogram.FREQUENCIES[i];
                        if (freq < lowestFrequency)
                        {
                            chart[i] = Convert.ToInt32(lowestFrequencyLevel) * -1;
                        }
                        else if (freq > highestFrequency)
                        {
                            chart[i] = Convert.ToInt32(highestFrequencyLevel) * -1;
                        }
                        else
                        {
                            // Convert.ToInt32 rounds to nearest with halves to even, then the sign
                            // flips. A level of 37.6 gives 38 and is stored as -38; 42.5 gives 42
                            // and is stored as -42.
                            chart[i] = Convert.ToInt32(workingCurve[freq]) * -1;
                        }
                    }
                }
                else
                {
                    enabled = false;
                }
            }
            else
            {
                enabled = false;
            }


            // SetHLSEffectAmplitudes takes floats, so each int is copied across by index.
            float[] hlsAmplitudes = new float[chart.Length];
            hlsAmplitudes.Initialize();
            for (int i = 0; i < chart.Length; i++)
            {
                hlsAmplitudes.SetValue((float)chart[i], i);
            }

                   SoundEnvironmentManager.Instance.HearingLossSimulatorSoundEnvironment.SetHLSEffectAmplitudes(hlsAmplitudes);
            BasicLogManager.GetLogger(typeof(HearingLossEffectManager)).Info(string.Format(CultureInfo.InvariantCulture, "Hearing Loss Effect Audiogram: {0}", GetChartLoggingString(chart)));
        }

        /// <summary>
        /// Pairs each value with the frequency at the same index. With frequencies 250 and 500 and
        /// values -20 and -35, it returns "250,-20:500,-35:", trailing colon included.
        /// </summary>
        private static string GetChartLoggingString(int[] chart)
        {
            StringBuilder stringBuilder = new StringBuilder();
            int i = 0;
            foreach (int item in chart)
            {
                stringBuilder.Append(Audiogram.FREQUENCIES[i]);
                stringBuilder.Append(",");
                stringBuilder.Append(item);
                stringBuilder.Append(":");
                i++;
            }
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Merges the curve in audiogramCurve with the frequency/value pairs in workingCurve
        /// </summary>
        private static void MergeAudiogramCurveWithWorkingCurve(Curve audiogramCurve, Curve workingCurve)
        {
            // Only frequencies in FREQUENCIES are copied. Audiogram points at other frequencies
            // are ignored, and absent ones are left for interpolation.
            foreach (int freq in Audiogram.FREQUENCIES)
            {
                if (audiogramCurve.TryGetValue(freq, out double value))
                {
                    workingCurve[freq] = value;
                }
            }
        }

        private static void GetCurveTolerances(Curve curve,
                                          out int lowestFrequency, out int highestFrequency,
                                          out double lowestFrequencyLevel, out double highestFrequencyLevel)
        {
            if (curve == null) throw new ArgumentNullException("curve", "Null curve fed to GetLowestValidFrequency");
            // Starting from the int extremes means the first frequency replaces both bounds, and
            // each later one replaces only a bound it goes past. Each level is read from the curve
            // at the chosen frequency.
            lowestFrequency = Int32.MaxValue;
            highestFrequency = Int32.MinValue;
            lowestFrequencyLevel = Int32.MaxValue;
            highestFrequencyLevel = Int32.MinValue;
            foreach (int freq in Audiogram.FREQUENCIES)
            {
                if (freq < lowestFrequency)
                {
                    lowestFrequency = freq;
                    lowestFrequencyLevel = curve[lowestFrequency];
                }
                if (freq > highestFrequency)
                {
                    highestFrequency = freq;
                    highestFrequencyLevel = curve[highestFrequency];
                }
            }
        }
    }
}
