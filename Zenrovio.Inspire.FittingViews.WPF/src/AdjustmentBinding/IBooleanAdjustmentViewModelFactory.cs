using System;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AdvancedRealEar;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    #region Delegates

    /// <summary>
    /// Returns a transaction scope that is closed by disposing it, so use it in a using block.
    /// suppressGraphUpdates holds back graph redraws until then.
    /// </summary>
    public delegate IDisposable CreateCommandTransaction(bool suppressGraphUpdates);

    #endregion

    #region IBooleanAdjustmentViewModelFactory

    /// <summary>
    /// Defines a factory for creating a pair of context-aware boolean adjustment view models
    /// bound by a common binding mediator.
    /// </summary>
    /// <remarks>
    /// Typical usage for ByWireless non-binaural contexts is a descendant that serves up
    /// separate view models for each side. In all other contexts where a non-binaural
    /// adjustment is needed, instantiate a BinauralBooleanAdjustmentViewModel below.
    /// </remarks>
    public interface IBooleanAdjustmentViewModelFactory
    {
        #region Properties

        /// <summary>
        /// Gets or sets the adjustment name. May be any Zenrovio.Instrument.IMemory adjustment containing
        /// a boolean value, but usually the AdjustmentNames value.
        /// </summary>
        /// <remarks>See Zenrovio.Inspire.FittingViews.WPF.FittingSummary.AdjustmentNames.</remarks>
        string Name { get; set; }

        /// <summary>
        /// Gets the tooltip getter from the IToolTip service.
        /// </summary>
        GetToolTip GetToolTip { get; }

        #endregion Properties

        #region Methods

        #region Factory methods

        /// <summary>
        /// Creates a ByWireless non-binaural view model.
        /// </summary>
        BooleanAdjustmentViewModel CreateBooleanAdjustmentViewModel(
            IMemory memory,
            BooleanAdjustmentMediator mediator,
            Side side,
            IAdjustment adjustment );

        /// <summary>
        /// Creates a bound pair of view models for a boolean adjustment.
        /// </summary>
        BooleanAdjustmentMediator CreateBooleanAdjustmentMediator(
            Func<bool> applyChangesBinaurally,
            GenericPair<IAdjustment> booleanAdjustments,
            IBinauralTransactionManager binauralTxManager );

        /// <summary>
        /// Creates a binaural view model which may accomodate user-invoked mirroring.
        /// </summary>
        IBooleanAdjustmentViewModel CreateBinauralBooleanAdjustmentViewModel(
            BooleanAdjustmentMediator mediator,
            BooleanAdjustmentViewModel rightContext,
            BooleanAdjustmentViewModel leftContext );

        #endregion Factory methods

        #endregion Methods
    }

    #endregion

    #region IAdjustmentMediator<T>

    /// <summary>
    /// T is contravariant, so a mediator for a base type can be used where one for a derived type
    /// is expected.
    /// </summary>
    public interface IAdjustmentMediator<in T>
    {
        void SetIsSelected(Side side, T value);
        /// <summary>
        /// Preview state is kept per side apart from selection; IsPreviewed reads it back.
        /// </summary>
        void SetIsPreviewed(Side side, bool value);
        bool IsPreviewed(Side side);
    }

    #endregion

    #region IPositionMediator

    /// <summary>
    /// Checked before an adjustment moves from currentPosition to pendingPosition; false keeps the
    /// current position.
    /// </summary>
    public interface IPositionMediator
    {
        bool IsAllowedPosition(IAdjustment adjustment, int currentPosition, int pendingPosition);
    }

    #endregion
}
