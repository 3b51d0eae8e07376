/*
 * Declares three enums: which acoustic option is on display, the device style, and how far a
 * receiver change update has progressed.
 */
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FittingSummary;
namespace Zenrovio.Inspire.FittingViews.WPF.AcousticOptions
{
    #region Enums
    /// <summary>
    /// Six option kinds; unlike the other two enums here, it has no None member.
    /// </summary>
    public enum DisplayedAcousticOption
    {
        ReceiverType,
        ReceiverMatrix,
        Connector,
        TubeSize,
        Earpiece,
        Vent
    }

    public enum DeviceType
    {
        RIC,
        BTE,
        Custom,
        None
    }

    public enum ReceiverChangeUpdateState
    {
        None,
        Pending,
        Updating,
        Completed
    }

    #endregion
}
