/*
 * Lists the animations a drag source can request when a drag ends, as returned by
 * IDragSource.OnDragEnd.
 */
namespace Zenrovio.Inspire.Controls.General.WPF.DragAndDrop
{
    public enum DropAnimation
    {
        None,
        SlideToStartPoint,
        SlideToDestinationPoint,
        Shrink,
        // Named by the fitting views (Zenrovio.Inspire.FittingViews.WPF).
        CollapseToSource,
        ContractToTarget,
        Decelerate,
        Defy
    }
}
