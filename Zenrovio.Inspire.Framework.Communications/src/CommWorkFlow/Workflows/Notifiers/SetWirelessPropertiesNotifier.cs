/*
 * Asks subscribers to set wireless properties for a fitting, passing the bookmark name, the
 * fitting side and the pair of aids being fitted. SetWirelessProperties bundles them into
 * SetWirelessPropertiesEventArgs and raises the event; the properties are set by handlers, not
 * here.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    public class SetWirelessPropertiesEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }
        public Side FittingSide { get; private set; }
        public GenericPair<IStartFittingAid> StartFittingAids { get; private set; }

        #endregion Properties

        #region Constructors

        public SetWirelessPropertiesEventArgs(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
            this.BookmarkName = bookmarkName;
            this.FittingSide = fittingSide;
            this.StartFittingAids = startFittingAids;
        }

        #endregion Constructors
    }

    public class SetWirelessPropertiesNotifier : ISetWirelessPropertiesNotifier
    {
        #region ISetWirelessPropertiesNotifier Members

        public event EventHandler<SetWirelessPropertiesEventArgs> SetWirelessPropertiesEvent;
        /// <summary>
        /// The aid pair is handed over as received; with no subscriber nothing is raised and
        /// nothing is set.
        /// </summary>
        public void SetWirelessProperties(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids)
        {
            //Notifier: Set Wireless Properties
            if (this.SetWirelessPropertiesEvent != null)
                this.SetWirelessPropertiesEvent(this, new SetWirelessPropertiesEventArgs(bookmarkName, fittingSide, startFittingAids));
        }

        #endregion ISetWirelessPropertiesNotifier Members
    }
}
