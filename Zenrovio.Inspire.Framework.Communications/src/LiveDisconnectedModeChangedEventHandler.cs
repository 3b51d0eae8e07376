using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for a change of the live disconnected mode of a side.
    /// </summary>
    /// <param name="side">The side that changed.</param>
    /// <param name="inLiveDisconnectedMode">Whether the side is in live disconnected mode.</param>
    public delegate void LiveDisconnectedModeChangedEventHandler(Side side, bool inLiveDisconnectedMode);
}
