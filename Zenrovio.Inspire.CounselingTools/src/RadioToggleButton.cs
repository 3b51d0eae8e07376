/*
 * A radio button a second click unchecks: checked becomes null when IsThreeState is set, else
 * false.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.CounselingTools
{
    public class RadioToggleButton : RadioButton
    {
        protected override void OnToggle()
        {
            if (IsChecked == true)
            {
                IsChecked = IsThreeState ? (bool?)null : false;
            }
            else
            {
                IsChecked = IsChecked.HasValue;
            }
        }
    }
}
