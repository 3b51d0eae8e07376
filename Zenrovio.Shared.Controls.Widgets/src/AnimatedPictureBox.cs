using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zenrovio.Shared.Controls.Widgets
{
	/// <summary>
	/// A picture box that shows a sequence of frames one after the other while <see cref="Animate"/> is on.
	/// </summary>
	public class AnimatedPictureBox : PictureBox
	{
		/// <summary>
		/// Time each frame stays on screen until <see cref="Framerate"/> is set: ten frames a second.
		/// </summary>
		private const int FrameMilliseconds = 100;

		private readonly Timer frameTimer = new Timer();
		private Image[] images;
		private int frameIndex;
		private bool animate;

		public AnimatedPictureBox()
		{
			frameTimer.Interval = FrameMilliseconds;
			frameTimer.Tick += new EventHandler(FrameTimer_Tick);
		}

		/// <summary>
		/// The frames; setting them shows the first one (null or empty shows nothing).
		/// </summary>
		public Image[] Images
		{
			get { return images; }
			set
			{
				images = value;
				frameIndex = 0;
				this.Image = (images != null && images.Length > 0) ? images[0] : null;
				UpdateTimer();
			}
		}

		/// <summary>
		/// Whether the frames are played; the sequence starts again after the last frame.
		/// </summary>
		public bool Animate
		{
			get { return animate; }
			set
			{
				animate = value;
				UpdateTimer();
			}
		}

		/// <summary>
		/// Frames shown per second while animating.
		/// </summary>
		public int Framerate
		{
			get { return 1000 / frameTimer.Interval; }
			set { frameTimer.Interval = Math.Max(1, 1000 / Math.Max(1, value)); }
		}

		/// <summary>
		/// When true the background is not painted before the frame, so what lies behind a transparent frame stays.
		/// </summary>
		public bool NoPaintBackground { get; set; }

		/// <summary>
		/// Raised on each tick of the animation, before the next frame is shown.
		/// </summary>
		public event EventHandler PreImageUpdate;

		protected override void OnPaintBackground(PaintEventArgs pevent)
		{
			if (!NoPaintBackground)
			{
				base.OnPaintBackground(pevent);
			}
		}

		private void UpdateTimer()
		{
			// One frame or none needs no timer.
			frameTimer.Enabled = animate && images != null && images.Length > 1;
		}

		private void FrameTimer_Tick(object sender, EventArgs e)
		{
			PreImageUpdate?.Invoke(this, EventArgs.Empty);
			if (images == null || images.Length == 0)
				return;
			frameIndex = (frameIndex + 1) % images.Length;
			this.Image = images[frameIndex];
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				frameTimer.Dispose();
			base.Dispose(disposing);
		}
	}
}
