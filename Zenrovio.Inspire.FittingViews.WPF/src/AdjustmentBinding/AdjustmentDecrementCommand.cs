/*
 * Exposes an up/down adjustment as a cancelable command that moves it one step down.
 * CanExecuteChanged follows the adjustment's IsMin changes and, when it is also an IAdjustment,
 * its Enabled changes; Dispose detaches both handlers. TryExecute lets an optional position
 * mediator veto the move before Execute runs.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// Simple wrapper for IUpDownAdjustment.Decrement
    /// </summary>
    class AdjustmentDecrementCommand : ICancelableCommand
    {
        readonly IUpDownAdjustment _Adjustment;
        /// <summary>
        /// Optional; when null, TryExecute never vetoes.
        /// </summary>
        private readonly IPositionMediator _mediator;

        public AdjustmentDecrementCommand(IUpDownAdjustment adjustment, IPositionMediator positionMediator = null)
        {
            _Adjustment = adjustment;
            _Adjustment.IsMinChanged += Adjustment_IsMinChanged;
            _mediator = positionMediator;

            if (_Adjustment is IAdjustment)
                ((IAdjustment)_Adjustment).EnabledChanged += AdjustmentDecrementCommand_EnabledChanged;
        }

        void AdjustmentDecrementCommand_EnabledChanged(object sender, EventArgs e)
        {
            FireCanExecuteChanged();
        }

        #region ICancelableCommand Members

        public void Dispose()
        {
            _Adjustment.IsMinChanged -= Adjustment_IsMinChanged;
            if (_Adjustment is IAdjustment)
                ((IAdjustment)_Adjustment).EnabledChanged -= AdjustmentDecrementCommand_EnabledChanged;
        }

        private void Adjustment_IsMinChanged(object sender, EventArgs e)
        {
            FireCanExecuteChanged();
        }
        /// <summary>
        /// Raises the CanExecuteChanged event.
        /// </summary>
        void FireCanExecuteChanged()
        {
            if(CanExecuteChanged != null)
                CanExecuteChanged(this, EventArgs.Empty);
        }

        public bool CanExecute(object parameter)
        {
            // A disabled IAdjustment can never execute; otherwise the command is available until
            // the adjustment reports its minimum.
            if (_Adjustment is IAdjustment)
            {
                if (((IAdjustment)_Adjustment).Enabled == false)
                {
                    return false;
                }
            }

            return _Adjustment.IsMin == false;
        }

        public event EventHandler CanExecuteChanged;

        public bool TryExecute()
        {
            var adjustment = _Adjustment as IAdjustment;
            if (adjustment != null)
            {
                // The mediator is asked about the move from the current position to the next
                // enabled lower one. With no mediator the result is null, which is not false, so
                // execution proceeds.
                var decAttempt = _mediator?.IsAllowedPosition(adjustment, adjustment.Position, adjustment.GetNextEnabledDecrementPosition());
                if (decAttempt == false) { return false; }
            }
            Execute(null);
            // Returns true once not vetoed, even when Execute then does nothing because the
            // adjustment is disabled.
            return true;
        }

        public void Execute(object parameter)
        {
            // An IAdjustment steps to the next enabled taper position and only while enabled; a
            // plain IUpDownAdjustment always gets Decrement.
            if (_Adjustment is IAdjustment)
            {
                if (((IAdjustment)_Adjustment).Enabled)
                    ((IAdjustment)_Adjustment).DecrementToNextEnabled();
            }
            else
            {
                _Adjustment.Decrement();
            }
        }

        #endregion
    }
}
