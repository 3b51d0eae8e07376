using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// A data-logging panel that shows one measured value (e.g. the average input level) from its
    /// data context through its template.
    /// </summary>
    public class SimpleMeasuredValuesPanel : ContentControl
    {
    }
}
