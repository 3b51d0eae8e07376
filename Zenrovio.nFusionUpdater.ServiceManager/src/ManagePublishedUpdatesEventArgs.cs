/*
 * Carries a publish-updates folder path for an event; the constructor sets it, and the property
 * lets it be replaced later.
 */
using System;

namespace Zenrovio.nFusionUpdater.ServiceManager
{
    internal class ManagePublishedUpdatesEventArgs : EventArgs
    {
        internal ManagePublishedUpdatesEventArgs(string publishUpdatesLocation)
        {
            PublishUpdatesLocation = publishUpdatesLocation;
        }
        private string publishUpdatesLocation;

        internal string PublishUpdatesLocation
        {
            get { return publishUpdatesLocation; }
            set { publishUpdatesLocation = value; }
        }

    }
}
