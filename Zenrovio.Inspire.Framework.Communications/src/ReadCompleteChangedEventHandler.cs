using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Handler for a change of the read complete state of a side.
    /// </summary>
    /// <param name="side">The side that changed.</param>
    public delegate void ReadCompleteChangedEventHandler(Side side);
}
