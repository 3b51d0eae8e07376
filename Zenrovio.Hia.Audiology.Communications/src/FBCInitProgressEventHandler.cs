namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Handler for feedback canceller initialization progress notifications
    /// </summary>
    public delegate void FBCInitProgressEventHandler(object source, FBCInitProgressEventArgs e);
}
