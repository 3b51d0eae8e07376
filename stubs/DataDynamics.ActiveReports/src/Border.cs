// Stand-in for the commercial ActiveReports reporting library, which no registry serves: a control's four border lines.
using System.Drawing;

namespace DataDynamics.ActiveReports
{
    public class Border
    {
        public Color BottomColor { get; set; } = Color.Black;
        public BorderLineStyle BottomStyle { get; set; }
        public Color LeftColor { get; set; } = Color.Black;
        public BorderLineStyle LeftStyle { get; set; }
        public Color RightColor { get; set; } = Color.Black;
        public BorderLineStyle RightStyle { get; set; }
        public Color TopColor { get; set; } = Color.Black;
        public BorderLineStyle TopStyle { get; set; }

        /// <summary>Sets the colour of all four lines.</summary>
        public Color Color
        {
            set { BottomColor = LeftColor = RightColor = TopColor = value; }
        }
    }
}
