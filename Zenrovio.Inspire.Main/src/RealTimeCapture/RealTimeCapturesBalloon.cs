/*
 * Shows a balloon that follows its anchor control and lists real-time captures in a curves panel
 * bound to the display manager's capture manager. Show rebuilds the layout while layout is
 * suspended, then lets the base class display it.
 */
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main.RealTimeCapture
{
    public partial class RealTimeCapturesBalloon : RealTimeBalloonBase
    {
        const int SingleCapturePanelSize = 26;

        public RealTimeCapturesBalloon()
        {
            InitializeComponent();
        }

        public override void Show(Control anchorToControl)
        {
            this.SuspendLayout();

            this.ResetLayout();

            AnchorOffset = 58;
            MoveWithTarget = true;
            // Each capture row is SingleCapturePanelSize, 26, high.
            this.realTimeCaptureCurvesPanel.Initialize(this.RealTimeDisplayManager.RealTimeCaptureManager, SingleCapturePanelSize, true, BorderStyle.None);
            realTimeCaptureCurvesPanel.Height = realTimeCaptureCurvesPanel.NonListRequiredHeight + 78;
            realTimeCaptureCurvesPanel.Width = 213;
            GetPath(true);

            this.ResumeLayout();
            base.Show(anchorToControl);
        }
    }
}
