using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
	/// <summary>
    /// This is part of the two way/one way graph for the memory bar 
	/// </summary>
	public class LinkedMemoryBrushConverter : IMultiValueConverter
	{
		public LinkedMemoryBrushConverter()
		{
			// Brushes are read from the skin once, at construction; a later skin change does not
			// update them.
			OnRight = (Brush)SkinResources.CurrentSkinResources["rightSideBrush"];
			OnLeft = (Brush)SkinResources.CurrentSkinResources["leftSideBrush"];
			OnBinaural = (Brush)SkinResources.CurrentSkinResources["binauralBrush"];
            OnNone = Brushes.Transparent;
		}

		public Brush OnBinaural { get; set; }
		public Brush OnRight { get; set; }
		public Brush OnLeft { get; set; }
		public Brush OnNone { get; set; }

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
			if (values != null && values.Length  == 3 &&
				values[0] is Side && values[1] is Side && values[2] is Side)
			{
				// Sides in the memory are the intersection of the first two inputs.
				Side sidesInMemory = new SideHelper((Side)values[0]).GetIntersection((Side)values[1]);
				Side linkedSide = (Side)values[2];

				if (linkedSide != Side.None)
				{
					// With a linked side, only the side opposite it stays. For example, Both in
					// memory and Left linked gives Right.
					sidesInMemory = new SideHelper(linkedSide.OtherSide()).GetIntersection(sidesInMemory);
				}

				switch(sidesInMemory)
				{
					case Side.Both:
						return OnBinaural;
					case Side.Left:
						return OnLeft;
					case Side.Right:
						return OnRight;
					case Side.None:
						return OnNone;
					default:
						return OnNone;
				}
			}

			// Any input that is not three Side values gives the transparent brush.
			return OnNone;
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
