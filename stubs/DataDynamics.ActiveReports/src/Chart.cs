// Stand-in for the commercial ActiveReports reporting library, which no registry serves: the chart control of a
// report, holding chart areas with named axes, legends and series whose points are bound from arrays of values.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using DataDynamics.ActiveReports.Chart;
using DataDynamics.ActiveReports.Chart.Graphics;

namespace DataDynamics.ActiveReports
{
    public class ChartControl : ARControl, ISupportInitialize
    {
        public bool AutoRefresh { get; set; }
        public BackdropItem Backdrop { get; set; }
        public Chart.Border ChartBorder { get; set; }
        public ChartAreaCollection ChartAreas { get; } = new ChartAreaCollection();
        public LegendCollection Legends { get; } = new LegendCollection();
        public SeriesCollection Series { get; } = new SeriesCollection();
        public UIOptions UIOptions { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }
}

namespace DataDynamics.ActiveReports.Chart.Graphics
{
    public enum BackdropStyle { Transparent, Solid, Gradient, Pattern, Picture }
    public enum GradientType { Horizontal, Vertical, DiagonalForward, DiagonalBackward, Center }
    public enum PicturePutStyle { Tiled, Stretched, Centered }
    public enum Alignment { Center, Left, Right, Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight }

    public class Line
    {
        public Line() : this(Color.Black) { }
        public Line(Color color) : this(color, 1) { }
        public Line(Color color, int weight) : this(color, weight, LineStyle.Solid) { }

        public Line(Color color, int weight, LineStyle style)
        {
            Color = color;
            Weight = weight;
            Style = style;
        }

        public Color Color { get; set; }
        public int Weight { get; set; }
        public LineStyle Style { get; set; }
    }

    public class Backdrop
    {
        public Backdrop() { }
        public Backdrop(Color color) : this(BackdropStyle.Solid, color, color, GradientType.Vertical, HatchStyle.DottedGrid, null, PicturePutStyle.Stretched) { }
        public Backdrop(Color color, byte alpha) : this(Color.FromArgb(alpha, color)) { }
        public Backdrop(GradientType gradient, Color color, Color color2) : this(BackdropStyle.Gradient, color, color2, gradient, HatchStyle.DottedGrid, null, PicturePutStyle.Stretched) { }

        public Backdrop(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureStyle)
        {
            Style = style;
            Color = color;
            Color2 = color2;
            Gradient = gradient;
            Pattern = pattern;
            Picture = picture;
        }

        public BackdropStyle Style { get; set; }
        public Color Color { get; set; }
        public Color Color2 { get; set; }
        public GradientType Gradient { get; set; }
        public HatchStyle Pattern { get; set; }
        public Image Picture { get; set; }
    }

    public class FontInfo
    {
        public FontInfo(Color color, Font font) : this(color, font, 0f) { }

        public FontInfo(Color color, Font font, float angle)
        {
            Color = color;
            Font = font;
            Angle = angle;
        }

        public Color Color { get; set; }
        public Font Font { get; set; }
        public float Angle { get; set; }
    }

    public struct Point3d
    {
        public Point3d(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public float X { get; }
        public float Y { get; }
        public float Z { get; }
    }
}

namespace DataDynamics.ActiveReports.Chart
{
    using Graphics;

    public enum AntiAliasMode { None, Graphics, Text, All }
    public enum AxisType { Numerical, Categorical, Logarithmic }
    public enum LightType { Ambient, InfiniteDirectional, Point }
    public enum MarkerStyle { None, Square, Circle, Triangle, InvTriangle, Diamond, Cross }
    public enum ChartType { Bar2D, StackedBar, Line, Area, Pie, Scatter }
    public enum UIOptions { None, ForceHitTesting, UseNonHitTestingMode }

    public class BackdropItem : Backdrop
    {
        public BackdropItem() { }
        public BackdropItem(Color color, byte alpha) : base(color, alpha) { }

        public BackdropItem(BackdropStyle style, Color color, Color color2, GradientType gradient, HatchStyle pattern, Image picture, PicturePutStyle pictureStyle)
            : base(style, color, color2, gradient, pattern, picture, pictureStyle) { }
    }

    public class Border
    {
        public Border(Line line, int shadow, Color shadowColor)
        {
            Line = line;
            Shadow = shadow;
            ShadowColor = shadowColor;
        }

        public Line Line { get; set; }
        public int Shadow { get; set; }
        public Color ShadowColor { get; set; }
    }

    public class Tick
    {
        public Tick(Line line, Line gridLine, int step, float length, bool visible)
        {
            Line = line;
            GridLine = gridLine;
            Step = step;
            Length = length;
            Visible = visible;
        }

        public Line Line { get; }
        public Line GridLine { get; }
        public int Step { get; }
        public float Length { get; }
        public bool Visible { get; }
    }

