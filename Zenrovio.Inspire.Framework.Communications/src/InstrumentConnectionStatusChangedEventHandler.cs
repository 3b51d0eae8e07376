using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for a change of the instrument connection status of a side.
    /// </summary>
    /// <param name="side">The side that changed.</param>
    /// <param name="status">The new connection status.</param>
    public delegate void InstrumentConnectionStatusChangedEventHandler(Side side, InstrumentConnectionStatus status);
}
