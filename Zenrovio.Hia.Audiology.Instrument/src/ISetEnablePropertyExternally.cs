/*
 * Lets outside code switch an implementer's enabled state on or off.
 */
namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface ISetEnablePropertyExternally
    {
        void Enable(bool enable);
    }
}
