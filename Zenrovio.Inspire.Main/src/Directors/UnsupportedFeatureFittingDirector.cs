/*
 * Shows a centered, bold, wrapping message saying the fitting panel is unsupported, hosted inside
 * the parent director's control panel. The layout is built lazily on the first Show, and the
 * _Initialized flag stops it from being built again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Shared.Controls.Widgets;
using Control = System.Windows.Forms.Control;

namespace Zenrovio.Inspire.Main.Directors
{
	public class UnsupportedFeatureFittingDirector : FittingDirector
	{

		public UnsupportedFeatureFittingDirector(FittingDirector parent) : base(parent)
		{ }

		public override void Show()
		{
			if (!Initialized)
			{
				InitializeDirector();
			}
			base.Show();
		}

		protected override void InitializeDirector()
		{
			InitializeMainLayoutControl(GetAdjustmentPanel());
			_Initialized = true;
		}

		private DoubleBufferedPanel GetAdjustmentPanel()
		{
			DoubleBufferedPanel adjustmentPanel = null;
			// Returns the parent's ControlPanel only when the parent is a FittingMainDirector and
			// that panel is a DoubleBufferedPanel; otherwise null is returned and passed on as the
			// parent control.
			if (Parent is FittingMainDirector)
			{
				FittingMainDirector fittingMainDirector = (FittingMainDirector)Parent;
				if (fittingMainDirector.ControlPanel is DoubleBufferedPanel)
				{
					adjustmentPanel = (DoubleBufferedPanel)fittingMainDirector.ControlPanel;
				}

			}
			return adjustmentPanel;
		}

		private void InitializeMainLayoutControl(Control parentControl)
		{
			TextBlock fullscreenText = CreateFullScreenTextBlock(UITranslator.GetString(InspireStringEnums.InspireStringKeys.PanelFittingUnsupported));
			// An ElementHost docked to fill places the WPF TextBlock inside the Windows Forms
			// panel; it is also registered in DirectedControls under the key "host".
			ElementHost host = new ElementHost
			{
				Dock = System.Windows.Forms.DockStyle.Fill,
				Child = fullscreenText
			};
			parentControl.Controls.Add(host);
			DirectedControls.Add("host", host);
			fullscreenText.HorizontalAlignment = HorizontalAlignment.Center;
			fullscreenText.VerticalAlignment = VerticalAlignment.Center;
		}

		protected TextBlock CreateFullScreenTextBlock(string text)
		{

			TextBlock turnOffTxtBlock = new TextBlock();
			turnOffTxtBlock.Text = text;
			// The as-casts leave FontFamily or Foreground null if the skin resource is of another
			// type.
			turnOffTxtBlock.FontFamily = SkinResources.CurrentSkinResources["defaultFontFamily"] as FontFamily;
			turnOffTxtBlock.Foreground = SkinResources.CurrentSkinResources["defaultFontBrush"] as Brush;
			turnOffTxtBlock.FontSize = 16;
			turnOffTxtBlock.FontWeight = FontWeights.Bold;
			turnOffTxtBlock.HorizontalAlignment = HorizontalAlignment.Center;
			turnOffTxtBlock.TextWrapping = TextWrapping.Wrap;
			turnOffTxtBlock.VerticalAlignment = VerticalAlignment.Center;

			return turnOffTxtBlock;
		}
	}
}
