using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// Host panel that slides its first child control in or out, showing a snapshot bitmap of that
	/// child while the animation runs.
	/// </summary>
	public class AnimationControlHost : DoubleBufferedPanel
	{
		[System.Runtime.InteropServices.DllImportAttribute("User32.dll", EntryPoint = "PrintWindow")]
		private static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint flags);

		public AnimationControlHost()
		{
			this.CheckOSVersion();
			_Animator = new ControlAnimator(this);
			_Animator.AnimationComplete += this.Animator_AnimationComplete;
		}

		int _AnimationMilliseconds = 250;
		public int AnimationMilliseconds
		{
			get
			{
				return _AnimationMilliseconds;
			}
			set
			{
				_AnimationMilliseconds = value;
			}
		}

		private bool _UseBitmap = true;
		/// <summary>
		/// Turns off the snapshot bitmap when the OS version is 5.0; SetVisible then animates
		/// without capturing the child.
		/// </summary>
		private void CheckOSVersion()
		{
			OperatingSystem os = Environment.OSVersion;
			if (os.Version.Major == 5 && os.Version.Minor == 0)
			{
				_UseBitmap = false;
			}
		}

		readonly ControlAnimator _Animator;

		bool _Animating = false;

		/// <summary>
		/// Sets whether or not the child control is visible,
		/// using a slide/animation effect.  The control is
		/// animated between the current boundaries,
		/// and a bounds with the same left/width but with
		/// height==0.
		/// </summary>
		public void SetVisible(bool visible)
		{
			this.SetVisible(visible, AnchorStyles.Bottom);
		}

		/// <summary>
		/// Sets whether or not the child control is visible,
		/// using a slide/animation effect.  The control is animated
		/// from its current location to an initial
		/// or a final location.  The initial/final
		/// location is calculated based on the anchorStyle
		/// parameter, which determines which side
		/// of the control remains in its original location.
		/// </summary>
		public void SetVisible(bool visible, AnchorStyles anchorStyle)
		{
			// Set before the animation starts so OnLayout stops snapping the child back to the
			// client area while its bounds are being animated.
			_Animating = true;

			if (_UseBitmap && this.Controls.Count > 0)
			{
				// The host and child must be visible for PrintWindow to capture the child; both
				// states are put back once the capture is done.
				bool cur = this.Visible;
				this.Visible = true;
				this.Controls[0].Visible = true;
				// The bitmap is twice the child's width and height; OnPaint clips it to the client
				// area.
				_Bitmap = new Bitmap(this.Controls[0].Width * 2, this.Controls[0].Height * 2);
				using (Graphics g = Graphics.FromImage(_Bitmap))
				{
					bool	success = PrintWindow(this.Controls[0].Handle, g.GetHdc(),  0);
				}
				// The child stays hidden while the bitmap is painted in its place;
				// Animator_AnimationComplete shows it again.
				this.Controls[0].Visible = false;
				this.Visible = cur;
			}
			
			_Animator.SetVisible(visible, TimeSpan.FromMilliseconds(this.AnimationMilliseconds), anchorStyle);
		}

		/// <summary>
		/// Drops the snapshot and shows the child again, so OnLayout fits it to the client area
		/// once more.
		/// </summary>
		void Animator_AnimationComplete(object sender, EventArgs e)
		{
			_Animating = false;
			if (_Bitmap != null)
			{
				_Bitmap.Dispose();
				_Bitmap = null;
			}
			if (this.Controls.Count > 0)
				this.Controls[0].Visible = true;
		}

		protected override void OnLayout(LayoutEventArgs levent)
		{
			// Only the first child is sized to fill the panel; other children are not laid out
			// here.
			if (!_Animating && this.Controls.Count > 0)
				this.Controls[0].Bounds = this.ClientRectangle;
		}

		Bitmap _Bitmap;
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			if (_Bitmap != null)
				e.Graphics.DrawImageUnscaledAndClipped(_Bitmap, this.ClientRectangle);
		}
	}
}
