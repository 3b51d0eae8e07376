/*
 * Draws a horizontal progress bar on a GradientPanel whose filled width is Value divided by
 * Maximum. The upper half is painted in BarColorLight and the lower half in a vertical gradient
 * from BarColorDark to a fixed third color, with a darker vertical line at the fill edge. Each
 * property raises its own changed event only when its value actually changes. The color and Value
 * setters also invalidate the control, and Value forces an immediate repaint.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Zenrovio.Shared.Controls.Widgets
{
    public class CustomProgressBar : GradientPanel
    {
        #region Member Variables    

        int m_value;
        int m_minimum;
        int m_maximum = 100;

        Color m_barColorLight = Color.FromArgb(1, 223, 2);
        Color m_barColorDark = Color.FromArgb(2, 191, 1);
        /// <summary>
        /// End color of the lower half's gradient, which no property exposes.
        /// </summary>
        Color m_barColorDarkDark = Color.FromArgb(1, 209, 3);

        #endregion

        #region Constructors

        public CustomProgressBar()
        {
            
        }

        #endregion

        #region BarColorLight event, method, property

        public event EventHandler BarColorLightChanged;

        protected void OnBarColorLightChanged()
        {
            // Repaints so that the new color shows.
            Invalidate();
            if (BarColorLightChanged != null)
            {
                BarColorLightChanged(this, new System.EventArgs());
            }
        }
        
        /// <summary>
        /// The default matches the field initializer, so the designer treats the initial color as
        /// unchanged.
        /// </summary>
        [DefaultValue(typeof(Color), "1, 223, 2")]
        [Description("Sets the color of the bar")]
        public Color BarColorLight
        {
            get { return m_barColorLight; } 
            set
            {
                if (m_barColorLight != value)
                {
                    m_barColorLight = value;
                    OnBarColorLightChanged();
                }
            }
        }

        #endregion

        #region BarColorDark event, method, property

        public event EventHandler BarColorDarkChanged;

        protected void OnBarColorDarkChanged()
        {
            Invalidate();
            if (BarColorDarkChanged != null)
            {
                BarColorDarkChanged(this, new System.EventArgs());
            }
        }
        
        [DefaultValue(typeof(Color), "2, 191, 1")]
        [Description("Sets the color of the bar")]
        public Color BarColorDark
        {
            get { return m_barColorDark; }
            set
            {
                if (m_barColorDark != value)
                {
                    m_barColorDark = value;
                    OnBarColorDarkChanged();
                }
            }
        }

        #endregion

        #region Value event, method, property

        public event EventHandler ValueChanged;

        protected void OnValueChanged()
        {
            Invalidate();
            // Update paints the invalidated area at once, so progress shows even if the caller
            // does not return to the message loop between steps.
            Update();
            if (ValueChanged != null)
            {
                ValueChanged(this, new System.EventArgs());
            }
        }

        [DefaultValue(0)]
        [Description("The Current Position")]
        public int Value
        {
            get { return m_value; }
            set
            {
                // Setting the same value raises nothing and does not repaint.
                if (m_value != value)
                {
                    m_value = value;
                    OnValueChanged();
                }
            }
        }

        #endregion

        #region Minimum event, method, property

        public event EventHandler MinimumChanged;

        /// <summary>
        /// Unlike Value and the colors, Minimum and Maximum changes do not invalidate, so the bar
        /// shows the new range only on its next paint.
        /// </summary>
        protected void OnMinimumChanged()
        {
            if (MinimumChanged != null)
            {
                MinimumChanged(this, new System.EventArgs());
            }
        }
        
        [DefaultValue(0)]
        [Description("The Minimum Value for the Range")]
        public int Minimum
        {
            get { return m_minimum; } 
            set
            {
                if (m_minimum != value && m_minimum >= 0)
                {
                    m_minimum = value;
                    OnMinimumChanged();
                }
            }
        }

        #endregion

        #region Maximum event, method, property

        public event EventHandler MaximumChanged;

        protected void OnMaximumChanged()
        {
            if (MaximumChanged != null)
            {
                MaximumChanged(this, new System.EventArgs());
            }
        }

        [DefaultValue(100)]
        [Description("The Maximum Value for the Range")]
        public int Maximum
        {
            get { return m_maximum; }
            set
            {
                // A maximum of zero or below is ignored, which keeps Percent's divisor positive.
                if (m_maximum != value && value > 0)
                {
                    m_maximum = value;
                    OnMaximumChanged();
                }
            }
        }

        #endregion

		#region Private Properties

        /// <summary>
        /// The fill fraction comes from Value and Maximum only, so Value 25 with Maximum 200 gives
        /// 0.125.
        /// </summary>
        float Percent { get { return m_value / (float) Maximum; } }

		#endregion

		#region Protected / Base Overrideables Methods

        protected override void OnPaint(PaintEventArgs e)
		{
            // Nothing is drawn when Value is zero or below, or when the control has no width or
            // height.
            if (Percent > 0)
            {
                if (Size.Width > 0)
                {
                    if (Size.Height > 0)
                    {
						// Fill width and half-height leave a 2-pixel margin, so a 102 by 22 bar at
						// 0.5 gives a 50 by 10 rectangle for the top half.
						Rectangle r = new Rectangle(0, 0, (int) (((float) (Size.Width - 2) * Percent)), (int) (((float) (Size.Height - 2) / 2)));

                        using( Brush LightBrush = new SolidBrush(BarColorLight))
                        {
                            e.Graphics.FillRectangle(LightBrush, r);
                        }

                        // Moves the same rectangle down by its own height to cover the lower half,
                        // so in the example above it spans y 10 to 20.
                        r.Y = r.Height;

                        // LinearGradientBrush throws on an empty rectangle, so the gradient is
                        // skipped when the width or height rounds to zero.
                        if (r.Width > 0 && r.Height > 0)
                        {
                            using(Brush DarkBrush = new LinearGradientBrush(r, m_barColorDark, m_barColorDarkDark, LinearGradientMode.Vertical))
                            {
                                e.Graphics.FillRectangle(DarkBrush, r);
                            }
                        }

                        using(Pen linePen = new Pen(ControlPaint.Dark(m_barColorLight)))
                        {
                            // Marks the fill edge with a line a shade darker than BarColorLight,
                            // running from the top down to Height - 2.
                            e.Graphics.DrawLine(linePen, r.Width, 0, r.Width, Size.Height - 2);    
                        }
                    }
                }
            }
        }
        
		#endregion
    }
}
