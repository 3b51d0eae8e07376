// The tinnitus fitting wizard's view model, which no file held; written from its caller in 123 (the wizard's information popup) with only the member that caller reads.
using System.ComponentModel.Composition;

namespace Zenrovio.Inspire.FittingViews.WPF.Tinnitus
{
    /// <summary>
    /// Data context of the tinnitus fitting wizard view, whose information popup is open while
    /// ShowInformationPopup is true.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TinnitusFittingWizardViewModel : BinauralFittingViewModel
    {
        private bool _showInformationPopup;

        [ImportingConstructor]
        public TinnitusFittingWizardViewModel(IFittingViewModelContext context)
            : base(context)
        {
        }

        public bool ShowInformationPopup
        {
            get { return _showInformationPopup; }
            set { SetProperty(ref _showInformationPopup, value, () => ShowInformationPopup); }
        }
    }
}
