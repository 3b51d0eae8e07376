/*
 * Shows a balloon that stacks an acoustic options control above a change-receivers control, and
 * wraps it with the logic for one side's acoustic plumbing. The wrapper lazily builds one
 * controller per child control from the side's AcousticPlumbingSideManager. When the balloon is
 * created, it hands each controller its control. It can be paired with a buddy wrapper, so focus
 * in either balloon keeps both open and closing one closes the other. On a receiver change it
 * navigates views and closes the balloons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Zenrovio.Shared.Controls.BalloonWindow;
using System.Drawing;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Hia.Audiology;
namespace Zenrovio.Inspire.Main.AcousticPlumbing {
	/// <summary>
	/// Lays out its two child controls in a one-column, two-row auto-sizing table with 5 pixels of
	/// padding. The internal properties expose those controls so the wrapper's controllers can
	/// populate them.
	/// </summary>
	public class AcousticPlumbingSelectionBalloon : OutlinedGradientBalloonBase {
		private System.ComponentModel.IContainer components;
		private Zenrovio.Inspire.Main.AcousticPlumbing.AcousticOptionsControl acousticOptionsControl;
		private Zenrovio.Inspire.Main.AcousticPlumbing.ChangeReceiversControl changeReceiversControl1;
		private Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel MainTableLayoutPanel;

		public AcousticPlumbingSelectionBalloon() {
			this.InitializeComponent();
		}

		internal Zenrovio.Inspire.Main.AcousticPlumbing.AcousticOptionsControl AcousticOptionsControl {
			get { return acousticOptionsControl; }
		}

		internal Zenrovio.Inspire.Main.AcousticPlumbing.ChangeReceiversControl ChangeReceiversControl {
			get { return changeReceiversControl1; }
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.acousticOptionsControl = new Zenrovio.Inspire.Main.AcousticPlumbing.AcousticOptionsControl();
			this.changeReceiversControl1 = new Zenrovio.Inspire.Main.AcousticPlumbing.ChangeReceiversControl();
			this.MainTableLayoutPanel = new Zenrovio.Shared.Controls.Widgets.DoubleBufferedTableLayoutPanel();
			this.MainTableLayoutPanel.SuspendLayout();
			this.SuspendLayout();

			this.acousticOptionsControl.AutoSize = true;
			this.acousticOptionsControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.acousticOptionsControl.BackColor = System.Drawing.Color.Transparent;
			this.acousticOptionsControl.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
			this.acousticOptionsControl.Location = new System.Drawing.Point(5, 5);
			this.acousticOptionsControl.Margin = new System.Windows.Forms.Padding(0);
			this.acousticOptionsControl.Name = "acousticOptionsControl";
			this.acousticOptionsControl.Size = new System.Drawing.Size(266, 93);
			this.acousticOptionsControl.TabIndex = 1;

			this.changeReceiversControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.changeReceiversControl1.BackColor = System.Drawing.Color.Transparent;
			this.changeReceiversControl1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(88)))), ((int)(((byte)(89)))), ((int)(((byte)(91)))));
			this.changeReceiversControl1.Location = new System.Drawing.Point(5, 98);
			this.changeReceiversControl1.Margin = new System.Windows.Forms.Padding(0);
			this.changeReceiversControl1.Name = "changeReceiversControl1";
			this.changeReceiversControl1.Size = new System.Drawing.Size(360, 60);
			this.changeReceiversControl1.TabIndex = 2;

			this.MainTableLayoutPanel.AutoSize = true;
			this.MainTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.MainTableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
			this.MainTableLayoutPanel.ColumnCount = 1;
			this.MainTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.MainTableLayoutPanel.Controls.Add(this.acousticOptionsControl, 0, 0);
			this.MainTableLayoutPanel.Controls.Add(this.changeReceiversControl1, 0, 1);
			this.MainTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.MainTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.MainTableLayoutPanel.Name = "MainTableLayoutPanel";
			this.MainTableLayoutPanel.Padding = new System.Windows.Forms.Padding(5);
			this.MainTableLayoutPanel.RowCount = 2;
			this.MainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.MainTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.MainTableLayoutPanel.Size = new System.Drawing.Size(370, 163);
			this.MainTableLayoutPanel.TabIndex = 3;

			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSize = true;
			this.ClientSize = new System.Drawing.Size(439, 231);
			this.Controls.Add(this.MainTableLayoutPanel);
			this.DoubleBuffered = true;
			this.Name = "AcousticPlumbingSelectionBalloon";
			this.Text = "AcousticPlumbingSelectionBalloon";
			this.Controls.SetChildIndex(this.MainTableLayoutPanel, 0);
			this.MainTableLayoutPanel.ResumeLayout(false);
			this.MainTableLayoutPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}

	public class AcousticPlumbingSelectionBalloonWrapper : OutlinedGradientBalloonWrapper<Zenrovio.Inspire.Main.AcousticPlumbing.AcousticPlumbingSelectionBalloon> {
		private Zenrovio.Inspire.Framework.MVC.FittingModel _State;
		private AcousticPlumbingSideManager _AcousticPlumbingSideManager;
		private AcousticOptionsController _AcousticOptionsController;
		private Zenrovio.Inspire.Main.AcousticPlumbing.AcousticPlumbingSelectionBalloonWrapper _BuddyBalloonWrapper;
		private Zenrovio.Inspire.Main.AcousticPlumbing.ChangeReceiversController _changeReceiversController;
		private bool _completedReceiverChange = false;

		/// <summary>
		/// Only captures the fitting model and the side manager for the given side; controllers and
		/// the balloon itself are created later.
		/// </summary>
		public AcousticPlumbingSelectionBalloonWrapper(FittingModel state, Side side) {
			_State = state;
			_AcousticPlumbingSideManager = state.FittingDataManager.GetInstrument(side).AcousticPlumbingSideManager;
		}

		internal FittingModel State {
			get { return _State; }
		}

		internal AcousticPlumbingSideManager AcousticPlumbingSideManager {
			get { return _AcousticPlumbingSideManager; }
		}

		/// <summary>
		/// Created on first access and subscribed to the pre/post radio events. OnBalloonClosed
		/// unsubscribes, disposes and nulls it, so the next access after a reopen builds a fresh
		/// controller.
		/// </summary>
		private AcousticOptionsController AcousticOptionsController {
			get {
				if (_AcousticOptionsController == null) {
					_AcousticOptionsController = new AcousticOptionsController(_AcousticPlumbingSideManager);
					_AcousticOptionsController.PreAcousticOptionRadioChecked += new System.EventHandler(AcousticOptionsController_PreAcousticOptionRadioChecked);
					_AcousticOptionsController.PostAcousticOptionRadioChecked += new EventHandler(AcousticOptionsController_PostAcousticOptionRadioChecked);
				}
				return _AcousticOptionsController;
			}
		}

		public Zenrovio.Inspire.Main.AcousticPlumbing.AcousticPlumbingSelectionBalloonWrapper BuddyBalloonWrapper {
			get { return this._BuddyBalloonWrapper; }
			set { this._BuddyBalloonWrapper = value; }
		}

		private ChangeReceiversController ChangeReceiversController {
			get {
				if (_changeReceiversController == null) {
					_changeReceiversController = new ChangeReceiversController(_AcousticPlumbingSideManager);
					_changeReceiversController.ReceiverChanged += new System.EventHandler(_changeReceiversController_ReceiverChanged);
				}
				return _changeReceiversController;
			}
		}

		/// <summary>
		/// Null when no buddy wrapper is set. Otherwise it returns whatever balloon the buddy
		/// currently holds, which may itself be null.
		/// </summary>
		private Zenrovio.Inspire.Main.AcousticPlumbing.AcousticPlumbingSelectionBalloon BuddyBalloon {
			get {
				if (this.BuddyBalloonWrapper != null) {
					return this.BuddyBalloonWrapper.Balloon;
				}
				return null;
			}
		}

		public Side Side {
			get { return _AcousticPlumbingSideManager.Side; }
		}

		internal bool CompletedReceiverChange {
			get { return _completedReceiverChange; }
			set { _completedReceiverChange = value; }
		}

		private bool BuddyCompletedReceiverChange {
			get { return this.BuddyBalloonWrapper != null && this.BuddyBalloonWrapper.CompletedReceiverChange; }
		}

		/// <summary>
		/// Controllers are bound to the child controls only when a balloon exists; base handling
		/// runs afterwards.
		/// </summary>
		protected override void OnBalloonCreated() {
			if (this.Balloon != null) {
				this.AcousticOptionsController.Update(this.Balloon.AcousticOptionsControl);
				this.ChangeReceiversController.Update(this.Balloon.ChangeReceiversControl);
			}
			base.OnBalloonCreated();
		}

		protected override void OnBalloonClosed() {
			// Only deregister from wrapper events (e.g. PreAcousticOptionRadioChecked, PostAcousticOptionRadioChecked) because
			// the balloon and its child controls have already been disposed.  Any deregistering from any balloon control events
			// could cause ObjectDisposedException.
			if (_AcousticOptionsController != null) {
				_AcousticOptionsController.PreAcousticOptionRadioChecked -= new System.EventHandler(AcousticOptionsController_PreAcousticOptionRadioChecked);
				_AcousticOptionsController.PostAcousticOptionRadioChecked -= new EventHandler(AcousticOptionsController_PostAcousticOptionRadioChecked);
				_AcousticOptionsController.Dispose();
				_AcousticOptionsController = null;
			}
			if (_changeReceiversController != null) {
				_changeReceiversController.ReceiverChanged -= new System.EventHandler(_changeReceiversController_ReceiverChanged);
				_changeReceiversController.Dispose();
				_changeReceiversController = null;
			}
			// This balloon is already disposed at this point, so when the buddy's close runs this
			// same method, its check on this balloon skips it and the pair does not close each
			// other back and forth.
			if ((this.BuddyBalloon != null) && !this.BuddyBalloon.IsDisposed) {
				this.BuddyBalloonWrapper.CloseBalloon();
			}
			// Subscribers are notified after the controllers are released and the buddy is closed,
			// but before base handling.
			if (this._BalloonClosed != null) {
				this._BalloonClosed.Invoke(this, EventArgs.Empty);
			}
			base.OnBalloonClosed();
		}

		/// <summary>
		/// Treats focus inside the buddy balloon as safe, so moving between the two paired balloons
		/// does not close either one.
		/// </summary>
		protected override bool IsFocusOnSafeLandingControl() {
			if (base.IsFocusOnSafeLandingControl()) {
				return true;
			}
			// If no buddy, return false and leave.
			if (this.BuddyBalloon == null) {
				return false;
			}
			return this.BuddyBalloonWrapper.Balloon.ContainsFocus;
		}

		/// <summary>
		/// Acts on whichever wrapper, this one or the buddy, has the requested side. Nothing
		/// happens if neither matches or that side is not live and able to change receivers. Only
		/// the acted-on wrapper gets CompletedReceiverChange set.
		/// </summary>
		private void ChangeReceivers(Side side) {
			if (this.Side == side) {
				if (AcousticPlumbingSideManager.LiveAndSupportsReceiverChange) {
					this.ChangeReceiversController.AcousticPlumbingSideManager.ChangeReceivers();
					this.CompletedReceiverChange = true;
				}
			}
			else if ((this.BuddyBalloonWrapper != null) && (this.BuddyBalloonWrapper.Side == side)) {
				if (this.BuddyBalloonWrapper.AcousticPlumbingSideManager.LiveAndSupportsReceiverChange) {
					this.BuddyBalloonWrapper.AcousticPlumbingSideManager.ChangeReceivers();
					this.BuddyBalloonWrapper.CompletedReceiverChange = true;
				}
			}
		}

		/// <summary>
		/// Backing store for BalloonClosed, changed only through the static Add and Remove helpers
		/// that take it by reference.
		/// </summary>
		private Zenrovio.Framework.WeakMulticastDelegate<EventHandler> _BalloonClosed;

		[Zenrovio.Framework.WeakEvent("_BalloonClosed")]
		public event EventHandler BalloonClosed {
			add { Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Add(ref _BalloonClosed, value); }
			remove { Zenrovio.Framework.WeakMulticastDelegate<EventHandler>.Remove(ref _BalloonClosed, value); }
		}

		/// <summary>
		/// Clears the buddy's completed flag, then suspends close-on-focus for both balloons around
		/// the switch to the RunTime view so that navigation cannot close them early. It then
		/// closes this balloon, which also closes the buddy. Finally it navigates to the model's
		/// return view, or to the receiver-change view when that is Unknown.
		/// </summary>
		private void _changeReceiversController_ReceiverChanged(object sender, EventArgs e) {
			SideHelper toDisableCloseOnFocus = new SideHelper(Side);
			if (this.BuddyBalloonWrapper != null) {
				toDisableCloseOnFocus.Add(this.BuddyBalloonWrapper.Side);
				this.BuddyBalloonWrapper.CompletedReceiverChange = false;
				this.BuddyBalloonWrapper.DisableCloseOnFocusChange();
			}
			this.DisableCloseOnFocusChange();
			AppController.Instance.NavigateToFitting(FittingViewType.RunTime);
			this.EnableCloseOnFocusChange();
			if (this.BuddyBalloonWrapper != null) {
				this.BuddyBalloonWrapper.EnableCloseOnFocusChange();
			}
			this.CloseBalloon();
			if (this._State.ReturnFittingViewType == FittingViewType.Unknown) {
				AppController.Instance.NavigateToReceiverChange();
			}
			else {
				AppController.Instance.NavigateToFitting(this._State.ReturnFittingViewType);
			}
		}

		/// <summary>
		/// Restores close-on-focus for both balloons once a radio selection has been applied.
		/// </summary>
		private void AcousticOptionsController_PostAcousticOptionRadioChecked(object sender, System.EventArgs e) {
			if (this.BuddyBalloonWrapper != null) {
				this.BuddyBalloonWrapper.EnableCloseOnFocusChange();
			}
			this.EnableCloseOnFocusChange();
		}

		/// <summary>
		/// Suspends close-on-focus for both balloons while a radio selection is applied, so focus
		/// changes during it do not close them.
		/// </summary>
		private void AcousticOptionsController_PreAcousticOptionRadioChecked(object sender, System.EventArgs e) {
			if (this.BuddyBalloonWrapper != null) {
				this.BuddyBalloonWrapper.DisableCloseOnFocusChange();
			}
			this.DisableCloseOnFocusChange();
		}
	}
}
