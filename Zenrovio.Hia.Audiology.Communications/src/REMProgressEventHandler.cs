/*
 * Event handler signature for real-ear measurement progress, carrying REMProgressEventArgs.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public delegate void REMProgressEventHandler(object source, REMProgressEventArgs e);
}
