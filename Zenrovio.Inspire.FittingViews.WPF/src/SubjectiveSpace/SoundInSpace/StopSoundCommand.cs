namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.SoundInSpace
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Command for stopping the iPad audio
    /// </summary>
    internal class StopSoundCommand : ICommand
    {
        /// <summary>
        /// The sound controller
        /// </summary>
        private ISpaceSoundController _soundController;

        /// <summary>
        /// Initializes a new instance of the <see cref="StopSoundCommand"/> class.
        /// </summary>
        /// <param name="soundController">The sound controller.</param>
        public StopSoundCommand(ISpaceSoundController soundController)
        {
            // The command holds the controller it stops and has no state of its own.
            this._soundController = soundController;
        }

        /// <summary>
        /// Can the command execute
        /// </summary>
        /// <param name="parameter">The parameter</param>
        /// <returns>True if it can be executed</returns>
        public bool CanExecute(object parameter)
        {
            // Stop is always allowed, and CanExecuteChanged is never raised.
            return true;
        }

        /// <summary>
        /// Event handler
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Executes the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void Execute(object parameter)
        {
            // The controller's Stop clears IsPlaying before stopping the service, so any binding
            // to IsPlaying is updated as well.
            _soundController.Stop();
        }
    }
}
