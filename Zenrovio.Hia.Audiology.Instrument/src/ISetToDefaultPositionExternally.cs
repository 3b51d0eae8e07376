/*
 * Lets outside code reset an implementer to its default position, which returns an int.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface ISetToDefaultPositionExternally
    {
        int SetToDefaultPosition();
    }
}
