using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenrovio.Hia.Engineering
{
	public partial class Curve
	{
		/// <summary>
		/// A curve through the given (frequency in Hz, value) points.
		/// </summary>
		public Curve(SortedList<int, double> points)
			: this(false)
		{
			foreach (KeyValuePair<int, double> point in points)
			{
				Add(point.Key, (float)point.Value);
			}
		}

		/// <summary>
		/// The curve's value at a frequency, linearly interpolated between the neighbouring points;
		/// below the first and above the last point the end value holds.
		/// </summary>
		public double InterpolateToFrequency(double frequency)
		{
			Point[] points = Values.Cast<Point>().OrderBy(point => point.x).ToArray();
			if (points.Length == 0)
			{
				throw new InvalidOperationException("The curve has no points.");
			}
			if (frequency <= points[0].x)
			{
				return points[0].y;
			}
			for (int i = 1; i < points.Length; i++)
			{
				if (frequency <= points[i].x)
				{
					Point low = points[i - 1];
					Point high = points[i];
					return low.y + (high.y - low.y) * (frequency - low.x) / (high.x - low.x);
				}
			}
			return points[points.Length - 1].y;
		}
	}
}
