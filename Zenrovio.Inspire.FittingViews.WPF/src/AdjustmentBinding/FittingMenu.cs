using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    /// <summary>
    /// Event args for a close command event.
    /// </summary>
    public class CloseCommandEventArgs : EventArgs
    {
        /// <summary>
        /// Gets a value indicating whether [revert custom menu change].
        /// </summary>
        /// <value><c>true</c> if [revert custom menu change]; otherwise, <c>false</c>.</value>
        public bool IsCanceled { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="CloseCommandEventArgs"/> class.
        /// </summary>
        /// <param name="isCanceled">if set to <c>true</c> [revert custom menu change].</param>
        public CloseCommandEventArgs(bool isCanceled)
        {
            this.IsCanceled = isCanceled;
        }
    }

    /// <summary>
    /// Event Args for NavigateTo
    /// </summary>
    public class CloseCommandNavigateToEventArgs : EventArgs
    {
        public NavigateTo NavigateTo { get; private set; }

        public CloseCommandNavigateToEventArgs(NavigateTo navigateTo)
            : base()
        {
            this.NavigateTo = navigateTo;
        }
    }

    /// <summary>
    /// The command that's combining two commands.
    /// </summary>
    class CompositeCommand : Zenrovio.Inspire.Controls.General.WPF.ICancelableCommand, Zenrovio.Inspire.Controls.General.WPF.IRepeatCommand, IDisposable
    {
        private readonly CreateCommandTransaction _CreateCommandTransaction;
        private readonly IEnumerable<System.Windows.Input.ICommand> _SubCommands;
        private bool _DisabledExternally;

        /// <summary>
        /// Initializes a new instance of the <see cref="CompositeCommand"/> class.
        /// </summary>
        /// <param name="subCommands">Sub-commands to process.</param>
        /// <param name="createCommandTransaction">Method for creating a command transaction.</param>
        public CompositeCommand(IEnumerable<System.Windows.Input.ICommand> subCommands, CreateCommandTransaction createCommandTransaction)
        {
            _CreateCommandTransaction = createCommandTransaction;
            _SubCommands = subCommands;

            // The composite re-raises CanExecuteChanged from each sub-command and detaches in
            // Dispose; otherwise the sub-commands would keep this object alive.
            foreach (var cmd in _SubCommands)
                cmd.CanExecuteChanged += new EventHandler(cmd_CanExecuteChanged);
        }

        /// <summary>
        /// Detaches from the sub-commands and releases them.
        /// </summary>
        public void Dispose()
        {
            foreach (var cmd in _SubCommands)
            {
                cmd.CanExecuteChanged -= new EventHandler(cmd_CanExecuteChanged);
                cmd.AttemptDispose();
            }
            _CreateCommandTransaction.AttemptDispose();
        }

        /// <summary>
        /// Gets a value indicating whether the child commands are disabled externally.
        /// </summary>
        /// <value><c>true</c> if [disabled externally]; otherwise, <c>false</c>.</value>
        public bool DisabledExternally
        {
            get { return _DisabledExternally; }
            set
            {
                _DisabledExternally = value;
                OnCanExecuteChanged();
            }
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>
        /// true if this command can be executed; otherwise, false.
        /// </returns>
        public bool CanExecute(object parameter)
        {
            // The composite is executable when any single sub-command is, unless it has been
            // disabled externally.
            return !DisabledExternally && _SubCommands.Any(c => c.CanExecute(parameter));
        }

        /// <summary>
        /// Occurs when changes occur that affect whether or not the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Method called to inform all controls bound to us of a change in execution-readiness
        /// </summary>
        private void OnCanExecuteChanged()
        {
            // Notifications are posted to the application dispatcher; failures such as having no
            // current application are swallowed.
            try
            {
                // We get an exception here on check out.
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                    {
                        if (CanExecuteChanged != null)
                            CanExecuteChanged(this, EventArgs.Empty);
                    }));
            }
            catch { }
        }

        /// <summary>
        /// Method called when one of the sub-commands fires from its CanExecuteChanged event.
        /// </summary>
        private void cmd_CanExecuteChanged(object sender, EventArgs e)
        {
            OnCanExecuteChanged();
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object parameter)
        {
            CancelableExecute(parameter);
        }

        /// <summary>
        /// Try to perform the command.
        /// </summary>
        /// <returns><c>true</c> if the command was performed, <c>false</c> if it was canceled by the cancel command.</returns>
        public bool TryExecute()
        {
            return CancelableExecute(null);
        }

        /// <summary>
        /// Execute the sub-commands, attempting to cancel them if instructed.
        /// </summary>
        /// <param name="cancelState">When not <c>null</c>, allow cancellation, unless set to false.</param>
        /// <returns><c>true</c> if the command was performed, <c>false</c> if it was canceled by the cancel command.</returns>
        private bool CancelableExecute(object cancelState)
        {
            // One transaction wraps all sub-commands so both sides form a single undo step.
            using (var transaction = (_CreateCommandTransaction != null)
                                     ? _CreateCommandTransaction(true)
                                     : null)
            {
                // A null state (from TryExecute) allows cancellation; a boolean passed to Execute
                // decides it directly.
                bool tryCancel = (cancelState as bool?) ?? true;
                foreach (var cmd in _SubCommands)
                {
                    // Prevent me from reacting to events as I divy out the commands.
                    cmd.CanExecuteChanged -= new EventHandler(cmd_CanExecuteChanged);
                    if ((tryCancel) && (cmd is Zenrovio.Inspire.Controls.General.WPF.ICancelableCommand))
                    {
                        // Only the first sub-command is offered the chance to cancel; after it
                        // runs, tryCancel becomes false, so the rest always execute.
                        if (!((Zenrovio.Inspire.Controls.General.WPF.ICancelableCommand)cmd).TryExecute())
                        {
                            // Aborted, revert the number before the cancel event.
                            cmd.CanExecuteChanged += new EventHandler(cmd_CanExecuteChanged);
                            // On cancel, the handler is reattached before returning so this
                            // sub-command does not stay unsubscribed.
                            return false;
                        }
                    }
                    else
                    {
                        cmd.Execute(tryCancel);
                    }
                    tryCancel = false;
                    cmd.CanExecuteChanged += new EventHandler(cmd_CanExecuteChanged);
                }
            }
            // Make sure the controls that we're bound to are updated appropriately.
            OnCanExecuteChanged();
            return true;
        }

        /// <summary>
        /// Uses the create undo transaction method to begin a command sequence.
        /// </summary>
        /// <returns>Null or a token to be returned via <see cref="EndCommandSequence"/>.</returns>
        public object BeginCommandSequence()
        {
            // This calls the creator without a null check, so it needs a transaction factory to be
            // set.
            return _CreateCommandTransaction(false);
        }

        /// <summary>
        /// Complete the command sequence.
        /// </summary>
        /// <param name="transaction">The token returned by <see cref="BeginCommandSequence"/>.</param>
        public void EndCommandSequence(object transaction)
        {
            transaction.AttemptDispose();
        }
    }
}
