namespace Zenrovio.Shared.Controls.BalloonWindow
{
    /// <summary>
    /// How a BalloonMessage was last closed. Unknown is the value before any link or
    /// system-invoked close, including a close through the close box.
    /// </summary>
    public enum BalloonMessageResult
    {
        Unknown = 0,
        Link1,
        Link2,
        Link3,
        SystemInvokedClose
    }
}
