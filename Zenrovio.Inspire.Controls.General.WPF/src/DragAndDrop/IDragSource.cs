/*
 * Contract for an element that starts drags: it gives allowed effects and a payload for a data
 * context, and is told of start, end and abort.
 */
using System.Windows;

namespace Zenrovio.Inspire.Controls.General.WPF.DragAndDrop
{
    public interface IDragSource
    {
        DragDropEffects GetDragEffects(object dataContext);
        object GetData(object dataContext);
        void OnDragStart();
        DropAnimation OnDragEnd(IDropTarget dropTarget);
        void OnDragAborted();
    }
}
