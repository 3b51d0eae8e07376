namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// Defines the different accessory types for an accessory decal on the device guide level section page
    /// </summary>
    public enum AccessoryFunctionIconType
    {
        /// <summary>
        /// Bluetooth has value 0, so an icon type that was never set reads as Bluetooth.
        /// </summary>
        Bluetooth,
        DirectAudioInput,
        LineIn,
        Loop,
        Microphone
    }
}
