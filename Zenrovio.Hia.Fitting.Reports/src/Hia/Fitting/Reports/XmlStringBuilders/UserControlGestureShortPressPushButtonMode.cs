namespace Zenrovio.Hia.Fitting.Reports.XmlStringBuilders
{
    /// <summary>
    /// Positions of the GestureShortPress adjustment that the push-button rules test. The numbers
    /// follow the push-button tables of CommonXmlStringBuilderMethods (1 toggles, 3 and 6 raise,
    /// 4 and 5 lower the volume); the mute position follows the volume positions.
    /// </summary>
    public enum UserControlGestureShortPressPushButtonMode
    {
        VolumeToggle = 1,
        IncrementVolume = 3,
        DecrementVolume = 4,
        DecrementVolumeWhenExtremeLongPress = 5,
        IncrementVolumeWhenExtremeLongPress = 6,
        Mute = 7
    }
}
