namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Provides a mechanism to obtain a serializer
    /// </summary>
    public interface ISerializerProvider
    {
        /// <summary>
        /// Returns the serializer this provider exposes.
        /// </summary>
        ISerializer Serializer { get; }
    }
}
