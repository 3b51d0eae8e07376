// Showing a balloon at a control or a place, and following the control it points at (Zenrovio.Inspire.Main's real-time, sound-view and
// legend balloons, the list-box balloon mediator and InspireView).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.BalloonWindow
{
    public partial class BalloonWindow
    {
        private bool moveWithTarget = true;
        private Control trackedControl;
        private Form trackedForm;

        /// <summary>Makes the application's window the owner of every balloon shown (set once by the host).</summary>
        public static Action<Form> SetOwner { get; set; }

        /// <summary>While true (the application's window is being deactivated), balloons do not follow their targets.</summary>
        public static bool SuspendLayoutTracking { get; set; }

        /// <summary>When true, a balloon shown at a control follows it as the control or its window moves or resizes.</summary>
        public bool MoveWithTarget
        {
            get { return this.moveWithTarget; }
            set
            {
                this.moveWithTarget = value;
                if (!value)
                {
                    this.StopTracking();
                }
            }
        }

        /// <summary>True while the balloon follows the control it was shown at.</summary>
        public bool IsTracking
        {
            get { return this.trackedControl != null; }
        }

        /// <summary>The outline of body and tail, without changing the window's region.</summary>
        public GraphicsPath GetPath()
        {
            return this.GetPath(false);
        }

        /// <summary>Shows the balloon with its tip at the control (see MoveAnchorTo).</summary>
        public virtual void Show(Control anchorToControl)
        {
            if (!this.MoveAnchorTo(anchorToControl))
            {
                return;
            }
            this.ShowBalloon();
            if (this.moveWithTarget)
            {
                this.StartTracking(anchorToControl);
            }
        }

        /// <summary>Shows the balloon with its upper-left corner at the rectangle's location (screen coordinates).</summary>
        public void Show(Rectangle anchorRectangle)
        {
            this.StopTracking();
            this.Location = anchorRectangle.Location;
            this.ShowBalloon();
        }

        private void ShowBalloon()
        {
            if (SetOwner != null && this.Owner == null)
            {
                SetOwner(this);
            }
            this.Show();
        }

        private void StartTracking(Control control)
        {
            this.StopTracking();
            this.trackedControl = control;
            this.trackedForm = control.FindForm();
            control.Move += this.Tracked_Changed;
            control.SizeChanged += this.Tracked_Changed;
            if (this.trackedForm != null)
            {
                this.trackedForm.Move += this.Tracked_Changed;
                this.trackedForm.SizeChanged += this.Tracked_Changed;
            }
        }

        private void StopTracking()
        {
            if (this.trackedControl != null)
            {
                this.trackedControl.Move -= this.Tracked_Changed;
                this.trackedControl.SizeChanged -= this.Tracked_Changed;
            }
            if (this.trackedForm != null)
            {
                this.trackedForm.Move -= this.Tracked_Changed;
                this.trackedForm.SizeChanged -= this.Tracked_Changed;
            }
            this.trackedControl = null;
            this.trackedForm = null;
        }

        private void Tracked_Changed(object sender, EventArgs e)
        {
            if (!SuspendLayoutTracking && this.Visible && this.trackedControl != null)
            {
                this.MoveAnchorTo(this.trackedControl);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            this.StopTracking();
            base.OnClosed(e);
        }
    }
}
