/*
 * Exposes the report header's logo or text lines to WPF bindings, reading every value live from
 * the injected data provider. The selected header option decides whether an image or text is
 * visible, and where the image comes from: a personal bitmap from the image provider, or a
 * manufacturer brush looked up in the current skin resources. When the provider raises
 * LogoDataChanged, all four bound properties are announced again so the view reads them afresh.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore.ReportHeaderImageProvider;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.GlobalResources;
using Brush = System.Windows.Media.Brush;
using Colors = System.Windows.Media.Colors;
using ImageBrush = System.Windows.Media.ImageBrush;
using ImageSource = System.Windows.Media.ImageSource;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.Header
{
	public class ReportHeaderLogoViewModel : PropertyChangedViewModel
	{
		private readonly IReportHeaderLogoDataProvider _dataProvider;
		private readonly ReportHeaderWpfImageProvider _imageProvider = new ReportHeaderWpfImageProvider();

		public ReportHeaderLogoViewModel(IReportHeaderLogoDataProvider dataProvider)
		{
			if (dataProvider == null)
			{
				throw new ArgumentNullException(nameof(dataProvider));
			}

			_dataProvider = dataProvider;
			// The properties have no backing fields, so this subscription is the only way bindings
			// learn that the provider's values changed.
			_dataProvider.LogoDataChanged += DataProviderOnLogoDataChanged;
		}

		private void DataProviderOnLogoDataChanged(object sender, EventArgs eventArgs)
		{
			this.RaisePropertyChanged(() => IsImageVisible);
			this.RaisePropertyChanged(() => IsTextVisible);
			this.RaisePropertyChanged(() => ManufacturerOrPersonalLogo);
			this.RaisePropertyChanged(() => TextLines);
		}

		public bool IsImageVisible
		{
			// True for every option except UseText, so both the manufacturer logo and the personal
			// logo show the image.
			get { return _dataProvider.ReportHeaderSelectedOption != Framework.UserPreferencesLogicCore.ReportHeaderOptions.UseText; }
		}

		public bool IsTextVisible
		{
			get { return !IsImageVisible; }
		}

		public Brush ManufacturerOrPersonalLogo
		{
			get
			{
				switch (_dataProvider.ReportHeaderSelectedOption)
				{
					case Framework.UserPreferencesLogicCore.ReportHeaderOptions.UseManufacturerLogo:
						return GetManufacturerLogo();

					case Framework.UserPreferencesLogicCore.ReportHeaderOptions.UsePersonalLogo:
						return GetPersonalLogo();

					default:
						// Any option other than the two logo cases, UseText included, yields no
						// brush.
						return null;
				}
			}
		}

		Brush GetPersonalLogo()
		{
			var image = _imageProvider.GetReportHeaderImage(_dataProvider);
			return
				new ImageBrush(
					new SystemDrawingBitmapToBitmapSourceConverter().Convert(image, typeof(ImageSource), null,
						CultureInfo.CurrentCulture) as ImageSource);
		}

		static Brush GetManufacturerLogo()
		{
			string logoKey = "reportHeaderLogo";
			string skinKey = logoKey;
			// Keys are tried in list order and the first one present wins; without the audience
			// match, the first two keys are the same string. A resource that is found but is not a
			// Brush comes back as null instead of falling through to later keys, and black is used
			// only when no key exists.
			if (UITranslator.Context.targetAudience.Contains("Prinovan"))
			{
				skinKey += "PrinovanGroup";
			}
			var keysToCheck = new List<string>()
			{
				skinKey,
				logoKey,
				"brandPrimaryBrush"
			};
			foreach (var key in keysToCheck)
			{
				if (SkinResources.CurrentSkinResources.Contains(key))
				{
					return SkinResources.CurrentSkinResources[key] as Brush;
				}
			}

			return new SolidColorBrush(Colors.Black);
		}

		public IEnumerable<string> TextLines
		{
			get
			{
				// Blank or null lines are dropped and order is kept, so lines "A", "", null, "B"
				// show as two lines.
				return new List<string>
				{
					_dataProvider.ReportHeaderTextLine1,
					_dataProvider.ReportHeaderTextLine2,
					_dataProvider.ReportHeaderTextLine3,
					_dataProvider.ReportHeaderTextLine4
				}.Where(x => !string.IsNullOrWhiteSpace(x));
			}
		}
	}
}
