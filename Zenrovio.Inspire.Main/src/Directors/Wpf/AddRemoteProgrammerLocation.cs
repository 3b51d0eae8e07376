/*
 * Delegate type for callbacks that receive a RemoteProgrammerLocation to add.
 */
using Zenrovio.RemoteProgrammerClient;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    public delegate void AddRemoteProgrammerLocation(RemoteProgrammerLocation location);
}
