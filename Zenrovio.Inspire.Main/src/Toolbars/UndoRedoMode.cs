namespace Zenrovio.Inspire.Main.Toolbars
{
    /// <summary>
    /// UI modes for the graph, indicating the availability of undo and redo
    /// </summary>
    public enum UndoRedoMode
    {
        /// <summary>
        /// Undo mode
        /// </summary>
        Undo,

        /// <summary>
        /// Redo mode
        /// </summary>
        Redo
    }
}
