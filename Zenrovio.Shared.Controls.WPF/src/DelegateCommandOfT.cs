using System;
using System.ComponentModel;
using System.Globalization;

namespace Zenrovio.Shared.Controls.WPF
{
    /// <summary>
    /// Command whose action takes a typed parameter. A parameter of another type, such as the
    /// string "True" that XAML passes as CommandParameter, is converted to T first; null gives
    /// default(T).
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _execute;

        public DelegateCommand(Action<T> execute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            _execute(ConvertParameter(parameter));
        }

        private static T ConvertParameter(object parameter)
        {
            if (parameter is T typed)
            {
                return typed;
            }

            if (parameter == null)
            {
                return default(T);
            }

            // Throws NotSupportedException/FormatException when the value cannot become a T.
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFrom(null, CultureInfo.InvariantCulture, parameter);
        }
    }
}
