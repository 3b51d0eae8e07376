/*
 * Event arguments that carry one read-only flag, ExitHAT, set once by the constructor.
 */
using System;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class ChangeHATEventArgs : EventArgs
    {
        public bool ExitHAT { get; private set; }

        public ChangeHATEventArgs(bool exitHAT)
        {
            ExitHAT = exitHAT;
        }
    }
}
