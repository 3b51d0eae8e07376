using System.Windows.Controls;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    /// <summary>
    /// The combo box of a previewable adjustment (the acclimatization duration), a plain ComboBox as
    /// PreviewableCheckbox is a CheckBox.
    /// </summary>
    public class PreviewableComboBox : ComboBox
    {
    }
}
