/*
 * How a receiver's identity is read, resistively or digitally, with Unknown otherwise.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public enum ReceiverIDType
    {
        ResistiveID,
        DigitalID,
        Unknown
    }
}
