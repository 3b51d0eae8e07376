/*
 * Supplies the completion page of the swap-fit wizard. The success message is picked once at
 * construction from the wizard data's side: both-aids wording for Side.Binaural, one-aid wording
 * otherwise. The CROS pairing warning and the forward text are computed on every read, from the
 * wizard data's instruments and the injected default-view helper. The page cannot go back or be
 * cancelled, only forward.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    using System.Globalization;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
    using global::InspireStringEnums;
    using System.Windows;

    using static InspireStringEnums.InspireStringKeys;

    public class CompleteSwapFitViewModel : BinauralFittingViewModel, ISwapFitWizardViewModel
    {
        private SwapFitWizardData _WizardData;
        private IDefaultViewHelper _DefaultViewHelper;

        public CompleteSwapFitViewModel(SwapFitWizardData wizardData, IDefaultViewHelper defaultViewHelper, IFittingViewModelContext context)
            : base(context)
        {
            _WizardData = wizardData;
            _DefaultViewHelper = defaultViewHelper;

            SwapFitSucceededMessage = wizardData.SwapFitSide == Side.Binaural ?
                UITranslator.GetString(TransferView_SwapFitSucceededBoth) :
                UITranslator.GetString(TransferView_SwapFitSucceededOne);
        }

        public Visibility ShowUserControlWarning => Visibility.Visible;

        public string SwapFitSucceededMessage { get; private set; }

        /// <summary>
        /// True if either fitting instrument passes IsNFMICrosDevice, or if a session instrument
        /// passes it and a fitting instrument passes SupportsNFMIWiCros. A missing instrument
        /// counts as false through the ?. and == true pattern, so a null left fitting instrument
        /// with a right CROS device still gives true.
        /// </summary>
        public bool ShowCROSPairingWarning =>
            (_WizardData.LeftFittingInstrument?.IsNFMICrosDevice() == true || _WizardData.RightFittingInstrument?.IsNFMICrosDevice() == true) ||
            ((_WizardData.LeftSessionInstrument?.IsNFMICrosDevice() == true || _WizardData.RightSessionInstrument?.IsNFMICrosDevice() == true) &&
             (_WizardData.LeftFittingInstrument?.SupportsNFMIWiCros() == true || _WizardData.RightFittingInstrument?.SupportsNFMIWiCros() == true));
        #region ISwapFitWizardViewModel Members

        public bool CanBeCanceled => false;

        public bool CanGoForward => true;

        public bool CanGoBack => false;

        public string Title => UITranslator.GetString(TransferView_SwapFitComplete);

        /// <summary>
        /// Uses invariant culture and fills the translated text's placeholder with the default
        /// fitting screen's view name, read again on each access.
        /// </summary>
        public string ForwardText => 
            string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(SwapFit_ContinueToFitting), _DefaultViewHelper.DefaultFittingScreenViewName);

        public bool IsWaitingForGoForwardNotification => false;

        public void GoForward() { }

        public Side SwapFitSide => _WizardData.SwapFitSide;

        // True to show progress bar in the wizard
        public bool ShowSwapFitProgress => true;

        #endregion
    }
}
