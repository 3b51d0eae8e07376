/*
 * Pairs a fixed flag saying whether a measurement exists with a command that clears it, both set
 * once at construction.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    public class MeasurementExistsData : NotifyPropertyChanged
    {
        public MeasurementExistsData(bool measurementExists, Action clearMeasurement, Func<bool> canClearMeasurement)
        {
            MeasurementExists = measurementExists;

            // Both lambdas ignore the command parameter and forward to the given delegates, which
            // are stored here rather than called.
            ClearMeasurementCommand = new DelegateCommand(param => clearMeasurement(), param => canClearMeasurement());
        }

        public bool MeasurementExists { get; }

        public ICommand ClearMeasurementCommand { get; }
    }
}
