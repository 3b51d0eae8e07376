/*
 * Maps a wizard step state to a three-state check box value. Complete gives true, CurrentStep
 * gives null, and any other state or unparsable text gives false. Converting back is not
 * supported.
 */
using System;
using System.Windows.Data;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit.Converters
{
    /// <summary>
    /// Converts from a WizardStepState to the value of a ThreeStateCheckBox control (true, false, or null)
    /// </summary>
    public class WizardCompletionStateToThreeStateCheckBoxConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            WizardStepState wizardStepState;

            // The value is parsed from its ToString text, ignoring case, so both an enum value and
            // its name as a string convert.
            if (Enum.TryParse(value.ToString(), true, out wizardStepState))
            {
                if (wizardStepState == WizardStepState.Complete) return true;

                if (wizardStepState == WizardStepState.CurrentStep) return null;
            }

            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
