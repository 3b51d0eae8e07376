/*
 * Event handler signature that passes ProgressEventArgs along with the source object.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public delegate void ProgressEventHandler(object source, ProgressEventArgs e);
}
