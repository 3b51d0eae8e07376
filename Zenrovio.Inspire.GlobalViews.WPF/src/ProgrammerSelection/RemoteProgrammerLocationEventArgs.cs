/*
 * Event data that carries one remote programmer location to listeners.
 */
using System;
using Zenrovio.RemoteProgrammerClient;

namespace Zenrovio.Inspire.GlobalViews.WPF.ProgrammerSelection
{
    public class RemoteProgrammerLocationEventArgs : EventArgs
    {
        public RemoteProgrammerLocationEventArgs()
        {
        }

        public RemoteProgrammerLocationEventArgs(RemoteProgrammerLocation location)
        {
            this.Location = location;
        }

        public RemoteProgrammerLocation Location
        {
            get;
            // Settable, so an instance made with the parameterless constructor has a null Location
            // until it is assigned.
            set;
        }
    }
}
