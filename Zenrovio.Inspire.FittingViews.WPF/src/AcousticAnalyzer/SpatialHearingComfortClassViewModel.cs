/*
 * Supplies the comfort-class view models for the acoustic analyzer with spatial-hearing support.
 * It overrides the base factory methods. Each adjustment row becomes a
 * SpatialHearingAdjustmentViewModel that also carries per-ear flags read from the left and right
 * instruments. Up/down adjustments get on/off tooltips. A candidacy check runs the current
 * audiogram through processing and asks the spatial-hearing best-fit rule whether the patient
 * qualifies.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using System;
using System.Collections.Generic;

using InstrumentInterfaces = Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    /// <summary>
    /// View model for the Comfort Class view of the Acoustic Analyzer.
    /// </summary>
    public class SpatialHearingComfortClassViewModel : ComfortClassViewModel
    {
        #region Construction
        /// <summary>
        /// Initializes a new instance of the <see cref="SpatialHearingComfortClassViewModel"/> class.
        /// </summary>
        /// <param name="context">The fitting view model context.</param>
        public SpatialHearingComfortClassViewModel(IFittingViewModelContext context)
            : base(context)
        {
        }

        #endregion Construction

        /// <summary>
        /// Adds no behavior of its own. It only runs the base refresh.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// Passes every caller argument through unchanged and adds four flags that it works out
        /// itself, two per ear. A side whose instrument is missing gets false for both of its
        /// flags. The same memoryIndex is checked on both ears, so the flags describe one memory
        /// slot across the pair.
        /// </summary>
        protected override ComfortClassAdjustmentViewModel CreateAdjustmentViewModel(PositionAdjustmentViewModel leftVM,
                                                                                       PositionAdjustmentViewModel rightVM,
                                                                                       UpDownBinauralAdjustmentViewModel upDownBinauralVM,
                                                                                       Side currentSide,
                                                                                       AdjustmentClassType classType,
                                                                                       int memoryIndex,
                                                                                       bool isLeftMemoryAvailable,
                                                                                       bool isRightMemoryAvailable,
                                                                                       bool isLeftMemoryEnabled,
                                                                                       bool isRightMemoryEnabled,
                                                                                       bool isCustomMemory)
        {

            // Only show attached memory in state, if capable instrument is present.
            InstrumentInterfaces.IAudiologyInstrument leftMemoryInstrument = GetInstrument(Side.Left)?.Instrument;
            // The null-conditional gives null when GetInstrument returns nothing, so the flag
            // calculations below must test for null before using the instrument.
            InstrumentInterfaces.IAudiologyInstrument rightMemoryInstrument = GetInstrument(Side.Right)?.Instrument;

            // With no instrument on a side, the ternary skips the capability call and treats that
            // ear as not supporting spatial hearing for this memory. For example, left present and
            // right absent yields isLeftTPMemoryInState from the check and isRightTPMemoryInState
            // = false.
            bool isLeftTPMemoryInState = leftMemoryInstrument != null ? CommonAdjustmentFunctions.Tesla.DoesCurrentInstrumentStateSupportSpatialHearing(leftMemoryInstrument, memoryIndex) : false;
            bool isRightTPMemoryInState = rightMemoryInstrument != null ? CommonAdjustmentFunctions.Tesla.DoesCurrentInstrumentStateSupportSpatialHearing(rightMemoryInstrument, memoryIndex) : false;

            // Each ear's flag reads that ear's own formula. The flag is true only when the
            // instrument exists and is not on ExpertSoundV1. The cast assumes every FittingMDA
            // here implements IFittingMdaV1; otherwise it throws InvalidCastException.
            bool leftForExpertSoundIsEnabled = (leftMemoryInstrument != null) ? ((InstrumentInterfaces.IFittingMdaV1)leftMemoryInstrument.FittingMDA).FittingFormula != FittingFormula.ExpertSoundV1 : false;
            bool rightForExpertSoundIsEnabled = (rightMemoryInstrument != null) ? ((InstrumentInterfaces.IFittingMdaV1)rightMemoryInstrument.FittingMDA).FittingFormula != FittingFormula.ExpertSoundV1 : false;

            // Every per-ear pair is passed left first, in the constructor's parameter order.
            return new SpatialHearingAdjustmentViewModel(leftVM,
                                                          rightVM,
                                                          upDownBinauralVM,
                                                          currentSide,
                                                          classType,
                                                          memoryIndex,
                                                          isLeftMemoryAvailable,
                                                          isRightMemoryAvailable,
                                                          isLeftMemoryEnabled,
                                                          isRightMemoryEnabled,
                                                          isLeftTPMemoryInState,
                                                          isRightTPMemoryInState,
                                                          leftForExpertSoundIsEnabled,
                                                          rightForExpertSoundIsEnabled,
                                                          GetInstrument(Side.Left),
                                                          GetInstrument(Side.Right),
                                                          isCustomMemory);
        }

        protected override UpDownAdjustmentViewModel CreateUpDownAdjustmentViewModel(FittingInstrument fi, 
                                                                                        string tooltipBase, 
                                                                                        System.Func<string> tooltipBaseProvider, 
                                                                                        InstrumentInterfaces.IMemory parentMemory, 
                                                                                        IEnumerable<InstrumentInterfaces.IUpDownAdjustment> selectedAdjustments, 
                                                                                        IPositionMediator positionMediator = null)
        {
            // The object initializer runs after the constructor. Any tooltip text built inside the
            // constructor therefore predates the flip and EnableDisable settings.
            UpDownAdjustmentViewModel vm = new UpDownAdjustmentViewModel(fi, tooltipBase, tooltipBaseProvider, parentMemory, selectedAdjustments, positionMediator: positionMediator)
            {
                FlipIncreaseDecreaseToolTipText = true,
                ToolTipTextType = ToolTipTextType.EnableDisable // this adjustment only supports on/off for now.
            };
            // Rebuilds the tooltips now that FlipIncreaseDecreaseToolTipText and ToolTipTextType
            // are set, so the text shown matches those settings.
            vm.UpdateTooltips();
            return vm;
        }

        /// <summary>
        /// Returns false unless the binaural instrument exists and has a FittingMDA. The direct
        /// cast yields null for a null FittingMDA, but it throws InvalidCastException for one that
        /// does not implement IFittingMdaV2.
        /// </summary>
        protected bool IsPatientACandidateForSHA()
        {
            bool candidate = false;

            var tesla = GetInstrument(Side.Binaural)?.Instrument;
            var tpFittingMDA = (InstrumentInterfaces.IFittingMdaV2)tesla?.FittingMDA;

            if (tpFittingMDA != null)
            {
                var audiogram = AudiogramManager.Instance.CurrentAudiogram;
                // Processing runs before the ATL curves are read, and it always uses ExpertSoundV1
                // for both sides. The curves therefore come from that processing, whatever formula
                // the instruments are set to.
                AudiogramProcessor.DoAudiogramProcessing(audiogram, Side.Binaural, FittingFormula.ExpertSoundV1);
                AudiogramCurve rightATL = audiogram.GetATLCurve(Side.Right);
                AudiogramCurve leftATL = audiogram.GetATLCurve(Side.Left);

                // Only the right ATL curve is passed through TranslateATLCurve; the left one is
                // passed as read. The first formula comes from the binaural instrument's MDA, and
                // the second from the other side, as reported by GetOtherSideFittingFormula.
                candidate = CommonFunctions.IsSpatialHearingBestFitCandidate(Audiogram.TranslateATLCurve(rightATL),
                                                                                  tpFittingMDA.PediatricGroup,
                                                                                  leftATL,
                                                                                  tpFittingMDA.FittingFormula,
                                                                                  CommonFittingDataFunctions.GetOtherSideFittingFormula(tesla));
            }
            // Stays false when there was no usable fitting MDA.
            return candidate;
        }
    }
}
