/*
 * Event handler signature for programmer failures, carrying ProgrammerFailureEventArgs.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public delegate void ProgrammerFailureEventHandler(object sender, ProgrammerFailureEventArgs e);
}
