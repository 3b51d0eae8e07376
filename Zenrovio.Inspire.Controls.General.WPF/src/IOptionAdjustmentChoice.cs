/*
 * One selectable option of an option adjustment, carrying display data, a taper, selection and
 * preview flags, and three Side values. Through ChildAdjustment, each choice can hold another
 * option adjustment, so choices and adjustments can nest.
 */
using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public interface IOptionAdjustmentChoice
    {
        string Name { get; }
        string GroupName { get; }
        object ID { get; }
        int Index { get; }
        bool IsEnabled { get; }
        double Taper { get; }
        bool IsSelected { get; set; }
        bool IsSelectionPreviewed { get; set; }
        string ToolTip { get; }
        bool ShowExternalDescription { get; set; }
        Side Side { get; set; }
        Side SelectedSide { get; set; }
        Side SidePreviewed { get; set; }
        IOptionAdjustmentViewModel ChildAdjustment { get; }
        void UnWireHandlers();
    }
}
