/*
 * Offers a Tools menu command that navigates to the automatic fit wizard setup view, shown enabled
 * only when the base auto-path rules allow it and no pediatric restriction applies.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Concrete command for the Menu toolbar that opens the automatic fit wizard.
    /// </summary>
    public class MenuItem_Tools_AutomaticFitWizard : AutoPathMenuItem
    {
        protected override void NavigateToAutoPath()
        {
            AppController.Instance.NavigateToFitting(Framework.MVC.FittingViewType.AutoFitWizardSetup);
        }

        #region ICommand Members

        public override string DisplayString()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Menu_ToolsAutomaticFitWizard);
        }

        public override int EnabledState()
        {
            // Enabled when the base returns 1 and either product selection is not a supported UI
            // feature or the bound fitting has PediatricGroup.None; for example, with product
            // selection on and a pediatric group set, the result is 0.
            bool canShow = base.EnabledState() == 1 && (!UIConfigurationManager.SupportsUIConfigurationFeature(Framework.GlobalResources.UIConfigurationFeature.ProductSelectionEnabled) ||
                                                    CurrentViewManager.Instance.BoundFittingState.PediatricGroup == PediatricGroup.None);

            if (!canShow)
            {
                return 0;
            }

            return 1;
        }
        #endregion ICommand Members
    }
}
