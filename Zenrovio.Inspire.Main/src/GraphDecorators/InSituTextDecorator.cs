/*
 * Writes a translated in-situ label above the top-right corner of the plot area after each graph
 * paint, when the graphing data marks the audiogram as in situ. The text uses the graph title's
 * font and the trim colour for this side. A flag makes Decorate and UnDecorate idempotent, so the
 * paint handler is hooked at most once.
 */
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main.GraphDecorators
{
    public class InSituTextDecorator : GraphDecoratorBase
    {
        /// <summary>
        /// True while the PostPaint handler is hooked.
        /// </summary>
        private bool _IsDecorated;

        public InSituTextDecorator(IGraphingData graphingData, Side side, Graphing.GraphControl.GraphControl graphControl)
            : base(graphingData, side, graphControl)
        {
        }

        protected override void Decorate()
        {
            // A repeated Decorate must not hook PostPaint a second time, which would draw the
            // label twice.
            if (_IsDecorated)
            {
                return;
            }

            _IsDecorated = true;

            base.Decorate();
            GraphControl.PostPaint += GraphControl_PostPaint;
        }

        protected override void UnDecorate()
        {
            // Without the flag, an undecorated graph would still call base.UnDecorate.
            if (!_IsDecorated)
            {
                return;
            }

            _IsDecorated = false;
            GraphControl.PostPaint -= GraphControl_PostPaint;
            base.UnDecorate();
        }

        private void GraphControl_PostPaint(object sender, PaintEventArgs e)
        {
            if (GraphingData.IsAudiogramInSitu)
            {
                // Right uses the right trim colour; every other side, including Both, uses the
                // left one.
                using (Brush brush = new SolidBrush(Side == Side.Right
                                                    ? ColorTheme.GetColor(ThemeColor.Trim_right)
                                                    : ColorTheme.GetColor(ThemeColor.Trim_left)))
                {
                    e.Graphics.TextRenderingHint = TextRenderingHint.AntiAlias;

                    RectangleF plotRegion = GraphControl.GraphRectangle;
                    string text = UITranslator.GetString(InspireStringKeys.InSitu);

                    SizeF stringSize = e.Graphics.MeasureString(text, GraphControl.Title.Font);
                    // The text's right edge lines up with the plot's right edge and its bottom
                    // with the plot's top. For example, a plot at left 50, top 30, width 400 with
                    // text 40×12 gives (410, 18).
                    PointF textTopLeft = new PointF(
                        plotRegion.Width - stringSize.Width + plotRegion.Left,
                        plotRegion.Top - stringSize.Height);

                    e.Graphics.DrawString(text, GraphControl.Title.Font, brush, textTopLeft);
                }
            }
        }
    }
}
