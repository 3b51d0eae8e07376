using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using Zenrovio.Inspire.Main.InspireOnline;
using System;
using System.Windows;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Main View of Inspire Online that holds Inspire Online User Control.
    /// NOTE: do not initialize _inspireOnlineView here, since this causes memory leaks when this view is disposed.
	/// </summary>
	public class InspireOnlineView : AbstractView<InspireOnlineModel, InspireOnlineController, InspireOnlineViewType>, IInspireOnlineView, Directors.IDirector
	{
		// Private Members
		private bool _isShowing = false;
		/// <summary>
		/// This field is created in Show and cleared in Hide.
		/// </summary>
		private InspireOnline.InspireOnlineView _inspireOnlineView = null;
	    private CommunicationsViewModel _commViewModel;
		/// <summary>
		/// This is static, so the automatic move to the welcome screen happens at most once per
		/// process, across all instances of this view.
		/// </summary>
		private static bool _hasAutoNavigatedToWelcomeAtLeastOnce;

		#region Constructor.
		/// <summary>
		/// Initializes a new instance of the <see cref="InspireOnlineView"/> class.
		/// </summary>
		/// <param name="controller">The controller methods that are used to interact with Main.</param>
		public InspireOnlineView(InspireOnlineController controller)
			: base(controller, InspireOnlineViewType.Standard)
		{
		    // This can be null if the communications controller's current view is not a
		    // CommunicationsView; Show and Hide check it for null.
		    _commViewModel = GetCommunicationsViewModel();
		}

        /// <summary>
        /// Returns whether the parameter type is of the type <see cref="InspireOnlineViewType"/>
        /// </summary>
        /// <param name="type">Value to do type comparison on.</param>
        /// <returns>Returns true if parameter type is of the same type as <see cref="InspireOnlineViewType"/>, otherwise returns false.</returns>
        override public bool IsViewType(object type)
        {
            return type is InspireOnlineViewType && ((InspireOnlineViewType)type) == InspireOnlineViewType.Standard;
        }
		#endregion Constructor.

		#region IView Type Members

		/// <summary>
		/// Shows the Inspire Online content in the inspire view.
		/// </summary>
		/// <param name="oldView">The old view that is being hidden.</param>
		public void Show(IView oldView)
		{
			if (_isShowing)
			{
				return;
			}

            _inspireOnlineView = new Main.InspireOnline.InspireOnlineView();
            _inspireOnlineView.DataContext = new InspireOnlineViewModel();

            // The content is kept hidden until the communications view has finished its first
            // navigation; the handler makes it visible afterwards.
            if (!InspireController.Instance.CommunicationsController.CurrentView.IsInitialNavigationComplete)
            {
                _inspireOnlineView.Visibility = Visibility.Hidden;
            }

            InspireView.AddContent(_inspireOnlineView);
			// This is subscribed only while showing and removed in Hide, so the handler does not
			// keep running for a hidden view.
			if (_commViewModel != null)
				_commViewModel.UpdateGetStartedViewState += commViewModel_UpdateGetStartedViewState;

			_isShowing = true;
		}

		/// <summary>
		/// Hides the Inspire Online content from the Inspire view.
		/// </summary>
		/// <param name="newView">The new view that is being shown.</param>
		public void Hide(IView newView)
		{
			if (!_isShowing)
			{
				return;
			}

            // The view model is disposed before the content is removed, which stops its browser
            // timer and disposes its browser.
            var viewModel = _inspireOnlineView.DataContext as InspireOnlineViewModel;
            viewModel?.Dispose();

			if (_commViewModel != null)
				_commViewModel.UpdateGetStartedViewState -= commViewModel_UpdateGetStartedViewState;
			InspireView.RemoveContent(_inspireOnlineView);
            _inspireOnlineView = null;

			_isShowing = false;
		}

		void commViewModel_UpdateGetStartedViewState(bool obj)
		{
			// The first time instruments are detected after the first navigation has finished, the
			// app moves to the welcome screen once. The bool argument is not used.
			if (!_hasAutoNavigatedToWelcomeAtLeastOnce)
			{
				if(_commViewModel.AreAnyInstrumentsDetected && InspireController.Instance.CommunicationsController.CurrentView.IsInitialNavigationComplete)
				{
					_hasAutoNavigatedToWelcomeAtLeastOnce = true;
					AppController.Instance.NavigateToWelcome();
				}
			}

            // _isShowing guards this, since _inspireOnlineView is null while the view is hidden.
            if (_isShowing && InspireController.Instance.CommunicationsController.CurrentView.IsInitialNavigationComplete)
            {
                _inspireOnlineView.Visibility = Visibility.Visible;
            }
		}

		private static CommunicationsViewModel GetCommunicationsViewModel()
		{
			CommunicationsViewModel ret = null;
			CommunicationsView communicationsView = AppController.Instance.CommunicationsController.CurrentView as CommunicationsView;
			if (communicationsView != null)
			{
				ret = communicationsView.CommunicationsViewModel;
			}

			return ret;
		}
		#endregion IView Type Members
	}
}
