using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for receiver gain change progress.
    /// </summary>
    /// <param name="eventArgs">The progress arguments.</param>
    public delegate void ReceiverGainChangeProgressEventHandler(ProgressEventArgs eventArgs);
}
