/*
 * Shows a horizontal gauge between fail and pass icons, with a caption below, inside a rounded
 * bordered panel. The properties forward to the child controls built in InitializeComponent.
 * PassFailPercent moves the gauge pointer and shifts the caption's alignment toward the pointer's
 * end. A non-empty FillText hides the whole gauge layout, leaving only the border panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Gauges.WinControl;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;

namespace Zenrovio.Inspire.Controls.General
{
	[ControlThemeAttribute(typeof(PassFailGaugeTheme))]
	public partial class PassFailGauge : UserControl
	{
		public PassFailGauge()
		{
			InitializeComponent();
		}

		public Image PassImage
		{
			get { return passImage.Image; }
			set { passImage.Image = value; }
		}

		public Image FailImage
		{
			get { return failImage.Image; }
			set { failImage.Image = value; }
		}

		public double PassFailPercent
		{
			// The two "Default" keys must match the gauge and pointer names set in
			// InitializeComponent.
			get { return ((PointerBase) gauge.LinearGauges["Default"].Pointers["Default"]).Value; }
			set
			{
				((PointerBase) gauge.LinearGauges["Default"].Pointers["Default"]).Value = value;
				// Example: 10 gives TopLeft, 80 gives TopRight, and 50 gives TopCenter; exactly 25
				// or 75 also give TopCenter.
				if (value < 25) 
					passFailLabel.TextAlign = ContentAlignment.TopLeft;
				else if (value > 75)
					passFailLabel.TextAlign = ContentAlignment.TopRight;
				else
					passFailLabel.TextAlign = ContentAlignment.TopCenter;
			}
		}

		public String PassFailText
		{
			get { return passFailLabel.Text; }
			set { passFailLabel.Text = value; }
		}

		public float BorderWidth
		{
			get
			{
				return borderPanel.BorderWidth;
			}
			set
			{
				borderPanel.BorderWidth = value;
			}
		}

		public string FillText
		{
			get
			{
				return borderPanel.FillText;
			}
			set
			{
				// Only a changed value updates the panel and visibility; null or empty brings the
				// gauge back.
				if (borderPanel.FillText != value)
				{
					borderPanel.FillText = value;

					gaugeTableLayoutPanel.Visible = (string.IsNullOrEmpty(value));
				}
			}
		}

		public Font FillTextFont
		{
			get { return borderPanel.FillTextFont; }
			set { borderPanel.FillTextFont = value; }
		}

		public Color FillTextColor
		{
			get { return borderPanel.FillTextColor; }
			set { borderPanel.FillTextColor = value; }
		}

		public Color FillColor
		{
			get { return borderPanel.FillColor; }
			set { borderPanel.FillColor = value; }
		}

		public bool Filled
		{
			get { return borderPanel.Filled; }
			set { borderPanel.Filled = value; }
		}

		public Color FillGradientEndColor
		{
			get
			{
				return this.borderPanel.FillGradientEndColor;
			}

			set
			{
				this.borderPanel.FillGradientEndColor = value;
			}
		}

		public System.Drawing.Drawing2D.LinearGradientMode FillGradientMode
		{
			get
			{
				return this.borderPanel.FillGradientMode;
			}

			set
			{
				this.borderPanel.FillGradientMode = value;
			}
		}

	}
}
