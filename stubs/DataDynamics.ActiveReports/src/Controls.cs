// Stand-in for the commercial ActiveReports reporting library, which no registry serves: report controls placed in
// inches on a section; a control with a DataField takes its value from the current record when the report runs.
using System;
using System.ComponentModel;
using System.Drawing;

namespace DataDynamics.ActiveReports
{
    public abstract class ARControl : Component
    {
        public string Name { get; set; }
        public float Left { get; set; }
        public float Top { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public bool Visible { get; set; } = true;
        public object Tag { get; set; }
        public string DataField { get; set; }
        public Color BackColor { get; set; } = Color.Transparent;
        public Border Border { get; } = new Border();
        public Section Parent { get; internal set; }

        public PointF Location
        {
            get { return new PointF(Left, Top); }
            set { Left = value.X; Top = value.Y; }
        }

        public SizeF Size
        {
            get { return new SizeF(Width, Height); }
            set { Width = value.Width; Height = value.Height; }
        }

        public RectangleF Bounds => new RectangleF(Left, Top, Width, Height);

        /// <summary>Moves the control to the end of its section's controls, where it is drawn last (on top).</summary>
        public void BringToFront()
        {
            if (Parent != null && Parent.Controls.Remove(this))
            {
                Parent.Controls.Add(this);
            }
        }

        /// <summary>Takes the bound value of the current record (a DataField match).</summary>
        internal virtual void Bind(object value) { }
    }

    public abstract class TextControl : ARControl, ISupportInitialize
    {
        private Font font = new Font("Arial", 10f);

        public string Text { get; set; }
        public object Value { get; set; }
        public int Angle { get; set; }
        public string Style { get; set; }
        public bool MultiLine { get; set; } = true;
        public bool WordWrap { get; set; } = true;
        public Color ForeColor { get; set; } = Color.Black;
        public TextAlignment Alignment { get; set; }
        public VerticalTextAlignment VerticalAlignment { get; set; }
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }

        public Font Font
        {
            get { return font; }
            set { font = value ?? font; }
        }

        public void BeginInit() { }
        public void EndInit() { }

        internal override void Bind(object value)
        {
            Text = value == null ? null : Convert.ToString(value, System.Globalization.CultureInfo.CurrentCulture);
        }
    }

    public class Label : TextControl
    {
        public string HyperLink { get; set; }
    }

    public class TextBox : TextControl
    {
        public string OutputFormat { get; set; }
        public string DistinctField { get; set; }

        internal override void Bind(object value)
        {
            Value = value;
            if (value is IFormattable formattable && !string.IsNullOrEmpty(OutputFormat))
            {
                Text = formattable.ToString(OutputFormat, System.Globalization.CultureInfo.CurrentCulture);
            }
            else
            {
                base.Bind(value);
            }
        }
    }

    public class Shape : ARControl
    {
        public Color LineColor { get; set; } = Color.Black;
        public LineStyle LineStyle { get; set; } = LineStyle.Solid;
        public float LineWeight { get; set; } = 1f;
        public float RoundingRadius { get; set; }
        public ShapeType Style { get; set; }
    }

    public class Line : ARControl
    {
        public float X1 { get; set; }
        public float X2 { get; set; }
        public float Y1 { get; set; }
        public float Y2 { get; set; }
        public Color LineColor { get; set; } = Color.Black;
        public LineStyle LineStyle { get; set; } = LineStyle.Solid;
        public float LineWeight { get; set; } = 1f;
    }

    public class Picture : ARControl, ISupportInitialize
    {
        public Image Image { get; set; }
        public System.IO.Stream ImageData { get; set; }
        public SizeModes SizeMode { get; set; }
        public Color LineColor { get; set; } = Color.Black;
        public LineStyle LineStyle { get; set; } = LineStyle.Transparent;
        public float LineWeight { get; set; } = 1f;
        public string HyperLink { get; set; }

        public void BeginInit() { }
        public void EndInit() { }

        internal override void Bind(object value)
        {
            Image = value as Image;
        }
    }

    /// <summary>Holds a report that runs inside its parent report, each time the section holding it is formatted.</summary>
    public class SubReport : ARControl
    {
        public ActiveReport Report { get; set; }
        public string ReportName { get; set; }
        public bool CloseBorder { get; set; }
        public bool CanGrow { get; set; } = true;
        public bool CanShrink { get; set; }
    }
}

namespace DataDynamics.ActiveReports
{
    /// <summary>Hosts a Windows Forms control of the given type on a section.</summary>
    public class CustomControl : ARControl
    {
        public CustomControl(Type controlType)
        {
            Control = (System.Windows.Forms.Control)Activator.CreateInstance(controlType);
        }

        public System.Windows.Forms.Control Control { get; }
    }
}
