using System;
using System.Drawing;

namespace Zenrovio.Inspire.Controls.TabControl
{
	/// <summary>
	/// Colour changes made in hue, saturation and lightness space. ModifySaturation multiplies
	/// the saturation by the given factor (0 gives the grey of the same lightness, 1 leaves the
	/// colour as it is) and keeps hue, lightness and alpha.
	/// </summary>
	internal static class RGBHSL
	{
		public static Color ModifySaturation(Color c, double saturation)
		{
			double h = c.GetHue() / 360.0;
			double s = Math.Max(0.0, Math.Min(1.0, c.GetSaturation() * saturation));
			double l = c.GetBrightness();

			double r = l, g = l, b = l;
			if (s > 0.0)
			{
				double q = l < 0.5 ? l * (1.0 + s) : l + s - l * s;
				double p = 2.0 * l - q;
				r = HueToRgb(p, q, h + 1.0 / 3.0);
				g = HueToRgb(p, q, h);
				b = HueToRgb(p, q, h - 1.0 / 3.0);
			}

			return Color.FromArgb(c.A, ToByte(r), ToByte(g), ToByte(b));
		}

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
			return (int)Math.Round(value * 255.0);
		}
	}
}
