using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Defines the MenuItem_Tools_PediatricAutoPath class.
    /// </summary>
    public class MenuItem_Tools_PediatricAutoPath : AutoPathMenuItem
    {
		/// <summary>
		/// Navigates to the AutoPath ALP.
		/// </summary>
		protected override void NavigateToAutoPath()
		{
			// Warn the user if the patient's date of birth has not been entered.
			if (BirthDateManager.IsUsingDefaultBirthdate)
			{
				// With the default birthdate still in place, navigation is blocked and only this
				// notice is shown.
				SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.EnterDateOfBirthWithAutoPath), UITranslator.GetString(InspireStringEnums.InspireStringKeys.Global_Information));
			}
			else
			{
				// Navigation happens only once a real birthdate has been entered.
				AppController.Instance.NavigateToFitting(FittingViewType.Fitting_AutopathConfigNL);
			}
		}

		public override string DisplayString()
		{
			return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Specialty_PediatricAutoPath);
		}

		public override int RemovedState()
		{
			// Visibility depends only on the pediatric feature flag, independent of full mode.
			if (UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.PediatricAutoPath) == true) 
			{
				return (int)MenuItemState.Visible;
			}

			return (int)MenuItemState.Removed;
		}
    }
}
