using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for a change of the last block read from an instrument.
    /// </summary>
    /// <param name="side">The side of the instrument.</param>
    /// <param name="lastBlockRead">The last content type read.</param>
    public delegate void LastBlockReadChangedEventHandler(Side side, InstrumentContentTypes lastBlockRead);
}
