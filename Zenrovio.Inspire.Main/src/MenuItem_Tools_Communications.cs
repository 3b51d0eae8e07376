/*
 * Menu command that asks the communications view to detect a programmer. Action casts the
 * communications controller to its concrete generic type and its current view to
 * CommunicationsView, then reaches the status view model. It therefore relies on that view being
 * current, or the access throws. This item implements ICommand, so it has no removed state.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    using GlobalResources = Zenrovio.Inspire.Framework.GlobalResources;
	public class MenuItem_Tools_Communications : ICommand
	{
		public void Action()
		{
            (((Controller<CommunicationsModel, ICommunicationsView, CommunicationsViewType>)InspireController.Instance.CommunicationsController).CurrentView as CommunicationsView).CommunicationsViewModel.CommunicationsStatusViewModel.DetectProgrammer();
		}

        public string DisplayString()
        {
            return GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.MenuItem_Communications);
        }

        public int EnabledState()
        {
            return (int)MenuCommandState.MF_ENABLED;
        }

        public int CheckedState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }

        public int RadioState()
        {
            return (int)MenuCommandState.MF_UNCHECKED;
        }
	}
}
