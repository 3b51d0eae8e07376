/*
 * Maps frequencies in hertz to the instrument's fixed grid. FindClosestCommonFrequency snaps any
 * integer to a supported step, GetBandFromFrequency turns a step into one of 16 band indices, and
 * GetGeometricCenterFrequencyFromChannel gives a fixed center frequency for each of 8 channels.
 * All members are static and hold no state. GetBandFromFrequency throws for any value that matches
 * none of its listed steps.
 */
using System;
using System.Globalization;

namespace Zenrovio.Hia.Engineering.Instrument.Roxo {
    public class Roxo100ModelMath {
        /// <summary>
        /// Clamps the input to 100–10000 Hz, then returns 125, 250 or 750 inside their windows and
        /// otherwise the nearest multiple of 100, so the result always lies in 100–10000.
        /// </summary>
        public static int FindClosestCommonFrequency(int frequency) {
            int closestFreq = 100;
            double freq = frequency;

            // Out-of-range input is pinned to the ends: 50 gives 100, and 20000 becomes 10000,
            // which rounds to 100 hundreds and returns 10000.
            if (frequency < 100) {
                freq = 100;
            } else if (frequency > 10000) {
                freq = 10000;
            }

            // Start out with a special case
            // 125 Hz
            if ((freq >= 113) && (freq < 163)) {
                closestFreq = 125;
            }
            // 250 Hz
            else if ((freq >= 225) && (freq < 275)) {
                closestFreq = 250;
            }
            // 750 Hz
            else if ((freq >= 725) && (freq < 775)) {
                closestFreq = 750;
            }
            // The other frequencies are pretty predictable
            else {
                // Rounds the count of hundreds with midpoints away from zero: 350 gives 3.5 and
                // then 400, 224 gives 2.24 and then 200, and 776 gives 7.76 and then 800.
                double hundreds = freq / 100;
                double ret = Math.Round(hundreds, MidpointRounding.AwayFromZero);
                closestFreq = ((int)ret) * 100;
            }

            return closestFreq;
        }

        /// <summary>
        /// Each of the 8 channels, 0 to 7, has one hard-coded frequency in hertz; the values are
        /// not computed from the bands of GetBandFromFrequency.
        /// </summary>
        public static int GetGeometricCenterFrequencyFromChannel(int channelIndex) {
            switch (channelIndex) {
                case 0:
                    return 125;
                case 1:
                    return 400;
                case 2:
                    return 1100;
                case 3:
                    return 2200;
                case 4:
                    return 3200;
                case 5:
                    return 4200;
                case 6:
                    return 5200;
                case 7:
                    return 6700;
            }
            // Negative indexes and any index above 7 reach this throw, which raises a plain
            // Exception with its message formatted in the invariant culture.
            throw new Exception(string.Format(CultureInfo.InvariantCulture, "Invalid channel: {0} specified to GetGeometricCenterFrequencyFromChannel", channelIndex));
        }

