/*
 * Builds and exposes the gain controls of the reference test gain screen: a position adjustment
 * per ear and an up/down adjustment whose increment and decrement commands follow the current
 * side. CreateVM creates view models only for the ears that the given side includes and hands them
 * to the constructor. Each control targets the instrument's gain adjustment, or the memory's
 * VirtualVolumeControl adjustment when that is missing. Dispose releases the up/down view model
 * before the base class.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ReferenceTestGainAdjustmentViewModel : BinauralPositionMemoryAdjustmentViewModel
    {
        /// <summary>
        /// Null when the side includes neither ear; owned here and released in Dispose.
        /// </summary>
        private UpDownBinauralAdjustmentViewModel _binauralUpDownAdjustmentViewModel;

        [ImportingConstructor]
        public ReferenceTestGainAdjustmentViewModel(PositionAdjustmentViewModel leftVM, PositionAdjustmentViewModel rightVM, UpDownBinauralAdjustmentViewModel binauralUpDownAdjustmentViewModel, Side side) : base(leftVM, rightVM)
        {
            CurrentSide = side;
            _binauralUpDownAdjustmentViewModel = binauralUpDownAdjustmentViewModel;
            FlipIncreaseDecreaseUndoText = true;
        }

        [Import]
        public ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; private set; }

        /// <summary>
        /// Ears not included by currentSide get a null position view model, and both included ears
        /// use the same translated tooltip.
        /// </summary>
        public static ReferenceTestGainAdjustmentViewModel CreateVM(FittingInstrument leftFI, FittingInstrument rightFI, 
            Side currentSide, int currentMemoryIndex, IBinauralTransactionManager BinauralTransactionMgr)
        {
            var sideHelper = new SideHelper(currentSide);

            PositionAdjustmentViewModel leftVM = sideHelper.IsSideIncluded(Side.Left) ? 
                CreateSideGainPositionVM(leftFI, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReferenceTestGain_GainAdjustment_Tooltip), currentMemoryIndex) : null;

            PositionAdjustmentViewModel rightVM = sideHelper.IsSideIncluded(Side.Right) ? 
                CreateSideGainPositionVM(rightFI, UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReferenceTestGain_GainAdjustment_Tooltip), currentMemoryIndex) : null;

            UpDownBinauralAdjustmentViewModel binauralVM = CreateBinauralGainUpDownVM(leftFI, rightFI, currentSide, currentMemoryIndex, BinauralTransactionMgr);

            return new ReferenceTestGainAdjustmentViewModel(leftVM, rightVM, binauralVM, currentSide);
        }

        /// <summary>
        /// Returns null when no ear is included. The combined adjustment is built only when both
        /// ears are present. With one ear, BinauralAdjustment stays unset.
        /// </summary>
        private static UpDownBinauralAdjustmentViewModel CreateBinauralGainUpDownVM(FittingInstrument leftFI, FittingInstrument rightFI, Side currentSide, int currentMemoryIndex, IBinauralTransactionManager BinauralTransactionMgr)
        {
            UpDownAdjustmentViewModel leftVM = null;
	        UpDownAdjustmentViewModel rightVM = null;
            SideHelper sideHelper = new SideHelper(currentSide);
	        if(sideHelper.IsSideIncluded(Side.Left))
	        {
                leftVM = CreateUpDownVM(leftFI, "", currentMemoryIndex);
	        }

            if (sideHelper.IsSideIncluded(Side.Right))
            {
                rightVM = CreateUpDownVM(rightFI, "", currentMemoryIndex);
            }

            if(rightVM == null && leftVM == null)
            {
                return null;
            }

            var upDownVM = new UpDownBinauralAdjustmentViewModel
            {
                LeftAdjustment = leftVM,
                RightAdjustment = rightVM
            };

            if(rightVM != null && leftVM != null)
            {
                upDownVM.BinauralAdjustment = new LeftRightCombinedUpDownAdjustmentViewModel(BinauralTransactionMgr, new [] { leftVM, rightVM });
            }

            return upDownVM;
        }

        /// <summary>
        /// memoryIndex is used only for the fallback lookup; the view model itself is given the
        /// instrument's current memory.
        /// </summary>
        private static UpDownAdjustmentViewModel CreateUpDownVM(FittingInstrument fi, string tooltip, int memoryIndex)
        {
            // Prefers the instrument-wide gain adjustment and falls back to the
            // VirtualVolumeControl adjustment of the given memory when that is null.
            var memoryVolumeControlManager = fi.Instrument.VolumeControlManager.GainAdjustment;
            if (memoryVolumeControlManager == null)
            {
                memoryVolumeControlManager = fi.Instrument.GetMemory(memoryIndex).Adjustments["VirtualVolumeControl"];
            }

            return new UpDownAdjustmentViewModel(fi, tooltip, fi.CurrentMemory, new[] { memoryVolumeControlManager }, null);
        }

        /// <summary>
        /// Uses the same gain source as CreateUpDownVM, wrapped in a position view model with the
        /// given tooltip.
        /// </summary>
        private static PositionAdjustmentViewModel CreateSideGainPositionVM(FittingInstrument fi, string tooltip, int memoryIndex)
        {
            var memoryVolumeControlManager = fi.Instrument.VolumeControlManager.GainAdjustment;
            if (memoryVolumeControlManager == null)
            {
                memoryVolumeControlManager = fi.Instrument.GetMemory(memoryIndex).Adjustments["VirtualVolumeControl"];
            }

            return new PositionAdjustmentViewModel(fi, memoryVolumeControlManager, tooltip);
        }

        public UpDownBinauralAdjustmentViewModel BinauralUpDownAdjustmentViewModel
        {
            get { return _binauralUpDownAdjustmentViewModel; }
        }

        /// <summary>
        /// Chooses the adjustment by current side: Right or Left uses that ear's adjustment, and
        /// any other side uses the combined one. Returns null when no up/down view model exists or
        /// the chosen one is missing, for example a binaural side with only one ear, where
        /// BinauralAdjustment was never set.
        /// </summary>
        public ICommand IncrementCommand
        {
            get
            {
                if (BinauralUpDownAdjustmentViewModel == null)
                {
                    return null;
                }
                IUpDownAdjustmentViewModel vm = BinauralUpDownAdjustmentViewModel.BinauralAdjustment;
                switch(CurrentSide)
                {
                    case Side.Right:
                        vm = BinauralUpDownAdjustmentViewModel.RightAdjustment;
                        break;
                    case Side.Left:
                        vm = BinauralUpDownAdjustmentViewModel.LeftAdjustment;
                        break;
                }
                if (vm == null)
                {
                    return null;
                }
                return vm.IncrementCommand.BasicCommand;
            }
        }

        /// <summary>
        /// Same side selection and null cases as IncrementCommand, but returns the decrement
        /// command.
        /// </summary>
        public ICommand DecrementCommand
        {
            get
            {
                if (BinauralUpDownAdjustmentViewModel == null)
                {
                    return null;
                }
                IUpDownAdjustmentViewModel vm = BinauralUpDownAdjustmentViewModel.BinauralAdjustment;
                switch (CurrentSide)
                {
                    case Side.Right:
                        vm = BinauralUpDownAdjustmentViewModel.RightAdjustment;
                        break;
                    case Side.Left:
                        vm = BinauralUpDownAdjustmentViewModel.LeftAdjustment;
                        break;
                }
                if (vm == null)
                {
                    return null;
                }
                return vm.DecrementCommand.BasicCommand;
            }
        }

        /// <summary>
        /// Joins the translated increase label and the gain tooltip with a space. Invariant culture
        /// only governs the formatting; both texts stay localized.
        /// </summary>
        public string IncrementToolTipText
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}", UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReferenceTestGain_Increase_Button),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReferenceTestGain_GainAdjustment_Tooltip));
            }
        }

        public string DecrementToolTipText
        {
            get
            {
                return string.Format(CultureInfo.InvariantCulture, "{0} {1}", UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReferenceTestGain_Decrease_Button),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ReferenceTestGain_GainAdjustment_Tooltip));
            }
        }

        /// <summary>
        /// The field is set to null after disposal, so a second Dispose skips it; base disposal
        /// runs last.
        /// </summary>
        public override void Dispose()
        {
            if (_binauralUpDownAdjustmentViewModel != null)
            {
                AdjustmentBindingUtilities.AttemptDispose(_binauralUpDownAdjustmentViewModel);
                _binauralUpDownAdjustmentViewModel = null;
            }
            base.Dispose();
        }

    }
}
