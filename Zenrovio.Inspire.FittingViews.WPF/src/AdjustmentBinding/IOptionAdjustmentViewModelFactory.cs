using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FittingSummary;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferences;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    #region ToolTipSource

    /// <summary>
    /// Where a choice tooltip comes from: the default, the base tooltip for every choice, or with
    /// the taper shown.
    /// </summary>
    public enum ToolTipSource
    {
        Default,
        UseBaseTooltipForAllChoices,
        ShowTaperInToolTip
    }

    #endregion

    #region IOptionAdjustmentViewModelFactory

    /// <summary>
    /// Defines a factory for creating either a pair of context-aware option adjustment view models
    /// bound by a common binding mediator or a single binaural adjustment view model.
    /// </summary>
    /// <remarks>
    /// Typical usage for ByWireless non-binaural contexts is to serve up
    /// separate view models for each side. In all other contexts where a non-binaural
    /// adjustment is needed, instantiate a BinauralOptionAdjustmentViewModel instead.
    /// </remarks>
    public interface IOptionAdjustmentViewModelFactory
    {
        #region Properties

        /// <summary>
        /// Gets or sets the adjustment name. May be any Zenrovio.Instrument.IMemory adjustment containing
        /// a boolean value, but usually the AdjustmentNames value.
        /// </summary>
        /// <remarks>See Zenrovio.Inspire.FittingViews.WPF.FittingSummary.AdjustmentNames.</remarks>
        string AdjustmentName { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether binaural differences are supported for all possible right/left
        /// choice combinations. When value is set to false, choice combinations with differences would be rejected.
        /// </summary>
        bool AreBinauralDifferencesSupported { get; set; }

        /// <summary>
        /// Chooses how the tooltips of the choices are made.
        /// </summary>
        ToolTipSource ChoiceToolTipSource { get; set; }

        #endregion Properties

        #region Methods

        #region Factory methods

        /// <summary>
        /// Creates a ByWireless non-binaural view model.
        /// </summary>
        OptionAdjustmentViewModel CreateOptionAdjustmentViewModel(
            FittingInstrument fi,
            OptionAdjustmentMediator mediator,
            IAdjustment adjustment );

        /// <summary>
        /// Creates a bound pair of view models for the option adjustment.
        /// </summary>
        OptionAdjustmentMediator CreateOptionAdjustmentMediator(
            Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> optionAdjustments,
            GenericPair<IAdjustment> e2eOptionAdjustments,
            IBinauralTransactionManager binauralTxManager,
            IE2EBehavior e2eBehavior);

        /// <summary>
        /// Joins the two per-side option view models and their mediator into one binaural view
        /// model.
        /// </summary>
        BinauralOptionAdjustmentViewModel CreateBinauralOptionAdjustmentViewModel(
            GenericPair<OptionAdjustmentViewModel> optionContexts,
            OptionAdjustmentMediator mediator );

        #endregion Factory methods

        #endregion Methods
    }

    #endregion

    #region BooleanAdjustmentViewModelFactory.cs

    #region Delegates

    /// <summary>
    /// Looks up an adjustment by index in a memory; the index range is set by the memory.
    /// </summary>
    public delegate IPositionAdjustment GetPositionAdjustmentByIndex(IMemory memory, int index);
    public delegate IUpDownAdjustment GetUpDownAdjustmentByIndex(IMemory memory, int index);

    #endregion

    #region IsSelectedBinauralLogic

    /// <summary>
    /// How the two sides' selected states combine into one: AND needs both sides, OR needs either.
    /// </summary>
    public enum IsSelectedBinauralLogic
    {
        AND,
        OR
    }

    #endregion

    #region ToolTipTextType

    /// <summary>
    /// Chooses the wording of a tooltip for an adjustment.
    /// </summary>
    public enum ToolTipTextType
    {
        IncreaseDecrease,
        EnableDisable,
        Adjust,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        Blank
    }

    #endregion

    /// <summary>
    /// The same AND and OR rule as IsSelectedBinauralLogic, kept as a separate type, so values are
    /// not interchangeable without a cast.
    /// </summary>
    public enum BinauralIsSelectedMode
    {
        AND,
        OR
    }
    #endregion
}
