/*
 * Converts colours between the RGB form of System.Drawing.Color and a hue, saturation and
 * lightness form. Going in, the cast reads the three HSL parts and alpha from Color. Coming out,
 * the cast rebuilds red, green and blue through HueToRgb and ToByte. Only Saturation can be
 * changed between the two casts, and it is clamped to 0..1.
 */
using System;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// A colour as hue, saturation and lightness (each 0..1) plus alpha, converted to and from
    /// System.Drawing.Color.
    /// </summary>
    internal class HSLColor
    {
        private double _hue;
        private double _saturation;
        private double _luminosity;
        private int _alpha;

        public double Saturation
        {
            get { return _saturation; }
            set { _saturation = Math.Max(0.0, Math.Min(1.0, value)); }
        }

        /// <summary>
        /// GetHue returns degrees 0..360, so dividing by 360 gives the 0..1 hue that HueToRgb
        /// expects; GetBrightness is the HSL lightness.
        /// </summary>
        public static explicit operator HSLColor(System.Drawing.Color color)
        {
            return new HSLColor
            {
                _hue = color.GetHue() / 360.0,
                _saturation = color.GetSaturation(),
                _luminosity = color.GetBrightness(),
                _alpha = color.A
            };
        }

        public static explicit operator System.Drawing.Color(HSLColor hslColor)
        {
            double r = hslColor._luminosity, g = hslColor._luminosity, b = hslColor._luminosity;
            // With zero saturation the colour is a grey, so r, g and b all stay equal to the
            // lightness.
            if (hslColor._saturation > 0.0)
            {
                double l = hslColor._luminosity;
                // Example: l = 0.25 and s = 0.5 give q = 0.375 and p = 0.125; every channel then
                // falls between 0.125 and 0.375.
                double q = l < 0.5 ? l * (1.0 + hslColor._saturation) : l + hslColor._saturation - l * hslColor._saturation;
                double p = 2.0 * l - q;
                r = HueToRgb(p, q, hslColor._hue + 1.0 / 3.0);
                g = HueToRgb(p, q, hslColor._hue);
                b = HueToRgb(p, q, hslColor._hue - 1.0 / 3.0);
            }

            return System.Drawing.Color.FromArgb(hslColor._alpha, ToByte(r), ToByte(g), ToByte(b));
        }

        /// <summary>
        /// Wraps t into 0..1 only once, which is enough because the hue offsets are at most one
        /// third.
        /// </summary>
        private static double HueToRgb(double p, double q, double t)
        {
            if (t < 0.0) t += 1.0;
            if (t > 1.0) t -= 1.0;
            if (t < 1.0 / 6.0) return p + (q - p) * 6.0 * t;
            if (t < 1.0 / 2.0) return q;
            if (t < 2.0 / 3.0) return p + (q - p) * (2.0 / 3.0 - t) * 6.0;
            return p;
        }

        private static int ToByte(double value)
        {
            // Clamps to 0..1 before scaling; Math.Round rounds halves to even, so 0.5 gives 127.5,
            // which becomes 128.
            return (int)Math.Round(Math.Max(0.0, Math.Min(1.0, value)) * 255.0);
        }
    }
}
