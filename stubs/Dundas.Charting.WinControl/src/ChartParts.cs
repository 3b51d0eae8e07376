// Stand-in for the Dundas chart library for Windows Forms, which no registry serves: the chart areas, legends, series and data points that Zenrovio.Inspire.Main's data-logging charts set up; they hold what they are given.
using System.Collections.ObjectModel;
using System.Drawing;

namespace Dundas.Charting.WinControl
{
    public enum AreaAlignOrientation { All }

    public enum ChartColorPalette { None }

    public enum GradientType { Center, VerticalCenter }

    public enum ChartValueTypes { UInt }

    public enum ChartElementType { Nothing, DataPoint }

    /// <summary>A position in percent of the containing element; Auto takes the whole element.</summary>
    public class ElementPosition
    {
        public bool Auto { get; set; } = true;
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }

        /// <summary>This position inside the given rectangle.</summary>
        public RectangleF Within(RectangleF outer)
        {
            return Auto ? outer : new RectangleF(outer.X + outer.Width * X / 100F, outer.Y + outer.Height * Y / 100F, outer.Width * Width / 100F, outer.Height * Height / 100F);
        }
    }

    public class LabelStyle
    {
        public Font Font { get; set; }
    }

    public class Grid
    {
        public bool Enabled { get; set; } = true;
    }

    public class Axis
    {
        public Color InterlacedColor { get; set; }
        public LabelStyle LabelStyle { get; } = new LabelStyle();
        public bool LabelsAutoFit { get; set; } = true;
        public int LineWidth { get; set; } = 1;
        public Grid MajorGrid { get; } = new Grid();
        public string Title { get; set; }
        public Font TitleFont { get; set; }

        /// <summary>The axis ends; NaN lets the data decide.</summary>
        public double Maximum { get; set; } = double.NaN;
        public double Minimum { get; set; } = double.NaN;
    }

    public class ChartArea
    {
        public string Name { get; set; }
        public AreaAlignOrientation AlignOrientation { get; set; }
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public ElementPosition Position { get; } = new ElementPosition();
        public ElementPosition InnerPlotPosition { get; } = new ElementPosition();
    }

    public class Legend
    {
        public string Name { get; set; }
        public bool Enabled { get; set; } = true;
        public Color BackColor { get; set; }
        public Color BorderColor { get; set; }
        public int BorderWidth { get; set; }
    }

    public class DataPoint
    {
        public DataPoint(double xValue, double yValue)
        {
            YValues = new[] { yValue };
        }

        public double[] YValues { get; set; }
        public Color Color { get; set; }
        public Color BackGradientEndColor { get; set; }
        public GradientType BackGradientType { get; set; }
        public Font Font { get; set; }
        public string ToolTip { get; set; }
        public string CustomAttributes { get; set; }
        public string LabelFormat { get; set; }
        public bool ShowLabelAsValue { get; set; }

        public double GetValueY(int index)
        {
            return YValues[index];
        }

        public void SetValueY(double value)
        {
            YValues[0] = value;
        }

        public void SetValueY(int index, double value)
        {
            YValues[index] = value;
        }
    }

    public class Series
    {
        public string Name { get; set; }

        /// <summary>How the points are drawn: "Pie" or, by default, "Column".</summary>
        public string ChartType { get; set; } = "Column";
        public Collection<DataPoint> Points { get; } = new Collection<DataPoint>();
        public Color Color { get; set; }
        public Color BorderColor { get; set; }
        public Color BackGradientEndColor { get; set; }
        public GradientType BackGradientType { get; set; }
        public Color ShadowColor { get; set; }
        public int ShadowOffset { get; set; }
        public string CustomAttributes { get; set; }
        public Font Font { get; set; }
        public int LabelBorderWidth { get; set; }
        public string LabelFormat { get; set; }
        public bool XValueIndexed { get; set; }
        public ChartValueTypes XValueType { get; set; }
        public ChartValueTypes YValueType { get; set; }
    }

    public class HitTestResult
    {
        public HitTestResult(ChartElementType chartElementType, int pointIndex)
        {
            ChartElementType = chartElementType;
            PointIndex = pointIndex;
        }

        public ChartElementType ChartElementType { get; }
        public int PointIndex { get; }
    }
}
