/*
 * Supplies the opening page of the swap-fit wizard. At construction it reads the chosen side and
 * the device-match flags from the shared wizard data once and turns them into two translated
 * instruction strings. Of the wizard-facing members, only Title, ForwardText and SwapFitSide are
 * not constants. The page can be cancelled or moved forward but not moved back, and GoForward does
 * nothing here. MEF exports it with a non-shared creation policy, so each import gets a new
 * instance that reads the wizard data as it is at that moment.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    using System.ComponentModel.Composition;
    using System.Globalization;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Framework.FittingLogicCore.FeatureCommandParameters;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using global::InspireStringEnums;

    using static global::InspireStringEnums.InspireStringKeys;

    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class BeginSwapFitViewModel : BinauralFittingViewModel, ISwapFitWizardViewModel
    {
        private SwapFitWizardData _WizardData;
        /// <summary>
        /// Copied from the wizard data in the constructor, so SwapFitSide reports the side captured
        /// at construction.
        /// </summary>
        private Side _SwapFitSide;

        [ImportingConstructor]
        public BeginSwapFitViewModel(SwapFitWizardData wizardData, IFittingViewModelContext context)
            : base(context)
        {
            _WizardData = wizardData;
            _SwapFitSide = _WizardData.SwapFitSide;

            // Side.Binaural selects the both-aids instruction, and any other side value selects
            // the one-aid text.
            MainInstructionsText = _SwapFitSide == Side.Binaural ?
                UITranslator.GetString(TransferView_SwapFitInstructionBothAids) :
                UITranslator.GetString(TransferView_SwapFitInstructionOneAid);

            SetSubText();
        }

        private void SetSubText()
        {
            // When every device in the fitting takes part, the sub-text depends only on binaural
            // versus single side. Otherwise the text says which side the changes are applied to.
            if (_WizardData.AreAllDevicesInTheFittingSwapFitting)
            {
                InstructionsSubText = _SwapFitSide == Side.Binaural ?
                    UITranslator.GetString(TransferView_AutomaticalAdjustmentsNote) :
                    UITranslator.GetString(TransferView_OptimumChangesApplied);
            }
            else
            {
                SetSubTextToSayWhichDeviceInTheFittingIsNotSwapFitting();
            }
        }
        
        private void SetSubTextToSayWhichDeviceInTheFittingIsNotSwapFitting()
        {
            // Right is checked first, so when both sides are identical the right-then-left wording
            // wins. The Side values go into the format as enum names such as "Right" and "Left",
            // not as translated text.
            if (_WizardData.AreRightDevicesIdentical)
            {
                InstructionsSubText = string.Format(
                    CultureInfo.CurrentCulture,
                    UITranslator.GetString(TransferView_ChangesWillBeApplied),
                    Side.Right,
                    Side.Left);
            }
            else if (_WizardData.AreLeftDevicesIdentical)
            {
                InstructionsSubText = string.Format(
                    CultureInfo.CurrentCulture,
                    UITranslator.GetString(TransferView_ChangesWillBeApplied),
                    Side.Left,
                    Side.Right);
            }
            else
            {
                // Should not get in here
                InstructionsSubText = string.Empty;
            }
        }

        #region ISwapFitWizardViewModel Members

        /// <summary>
        /// An auto-property that raises no change notification itself, so only the constructor's
        /// assignment is in place before binding.
        /// </summary>
        public string MainInstructionsText { get; set; }

        public string InstructionsSubText { get; set; }

        public bool CanBeCanceled => true;

        public bool CanGoForward => true;

        public bool CanGoBack => false;

        public string Title => UITranslator.GetString(TransferView_SwapFit_Title);

        public string ForwardText => UITranslator.GetString(DeviceServices_SwapAids);

        public bool IsWaitingForGoForwardNotification => false;

        public void GoForward()
        {
            // not used
        }

        public Side SwapFitSide => _SwapFitSide;

        // False to hide progress bar in the wizard
        public bool ShowSwapFitProgress => false;

        #endregion
    }
}
