/*
 * View model for the language step of AutoPath. It owns a VoiceLanguagePanelViewModel set up for
 * the product family and pediatric group, and it links itself to the wizard step when selected.
 */
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.FittingViews.WPF.VoiceLanguage;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Main.Autofit.WPF
{
    public class AutoPathVoiceLanguageStepViewModel : AutoPathStepViewModel
    {
        public VoiceLanguagePanelViewModel VoiceLanguagePanelViewModel { get; }

        public override void SetWizardStep(IWizardStep wizardStep)
        {
            base.SetWizardStep(wizardStep);

            var voiceLanguageWizardStep = wizardStep as VoiceLanguageWizardStep;

            // Only a selected step registers itself on the VoiceLanguageWizardStep. When
            // IsSelected is false, the wizard step's LanguageStepViewModel is left as it was, so
            // selection must be set before this call for the link to form.
            if (IsSelected)
                voiceLanguageWizardStep.LanguageStepViewModel = this;
        }

        public AutoPathVoiceLanguageStepViewModel(
            AutoPathStepManager stepCtrls, 
            AutoPathWizardViewModel autoPathWizardViewModel, 
            PediatricGroup pediatricGroup,
            UserPreference userpref,
            ProductFamily productFamily)
            : base(stepCtrls, autoPathWizardViewModel, userpref)
        {
            // The product family enum is passed as its integer value, and the panel's own label is
            // hidden.
            VoiceLanguagePanelViewModel = new VoiceLanguagePanelViewModel((int)productFamily);
            VoiceLanguagePanelViewModel.ShowLabel = false;
            VoiceLanguagePanelViewModel.PediatricGroup = pediatricGroup;
        }
    }
}
