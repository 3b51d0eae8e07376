/*
 * Volume control kinds: none, analog, digital, cap switch or push button.
 */
namespace Zenrovio.Inspire.FittingViews.WPF
{
    public enum VolumeControlType
    {
        None,
        Analog,
        Digital,
        CapSwitch,
        PushButton
    }
}
