/*
 * Keeps one shared, lazily created map from string keys to WPF commands. Adding and lookup act on
 * the shared instance, so registrations made through any object land in the same map.
 */
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Controls;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.CounselingTools.HearingLossSimulator
{
    internal class HearingLossSimulatorViewCommandDictionary : Dictionary<string, ICommand>, ICommandProvider
    {
        private static HearingLossSimulatorViewCommandDictionary _Instance;

        public static HearingLossSimulatorViewCommandDictionary Instance
        {
            get
            {
                if (_Instance == null)
                {
                    _Instance = new HearingLossSimulatorViewCommandDictionary();
                }
                return _Instance;
            }
        }

        public void AddCommand(string key, ICommand command)
        {
            // The first command registered under a key wins; later ones with that key are silently
            // ignored.
            if (!Instance.ContainsKey(key))
            {
                Instance.Add(key, command);
            }
        }

        public ICommand GetCommand(string key)
        {
            ICommand command;
            Instance.TryGetValue(key, out command);
            // An unknown key yields a new command with an empty action, so callers never receive
            // null.
            return command ?? new DelegateCommand((o) => { });
        }
    }
}
