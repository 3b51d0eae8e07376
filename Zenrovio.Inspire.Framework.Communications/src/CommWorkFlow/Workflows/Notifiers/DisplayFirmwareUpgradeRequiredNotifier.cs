/*
 * Raises firmware-upgrade-required notifications to subscribed code, carrying a bookmark name, the
 * fitting side, the pair of aids being fitted and whether a new instrument is being added.
 * DisplayFirmwareUpgradeRequired and UpdateFirmwareUpgradeRequired each wrap their arguments in a
 * fresh DisplayFirmwareUpgradeRequiredEventArgs and invoke their own event synchronously, so the
 * caller waits until every handler has returned. When no handler is attached, a call does nothing
 * and builds no arguments object.
 */
using System;

using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows.Notifiers
{
    /// <summary>
    /// Arguments for both events below; the setters are private, so the values set by the
    /// constructor are what every handler sees.
    /// </summary>
    public class DisplayFirmwareUpgradeRequiredEventArgs : EventArgs
    {
        #region Properties

        public string BookmarkName { get; private set; }
        public Side FittingSide { get; private set; }
        public GenericPair<IStartFittingAid> StartFittingAids { get; private set; }
        public bool AddingNewInstrument { get; private set; }

        #endregion Properties

        #region Constructors

        public DisplayFirmwareUpgradeRequiredEventArgs(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, bool addingNewInstrument)
        {
            this.BookmarkName = bookmarkName;
            this.FittingSide = fittingSide;
            this.StartFittingAids = startFittingAids;
            this.AddingNewInstrument = addingNewInstrument;
        }

        #endregion Constructors
    }

    public class DisplayFirmwareUpgradeRequiredNotifier : IDisplayFirmwareUpgradeRequiredNotifier
    {
        #region IDisplayFirmwareUpgradeRequiredNotifier Members

        public event EventHandler<DisplayFirmwareUpgradeRequiredEventArgs> DisplayFirmwareUpgradeRequiredEvent;
        public void DisplayFirmwareUpgradeRequired(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittigAids, bool addingNewInstrument)
        {
            //Notifier: Display Firmware Upgrade Required
            if (this.DisplayFirmwareUpgradeRequiredEvent != null)
                this.DisplayFirmwareUpgradeRequiredEvent(this, new DisplayFirmwareUpgradeRequiredEventArgs(bookmarkName, fittingSide, startFittigAids, addingNewInstrument));
        }

        #endregion IDisplayFirmwareUpgradeRequiredNotifier Members

        #region IUpdateFirmwareUpgradeRequiredNotifier Members

        public event EventHandler<DisplayFirmwareUpgradeRequiredEventArgs> UpdateFirmwareUpgradeRequiredEvent;
        /// <summary>
        /// Shares its arguments type with the display event, so a handler attached to both can tell
        /// them apart only by which event it was attached to, not by the arguments.
        /// </summary>
        public void UpdateFirmwareUpgradeRequired(string bookmarkName, Side fittingSide, GenericPair<IStartFittingAid> startFittingAids, bool addingNewInstrument)
        {
            //Notifier: Update Firmware Upgrade Required
            if (this.UpdateFirmwareUpgradeRequiredEvent != null)
                this.UpdateFirmwareUpgradeRequiredEvent(this, new DisplayFirmwareUpgradeRequiredEventArgs(bookmarkName, fittingSide, startFittingAids, addingNewInstrument));
        }

        #endregion IUpdateFirmwareUpgradeRequiredNotifier Members
    }
}
