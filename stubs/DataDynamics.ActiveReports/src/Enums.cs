// Stand-in for the commercial ActiveReports reporting library, which no registry serves: its layout enums.
namespace DataDynamics.ActiveReports
{
    public enum BorderLineStyle { None, Solid, Dash, Dot, DashDot, DashDotDot, Double, ThickSolid, ThickDash, ThickDot, ThickDashDot, ThickDashDotDot, ThickDouble }
    public enum TextAlignment { Left, Center, Right, Justify }
    public enum VerticalTextAlignment { Top, Middle, Bottom, Center = Middle }
    public enum ShapeType { Rectangle, Ellipse, RoundRect }
    public enum SizeModes { Clip, Stretch, Zoom }
    public enum RepeatStyle { None, OnPage, All, OnColumn, OnPageIncludeNoDetail }
    public enum GroupKeepTogether { None, FirstDetail, All }
    public enum NewPage { None, Before, After, BeforeAfter }
    public enum LineStyle { Transparent, Solid, Dash, Dot, DashDot, DashDotDot, Double, None = Transparent }
    public enum ColumnDirection { DownAcross, AcrossDown }
}
