namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for a change of the write pending state.
    /// </summary>
    /// <param name="isWritePending">Whether a write is pending.</param>
    public delegate void WritePendingChangedEventHandler(bool isWritePending);
}
