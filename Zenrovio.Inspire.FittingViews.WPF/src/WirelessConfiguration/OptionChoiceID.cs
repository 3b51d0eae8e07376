// The remote-control type choice IDs that RemoteControlOptionsViewModel reads.
namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    /// <summary>
    /// IDs of the RemoteControlType adjustment's choices, which are its taper positions (0 basic
    /// remote, 1 premium remote, 2 two-channel remote, as Zenrovio.Hia.Audiology.InstrumentBase.Hia's taper lookup labels them). PRO is
    /// the basic remote and SE the two-channel remote, the one that the remote-control options fold into the basic entry.
    /// </summary>
    public enum OptionChoiceID
    {
        PRO = 0,
        SE = 2
    }
}
