/*
 * Settable selected and selection-previewed flags for frequency range items.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection
{
    public interface ISelectable
    {
        bool IsSelected { get; set; }
        bool IsSelectionPreviewed { get; set; }
    }
}