    public abstract class AxisBase
    {
        public string Name { get; set; }
        public AxisType AxisType { get; set; }
        public FontInfo LabelFont { get; set; }
        public int LabelsGap { get; set; }
        public bool LabelsVisible { get; set; } = true;
        public Line Line { get; set; }
        public Tick MajorTick { get; set; }
        public Tick MinorTick { get; set; }
        public double Max { get; set; }
        public double Min { get; set; }
        public float Position { get; set; }
        public int TickOffset { get; set; }
        public string Title { get; set; }
        public FontInfo TitleFont { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class Axis : AxisBase { }

    /// <summary>The axes of a chart area, found by name; axes added without one get the default names by position.</summary>
    public class AxesCollection : List<AxisBase>
    {
        private static readonly string[] DefaultNames = { "AxisX", "SecondaryX", "AxisY", "AxisZ", "SecondaryY" };

        public AxisBase this[string name] => Find(a => a.Name == name);

        public new void AddRange(IEnumerable<AxisBase> axes)
        {
            foreach (AxisBase axis in axes)
            {
                if (string.IsNullOrEmpty(axis.Name) && Count < DefaultNames.Length)
                {
                    axis.Name = DefaultNames[Count];
                }
                Add(axis);
            }
        }
    }

    public class Light
    {
        public Light(Point3d source, LightType type, float ambient)
        {
            Source = source;
            Type = type;
            Ambient = ambient;
        }

        public Point3d Source { get; }
        public LightType Type { get; }
        public float Ambient { get; }
    }

    public class PlaneItem
    {
        public PlaneItem(Backdrop backdrop)
        {
            Backdrop = backdrop;
        }

        public Backdrop Backdrop { get; }
    }

    public class ChartArea
    {
        public string Name { get; set; }
        public AntiAliasMode AntiAliasMode { get; set; }
        public AxesCollection Axes { get; } = new AxesCollection();
        public BackdropItem Backdrop { get; set; }
        public Border Border { get; set; }
        public Light Light { get; set; }
        public PlaneItem WallXY { get; set; }
    }

    public class ChartAreaCollection : List<ChartArea> { }

    public class Title
    {
        public Backdrop Backdrop { get; set; }
        public Border Border { get; set; }
        public ChartArea DockArea { get; set; }
        public FontInfo Font { get; set; }
        public string Name { get; set; }
        public string Text { get; set; }
    }

    public class GridLayout
    {
        public GridLayout(int rows, int columns)
        {
            Rows = rows;
            Columns = columns;
        }

        public int Rows { get; }
        public int Columns { get; }
    }

    public class Legend
    {
        public Alignment Alignment { get; set; }
        public BackdropItem Backdrop { get; set; }
        public Border Border { get; set; }
        public ChartArea DockArea { get; set; }
        public Title Footer { get; set; }
        public Title Header { get; set; }
        public GridLayout GridLayout { get; set; }
        public FontInfo LabelsFont { get; set; }
        public int MarginX { get; set; }
        public int MarginY { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class LegendCollection : List<Legend> { }

    public class KeyValuePair
    {
        public KeyValuePair(string key, object value)
        {
            Key = key;
            Value = value;
        }

        public string Key { get; }
        public object Value { get; }
    }

    public class CustomProperties : Dictionary<string, object>
    {
        public CustomProperties(KeyValuePair[] pairs)
        {
            foreach (KeyValuePair pair in pairs)
            {
                this[pair.Key] = pair.Value;
            }
        }
    }

    public class LabelInfo
    {
        public LabelInfo(Line line, Backdrop backdrop, FontInfo font, string text, Alignment alignment)
        {
            Line = line;
            Backdrop = backdrop;
            Font = font;
            Text = text;
            Alignment = alignment;
        }

        public Line Line { get; }
        public Backdrop Backdrop { get; }
        public FontInfo Font { get; }
        public string Text { get; }
        public Alignment Alignment { get; }
    }

    public class Marker
    {
        public int Size { get; set; }
        public MarkerStyle Style { get; set; }
        public Line Line { get; set; }
        public LabelInfo Label { get; set; }
    }

    public class DataPoint
    {
        public DataPoint(double[] yValues)
        {
            YValues = yValues;
        }

        public double[] YValues { get; }
        public Marker Marker { get; set; }
    }

    public class DataPointCollection : List<DataPoint>
    {
        /// <summary>Replaces the points by one point per index of the value arrays, each with the Y values at that index.</summary>
        public void DataBindY(double[][] values)
        {
            Clear();
            int count = values.Length == 0 ? 0 : values[0].Length;
            for (int i = 0; i < count; i++)
            {
                var y = new double[values.Length];
                for (int v = 0; v < values.Length; v++)
                {
                    y[v] = values[v][i];
                }
                Add(new DataPoint(y));
            }
        }
    }

    public class Series
    {
        public AxisBase AxisX { get; set; }
        public AxisBase AxisY { get; set; }
        public BackdropItem Backdrop { get; set; }
        public ChartArea ChartArea { get; set; }
        public Legend Legend { get; set; }
        public string LegendText { get; set; }
        public string Name { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
        public CustomProperties Properties { get; set; }
        public ChartType Type { get; set; }
        public string ValueMembersY { get; set; }
        public string ValueMemberX { get; set; }
    }

    public class SeriesCollection : List<Series> { }
}
