namespace Zenrovio.Inspire.Controls.General
{
    /// <summary>
    /// The delegate that defines the prototype for a composite undo event.
    /// </summary>
    public delegate void CompositeUndoEventHandler(object sender, CompositeUndoEventArgs e);
}
