/*
 * Combines a left and a right MeasurementExistsData into one labelled row. Its existence flag is
 * the OR of both ears, and one clear command forwards to each ear's own clear command. Either ear
 * may be null and is then skipped everywhere. MeasurementExists is computed once in the
 * constructor, and in this class it changes afterwards only through its setter.
 */
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    #region Using Directives

    #endregion

    public class FallEmergencyDataViewModel : Hia.Audiology.NotifyPropertyChanged
    {
        #region public properties

        public FallEmergencyDataViewModel(string label, MeasurementExistsData leftData, MeasurementExistsData rightData)
        {
            Label = label;
            _leftData = leftData;
            _rightData = rightData;
            // A measurement exists when either ear that has data reports one.
            MeasurementExists = (_leftData?.MeasurementExists ?? false) || (_rightData?.MeasurementExists ?? false);
            // Execute and CanExecute both delegate to the ears' commands, so the row command is
            // enabled when at least one present ear can clear.
            ClearMeasurementCommand = new DelegateCommand(ExecuteClearCommand, CanExecuteClearCommand);
        }

        private readonly MeasurementExistsData _leftData;
        private readonly MeasurementExistsData _rightData;

        private string _label;

        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value, () => Label);
        }

        private bool _measurementExists;
        public bool MeasurementExists
        {
            get => _measurementExists;
            set => SetProperty(ref _measurementExists, value, () => MeasurementExists);
        }

        public ICommand ClearMeasurementCommand { get; }

        /// <summary>
        /// Runs each present ear's clear command with the same parameter.
        /// </summary>
        public void ExecuteClearCommand(object parameter)
        {
            _leftData?.ClearMeasurementCommand.Execute(parameter);
            _rightData?.ClearMeasurementCommand.Execute(parameter);
        }

        public bool CanExecuteClearCommand(object parameter)
        {
            // False when both ears are null; otherwise true if either ear's command can execute.
            return (_leftData?.ClearMeasurementCommand.CanExecute(parameter) ?? false) || (_rightData?.ClearMeasurementCommand.CanExecute(parameter) ?? false);
        }
        #endregion
    }
}
