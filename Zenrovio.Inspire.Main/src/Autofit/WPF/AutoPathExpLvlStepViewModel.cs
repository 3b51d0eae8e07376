/*
 * AutoPath step view model that adds no behaviour of its own: it passes the step manager, parent
 * wizard view model and user preference straight to AutoPathStepViewModel.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using System.Linq.Expressions;

namespace Zenrovio.Inspire.Main.Autofit.WPF
{
    public class AutoPathExpLvlStepViewModel : AutoPathStepViewModel
    {
        public AutoPathExpLvlStepViewModel(AutoPathStepManager stepCtrls, 
            AutoPathWizardViewModel autoPathWizardViewModel,
            UserPreference userpref)
            :base(stepCtrls, autoPathWizardViewModel, userpref)
        {}
    }
}
