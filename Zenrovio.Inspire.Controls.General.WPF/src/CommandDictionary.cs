/*
 * Registry of commands keyed by string, with a lazily created shared Instance. AddCommand inserts
 * or overwrites, so the last registration for a key wins. GetCommand looks keys up in Instance
 * rather than in the dictionary it is called on, and returns a new do-nothing command for unknown
 * keys.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Zenrovio.Inspire.Controls.General.WPF
{
  public class CommandDictionary : Dictionary<string, ICommand>, ICommandProvider
  {
    static CommandDictionary _instance = null;
    public static CommandDictionary Instance => _instance ?? (_instance = new CommandDictionary());
    public void AddCommand(string key, ICommand command)
    {
      if(!ContainsKey(key))
        Add(key, command);
      else
        this[key] = command;
    }

    public ICommand GetCommand(string key)
    {
      Instance.TryGetValue(key, out var command);
      return command ?? new Shared.Controls.WPF.DelegateCommand((o) => { });
    }
  }
}
