/*
 * A command with begin and end calls, where the begin token is passed back to end.
 */
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public interface IRepeatCommand : ICommand
    {
        object BeginCommandSequence();
        void EndCommandSequence(object transaction);
    }
}
