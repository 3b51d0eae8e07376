/*
 * Event handler signature that passes InstrumentEventArgs along with the raising sender.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public delegate void InstrumentEventHandler(object sender, InstrumentEventArgs e);
}
