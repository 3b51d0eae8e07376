/*
 * Navigation entry points for the nav bar, each returning a bool, plus the currently active view;
 * selection, product services and fitting take a view type.
 */
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    public interface INavigateToServices
    {
        bool NavigateToCloudSession();
        bool NavigateToTeleHear();

        bool NavigateToWelcome();

        bool NavigateToHearingLossSimulator();

        bool NavigateToDefaultSelection();
        bool NavigateToSelection(SelectionViewType viewType);
        bool NavigateToProductServices(ProductServicesViewType viewType);
        bool NavigateToFitting(FittingViewType type);

        IView ActiveView { get; }
    }
}
