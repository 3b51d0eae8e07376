/*
 * A command with a settable flag for disabling it from outside.
 */
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public interface INavigationCommand : ICommand
    {
        bool DisabledExternally { get; set;}
    }
}
