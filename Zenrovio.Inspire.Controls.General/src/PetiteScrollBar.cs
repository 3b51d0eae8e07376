/*
 * Builds a compact scroll bar from a track bar placed between two graphic buttons, and exposes the
 * track bar's range and position as its own. Value and Reversed mirror the position across the
 * range, so a reversed bar reports Minimum where the track bar sits at Maximum. RepositionChildren
 * recomputes the layout whenever the size, padding or orientation changes. The track bar's Scroll
 * event and both button clicks are raised as this control's Scroll event, carrying the mapped
 * Value.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.GlobalResources.Providers;
using System.Drawing;
using System.ComponentModel;

namespace Zenrovio.Inspire.Controls.General
{
    public class PetiteScrollBar : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Orientation _Orientation = System.Windows.Forms.Orientation.Vertical;
        private bool _Reversed = false;
        private int _SingleClickScrollAmount = 10;

        public PetiteScrollBar()
        {
            // The theme colors and thumb images set below replace the DimGray values that
            // InitializeComponent assigns, so they must come after it.
            InitializeComponent();
            //apply colors to the trackbar
            trackBar.CenterBarBorderColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue);
            trackBar.GaugeFilledGradientStartColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue);
            trackBar.GaugeFilledGradientEndColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue);
            trackBar.GuageUnfilledColor = ColorTheme.GetColor(ThemeColor.PrimaryBlue);

            //apply the scroll bars (there is no theme for these, they are shared with scrollbar vertical small
            trackBar.ThumbDisabledImage = ButtonThemeLoader.LoadButtonImage(ButtonTheme.ScrollBarSmallIndicator, ButtonImageType.Normal);
            trackBar.ThumbFocusedImage = ButtonThemeLoader.LoadButtonImage(ButtonTheme.ScrollBarSmallIndicator, ButtonImageType.Over);
            trackBar.ThumbNormalImage = ButtonThemeLoader.LoadButtonImage(ButtonTheme.ScrollBarSmallIndicator, ButtonImageType.Normal);
            trackBar.ThumbOverImage = ButtonThemeLoader.LoadButtonImage(ButtonTheme.ScrollBarSmallIndicator, ButtonImageType.Over);
            RepositionChildren();

            //propagate the events from the trackbar
            trackBar.Scroll += new System.EventHandler(TrackBar_Scroll);
        }

        private void TrackBar_Scroll(object sender, System.EventArgs e)
        {
            // Reports the mapped Value rather than the raw track bar value, so listeners see the
            // mirrored position when Reversed is set.
            this.OnScroll(new System.Windows.Forms.ScrollEventArgs(System.Windows.Forms.ScrollEventType.ThumbPosition, this.Value));
        }

        public System.Windows.Forms.Orientation Orientation
        {
            get
            {
                return _Orientation;
            }
            set
            {
                // RepositionChildren reads this field, so it is set before the layout is redone.
                _Orientation = value;
                RepositionChildren();
                trackBar.Orientation = value;
            }
        }

        public int Minimum
        {
            get
            {
                return trackBar.Minimum;
            }
            set
            {
                trackBar.Minimum = value;
            }
        }

        public int Maximum
        {
            get
            {
                return trackBar.Maximum;
            }
            set
            {
                // A value equal to the current Minimum is ignored and the old Maximum stays.
                if (value != this.Minimum)
                {
                    trackBar.Maximum = value;
                }
            }
        }

        public int Value
        {
            get
            {
                if (Reversed)
                {
                    // With Minimum 0, Maximum 100 and the track bar at 30, the offset is 70, so
                    // Value returns 70.
                    int offsetFromMaximum = System.Math.Abs(this.Maximum - trackBar.Value);
                    return (Minimum + offsetFromMaximum);
                }
                else
                {
                    return trackBar.Value;
                }
            }
            set
            {
                if (Reversed)
                {
                    // This is the inverse mapping: with Minimum 0 and Maximum 100, setting 70
                    // places the track bar at 30.
                    var offsetFromMinimum = System.Math.Abs(value - Minimum);
                    trackBar.Value = Maximum - offsetFromMinimum;
                }
                else
                {
                    trackBar.Value = value;
                }
            }
        }

        public bool Reversed
        {
            get
            {
                return _Reversed;
            }
            set
            {
                // Flipping the flag also moves the thumb to its mirrored position, so Value
                // returns the same number before and after the change. With a range of 0 to 100, a
                // thumb at 30 moves to 70, and the reversed Value is still 30.
                if (_Reversed != value)
                {
                    _Reversed = value;
                    if (_Reversed)
                    {
                        var offsetFromMinimum = System.Math.Abs(trackBar.Value - Minimum);
                        trackBar.Value = Maximum - offsetFromMinimum;
                    }
                    else
                    {
                        var offsetFromMaximum = System.Math.Abs(Maximum - trackBar.Value);
                        trackBar.Value = (Minimum + offsetFromMaximum);
                    }
                }
            }
        }

        //The amount to scroll if the scroll buttons are clicked
        public int SingleClickScrollAmount
        {
            get
            {
                return _SingleClickScrollAmount;
            }
            set
            {
                _SingleClickScrollAmount = value;
            }
        }

        #region "< Resize Methods >"

        protected override void OnSizeChanged(System.EventArgs e)
        {
            this.RepositionChildren();
            base.OnSizeChanged(e);
        }

        protected override void OnPaddingChanged(System.EventArgs e)
        {
            this.RepositionChildren();
            base.OnPaddingChanged(e);
        }

        private void RepositionChildren()
        {
            if (_Orientation == System.Windows.Forms.Orientation.Vertical)
            {
                // In the vertical layout, the increase button sits at the top inside Padding.Top
                // and the decrease button at the bottom inside Padding.Bottom. Both are centered
                // across the width, and the track bar fills the full width of the gap between
                // them, less one pixel.
                this.buttonIncrease.Location = new Point(GetCenteredLocation(buttonIncrease.Width, this.Width), this.Padding.Top);
                this.buttonDecrease.Location = new Point(GetCenteredLocation(buttonDecrease.Width, this.Width), this.Height - this.buttonDecrease.Height - this.Padding.Bottom);
                this.trackBar.Bounds = new Rectangle(0, this.buttonIncrease.Bottom, this.Width, buttonDecrease.Top - this.buttonIncrease.Bottom - 1);
            }
            else
            {
                // In the horizontal layout, the increase button is on the right and the decrease
                // button is on the left, both centered vertically. The track bar spans the space
                // between them at full height.
                this.buttonIncrease.Location = new Point(this.Width - this.buttonIncrease.Width - this.Padding.Right, GetCenteredLocation(buttonIncrease.Height, this.Height));
                this.buttonDecrease.Location = new Point(this.Padding.Left, GetCenteredLocation(buttonDecrease.Height, this.Height));
                this.trackBar.Bounds = new Rectangle(buttonDecrease.Right, 0, this.buttonIncrease.Left - this.buttonDecrease.Right, this.Height);
            }
        }

        private int GetCenteredLocation(int controlLength, int containerLength)
        {
            // A child as large as or larger than the container is placed at 0 instead of at a
            // negative offset. Otherwise the result is rounded down: 11 in 106 gives 47.
            if (controlLength >= containerLength)
            {
                return 0;
            }
            else
            {
                return (containerLength - controlLength) / 2;
            }
        }
        #endregion

        #region "< Scroll Button Events >"
        private void buttonIncrease_Click(object sender, System.EventArgs e)
        {
            // In both modes this lowers the reported Value by SingleClickScrollAmount. Unreversed,
            // the raw value drops by 10; reversed, the raw value rises by 10 and the mirrored
            // Value drops by 10.
            this.trackBar.Value = trackBar.Value + (this.Reversed ? this.SingleClickScrollAmount : -this.SingleClickScrollAmount);
            this.OnScroll(new System.Windows.Forms.ScrollEventArgs(System.Windows.Forms.ScrollEventType.ThumbPosition, this.Value));
            this.Refresh(); // needs refreshed so it doesn't swell up when the reference array gets bigger, not sure why it does
        }

        private void buttonDecrease_Click(object sender, System.EventArgs e)
        {
            // This mirrors the increase handler, so the reported Value rises by
            // SingleClickScrollAmount in either mode.
            this.trackBar.Value = trackBar.Value - (this.Reversed ? this.SingleClickScrollAmount : -this.SingleClickScrollAmount);
            this.OnScroll(new System.Windows.Forms.ScrollEventArgs(System.Windows.Forms.ScrollEventType.ThumbPosition, this.Value));
            this.Refresh(); // needs refreshed so it doesn't swell up when the reference array gets bigger, not sure why it does
        }
        #endregion

        #region " < Component Designer generated code > "

        protected override void Dispose(System.Boolean disposing)
        {
            // controlThemeProvider was created with this container, so disposing the container
            // here also covers it.
            if (disposing && !(this.components == null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme ControlThemeInstance = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
            Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme ControlThemeInstance1 = new Zenrovio.Inspire.Framework.GlobalResources.Providers.GraphicButtonTheme();
            this.buttonIncrease = new Zenrovio.Shared.Controls.Widgets.GraphicButtonNonSelectable();
            this.buttonDecrease = new Zenrovio.Shared.Controls.Widgets.GraphicButtonNonSelectable();
            this.trackBar = new Zenrovio.Shared.Controls.Widgets.TrackBar();
            this.controlThemeProvider = new Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider(this.components);
            this.SuspendLayout();
            //
            //buttonIncrease
            //
            this.buttonIncrease.AutoSize = true;
            this.buttonIncrease.BackColor = System.Drawing.Color.Transparent;
            this.buttonIncrease.Location = new System.Drawing.Point(49, 3);
            this.buttonIncrease.Name = "buttonIncrease";
            this.buttonIncrease.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.buttonIncrease.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.buttonIncrease.Selectable = false;
            this.buttonIncrease.Size = new System.Drawing.Size(11, 8);
            this.buttonIncrease.TabIndex = 0;
            ControlThemeInstance.ButtonTheme = Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.ScrollBarSmallDown;
            this.controlThemeProvider.SetTheme(this.buttonIncrease, ControlThemeInstance);
            this.buttonIncrease.UseVisualStyleBackColor = true;
            this.buttonIncrease.Click += new System.EventHandler(this.buttonIncrease_Click);
            //
            //buttonDecrease
            //
            this.buttonDecrease.BackColor = System.Drawing.Color.Transparent;
            this.buttonDecrease.Location = new System.Drawing.Point(49, 124);
            this.buttonDecrease.Name = "buttonDecrease";
            this.buttonDecrease.OverlayImageLocation = new System.Drawing.Point(0, 0);
            this.buttonDecrease.OverlayImageSize = new System.Drawing.Size(0, 0);
            this.buttonDecrease.Selectable = false;
            this.buttonDecrease.Size = new System.Drawing.Size(11, 7);
            this.buttonDecrease.TabIndex = 1;
            ControlThemeInstance1.ButtonTheme = Zenrovio.Inspire.Framework.GlobalResources.ButtonTheme.ScrollBarSmallUp;
            this.controlThemeProvider.SetTheme(this.buttonDecrease, ControlThemeInstance1);
            this.buttonDecrease.UseVisualStyleBackColor = true;
            this.buttonDecrease.Click += new System.EventHandler(this.buttonDecrease_Click);
            //
            //trackBar
            //
            this.trackBar.BackColor = System.Drawing.Color.Transparent;
            this.trackBar.CenterBarBorderColor = System.Drawing.Color.DimGray;
            this.trackBar.CenterBarWidth = 2;
            this.trackBar.GaugeFilledGradientEndColor = System.Drawing.Color.DimGray;
            this.trackBar.GuageUnfilledColor = System.Drawing.Color.DimGray;
            this.trackBar.Location = new System.Drawing.Point(49, 16);
            this.trackBar.Name = "trackBar";
            this.trackBar.Size = new System.Drawing.Size(16, 102);
            this.trackBar.TabIndex = 3;
            //
            //PetiteScrollBar
            //
            this.Controls.Add(this.trackBar);
            this.Controls.Add(this.buttonDecrease);
            this.Controls.Add(this.buttonIncrease);
            this.DoubleBuffered = true;
            this.Name = "PetiteScrollBar";
            this.Size = new System.Drawing.Size(106, 150);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        //Required by the Component Designer
        private System.ComponentModel.IContainer components;
        private Zenrovio.Shared.Controls.Widgets.GraphicButtonNonSelectable buttonIncrease;
        private Zenrovio.Shared.Controls.Widgets.GraphicButtonNonSelectable buttonDecrease;
        /// <summary>
        /// This holds the real range and position; Minimum, Maximum and Value read and write
        /// through it.
        /// </summary>
        private Zenrovio.Shared.Controls.Widgets.TrackBar trackBar;
        private Zenrovio.Inspire.Framework.GlobalResources.Providers.ControlThemeProvider controlThemeProvider;
        #endregion
    }
}
