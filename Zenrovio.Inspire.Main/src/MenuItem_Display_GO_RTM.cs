/*
 * Toggles the real-time view of the bound fitting from a menu command. Action flips the
 * presentation mediator's flag. DisplayString picks a Hide or Show label from the real-time
 * manager's binaural request. EnabledState and RemovedState gate the item on being in a fitting,
 * real-time availability, the current view type and full mode.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.Windows.Forms;

namespace Zenrovio.Inspire.Main
{
	public class MenuItem_Display_GO_RTM : IRemovableCommand
	{
		#region ICommand Members

		public void Action()
		{
			if (CurrentViewManager.Instance.IsInFitting)
			{
				InspireFittingController controller = CurrentViewManager.Instance.BoundFittingController;
				// This toggles rather than sets, so each call reverses the current presentation;
				// outside a fitting nothing happens.
				controller.RealTimePresentationMediator.IsRealTimeViewPresented = !controller.RealTimePresentationMediator.IsRealTimeViewPresented;
			}
		}

		public string DisplayString()
		{
			FittingModel fittingModel = CurrentViewManager.Instance.BoundFittingState;

			// With no bound fitting model the check short-circuits and the Show label is returned.
			if (fittingModel != null && fittingModel.FittingDataManager.RealTimeManager.IsRealTimeForFittingRequested(Side.Binaural))
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Binaural_Hide);
			}
			else
			{
				return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Binaural_Show);
			}
		}

		public int EnabledState()
		{
			if (CurrentViewManager.Instance.IsInFitting)
			{
				InspireFittingController controller = CurrentViewManager.Instance.BoundFittingController;

				// The advanced toolbox view keeps the item disabled even when real-time
				// presentation is available.
				if (controller.RealTimePresentationMediator.IsRealTimePresentationAvailable && controller.CurrentView.ViewType != FittingViewType.Fitting_AdvancedToolBox)
				{
					return (int)MenuItemState.Enabled;
				}
			}

			return (int)MenuItemState.Disabled;
		}

		public int CheckedState()
		{
			return (int)MenuItemState.Unchecked;
		}

		public int RadioState()
		{
			return (int)MenuItemState.Radio_Off;
		}

		public int RemovedState()
		{
			if (AppController.Instance.InspireIsInFullMode == false)
			{
				return (int)MenuItemState.Removed;
			}

			return (int)MenuItemState.Visible;
		}
		#endregion
	}
}
