/*
 * Picks a brush for a Side value: Right, Left and Binaural map to OnRight, OnLeft and OnBinaural,
 * and any other value, null included, yields null.
 */
using Zenrovio.Hia.Audiology;
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Zenrovio.Inspire.Controls.General.WPF
{
	public class SideToBrushConverter : IValueConverter
	{
		public Brush OnRight { get; set; }
		public Brush OnLeft { get; set; }
		public Brush OnBinaural { get; set; }

		/// <summary>
		/// The default brushes are fetched from the current skin's resources once, when the
		/// converter is created; the properties can still be set to other brushes afterwards.
		/// </summary>
		public SideToBrushConverter()
		{
			this.OnRight = (Brush)Zenrovio.Inspire.Framework.GlobalResources.SkinResources.CurrentSkinResources["rightSideBrush"];
			this.OnLeft = (Brush)Zenrovio.Inspire.Framework.GlobalResources.SkinResources.CurrentSkinResources["leftSideBrush"];
			this.OnBinaural = (Brush)Zenrovio.Inspire.Framework.GlobalResources.SkinResources.CurrentSkinResources["binauralBrush"];
		}
		public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is Side)
			{
				switch ((Side)value)
				{
					case Side.Right:
						return this.OnRight;
					case Side.Left:
						return this.OnLeft;
					case Side.Binaural:
						return this.OnBinaural;
				}
			}
			return null;
		}
		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}
	}
}
