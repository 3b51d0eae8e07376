namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend
{
    /// <summary>
    /// Defines the different kinds of accessory images with legend
    /// </summary>
    public enum AccessoryImageType
    {
        /// <summary>
        /// Undefined is pinned to -1 so that Media takes the value 0 and each later member follows
        /// in declared order.
        /// </summary>
        Undefined = -1,
        Media,
        Mobile,
        MobileAnswerScreen,
        RemoteAdvanced,
        RemoteBasic,
        RemoteMic,
        MiniMobile,
        ParisRemote,
        ParisMfa,
        ParisTvs,
        MiniRemoteMic,
        NuanceTableMic,
        StarLinkRemote
    }
}
