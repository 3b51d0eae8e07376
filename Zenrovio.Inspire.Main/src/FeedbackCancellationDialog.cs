using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Main.Directors;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Dialog hosting the feedback cancellation view.
	/// </summary>
	public class FeedbackCancellationDialog : ShellFormView
	{
		private System.ComponentModel.Container components = null;
		private bool _Initialized = false;
		private ActiveFeedbackInterceptFormDirector _Director;
		private bool isOkayToClose;

		public FeedbackCancellationDialog() : base()
		{
			// All painting happens in OnPaint into a back buffer, so the gradient is drawn in one
			// pass without the background being erased first.
			SetStyle(
				ControlStyles.UserPaint 
				| ControlStyles.AllPaintingInWmPaint 
				| ControlStyles.DoubleBuffer, true);

			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			MaximizeBox = false;
			MinimizeBox = false;
			// With no control box the title bar offers no close. Together with the Closing
			// handler, this leaves the director's close button as the only way out.
			ControlBox = false;
			ShowInTaskbar = false;
			FormBorderStyle = FormBorderStyle.FixedDialog;

			Closing += new System.ComponentModel.CancelEventHandler(this.FeedbackCancellationDialog_Closing);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();

			this.Location   = new System.Drawing.Point(45,  115);
			this.Size       = new System.Drawing.Size(300, 300);
			
			this.Text = UITranslator.GetString(InspireStringEnums.InspireStringKeys.dlgFdLESS_Test);
		}

		/// <summary>
		/// base.OnPaint is not called, so handlers attached to the Paint event are never raised.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Control baseControl = this;

			// Only do this if we're at one of these base controls.
			if (baseControl != null 
				&& baseControl.Width > 0
				&& baseControl.Height > 0)
			{
				LinearGradientBrush lgBrush = new LinearGradientBrush(baseControl.ClientRectangle, 
					ColorTheme.GetColor(ThemeColor.MainFormGradientUpperLeft), 
					ColorTheme.GetColor(ThemeColor.MainFormGradientBottomRight), 
					LinearGradientMode.Vertical);

				// Fill the rect and we're done
				e.Graphics.FillRectangle(lgBrush, this.ClientRectangle);

				// Manually dispose
				lgBrush.Dispose();
			}
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged (e);

			// OnVisibleChanged fires on every show and hide. The flag ensures the director is
			// created and wired up only once.
			if (_Initialized)
				return;

			if (!DesignMode)
			{
				_Director = new ActiveFeedbackInterceptFormDirector(this);
				this.ClientSize = _Director.OptimalInitialCanvasSize;
				_Director.Show();
				_Director.CloseButtonClicked += new EventHandler(CloseButton_Click);
				// If the content view changes, because of a language change,
				// we need to resize the dialog.
				_Director.ViewChanged += new EventHandler(this.AFIViewChanged);
			}

			_Initialized = true;
		}

		private void CloseButton_Click(object sender, EventArgs e)
		{
			// The flag must be set before Close, or the Closing handler cancels the close.
			isOkayToClose = true;
			Close();
			_Director.Hide();
		}

		private void AFIViewChanged(object sender, EventArgs e)
		{
			this.ClientSize = _Director.OptimalInitialCanvasSize;
		}

		private void FeedbackCancellationDialog_Closing(object sender, CancelEventArgs e)
		{
			if(!this.isOkayToClose)
			{
				// Every close request other than the director's close button is cancelled,
				// including Alt+F4.
				e.Cancel = true;
			}
		}
	}
}
