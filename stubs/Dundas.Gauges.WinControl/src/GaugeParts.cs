// Stand-in for the Dundas gauge library for Windows Forms, which no registry serves: the gauge parts its callers set up.
using System.Collections.ObjectModel;
using System.Drawing;

namespace Dundas.Gauges.WinControl
{
    public enum BackFrameShape { Rectangular, Circular, AutoShape }
    public enum BackFrameStyle { None }
    public enum GaugeOrientation { Horizontal, Vertical }
    public enum GradientType { None, LeftRight, VerticalCenter }
    public enum RangeGradientType { None }
    public enum Placement { Inside, Cross, Outside }
    public enum MarkerStyle { None, Triangle, Rectangle, Wedge, Trapezoid }
    public enum ResizeMode { AutoFit }
    public enum ThermometerStyle { Flask }
    public enum FontUnit { Default }

    /// <summary>A marker points at its value; a thermometer fills the scale from its minimum up to its value.</summary>
    public enum LinearPointerType { Marker, Thermometer }

    /// <summary>Items kept in order and found by name.</summary>
    public class NamedCollection<T> : Collection<T> where T : NamedElement
    {
        public T this[string name]
        {
            get
            {
                foreach (T item in this)
                {
                    if (item.Name == name)
                    {
                        return item;
                    }
                }
                return null;
            }
        }
    }

    public abstract class NamedElement
    {
        public string Name { get; set; }
    }

    public class BackFrame
    {
        public BackFrameShape FrameShape { get; set; }
        public BackFrameStyle FrameStyle { get; set; }
        public float FrameWidth { get; set; }
    }

    public class GaugeLocation
    {
        public float X { get; set; }
        public float Y { get; set; }
    }

    /// <summary>Width and height in percent of the container.</summary>
    public class GaugeSize
    {
        public float Width { get; set; } = 100F;
        public float Height { get; set; } = 100F;
    }

    public class TickMark
    {
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
        public float DistanceFromScale { get; set; }
        public bool EnableGradient { get; set; }
        public Color FillColor { get; set; }
        public double Interval { get; set; }
        public float Length { get; set; }
        public MarkerStyle Shape { get; set; }
        public bool Visible { get; set; } = true;
        public float Width { get; set; }
    }

    public class LabelStyle
    {
        public bool Visible { get; set; } = true;
    }

    public class SpecialPosition
    {
        public int BorderWidth { get; set; }
    }

    public class InputValue : NamedElement
    {
    }

    public abstract class PointerBase : NamedElement
    {
        internal GaugeContainer Owner;
        private double value;

        public double Value
        {
            get { return value; }
            set
            {
                this.value = value;
                if (Owner != null)
                {
                    Owner.Invalidate();
                }
            }
        }
    }

    public class LinearPointer : PointerBase
    {
        public int BorderWidth { get; set; }
        public float DistanceFromScale { get; set; }
        public Color FillColor { get; set; }
        public GradientType FillGradientType { get; set; }
        public float MarkerLength { get; set; }
        public float ShadowOffset { get; set; }
        public Color ThermometerBackColor { get; set; }
        public Color ThermometerBackGradientEndColor { get; set; }
        public float Width { get; set; }
        public Color FillGradientEndColor { get; set; }
        public MarkerStyle MarkerStyle { get; set; }
        /// <summary>The scale the pointer is drawn along; the gauge's first scale when none is named.</summary>
        public string ScaleName { get; set; }
        public float ThermometerBulbOffset { get; set; }
        public float ThermometerBulbSize { get; set; }
        public ThermometerStyle ThermometerStyle { get; set; }
        public LinearPointerType Type { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class LinearRange : NamedElement
    {
        public Color BorderColor { get; set; }
        public float DistanceFromScale { get; set; }
        public double StartValue { get; set; }
        public double EndValue { get; set; }
        public float StartWidth { get; set; }
        public float EndWidth { get; set; }
        public Color FillColor { get; set; }
        public RangeGradientType FillGradientType { get; set; }
        public Placement Placement { get; set; }
    }

    public class CustomLabel : NamedElement
    {
        public TickMark TickMarkStyle { get; } = new TickMark();
        public double Value { get; set; }
        public float DistanceFromScale { get; set; }
        public Font Font { get; set; }
        public FontUnit FontUnit { get; set; }
        public string Text { get; set; }
    }

    /// <summary>A text placed in percent of its parent gauge ("LinearGauges.name") or of the container.</summary>
    public class GaugeLabel : NamedElement
    {
        public Color BackColor { get; set; }
        public Color BackGradientEndColor { get; set; }
        public Font Font { get; set; }
        public GaugeLocation Location { get; } = new GaugeLocation();
        public string Parent { get; set; }
        public ResizeMode ResizeMode { get; set; }
        public GaugeSize Size { get; } = new GaugeSize();
        public string Text { get; set; }
        public ContentAlignment TextAlignment { get; set; }
    }

    public class LinearScale : NamedElement
    {
        public NamedCollection<CustomLabel> CustomLabels { get; } = new NamedCollection<CustomLabel>();
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public TickMark MajorTickMark { get; } = new TickMark();
        public TickMark MinorTickMark { get; } = new TickMark();
        public SpecialPosition MinimumPin { get; } = new SpecialPosition();
        public double Minimum { get; set; }
        public double Maximum { get; set; } = 100D;
        /// <summary>Space left free before and after the scale, in percent of the gauge's length.</summary>
        public float StartMargin { get; set; }
        public float EndMargin { get; set; }
        public float Width { get; set; }
        /// <summary>Where the scale runs across the gauge, in percent of its thickness.</summary>
        public float Position { get; set; }
        /// <summary>Values grow from the far end of the scale.</summary>
        public bool Reversed { get; set; }
        public float ShadowOffset { get; set; }
        public bool TickMarksOnTop { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class LinearGauge : NamedElement
    {
        public BackFrame BackFrame { get; } = new BackFrame();
        public GaugeLocation Location { get; } = new GaugeLocation();
        public GaugeSize Size { get; } = new GaugeSize();
        public GaugeOrientation Orientation { get; set; }
        public NamedCollection<LinearPointer> Pointers { get; } = new NamedCollection<LinearPointer>();
        public NamedCollection<LinearRange> Ranges { get; } = new NamedCollection<LinearRange>();
        public NamedCollection<LinearScale> Scales { get; } = new NamedCollection<LinearScale>();
    }
}
