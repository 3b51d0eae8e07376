/*
 * Immutable event data carrying an args string and a command string. The constructor takes args
 * before command, so callers must pass them in that order.
 */
#region

using System;

#endregion

namespace Zenrovio.Inspire.Main.FittingDecorators
{
    /// <summary>
    ///     FSCommandEventArgs
    /// </summary>
    public class FSCommandEventArgs : EventArgs
    {
        private string m_args;
        private string m_command;

        public FSCommandEventArgs(string args, string command)
        {
            m_args = args;
            m_command = command;
        }

        public string Args
        {
            get { return m_args; }
        }

        public string Command
        {
            get { return m_command; }
        }
    }
}
