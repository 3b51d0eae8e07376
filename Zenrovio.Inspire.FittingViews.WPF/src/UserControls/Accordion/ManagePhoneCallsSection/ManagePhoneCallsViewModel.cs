/*
 * Provides the single binaural boolean adjustment view model for the phone-call contextual UI
 * option in the phone calls accordion section, shared as one MEF instance. On every adjustment
 * refresh it rebuilds that composite from a factory that never applies changes to both ears
 * together. A selector pulls the "PhoneCallContextualUIEnabled" adjustment from each fitting
 * instrument, and then the base refresh runs.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Controls.General.WPF;
using System.ComponentModel.Composition;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using InspireStringEnums;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ManagePhoneCallsSection
{
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ManagePhoneCallsViewModel : AdjustmentFittingViewModel
    {
        #region Constructors

        [ImportingConstructor]
        public ManagePhoneCallsViewModel(IFittingViewModelContext context)
            : base(context)
        {
        }

        protected override void RefreshAdjustmentViewModels()
        {
            // Assigns through the property so the SetProperty-backed setter handles the
            // replacement for bindings. This section's composite is rebuilt before the base class
            // refresh.
            PhoneCallContextualUIEnabledAdjustmentVM = base.RefreshAdjustmentViewModel(PhoneCallContextualUIEnabledAdjustmentVM,
                new NeverApplyChangesBinaurallyBooleanAdjustmentViewModelFactory()
                {
                    Name = UITranslator.GetString(InspireStringKeys.UICUPhoneCallContextualUI),
                },
                delegate (FittingInstrument fittingInstrument)
                {
                    return fittingInstrument.GetAdjustment("PhoneCallContextualUIEnabled");
                });

            base.RefreshAdjustmentViewModels();
        }

        #endregion

        #region Properties

        private BinauralBooleanAdjustmentCompositeViewModel _phoneCallContextualUIEnabledAdjustmentVM;
        public BinauralBooleanAdjustmentCompositeViewModel PhoneCallContextualUIEnabledAdjustmentVM
        {
            get { return _phoneCallContextualUIEnabledAdjustmentVM; }
            set { SetProperty(ref _phoneCallContextualUIEnabledAdjustmentVM, value); }
        }

        #endregion
    }
}
