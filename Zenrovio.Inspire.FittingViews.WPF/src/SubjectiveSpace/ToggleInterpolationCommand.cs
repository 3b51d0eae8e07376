using System;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    /// <summary>
    /// Flips interpolation on the shared data context; CanExecute is always true, so
    /// CanExecuteChanged is never raised.
    /// </summary>
    class ToggleInterpolationCommand : ICommand
    {
        private SubjectiveSpaceDataContext _context;
        public ToggleInterpolationCommand(SubjectiveSpaceDataContext context)
        {
            _context = context;
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Clearing IsStarting here lets a session that only ever interpolated still be ended.
        /// </summary>
        public void Execute(object parameter)
        {
            _context.IsInterpolating = !_context.IsInterpolating;

            // Potiential for the user to perform an interpolation only; 
            // and so we need to make sure that ending data collection will become at least possible
            if (_context.IsStarting)
                _context.IsStarting = false;
        }
    }
}
