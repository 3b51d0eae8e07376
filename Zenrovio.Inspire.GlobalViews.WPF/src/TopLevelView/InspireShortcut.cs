namespace Zenrovio.Inspire.GlobalViews.WPF.TopLevelView
{
    /// <summary>
    /// Enumeration of commands associated with key combos.
    /// For example, Ctrl+Y for redo, and Ctrl+Z for undo.
    /// </summary>
    public enum InspireShortcut
    {
        /// <summary>
        /// Command to redo the last change, if there is one.
        /// </summary>
        Redo,

        /// <summary>
        /// Command to undo the last change, if there is one.
        /// </summary>
        Undo,
    }
}
