namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for a change of the write in progress state.
    /// </summary>
    public delegate void WriteInProgressChangedEventHandler();
}
