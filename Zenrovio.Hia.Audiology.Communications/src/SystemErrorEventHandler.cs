/*
 * Event handler signature that passes SystemErrorEventArgs along with the source object.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public delegate void SystemErrorEventHandler(object source, SystemErrorEventArgs e);
}
