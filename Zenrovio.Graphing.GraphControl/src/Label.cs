// The program's graph library, as Zenrovio.Inspire.TechnicalToolbox uses it.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Zenrovio.Graphing.GraphControl
{
    /// <summary>
    /// A piece of text drawn on the graph (title, axis label or grid line label).
    /// </summary>
    public partial class Label
    {
        /// <summary>
        /// Fixed rotation in degrees; Draw adds the caller's extra angle to it, so a caller can
        /// turn the label further without changing it.
        /// </summary>
        private readonly float _angle;
        private readonly Border _border;
        private readonly Color _backColor;
        private readonly bool _backgroundVisible;

        /// <summary>
        /// This constructor leaves Visible true, no angle, no border and no background, and Color
        /// stays empty, so Draw falls back to the caller's colour.
        /// </summary>
        public Label()
        {
            Visible = true;
            Alignment = StringAlignment.Center;
        }

        /// <param name="angle">Rotation of the text in degrees, clockwise.</param>
        /// <param name="backgroundVisible">Whether the box behind the text is filled with <paramref name="backColor"/>.</param>
        public Label(string value, Font font, Color color, float angle, Border border, Color backColor,
            bool backgroundVisible, bool antiAliased, bool visible = false, StringAlignment alignment = StringAlignment.Center)
        {
            Value = value;
            Font = font;
            Color = color;
            _angle = angle;
            _border = border;
            _backColor = backColor;
            _backgroundVisible = backgroundVisible;
            AntiAliased = antiAliased;
            // Unlike the parameterless constructor, visible defaults to false here, so callers
            // must pass true for the label to be measured or drawn.
            Visible = visible;
            Alignment = alignment;
        }

        public string Value { get; set; }
        public bool Visible { get; set; }
        public bool AntiAliased { get; set; }
        public Font Font { get; set; }
        public Color Color { get; set; }
        public StringAlignment Alignment { get; set; }

        /// <summary>
        /// Both Measure and Draw check this, so a hidden or empty label takes no space and draws
        /// nothing.
        /// </summary>
        internal bool IsShown => Visible && !string.IsNullOrEmpty(Value);

        internal SizeF Measure(Graphics g, Font fallbackFont)
        {
            // Measures with the same fallback font that Draw uses, so the reserved size matches
            // the drawn text; the measure ignores the rotation.
            return IsShown ? g.MeasureString(Value, Font ?? fallbackFont) : SizeF.Empty;
        }

        /// <summary>
        /// Draws the text inside <paramref name="box"/>, aligned horizontally by <see cref="Alignment"/>
        /// and centred vertically, turned by the label's angle plus <paramref name="extraAngle"/>.
        /// </summary>
        internal void Draw(Graphics g, RectangleF box, Font fallbackFont, Color fallbackColor, float extraAngle = 0f)
        {
            if (!IsShown)
            {
                return;
            }

            // Saving the state lets the finally block undo the transform and rendering hint, so
            // later drawing on the same Graphics is unaffected even if drawing throws.
            GraphicsState state = g.Save();
            try
            {
                g.TextRenderingHint = AntiAliased ? TextRenderingHint.AntiAlias : TextRenderingHint.SystemDefault;
                float angle = _angle + extraAngle;
                if (angle != 0f)
                {
                    // Rotate about the centre of the box; a quarter turn swaps its sides.
                    g.TranslateTransform(box.X + box.Width / 2, box.Y + box.Height / 2);
                    g.RotateTransform(angle);
                    // Rounds to the nearest quarter turn: 90 or -90 gives an odd count and swaps
                    // width and height, while 180 gives an even count and keeps them.
                    bool quarter = ((int)System.Math.Round(angle / 90f)) % 2 != 0;
                    float w = quarter ? box.Height : box.Width;
                    float h = quarter ? box.Width : box.Height;
                    // The origin is now the box centre, so the rotated box is placed around (0,
                    // 0).
                    box = new RectangleF(-w / 2, -h / 2, w, h);
                }

                if (_backgroundVisible)
                {
                    using (var brush = new SolidBrush(_backColor))
                    {
                        g.FillRectangle(brush, box);
                    }
                }
                // The border is drawn after the background and before the text, so the fill does
                // not hide it; a null border is skipped.
                _border?.Draw(g, box);

                using (var brush = new SolidBrush(Color.IsEmpty ? fallbackColor : Color))
                {
                    // LineAlignment Center centres the text vertically in the box, and Alignment
                    // sets its horizontal position.
                    using (var format = new StringFormat { Alignment = Alignment, LineAlignment = StringAlignment.Center })
                    {
                        g.DrawString(Value, Font ?? fallbackFont, brush, box, format);
                    }
                }
            }
            finally
            {
                g.Restore(state);
            }
        }
    }

    public partial class Title : Label
    {
    }

    public partial class AxisLabel : Label
    {
        /// <summary>
        /// Chains to the base parameterless constructor, so the label starts visible and centred.
        /// </summary>
        public AxisLabel()
        {
        }

        public AxisLabel(string value, Font font, Color color, float angle, Border border, Color backColor,
            bool backgroundVisible, bool antiAliased, bool visible = false, StringAlignment alignment = StringAlignment.Center)
            : base(value, font, color, angle, border, backColor, backgroundVisible, antiAliased, visible, alignment)
        {
        }
    }

    public class GridLineLabel : Label
    {
        /// <summary>
        /// Chains to the base parameterless constructor, so the label starts visible and centred.
        /// </summary>
        public GridLineLabel()
        {
        }

        public GridLineLabel(string value, Font font, Color color, float angle, Border border, Color backColor,
            bool backgroundVisible, bool antiAliased, bool visible = false, StringAlignment alignment = StringAlignment.Center)
            : base(value, font, color, angle, border, backColor, backgroundVisible, antiAliased, visible, alignment)
        {
        }
    }
}
