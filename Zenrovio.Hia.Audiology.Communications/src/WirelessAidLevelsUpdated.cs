/*
 * Handler for updated wireless aid levels that takes a side instead of a sender object.
 */
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.Communications
{
    public delegate void WirelessAidLevelsUpdatedEventHandler(Side side, WirelessAidLevels WirelessLevels);
}
