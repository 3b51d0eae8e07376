namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidTest
{
    /// <summary>
    /// Positions of a coil memory's EnableMT adjustment: the telecoil alone, or the telecoil mixed
    /// with the microphone (multitone), as the WinForms hearing aid test panel sets them.
    /// </summary>
    public enum TelecoilMode
    {
        Normal = 0,
        Multitone = 1
    }
}
