/*
 * Maps a URI string to the ICommand that should handle it.
 */
using System.Windows.Input;

namespace Zenrovio.Shared.Controls.WPF
{
    public interface IUriCommandResolver
    {
        ICommand ResolveCommand(string uri);
    }
}
