namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    using System;
    using System.Windows;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
    using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;

    /// <summary>
    /// ViewModel that encapsulates Comfort Class UI logic for the Spatial Hearing feature
    /// </summary>
    public class SpatialHearingAdjustmentViewModel : ComfortClassAdjustmentViewModel
    {
        /// <summary>
        /// Is spatial hearing allowed on left memory?
        /// </summary>
        private bool _isSpatialHearingAllowedOnLeftMemory;

        /// <summary>
        /// Is spatial hearing allowed on right memory?
        /// </summary>
        private bool _isSpatialHearingAllowedOnRightMemory;

        /// <summary>
        /// Is spatial hearing disallowed on left memory due to fitting formula restriction?
        /// </summary>
        private bool _isSpatialHearingDisallowedByFittingFormulaLeft;

        /// <summary>
        /// Is spatial hearing disallowed on right memory due to fitting formula restriction?
        /// </summary>
        private bool _isSpatialHearingDisallowedByFittingFormulaRight;

        /// <summary>
        /// Left fitting instrument.
        /// </summary>
        private FittingInstrument _LeftInstrument;

        /// <summary>
        /// Right fitting instrument.
        /// </summary>
        private FittingInstrument _RightInstrument;

        /// <summary>
        /// Initializes a new instance of the <see cref="SpatialHearingAdjustmentViewModel"/> class.
        /// </summary>
        /// <param name="leftVM">Viewmodel for left ear.</param>
        /// <param name="rightVM">Viewmodel for right ear.</param>
        /// <param name="upDownBinauralVM">Viewmodel handling events triggered for controlling both ears.</param>
        /// <param name="currentSide">Side being assigned to this viewmodel.</param>
        /// <param name="classType">The sound class type.</param>        
        /// <param name="memoryIndex">Memory number being assigned to this viewmodel.</param>
        /// <param name="isLeftMemoryAvailable">Is the memory available in the left ear.</param>
        /// <param name="isRightMemoryAvailable">Is the memory available in the right ear.</param>
        /// <param name="isLeftMemoryEnabled">Is the memory enabled in the left ear.</param>
        /// <param name="isRightMemoryEnabled">Is the memory enabled in the right ear.</param>
        /// <param name="isSpatialHearingAllowedOnLeftMemory">Is spatial hearing allowed on left memory?</param>
        /// <param name="isSpatialHearingAllowedOnRightMemory">Is spatial hearing allowed on right memory?</param>
        /// <param name="isSpatialHearingDisallowedByFittingFormulaLeft">Is spatial hearing disallowed on left memory due to fitting formula restriction?</param>
        /// <param name="isSpatialHearingDisallowedByFittingFormulaRight">Is spatial hearing disallowed on right memory due to fitting formula restriction?</param>
        /// <param name="LeftInstrument">Left fitting instrument.</param>
        /// <param name="RightInstrument">Right fitting instrument.</param>
        /// <param name="isCustomMemory">Is the memory a custom memory.</param>
        public SpatialHearingAdjustmentViewModel(PositionAdjustmentViewModel leftVM, PositionAdjustmentViewModel rightVM, UpDownBinauralAdjustmentViewModel upDownBinauralVM, Side currentSide,
                                                        AdjustmentClassType classType, int memoryIndex, bool isLeftMemoryAvailable, bool isRightMemoryAvailable, bool isLeftMemoryEnabled, bool isRightMemoryEnabled,
                                                        bool isSpatialHearingAllowedOnLeftMemory, bool isSpatialHearingAllowedOnRightMemory, bool isSpatialHearingDisallowedByFittingFormulaLeft, bool isSpatialHearingDisallowedByFittingFormulaRight,
                                                        FittingInstrument LeftInstrument, FittingInstrument RightInstrument, bool isCustomMemory) : base (leftVM, rightVM, upDownBinauralVM, currentSide, classType, memoryIndex, isLeftMemoryAvailable, isRightMemoryAvailable, isLeftMemoryEnabled, isRightMemoryEnabled, isCustomMemory)
        {
            this._isSpatialHearingAllowedOnLeftMemory = isSpatialHearingAllowedOnLeftMemory;
            this._isSpatialHearingAllowedOnRightMemory = isSpatialHearingAllowedOnRightMemory;
            this._isSpatialHearingDisallowedByFittingFormulaLeft = isSpatialHearingDisallowedByFittingFormulaLeft;
            this._isSpatialHearingDisallowedByFittingFormulaRight = isSpatialHearingDisallowedByFittingFormulaRight;
            this._LeftInstrument = LeftInstrument;
            this._RightInstrument = RightInstrument;

            // All four spatial hearing flags must be stored before the cell is updated, because
            // the tooltip and display text overrides read them.
            UpdateCellViewModel();
        }

        #region Protected Helper Methods

        /// <summary>
        /// Get the tooltip text for the enabled memory.
        /// </summary>
        /// <param name="side">New Side.</param>
        /// <returns>Returns a string.</returns>
        protected override string GetTooltipTextForEnabledMemory(Side side)
        {
            // Any side other than Right, including Binaural, reads the left flags.
            bool spatialHearingAllowede = (side == Side.Right) ? this._isSpatialHearingAllowedOnRightMemory : this._isSpatialHearingAllowedOnLeftMemory;
            bool disallowedByfittingFormula = (side == Side.Right) ? this._isSpatialHearingDisallowedByFittingFormulaRight : this._isSpatialHearingDisallowedByFittingFormulaLeft;
            // If spatial hearing is allowed, the base text is used. If it is not allowed and the
            // fitting formula is not the reason, the best-fit message is shown. Otherwise the
            // not-available message is shown.
            if (spatialHearingAllowede)
            {
                return base.GetTooltipTextForEnabledMemory(side);
            }
            else if (!disallowedByfittingFormula)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SpatialHearingBestFit);
            }
            else
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SH242Not_available);
            }
        }

        /// <summary>
        /// Gets the text to display when the memory is enabled.
        /// </summary>
        /// <param name="side">Side representing the instrument.</param>
        /// <returns>Display text.</returns>
        protected override string GetDisplayTextForEnabledMemory(Side side)
        {
            bool spatialHearingAllowede = (side == Side.Right) ? this._isSpatialHearingAllowedOnRightMemory : this._isSpatialHearingAllowedOnLeftMemory;

            // Only the allowed flag matters here. The fitting formula restriction affects only the
            // tooltip.
            if (!spatialHearingAllowede)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.DTMSpatialHearing_Feature_Not_Available);
            }
            else
            {
                return base.GetDisplayTextForEnabledMemory(side);
            }
        }
        /// <summary>
        /// Tracks a manual spatial hearing change made with the increment or decrement button.
        /// </summary>
        /// <param name="enable">If spatial hearing is being enabled.</param>
        public void DataTrackManualSpatialHearingChange(bool enable)
        {
            var Audiogram = AudiogramManager.Instance.CurrentAudiogram;
            var OSPediatricGroup = BirthDateManager.OfficeSystemPediatricGroup;

            // Without a current audiogram there is nothing to evaluate, so the change is not
            // tracked.
            if (Audiogram == null)
            {
                return;
            }

            // The audiogram is processed binaurally with VAC before its ATL curves are read below.
            AudiogramProcessor.DoAudiogramProcessing(Audiogram, Side.Binaural, FittingFormula.VAC);
            
            // The left instrument is preferred when it is present, so "LeftATL" is the curve for
            // whichever side was picked. That may be the right ear.
            FittingInstrument fittingInstrument = (this._LeftInstrument != null && this._LeftInstrument.Instrument != null) ? this._LeftInstrument : this._RightInstrument;

            var side = fittingInstrument.Side;
            var Instr = fittingInstrument.Instrument;
            var mda = (IFittingMdaV2)Instr.FittingMDA;
            var LeftATL = Audiogram.GetATLCurve(side);
            // The opposite side's curve is passed only when both instruments are present.
            // Otherwise null stands for a single-ear fitting.
            var RightATL = (this._LeftInstrument != null && this._LeftInstrument.Instrument != null && this._RightInstrument != null && this._RightInstrument.Instrument != null) ? Audiogram.GetATLCurve(side.GetOppositeSide())
                                                                                                                : null;

            // Candidacy uses the chosen instrument's pediatric group and fitting formula, plus the
            // other side's formula.
            var allCandidate = CommonFunctions.IsSpatialHearingBestFitCandidate(Audiogram.TranslateATLCurve(LeftATL), mda.PediatricGroup, RightATL, mda.FittingFormula, CommonFittingDataFunctions.GetOtherSideFittingFormula(Instr));

            Zenrovio.DataTracking.TrackData.TrackSpatialHearingManualChange(allCandidate, enable);
        }
        #endregion
    }
}