        /// <summary>
        /// Groups frequency steps into 16 bands, 0 to 15: band 0 spans 100–250 Hz, band 1 spans
        /// 300–750 Hz, bands 2 to 14 each take five 100 Hz steps, and band 15 takes every step from
        /// 7300 to 10000 Hz. For example, 1100 falls in band 2 and 6700 in band 13.
        /// </summary>
        public static int GetBandFromFrequency(int frequency) {
            // The int is cast straight to FrequencyStep with no range check, so a value matching
            // none of the cases below falls out of the switch to the exception.
            switch ((FrequencyStep) frequency) {
                // Bin 0
                case FrequencyStep.F100hz:
                case FrequencyStep.F125hz:
                case FrequencyStep.F200hz:
                case FrequencyStep.F250hz:
                    return 0;

                // Bin 1
                case FrequencyStep.F300hz:
                case FrequencyStep.F400hz:
                case FrequencyStep.F500hz:
                case FrequencyStep.F600hz:
                case FrequencyStep.F700hz:
                case FrequencyStep.F750hz:
                    return 1;

                // Bin 2
                case FrequencyStep.F800hz:
                case FrequencyStep.F900hz:
                case FrequencyStep.F1000hz:
                case FrequencyStep.F1100hz:
                case FrequencyStep.F1200hz:
                    return 2;

                // Bin 3
                case FrequencyStep.F1300hz:
                case FrequencyStep.F1400hz:
                case FrequencyStep.F1500hz:
                case FrequencyStep.F1600hz:
                case FrequencyStep.F1700hz:
                    return 3;

                // Bin 4
                case FrequencyStep.F1800hz:
                case FrequencyStep.F1900hz:
                case FrequencyStep.F2000hz:
                case FrequencyStep.F2100hz:
                case FrequencyStep.F2200hz:
                    return 4;

                // Bin 5
                case FrequencyStep.F2300hz:
                case FrequencyStep.F2400hz:
                case FrequencyStep.F2500hz:
                case FrequencyStep.F2600hz:
                case FrequencyStep.F2700hz:
                    return 5;

                // Bin 6
                case FrequencyStep.F2800hz:
                case FrequencyStep.F2900hz:
                case FrequencyStep.F3000hz:
                case FrequencyStep.F3100hz:
                case FrequencyStep.F3200hz:
                    return 6;

                // Bin 7
                case FrequencyStep.F3300hz:
                case FrequencyStep.F3400hz:
                case FrequencyStep.F3500hz:
                case FrequencyStep.F3600hz:
                case FrequencyStep.F3700hz:
                    return 7;

                // Bin 8
                case FrequencyStep.F3800hz:
                case FrequencyStep.F3900hz:
                case FrequencyStep.F4000hz:
                case FrequencyStep.F4100hz:
                case FrequencyStep.F4200hz:
                    return 8;

                // Bin 9
                case FrequencyStep.F4300hz:
                case FrequencyStep.F4400hz:
                case FrequencyStep.F4500hz:
                case FrequencyStep.F4600hz:
                case FrequencyStep.F4700hz:
                    return 9;

                // Bin 10
                case FrequencyStep.F4800hz:
                case FrequencyStep.F4900hz:
                case FrequencyStep.F5000hz:
                case FrequencyStep.F5100hz:
                case FrequencyStep.F5200hz:
                    return 10;

                // Bin 11
                case FrequencyStep.F5300hz:
                case FrequencyStep.F5400hz:
                case FrequencyStep.F5500hz:
                case FrequencyStep.F5600hz:
                case FrequencyStep.F5700hz:
                    return 11;

                // Bin 12
                case FrequencyStep.F5800hz:
                case FrequencyStep.F5900hz:
                case FrequencyStep.F6000hz:
                case FrequencyStep.F6100hz:
                case FrequencyStep.F6200hz:
                    return 12;

                // Bin 13
                case FrequencyStep.F6300hz:
                case FrequencyStep.F6400hz:
                case FrequencyStep.F6500hz:
                case FrequencyStep.F6600hz:
                case FrequencyStep.F6700hz:
                    return 13;
                    
                // Bin 14
                case FrequencyStep.F6800hz:
                case FrequencyStep.F6900hz:
                case FrequencyStep.F7000hz:
                case FrequencyStep.F7100hz:
                case FrequencyStep.F7200hz:
                    return 14;
                    
                // Bin 15
                case FrequencyStep.F7300hz:
                case FrequencyStep.F7400hz:
                case FrequencyStep.F7500hz:
                case FrequencyStep.F7600hz:
                case FrequencyStep.F7700hz:
                case FrequencyStep.F7800hz:
                case FrequencyStep.F7900hz:
                case FrequencyStep.F8000hz:
                case FrequencyStep.F8100hz:
                case FrequencyStep.F8200hz:
                case FrequencyStep.F8300hz:
                case FrequencyStep.F8400hz:
                case FrequencyStep.F8500hz:
                case FrequencyStep.F8600hz:
                case FrequencyStep.F8700hz:
                case FrequencyStep.F8800hz:
                case FrequencyStep.F8900hz:
                case FrequencyStep.F9000hz:
                case FrequencyStep.F9100hz:
                case FrequencyStep.F9200hz:
                case FrequencyStep.F9300hz:
                case FrequencyStep.F9400hz:
                case FrequencyStep.F9500hz:
                case FrequencyStep.F9600hz:
                case FrequencyStep.F9700hz:
                case FrequencyStep.F9800hz:
                case FrequencyStep.F9900hz:
                case FrequencyStep.F10000hz:
                    return 15;
            }
            // Reached by every value the cases above do not list; the message does not include the
            // offending frequency.
            throw new Exception("Invalid frequency!");
        }

        /// <summary>
        /// Private so the static-only class cannot be instantiated.
        /// </summary>
        private Roxo100ModelMath() {
        }
    }
}
