/*
 * A command with an extra TryExecute entry point that returns a bool.
 */
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public interface ICancelableCommand : ICommand
    {
        bool TryExecute();
    }
}
