/*
 * Programmer connection state, with zero meaning NotConnected rather than Connected.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public enum ProgrammerStatus
    {
        NotConnected = 0,
        Connected,
        Error
    }
}
