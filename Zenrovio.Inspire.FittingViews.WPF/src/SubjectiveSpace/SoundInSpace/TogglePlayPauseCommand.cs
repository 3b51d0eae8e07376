namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace.SoundInSpace
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// Toggle Play Pause command class
    /// </summary>
    internal class TogglePlayPauseCommand : ICommand
    {
        /// <summary>
        /// The media player controller.
        /// </summary>
        private ISpaceSoundController _controller;

        /// <summary>
        /// Initializes a new instance of the <see cref="TogglePlayPauseCommand"/> class.
        /// </summary>
        /// <param name="controller">The controller with which to toggle between play and pause functions</param>
        public TogglePlayPauseCommand(ISpaceSoundController controller)
        {
            // The command works through the ISpaceSoundController interface, so any controller can
            // be toggled.
            this._controller = controller;
        }

        /// <summary>
        /// Defines the method that determines whether the command can execute in its current state.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        /// <returns>True if this command can be executed; otherwise, false.</returns>
        public bool CanExecute(object parameter)
        {
            // Toggling is always allowed, and CanExecuteChanged is never raised.
            return true;
        }

        /// <summary>
        /// Occurs when changes occur that affect whether the command should execute.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to null.</param>
        public void Execute(object parameter)
        {
            // Flipping IsPlaying runs the setter, which calls Play or Pause on the controller.
            _controller.IsPlaying = !_controller.IsPlaying;
        }
    }
}
