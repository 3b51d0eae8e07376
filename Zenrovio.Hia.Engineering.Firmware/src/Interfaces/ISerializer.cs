namespace Zenrovio.Hia.Engineering.Firmware.Interfaces
{
    /// <summary>
    /// Marks an object that serializes another one; the serialization it offers is found by
    /// casting, e.g. to <c>IGpbSerializable</c>.
    /// </summary>
    public interface ISerializer
    {
    }
}
