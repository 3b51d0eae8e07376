// Stand-in for the NoahLink Wireless 2 programmer SDK, which no registry serves: the event and HCI types of its communication layer.
using System.Threading;
using System.Threading.Tasks;

namespace Nibelung2.Communication.Base
{
    /// <summary>
    /// An event handler that the SDK awaits before it raises the next event.
    /// </summary>
    public delegate Task AsyncEventHandler<TEventArgs>(object sender, TEventArgs args, CancellationToken cancellationToken);
}

namespace Nibelung2.Communication.Base.HCI
{
    /// <summary>
    /// ALL_PHYS of HCI LE Set (Default) PHY; zero means the TX and RX preferences given apply.
    /// </summary>
    public enum LeAllPhys : byte
    {
        AllPhysAsTransmitPreference = 0x00
    }

    /// <summary>
    /// TX_PHYS bits of HCI LE Set (Default) PHY.
    /// </summary>
    public enum LeTxPhys : byte
    {
        Le2MPhyPreferred = 0x02
    }

    /// <summary>
    /// RX_PHYS bits of HCI LE Set (Default) PHY.
    /// </summary>
    public enum LeRxPhys : byte
    {
        Le2MPhyPreferred = 0x02
    }

    /// <summary>
    /// Privacy_Mode of HCI LE Set Privacy Mode.
    /// </summary>
    public enum LePrivacyMode : byte
    {
        Device = 0x01
    }
}
