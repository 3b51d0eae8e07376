/*
 * Linear interpolation helpers; InterpolateRectangle interpolates Left, Top, Width and Height
 * independently and serves as the rectangle Interpolater for control animations.
 */
using System.Drawing;

namespace Zenrovio.Shared.Controls.Widgets
{
	public static class LinearInterpolators
	{
		public static Rectangle InterpolateRectangle(Rectangle initialBounds, Rectangle finalBounds, double ratioComplete)
		{
			return new Rectangle(
				LinearInterpolators.InterpolateInt(initialBounds.Left, finalBounds.Left, ratioComplete),
				LinearInterpolators.InterpolateInt(initialBounds.Top, finalBounds.Top, ratioComplete),
				LinearInterpolators.InterpolateInt(initialBounds.Width, finalBounds.Width, ratioComplete),
				LinearInterpolators.InterpolateInt(initialBounds.Height, finalBounds.Height, ratioComplete));
		}

		public static int InterpolateInt(int startValue, int endValue, double ratioComplete)
		{
			// The cast truncates toward zero: from 0 to 10 at 0.25 gives 2, and from 10 to 0 at
			// 0.25 gives 10 + (int)(-2.5) = 8.
			return startValue + (int)(ratioComplete * (endValue - startValue));
		}

		public static double InterpolateDouble(double startValue, double endValue, double ratioComplete)
		{
			return (startValue + (ratioComplete * (endValue - startValue)));
		}
	}
}
