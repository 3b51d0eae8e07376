// The remote-care (TeleHear) screen's view, which the view factory and the client menu item open, showing its user control
// as the Inspire Online and latest-news views show theirs.
using Zenrovio.Inspire.FittingViews.WPF.TeleHear;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
	/// <summary>
	/// Shows Zenrovio.Inspire.FittingViews.WPF's TeleHear control in the program's window while the remote-care screen is the active view; its view
	/// model is active only while shown.
	/// </summary>
	public class TeleHearDirectorView : AbstractView<TeleHearModel, TeleHearController, TeleHearViewType>, ITeleHearView, Directors.IDirector
	{
		private TeleHearView _TeleHearView;
		private TeleHearViewModel _TeleHearViewModel;

		public TeleHearDirectorView(TeleHearController controller)
			: base(controller, TeleHearViewType.Standard)
		{
		}

		public override bool IsViewType(object type)
		{
			return type is TeleHearViewType && (TeleHearViewType)type == TeleHearViewType.Standard;
		}

		public void Show(IView oldView)
		{
			if (_TeleHearView != null)
			{
				return;
			}
			_TeleHearViewModel = new TeleHearViewModel();
			_TeleHearView = new TeleHearView { DataContext = _TeleHearViewModel };
			InspireView.AddContent(_TeleHearView);
			_TeleHearViewModel.IsActive = true;
		}

		public void Hide(IView newView)
		{
			if (_TeleHearView == null)
			{
				return;
			}
			_TeleHearViewModel.IsActive = false;
			InspireView.RemoveContent(_TeleHearView);
			_TeleHearView = null;
			_TeleHearViewModel = null;
		}
	}
}
