/*
 * Pairs the gesture a drag started on with the function being dragged; both are set by the
 * constructor and have private setters, so other code can only read them.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection
{
    public class DragDropData
    {
        public DragDropData(GestureViewModel sourceGesture, FunctionViewModel draggedFunction)
        {
            this.SourceGesture = sourceGesture;
            this.DraggedFunction = draggedFunction;
        }

        public GestureViewModel SourceGesture { get; private set; }
        public FunctionViewModel DraggedFunction { get; private set; }
    }
}
