using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// Creates a generic <see cref="BooleanAdjustmentViewModel"/> for a <see cref="IFeatureAdjustment"/>.  Meant to be able to be subclassed
    /// to create specialized enumerator view models. 
    /// </summary>
    internal class BooleanAdjustmentViewModelFactory : IBooleanAdjustmentViewModelFactory
    {
        // The default mode is AND
        private BinauralIsSelectedMode _binauralSelectionMode;

        #region Constructor
        /// <summary>
        /// Name and tooltip default to empty so the view models they create never receive null; the
        /// binaural mode is left at the enum default.
        /// </summary>
        public BooleanAdjustmentViewModelFactory()
        {
            Name = string.Empty;
            GetToolTip = (adj, side) => string.Empty;
        }

        /// <summary>
        /// Initializes a <see cref="BooleanAdjustmentViewModelFactory"/> for a Binaural <see cref="BooleanAdjustmentViewModel" />.
        /// Allows users to define what should be returned for the BinauralUIAdjustmentViewModel's IsSelected property
        /// </summary>
        /// <param name="binauralSelectionMode"></param>
        public BooleanAdjustmentViewModelFactory(BinauralIsSelectedMode binauralSelectionMode)
        {
            Name = string.Empty;
            GetToolTip = (adj, side) => string.Empty;
            // Passed to every binaural view model this factory creates, deciding whether
            // IsSelected combines the sides with AND or OR.
            _binauralSelectionMode = binauralSelectionMode;
        }
        #endregion Constructor

        /// <summary>
        /// Gets or sets the name used for the view model
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the tool tip method used to provide user interface context information
        /// </summary>
        public GetToolTip GetToolTip { get; set; }

        /// <summary>
        /// Creates a new <see cref="BooleanAdjustmentViewModel"/> for the provided <see cref="IAdjustment"/>
        /// </summary>
        /// <param name="memory"></param>
        /// <param name="mediator"></param>
        /// <param name="side"></param>
        /// <param name="adjustment"></param>
        /// <returns></returns>
        public virtual BooleanAdjustmentViewModel CreateBooleanAdjustmentViewModel(IMemory memory, BooleanAdjustmentMediator mediator, Side side, IAdjustment adjustment)
        {
            // Every view model from this factory shares its current Name and GetToolTip, so
            // changing them affects only later creations.
            return new BooleanAdjustmentViewModel(memory, mediator, side, adjustment, Name, GetToolTip);
        }

        /// <summary>
        /// Creates a new <see cref="BooleanAdjustmentViewModel"/> for the provided <see cref="IAdjustment"/>
        /// </summary>
        /// <param name="mediator"></param>
        /// <param name="rightContext"></param>
        /// <param name="leftContext"></param>
        /// <returns></returns>
        public virtual IBooleanAdjustmentViewModel CreateBinauralBooleanAdjustmentViewModel(BooleanAdjustmentMediator mediator, BooleanAdjustmentViewModel rightContext, BooleanAdjustmentViewModel leftContext)
        {
            return new BinauralBooleanAdjustmentViewModel(mediator, rightContext, leftContext, _binauralSelectionMode);
        }

        /// <summary>
        /// Creates a new <see cref="BooleanAdjustmentMediator"/>.
        /// </summary>
        /// <param name="applyChangesBinaurally"></param>
        /// <param name="booleanAdjustments"></param>
        /// <param name="binauralTxManager"></param>
        /// <returns></returns>
        public virtual BooleanAdjustmentMediator CreateBooleanAdjustmentMediator(System.Func<bool> applyChangesBinaurally, GenericPair<IAdjustment> booleanAdjustments, IBinauralTransactionManager binauralTxManager)
        {
            // Virtual so subclasses can supply a specialised mediator; the arguments are handed on
            // unchanged.
            return new BooleanAdjustmentMediator(applyChangesBinaurally, booleanAdjustments, binauralTxManager);
        }
    }
}
