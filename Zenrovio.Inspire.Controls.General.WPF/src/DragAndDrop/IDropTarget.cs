/*
 * Contract for an element that accepts drops: it reports effects for a payload, receives the drop
 * with source and scope elements, is told of enter and leave, and can refuse whole drag sources.
 */
using System.Windows;

namespace Zenrovio.Inspire.Controls.General.WPF.DragAndDrop
{
    public interface IDropTarget
    {
        DragDropEffects GetDropEffects(object dataObject);
        void Drop(object dataObject, FrameworkElement sourceItem, FrameworkElement scopeItem);
        void OnDragEnter(object dataObject);
        void OnDragLeave(object dataObject);
        bool CompatibleWithDragSource(IDragSource dragSource);
    }
}
