using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
	/// <summary>
    /// This converter is used to draw ellipses between the memories on the memory bar
    /// only shows memories linked if the memories are linked
    /// </summary>
	public class LinkedMemoryVisibilityConverter : IMultiValueConverter
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="LinkedMemoryVisibilityConverter"/> class.
        /// </summary>
		public LinkedMemoryVisibilityConverter()
		{
			OnTrue = System.Windows.Visibility.Visible;
			OnFalse = System.Windows.Visibility.Collapsed;
		}

        /// <summary>
        /// Gets or sets the on true.
        /// </summary>
        /// <value>
        /// The on true.
        /// </value>
		public Visibility OnTrue { get; set; }
        /// <summary>
        /// Gets or sets the on false.
        /// </summary>
        /// <value>
        /// The on false.
        /// </value>
		public Visibility OnFalse { get; set; }

        /// <summary>
        /// Converts the specified values.
        /// </summary>
        /// <param name="values">The values.</param>
        /// <param name="targetType">Type of the target.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
		/// <returns></returns>
		public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
		{
			if (values != null && values.Length == 3 &&
				values[0] is Side && values[1] is Side && values[2] is Side)
			{
				Side sidesInMemory = new SideHelper((Side)values[0]).GetIntersection((Side)values[1]);
				Side linkedSide = (Side)values[2];

				if (linkedSide != Side.None)
				{
					// The same filtering as LinkedMemoryBrushConverter, so the ellipse shows
					// exactly when a non-transparent brush would be drawn.
					sidesInMemory = new SideHelper(linkedSide.OtherSide()).GetIntersection(sidesInMemory);
				}

				if (sidesInMemory != Side.None)
				{
					return OnTrue;
				}
				else
				{
					return OnFalse;
				}
			}

			return OnFalse;
		}

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetTypes">The target types.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
		/// <returns></returns>
		/// <exception cref="System.NotImplementedException"></exception>
		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
