/*
 * Looks up commands by string key, so callers need no direct reference.
 */
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
    public interface ICommandProvider
    {
        ICommand GetCommand(string key);
    }
}
