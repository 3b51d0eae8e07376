/*
 * Event handler signature carrying ProgrammerStatusEventArgs for programmer status changes.
 */
namespace Zenrovio.Hia.Audiology.Communications
{
    public delegate void ProgrammerStatusEventHandler(object sender, ProgrammerStatusEventArgs e);
}
