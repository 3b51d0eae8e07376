/*
 * Contract for looking up an ICommand by a string key.
 */
using System.Windows.Input;

namespace Zenrovio.Inspire.CounselingTools
{
    public interface ICommandProvider
    {
        ICommand GetCommand(string key);
    }
}
