using System;
using Zenrovio.Hia.Audiology;

using Zenrovio.Inspire.OfficeSystem;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Audiogram event args which allow objects that listen for cetain events
    /// such as changed, updated, and removed. 
    /// </summary>
    public class AudiogramEventArgs : EventArgs
    {
        private ActionChangedType _ChangeType;
        private Audiogram _NewAudiogram;
        /// <summary>
        /// Defaults to true, so an alert is shown unless the three-argument constructor turns it
        /// off.
        /// </summary>
        private bool _ShowAlertDialog = true;

        /// <summary>
        /// Constructs an Audiogram Event Args
        /// </summary>
        /// <param name="changeType">
        /// ActionChagedType where we have the option of selecting 
        /// Added, Removed, or Updated.
        /// </param>
        /// <param name="newAudiogram">
        /// The Audiogram being passed along.
        /// </param>
        public AudiogramEventArgs(ActionChangedType changeType,
                                 Audiogram newAudiogram)
        {
            _ChangeType = changeType;
            _NewAudiogram = newAudiogram;
        }

        /// <summary>
        /// Constructs an Audiogram Event Arg
        /// </summary>
        /// <param name="showAlertDialog">
        /// True to show alert dialog indicating the audiogram event. False to not show.
        /// Note that the Audiogram event will still be fired regardless.
        /// </param>
        public AudiogramEventArgs(ActionChangedType changeType, 
                                 Audiogram newAudiogram,
                                 bool showAlertDialog)
            : this(changeType, newAudiogram)
        {
            // Only affects whether a dialog is shown; listeners receive the event either way.
            _ShowAlertDialog = showAlertDialog;
        }

        /// <summary>
        /// Returns the action changed type, indicating if the audiogram was
        /// added, removed, or updated.
        /// </summary>
        public ActionChangedType ChangeType
        {
            get { return _ChangeType; }
        }

        /// <summary>
        /// Returns the new audiogram which has beenupdated
        /// due to the event firing.
        /// </summary>
        public Audiogram NewAudiogram
        {
            // Null when the audiogram was removed; callers must check for null before using it.
            get { return _NewAudiogram; }
        }

        /// <summary>
        /// Returns true show alerts is enabled, false otherwise.
        /// </summary>
        public bool ShowAlertDialog
        {
            get { return _ShowAlertDialog; }
        }


    }
}
