/*
 * Immutable holder that pairs a display name and an automation ID with a DelegateCommand; all
 * three are set once in the constructor and exposed only through getters.
 */
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public class CommandWithName
    {
        private readonly string _name;
        public string Name
        {
            get { return _name; }
        }

        private readonly string _automationID;
        public string AutomationID
        {
            get { return _automationID; }
        }

        private readonly DelegateCommand _command;
        public DelegateCommand Command
        {
            get { return _command; }
        }

        /// <summary>
        /// No argument is checked, so null values are stored and returned as given.
        /// </summary>
        public CommandWithName(string name, string automationID, DelegateCommand command)
        {
            _name = name;
            _automationID = automationID;
            _command = command;
        }
    }
}
