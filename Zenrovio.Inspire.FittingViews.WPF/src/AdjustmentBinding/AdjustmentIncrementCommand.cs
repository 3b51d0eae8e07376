/*
 * Turns an up/down adjustment into a cancelable command that steps the adjustment upward. The
 * constructor subscribes to IsMaxChanged and, when the adjustment is also an IAdjustment, to
 * EnabledChanged. Both events re-raise CanExecuteChanged so bound controls query CanExecute again.
 * Dispose removes those handlers, so it must be called to release the adjustment's references to
 * this command. TryExecute can first ask an optional position mediator to approve the move, then
 * runs Execute.
 */
using System;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    internal class AdjustmentIncrementCommand : ICancelableCommand, IDisposable
    {
        #region Fields

        private readonly IUpDownAdjustment _Adjustment;
        private readonly IPositionMediator _mediator;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// The mediator is optional; when it is null, TryExecute performs no position check.
        /// </summary>
        public AdjustmentIncrementCommand(IUpDownAdjustment adjustment, IPositionMediator positionMediator = null)
        {
            _Adjustment = adjustment;
            _Adjustment.IsMaxChanged += Adjustment_IsMaxChanged;
            _mediator = positionMediator;

            // Only an IAdjustment exposes enabled state; a plain IUpDownAdjustment is gated only
            // by IsMax.
            if (_Adjustment is IAdjustment)
            {
                ((IAdjustment)_Adjustment).EnabledChanged += AdjustmentIncrementCommand_EnabledChanged;
            }
        }

        private void AdjustmentIncrementCommand_EnabledChanged(object sender, EventArgs e)
        {
            FireCanExecuteChanged();
        }

        public void Dispose()
        {
            _Adjustment.IsMaxChanged -= Adjustment_IsMaxChanged;
            if (_Adjustment is IAdjustment)
            {
                ((IAdjustment)_Adjustment).EnabledChanged -= AdjustmentIncrementCommand_EnabledChanged;
            }
        }

        private void Adjustment_IsMaxChanged(object sender, EventArgs e)
        {
            FireCanExecuteChanged();
        }

        private void FireCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }

        #endregion Constructor

        #region ICommand Members

        public bool CanExecute(object parameter)
        {
            // Check if the underlying adjustment is enabled
            if (_Adjustment is IAdjustment && !((IAdjustment)_Adjustment).Enabled)
            {
                return false;
            }

            // An enabled adjustment that is already at its maximum reports false, so the increment
            // button is disabled at the top.
            return !_Adjustment.IsMax;
        }

        public event EventHandler CanExecuteChanged;

        public bool TryExecute()
        {
            IAdjustment adj = _Adjustment as IAdjustment;
            if (adj != null)
            {
                // With no mediator, the `?.` yields null and null == false is false, so the step
                // proceeds. Only an explicit false from IsAllowedPosition for the current position
                // and the next enabled position cancels it.
                if (_mediator?.IsAllowedPosition(adj, adj.Position, adj.GetNextEnabledIncrementPosition()) == false)
                {
                    return false;
                }
            }

            Execute(null);
            return true;
        }

        public void Execute(object parameter)
        {
            // A non-IAdjustment adjustment is stepped by a plain Increment. An IAdjustment skips
            // disabled positions via IncrementToNextEnabled and does nothing while disabled.
            if (!(_Adjustment is IAdjustment))
            {
                _Adjustment.Increment();
                return;
            }

            if (((IAdjustment)_Adjustment).Enabled)
            {
                ((IAdjustment)_Adjustment).IncrementToNextEnabled();
            }
        }

        #endregion
    }
}
