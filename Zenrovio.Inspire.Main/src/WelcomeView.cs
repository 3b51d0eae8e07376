using System.Windows;

using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Directors;
using Zenrovio.Inspire.GlobalViews.WPF.GetStarted;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// A view of welcome screen.
    /// </summary>
    public class WelcomeView : AbstractView<WelcomeModel, WelcomeController, WelcomeViewType>, IWelcomeView, IDirector
    {
        private GetStartedView _GetStartedView;
        private GetStartedViewModel _GetStartedViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="WelcomeView"/> class.
        /// </summary>
        /// <param name="controller">The controller.</param>
        public WelcomeView(WelcomeController controller)
            : base(controller, WelcomeViewType.Standard)
        {
        }

        /// <summary>
        /// Determines whether the view is the specified type of view.
        /// </summary>
        /// <param name="type">Type of view in question.</param>
        /// <returns>True if the view is the specified type.</returns>
        public override bool IsViewType(object type)
        {
            // Also answers true for the GetStarted fitting type, so checks for that screen match
            // this view.
            return type is WelcomeViewType && (WelcomeViewType) type == WelcomeViewType.Standard || 
                type is FittingViewType && (FittingViewType)type == FittingViewType.GetStarted;
        }

        /// <summary>
        /// Gets the communications view model.
        /// </summary>
        /// <returns></returns>
        public static CommunicationsViewModel GetCommunicationsViewModel()
        {
            CommunicationsViewModel result = null;
            // Returns null when the current communications view is missing or is not a
            // CommunicationsView.
            CommunicationsView communicationsView = AppController.Instance.CommunicationsController.CurrentView as CommunicationsView;
            if(communicationsView != null)
            {
                result = communicationsView.CommunicationsViewModel;               
            }
            return result;
        }

        public void Show(IView oldView)
        {
            CommunicationsViewModel communicationsVwMdl = GetCommunicationsViewModel();

            // The WPF view and its model are created once and reused on later Show calls.
            if (_GetStartedView == null)
            {
                // The view model is built from the communications view model, so nothing is shown
                // until one is found.
                if (communicationsVwMdl == null)
                {
                    return;
                }
                _GetStartedView = new GetStartedView();
                _GetStartedViewModel = new GetStartedViewModel(communicationsVwMdl);
                _GetStartedView.DataContext = _GetStartedViewModel;               
            }
            // Quick connect is selected only when a communications view model is found.
            if (communicationsVwMdl != null)
            {
                ConnectionTaskViewModel ctVwModel = communicationsVwMdl.ConnectionTaskViewModel;    
                ctVwModel.QuickConnectSelectCommand.Execute(null);
            }
            _GetStartedViewModel.IsActive = true;
            InspireView.AddContent(_GetStartedView);
          
        }

        public void Hide(IView newView)
        {           
            // Nothing was shown if Show found no communications view model before the view was
            // created.
            if (_GetStartedView == null)
            {
                return;
            }
            InspireView.RemoveContent(_GetStartedView);
            _GetStartedViewModel.IsActive = false;
        }
    }
}
