/*
 * Fills the mediator's navBarItemFactories with one lambda per NavBarItemType, each forwarding its
 * argument to an extension method from the imported Reskin.Extensions namespace. No item is built
 * here; a builder runs only when a section later looks up its type. Keys are set by indexer
 * assignment, so a later assignment to the same type takes the place of an earlier one.
 */
using Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin.Extensions;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    public partial class NavBarMediator
    {
        /// <summary>
        /// Registers the builder of each item type that the fitting and advanced sections list
        /// (see AddNavBarItemToSection): each builder is the extension that makes that type's item,
        /// or null where the instrument or mode leaves the item out.
        /// </summary>
        private void InitializeNavBarItemFactories()
        {
            // Each lambda calls its extension on this, so the item belongs to this mediator and
            // gets whatever argument the caller passes at build time.
            navBarItemFactories[NavBarItemType.QuickFit] = vm => this.AddQuickFit(vm);
            navBarItemFactories[NavBarItemType.FineTuning] = vm => this.AddFineTuning(vm);
            // The builder name does not match the key exactly (FineTuningTablesView,
            // AddFineTuningTables), so search by the type when tracing an item.
            navBarItemFactories[NavBarItemType.FineTuningTablesView] = vm => this.AddFineTuningTables(vm);
            navBarItemFactories[NavBarItemType.UserControls] = vm => this.AddUserControls(vm);
            navBarItemFactories[NavBarItemType.CrosBiCros] = vm => this.AddCrosBiCros(vm);
            navBarItemFactories[NavBarItemType.Band] = vm => this.AddBand(vm);
            navBarItemFactories[NavBarItemType.Channel] = vm => this.AddChannel(vm);
            navBarItemFactories[NavBarItemType.Channel1] = vm => this.AddChannel1(vm);
            navBarItemFactories[NavBarItemType.Channel2] = vm => this.AddChannel2(vm);
            // Acclimatization items come from AddExperienceManager; the key and builder names
            // differ, so changing this item means editing that extension.
            navBarItemFactories[NavBarItemType.Acclimatization] = vm => this.AddExperienceManager(vm);
            navBarItemFactories[NavBarItemType.FeedbackCanceller] = vm => this.AddFeedbackCanceller(vm);
            navBarItemFactories[NavBarItemType.PatientTools] = vm => this.AddPatientTools(vm);
            navBarItemFactories[NavBarItemType.Compression] = vm => this.AddCompression(vm);
            navBarItemFactories[NavBarItemType.MaxOutput] = vm => this.AddMaxOutput(vm);
            // FrequencyTranslation is another mismatched pair: its items come from AddSpectralIq.
            navBarItemFactories[NavBarItemType.FrequencyTranslation] = vm => this.AddSpectralIq(vm);
            navBarItemFactories[NavBarItemType.EnvironmentManager] = vm => this.AddEnvironmentManager(vm);
            navBarItemFactories[NavBarItemType.NoiseControl] = vm => this.AddNoiseControl(vm);
            navBarItemFactories[NavBarItemType.Features] = vm => this.AddFeatures(vm);
            navBarItemFactories[NavBarItemType.FeatureValidation] = vm => this.AddFeatureValidation(vm);
            navBarItemFactories[NavBarItemType.VolumeControl] = vm => this.AddVolumeControl(vm);
            navBarItemFactories[NavBarItemType.Gain] = vm => this.AddGain(vm);
            navBarItemFactories[NavBarItemType.Tinnitus] = vm => this.AddTinnitus(vm);
            navBarItemFactories[NavBarItemType.Memories] = vm => this.AddMemories(vm);
            navBarItemFactories[NavBarItemType.Accessories] = vm => this.AddAccessories(vm);
            navBarItemFactories[NavBarItemType.Indicators] = vm => this.AddIndicators(vm);
            navBarItemFactories[NavBarItemType.FittingSummary] = vm => this.AddFittingSummary(vm);
            // DataLogging maps to AddDataLog.
            navBarItemFactories[NavBarItemType.DataLogging] = vm => this.AddDataLog(vm);
            // The fitting section's placeholder type gets a builder of its own, like any other
            // item type.
            navBarItemFactories[NavBarItemType.FittingSectionPlaceholder] = vm => this.AddFittingSectionPlaceholder(vm);
            navBarItemFactories[NavBarItemType.Audiometer] = vm => this.AddAudiometer(vm);
            navBarItemFactories[NavBarItemType.ExpertAssistant] = vm => this.AddExpertAssistant(vm);
            navBarItemFactories[NavBarItemType.HearingAidTest] = vm => this.AddHearingAidTest(vm);
            navBarItemFactories[NavBarItemType.SoundPoint] = vm => this.AddSoundPoint(vm);
            navBarItemFactories[NavBarItemType.SpeechMapping] = vm => this.AddSpeechMapping(vm);
            navBarItemFactories[NavBarItemType.VerifyComfort] = vm => this.AddVerifyComfort(vm);
            // The advanced section's placeholder is registered last, so it is the final entry in
            // this map.
            navBarItemFactories[NavBarItemType.AdvancedSectionPlaceholder] = vm => this.AddAdvancedSectionPlaceholder(vm);
        }
    }
}
