/*
 * A command that opens the subjective space fitting view through the application controller. It
 * navigates only while the launch button view model reports that the launch may continue;
 * otherwise executing it does nothing.
 */
using Zenrovio.Inspire.Framework.MVC;
using System;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    internal class StartSubjectiveSpaceCommand : ICommand
    {
        private ICommand _navigationCommand;
        private SubjectiveSpaceLaunchButtonViewModel _viewModel;
        public StartSubjectiveSpaceCommand(SubjectiveSpaceLaunchButtonViewModel viewModel, ICommand navigationCommand)
        {
            _viewModel = viewModel;
            _navigationCommand = navigationCommand;
        }
        /// <summary>
        /// The command always reports itself as enabled and checks the view model only when
        /// executed, so CanExecuteChanged is never raised here.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        public event EventHandler CanExecuteChanged;

        public void Execute(object parameter)
        {
            if (_viewModel.CanContinueSpaceLaunch)
            {
                AppController.Instance.NavigateToFitting(FittingViewType.SubjectiveSpace);
            }
        }
    }
}
