using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    #region INullableBooleanAdjustmentViewModelFactory

    /// <summary>
    /// Defines a factory for creating a pair of context-aware nullable boolean adjustment view models
    /// bound by a common binding mediator.
    /// </summary>
    /// <remarks>
    /// Typical usage for ByWireless non-binaural contexts is a descendant that serves up
    /// separate view models for each side. In all other contexts where a non-binaural
    /// adjustment is needed, instantiate a BinauralBooleanAdjustmentViewModel instead.
    /// </remarks>
    public interface INullableBooleanAdjustmentViewModelFactory
    {
        #region Properties

        /// <summary>
        /// Gets or sets the adjustment name. May be any Zenrovio.Instrument.IMemory adjustment containing
        /// a boolean value, but usually the AdjustmentNames value.
        /// </summary>
        /// <remarks>See Zenrovio.Inspire.FittingViews.WPF.FittingSummary.AdjustmentNames.</remarks>
        string Name { get; set; }

        /// <summary>
        /// Gets the tooltip getter used for the view models this factory creates.
        /// </summary>
        GetToolTip GetToolTip { get; }

        #endregion Properties

        #region Methods

        #region Factory methods

        /// <summary>
        /// Creates a ByWireless non-binaural view model.
        /// </summary>
        NullableBooleanAdjustmentViewModel CreateBooleanAdjustmentViewModel(
            IMemory memory,
            NullableBooleanAdjustmentMediator mediator,
            Side side,
            IAdjustment adjustment );

        /// <summary>
        /// Creates a bound pair of view models for the nullable boolean adjustment.
        /// </summary>
        NullableBooleanAdjustmentMediator CreateBooleanAdjustmentMediator(
            Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> booleanAdjustments,
            IBinauralTransactionManager binauralTxManager );

        /// <summary>
        /// Creates a binaural view model which may accomodate user-invoked mirroring.
        /// </summary>
        INullableBooleanAdjustmentViewModel CreateBinauralBooleanAdjustmentViewModel(
            NullableBooleanAdjustmentMediator mediator,
            NullableBooleanAdjustmentViewModel rightContext,
            NullableBooleanAdjustmentViewModel leftContext );

        #endregion Factory methods

        #endregion Methods
    }

    #endregion
}
