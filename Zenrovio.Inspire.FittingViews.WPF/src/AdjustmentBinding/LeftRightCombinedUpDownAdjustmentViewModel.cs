using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using System;
using System.ComponentModel;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// Left right combined up down adjustment context
    /// </summary>
    class LeftRightCombinedUpDownAdjustmentViewModel : IUpDownAdjustmentViewModel, IAdjustmentSequence
    {
        #region Private Fields

        /// <summary>
        /// The binaural transaction manager
        /// </summary>
        private readonly IBinauralTransactionManager _BinauralTransactionManager;

        /// <summary>
        /// The adjustment VMs
        /// </summary>
        private UpDownAdjustmentViewModel[] _adjustmentVMs;

        /// <summary>
        /// Holds the undo text.
        /// </summary>
        private string _undoText = string.Empty;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="LeftRightCombinedUpDownAdjustmentViewModel" /> class.
        /// </summary>
        /// <param name="binauralTransactionManager">The binaural transaction manager.</param>
        /// <param name="adjustmentVMs">The adjustment view models.</param>
        public LeftRightCombinedUpDownAdjustmentViewModel(IBinauralTransactionManager binauralTransactionManager, params UpDownAdjustmentViewModel[] adjustmentVMs)
        {
            _BinauralTransactionManager = binauralTransactionManager;
            _adjustmentVMs = adjustmentVMs;
            this.DecrementCommand = new PreviewableCommand()
            {
                BasicCommand = new CompositeCommand(adjustmentVMs.Select(c => c.DecrementCommand.BasicCommand),
                    CreateBinauralDecrementTransaction),
            };
            this.IncrementCommand = new PreviewableCommand()
            {
                BasicCommand = new CompositeCommand(adjustmentVMs.Select(c => c.IncrementCommand.BasicCommand),
                    CreateBinauralIncrementTransaction),
            };

            UpdateTooltips();
        }

        /// <summary>
        /// Updates the tooltips.
        /// </summary>
        public void UpdateTooltips()
        {
            // The tooltips come from the first view model, read as binaural text; the constructor
            // needs at least one view model.
            IncrementCommand.ToolTip = _adjustmentVMs.First().GetIncrementTooltip(Side.Binaural);
            DecrementCommand.ToolTip = _adjustmentVMs.First().GetDecrementTooltip(Side.Binaural);

        }

        /// <summary>
        /// Initiates creation of a transaction for a binaural increment, based upon suppress graph updates and the subcommands.
        /// </summary>
        /// <param name="suppressGraphUpdates">if set to <c>true</c> [suppress graph updates].</param>
        /// <returns>An idisposable that instructs the architecture to stop suppressing graph updates when disposed.</returns>
        private IDisposable CreateBinauralIncrementTransaction(bool suppressGraphUpdates)
        {
            // The tooltip text is reused as the undo label, so it has to be a string.
            return CreateBinauralTransaction(suppressGraphUpdates, (string)IncrementCommand.ToolTip);
        }

        /// <summary>
        /// Initiates creation of a transaction for a binaural decrement, based upon suppress graph updates and the subcommands.
        /// </summary>
        /// <param name="suppressGraphUpdates">if set to <c>true</c> [suppress graph updates].</param>
        /// <returns>An idisposable that instructs the architecture to stop suppressing graph updates when disposed.</returns>
        private IDisposable CreateBinauralDecrementTransaction(bool suppressGraphUpdates)
        {
            return CreateBinauralTransaction(suppressGraphUpdates, (string)DecrementCommand.ToolTip);
        }

        /// <summary>
        /// Initiates creation of a transaction based upon suppress graph updates and the subcommands.
        /// </summary>
        /// <param name="suppressGraphUpdates">if set to <c>true</c> [suppress graph updates].</param>
        /// <param name="undoText">string text to be used for undo/redo</param>
        /// <returns>An idisposable that instructs the architecture to stop suppressing graph updates when disposed.</returns>
        private IDisposable CreateBinauralTransaction(bool suppressGraphUpdates, string undoText)
        {
            // The label is stored so that EndAdjustmentSequence can reuse it for a binaural entry.
            _undoText = undoText;

            // Only the command path passes true; the sequence path gets a plain binaural undo
            // transaction.
            if (suppressGraphUpdates && _BinauralTransactionManager != null)
            {
                return _BinauralTransactionManager.CreateBinauralFittingDataTransaction(undoText);
            }
            else
            {
                return new UndoTransaction(undoText, Side.Binaural);
            }
        }

        /// <summary>
        /// Gets the decrement command.
        /// </summary>
        /// <value>The decrement command.</value>
        public PreviewableCommand DecrementCommand { get; private set; }

        /// <summary>
        /// Gets the increment command.
        /// </summary>
        /// <value>The increment command.</value>
        public PreviewableCommand IncrementCommand { get; private set; }

        /// <summary>
        /// Gets the adjustment sequence API.
        /// </summary>
        /// <value>The adjustment sequence.</value>
        public IAdjustmentSequence AdjustmentSequence { get { return this; } }

        /// <summary>
        /// Begins a binaural adjustment sequence.
        /// </summary>
        /// <returns>An undo token.</returns>
        public object BeginAdjustmentSequence()
        {
            // An empty label is used at the start; the real side and text are supplied when the
            // transaction ends.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(string.Empty, Side.Binaural);
            return new UndoTransactionMarker();
        }

        /// <summary>
        /// Ends the adjustment sequence.
        /// </summary>
        /// <param name="transaction">The undo token.</param>
        /// <param name="rightChange">The right change.</param>
        /// <param name="leftChange">The left change.</param>
        public void EndAdjustmentSequence(object transaction, AdjustmentChange rightChange, AdjustmentChange leftChange)
        {
            Side undoSide = Side.Binaural;
            var innerUndoText = _undoText;

            // A one-sided action might be better described as (<side> <command>)
            if (rightChange == AdjustmentChange.Remote ||
                leftChange == AdjustmentChange.Remote)
            {
                // One sided action?
                if (rightChange != AdjustmentChange.Remote)
                {
                    // A non-remote right change with a remote left change is recorded under
                    // Side.Right, the ear that changed.
                    undoSide = Side.Right;
                    switch (rightChange)
                    {
                        case AdjustmentChange.Increase:
                            innerUndoText = (string)IncrementCommand.ToolTip;
                            break;
                        case AdjustmentChange.Decrease:
                            innerUndoText = (string)DecrementCommand.ToolTip;
                            break;
                        default:
                            // good choice, ignore
                            break;
                    }
                }
                else if (leftChange != AdjustmentChange.Remote)
                {
                    undoSide = Side.Left;
                    switch (leftChange)
                    {
                        case AdjustmentChange.Increase:
                            innerUndoText = (string)IncrementCommand.ToolTip;
                            break;
                        case AdjustmentChange.Decrease:
                            innerUndoText = (string)DecrementCommand.ToolTip;
                            break;
                        default:
                            // good choice, ignore
                            break;
                    }
                }
            }

            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(undoSide, innerUndoText);
        }

        #region IDisposable Members

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            IncrementCommand.BasicCommand.AttemptDispose();
            DecrementCommand.BasicCommand.AttemptDispose();

            foreach (var vm in _adjustmentVMs)
            {
                vm.Dispose();
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
