namespace Zenrovio.Inspire.Framework.GlobalResources
{
    /// <summary>
    /// Read-only ID and display name of a device.
    /// </summary>
    public interface IDeviceName
    {
        /// <summary>
        /// Indicates the IHearingDevice ID
        /// </summary>
        string ID { get; }
        /// <summary>
        /// Indicates the IHearingDevice Name
        /// </summary>
        string Name { get; }
    }
}
