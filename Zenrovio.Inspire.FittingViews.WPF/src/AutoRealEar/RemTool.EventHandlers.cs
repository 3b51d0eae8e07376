namespace Zenrovio.Inspire.FittingViews.WPF.AutoRealEar
{
    /// <summary>
    /// Raised by a REM tool with the tool itself as the sender.
    /// </summary>
    public delegate void RemToolEventHandler(RemTool sender);

    /// <summary>
    /// The REM tool error handler.
    /// </summary>
    public delegate void RemToolErrorHandler(RemTool sender, RemToolError error);
}
