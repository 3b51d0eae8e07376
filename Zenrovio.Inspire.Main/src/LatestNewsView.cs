using Zenrovio.Inspire.Framework.MVC;
using System;
using System.Windows;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Main View of LatestNews that holds LatestNews User Control.
    /// NOTE: do not initialize _latestNewsView here, since this causes memory leaks when this view is disposed.
	/// </summary>
	public class LatestNewsView : AbstractView<LatestNewsModel, LatestNewsController, LatestNewsViewType>, ILatestNewsView, Directors.IDirector
	{
		// Private Members
		private bool _isShowing = false;

		/// <summary>
		/// This field is created in Show and set back to null in Hide, so a hidden view holds no
		/// user control or browser.
		/// </summary>
		private LatestNews.LatestNewsView _latestNewsView = null;

		// Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="LatestNewsView"/> class.
		/// </summary>
		/// <param name="controller">The controller methods that are used to interact with Main.</param>
		public LatestNewsView(LatestNewsController controller)
			: base(controller, LatestNewsViewType.Standard)
		{
		}


		/// <summary>
		/// Returns whether the parameter type is of the type <see cref="LatestNewsViewType"/>
		/// </summary>
		/// <param name="type">Value to do type comparison on.</param>
		/// <returns>Returns true if parameter type is of the same type as <see cref="LatestNewsViewType"/>, otherwise returns false.</returns>
		override public bool IsViewType(object type)
		{
			return type is LatestNewsViewType && (LatestNewsViewType)type == LatestNewsViewType.Standard;
		}
		#region IView Type Members

		/// <summary>
		/// Shows the LatestNews content in the inspire view.
		/// </summary>
		/// <param name="oldView">The old view that is being hidden.</param>
		public void Show(IView oldView)
		{
			// Show runs only once while the view is showing, so repeated calls do not add a second
			// control or a second view model.
			if (this._isShowing)
			{
				return;
			}

		    // A new control and view model are made each time the view is shown, so each showing
		    // starts a fresh browser timer.
		    _latestNewsView = new LatestNews.LatestNewsView();
		    _latestNewsView.DataContext = new LatestNews.LatestNewsViewModel();

			InspireView.AddContent(_latestNewsView);

			this._isShowing = true;
		}

		/// <summary>
		/// Hides the LatestNews content from the Inspire view.
		/// </summary>
		/// <param name="newView">The new view that is being shown.</param>
		public void Hide(IView newView)
		{
			if (!this._isShowing)
			{
				return;
			}
		    // The view model is disposed before the control is removed, which stops its timer and
		    // disposes its browser.
		    var viewModel = _latestNewsView.DataContext as LatestNews.LatestNewsViewModel;
            viewModel?.Dispose();

		    InspireView.RemoveContent(_latestNewsView);

            _latestNewsView = null;

			this._isShowing = false;
		}

		#endregion
	}
}
