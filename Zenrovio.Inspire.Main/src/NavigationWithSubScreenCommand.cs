/*
 * A navigation command that, when executed, asks the application controller to open a fitting view
 * together with a given sub-screen, ignoring the parameter.
 */
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    class NavigationWithSubScreenCommand : NavigationCommand
    {
        protected FittingViewSubType _FittingViewSubType;

        public NavigationWithSubScreenCommand(FittingViewType viewType, FittingViewSubType subType)
            : base(viewType)
        {
            _FittingViewSubType = subType;
        }

        public override void Execute(object parameter)
        {
            AppController.Instance.NavigateToFittingWithSubScreen(_FittingViewType, _FittingViewSubType);
        }
    }

}
