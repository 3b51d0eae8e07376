namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for the completion of a wireless tone presentation.
    /// </summary>
    /// <param name="Success">Whether the tone was presented successfully.</param>
    public delegate void WirelessPresentToneCompleteEventHandler(bool Success);
}
