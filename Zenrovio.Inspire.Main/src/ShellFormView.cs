/*
 * Serves as a base Windows Forms dialog for the shell and routes modal and non-modal display
 * through the application's main view. The form becomes topmost while active and drops back when
 * deactivated, unless OverrideTopMost is set, and it activates itself each time it becomes
 * visible. Non-modal display registers the form in the view's OpenWindows list, and closing
 * removes it. A help request opens online help through InspireHelp. A subclass can require forced
 * closing, in which case ordinary close attempts are cancelled until ForceClose marks the close as
 * forced.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Shared.Controls.WPF;
using FittingViewType = Zenrovio.Inspire.Framework.MVC.FittingViewType;

namespace Zenrovio.Inspire.Main
{
	public class ShellFormView : Form,
								IWindowOperations,
                                IFittingDialog
	{
		private Container components;

		public bool UsingModalWrapper = false;

		protected override void OnActivated(EventArgs e)
		{
			// Topmost only while active; OverrideTopMost leaves TopMost to whoever set it, in both
			// this handler and OnDeactivate.
			if(!OverrideTopMost)
				this.TopMost = true;
			base.OnActivated(e);
		}

		protected override void OnDeactivate(EventArgs e)
		{
			if(!OverrideTopMost)
				this.TopMost = false;
			base.OnDeactivate(e);
		}

		public bool OverrideTopMost { get; set; }

      public ShellFormView()
		{
			// Required for Windows Form Designer support
			//
			this.InitializeComponent();
			this.HelpRequested += new HelpEventHandler(HelpRequestedHandler);

			// Kept out of the taskbar.
			this.ShowInTaskbar = false;

		}

        public InspireFittingController Controller
        {
            get
            {
                // In the designer there is no bound controller, so null is returned instead of
                // reaching CurrentViewManager.
                if (this.DesignMode)
                    return null;
                else
                    return CurrentViewManager.Instance.BoundFittingController;
            }
        }

        public virtual bool ShouldSkipShow => false;

        public virtual bool IsFeatureAvailable(FittingFeatures feature)
        {
            // Asks the currently shown fitting view whether it supports the feature.
            return Controller.CurrentView.SupportsFeature(feature);
        }

        #region Modal Processing

        protected virtual bool RequiresSpecialModalProcessing => true;

        private delegate DialogResult DialogResultGetter();
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (Visible)
		        Activate();
        }
        #endregion

	    /// <summary>
	    /// Both ShowDialog methods hide Form's versions rather than override them. They hand the
	    /// form to the main view to show modally; a call through a Form reference still reaches the
	    /// base methods.
	    /// </summary>
	    public DialogResult ShowDialog(IWin32Window owner) 
	    {
			return InspireController.Instance.View.ShowFormAsModal(owner, this);
		}

        public new DialogResult ShowDialog()
        {
            return InspireController.Instance.View.ShowFormAsModal(this);
        }

        /// <summary>
        /// Returns the DialogResult boxed as an object for the IFittingDialog contract.
        /// </summary>
        public object ShowFittingDialog()
        {
            return ShowDialog();
        }

        public void ShowNonModal(IDialogOwner dialogOwner)
        {
			// The owner is set before Show, so the form opens already owned.
			dialogOwner.SetAsOwnerOfForm(this);

            // Registered here and removed in OnClosed, so the list holds this form while it is
            // open.
            InspireController.Instance.View.OpenWindows.Add(this);

            Show();

        }

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);
			InspireController.Instance.View.OpenWindows.Remove(this);
		}


		/// <summary>
		///Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			// 
			// ShellFormView
			// 

		}
		#endregion

		private void HelpRequestedHandler(object sender, HelpEventArgs hlpevent)
		{
			Control source = (Control)sender;

			// Help opened this way is tagged RuntimeHelpButton, so the URL's source comes from the
			// active controller view.
			InspireHelp.DisplayHelp(this, HelpAccessMethod.RuntimeHelpButton);

			// confirm event handled
			hlpevent.Handled = true;
		}

		protected virtual bool RequiresForceClose => false;

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Example: in a subclass returning true, a click on the close box is cancelled.
            // ForceClose sets WasCloseForced first, so its Close goes through.
            if (RequiresForceClose)
            {
                if (!WasCloseForced)
                {
                    e.Cancel = true;
                }
            }

            base.OnFormClosing(e);
        }

        public bool WasCloseForced { get; private set; }

        public void ForceClose()
        {
            this.WasCloseForced = true;
            this.Close();
        }

        public void PerformClose()
        {
            // Unlike ForceClose, this close is still cancelled when RequiresForceClose is true.
            Close();
        }

        /// <summary>
        /// Explicit implementation exposes Form.IsDisposed through the interface.
        /// </summary>
        bool IFittingDialog.IsDisposed => IsDisposed;
    }
}
