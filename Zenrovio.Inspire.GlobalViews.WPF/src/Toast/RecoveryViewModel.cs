/*
 * Tracks which instrument sides have lost wireless communication, drives the recovery popup's text
 * and visibility, and resumes paused work for each side when the user confirms or cancels.
 * DisplayRecovery records a failed side with its resume callback and shows the popup.
 * PerformRecovery (OK) and CancelRecovery resolve the failed sides into one attempted side and
 * invoke each stored callback with OK or Cancel. DisplayRecoverySucceeded moves a side to the
 * successful list and starts a timer that hides the popup once no side is failing. In CROS mode
 * the popup flag is left alone and the combined failed side is reported through a callback.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.GlobalViews.WPF.Dialogs;
using Zenrovio.Shared.Controls.WPF;
using DialogResult = System.Windows.Forms.DialogResult;
using str = InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public class RecoveryViewModel : PropertyChangedViewModel, IRecoveryViewModel
    {
        // Logging
        private const string c_LogString = "CommunicationsViewModel->RecoveryViewModel: {0}";

        /// <summary>
        /// Owner whose CommunicationsStatusViewModel carries the popup visibility flag set by
        /// SetShowWirelessRecoveryPopup.
        /// </summary>
        private readonly CommunicationsViewModel _CommunicationsViewModel;
        /// <summary>
        /// Callback from the latest DisplayRecovery call; in CROS mode it receives the combined
        /// failed side after DisplayRecovery and DisplayRecoverySucceeded.
        /// </summary>
        private Func<Side, Boolean> _setCdmAction;
        /// <summary>
        /// Side chosen by SetRecoveryAttemptedSide from the failed list; it keeps its last value
        /// when the list is empty, and DetermineRecoveryText uses it to word the outcome.
        /// </summary>
        private Side _RecoveryAttemptedSide = Side.None;
        /// <summary>
        /// One pending resume callback per side, stored by DisplayRecovery and removed once invoked
        /// with OK or Cancel.
        /// </summary>
        private readonly Dictionary<Side, Action<Side, DialogResult>> _ResumeActions = 
            new Dictionary<Side, Action<Side, DialogResult>>();
        /// <summary>
        /// Each side appears at most once in these lists, because the add helpers check Contains
        /// first.
        /// </summary>
        private List<Side> _FailedRecoverySides = new List<Side>();
        private List<Side> _SuccessfulRecoverySides = new List<Side>();

        public RecoveryViewModel(CommunicationsViewModel cvm)
        {
            _CommunicationsViewModel = cvm;
        }

        #region Public Properties

        /// <summary>
        /// Set true whenever a failure is displayed and recomputed from the failed count when a
        /// side recovers.
        /// </summary>
        public Boolean CanInitiateRecovery { get; set; }

        #endregion

        #region OK Button Command

        private DelegateCommand _OkCommand; 

        public ICommand OkCommand
        {
            get
            {
                if (_OkCommand == null)
                {
                    _OkCommand = new DelegateCommand(ExecuteOK);
                }

                return _OkCommand;
            }
        }

        private void ExecuteOK(object parameter)
        {
            PerformRecovery();
        }

        CrosDisconnectedModeViewModel _CrosDisconnectedModeViewModel;
        public CrosDisconnectedModeViewModel CrosDisconnectedModeViewModel 
        {
            get { return _CrosDisconnectedModeViewModel;}
            set { _CrosDisconnectedModeViewModel = value; }
        }

        public void PerformRecovery()
        {
            // With no failed sides the OK button only hides the popup, which is how it dismisses
            // the success message.
            if (_FailedRecoverySides.Count > 0)
            {
                SetShowWirelessRecoveryPopup(false); // Hide recovery popup before proceeding with recovery. Will show later if needed
                SetRecoveryAttemptedSide();

                foreach (Side recoverySide in _RecoveryAttemptedSide.GetSingleSideIterator())
                {
                    // The side leaves the failed list before its callback runs, so the list holds
                    // only unresolved sides while the paused work resumes.
                    RemoveFailedRecoverySide(recoverySide);
                    _ResumeActions[recoverySide].Invoke(recoverySide, DialogResult.OK);
                    _ResumeActions.Remove(recoverySide); // Remove from action after recovery attempted
                }
            }
            else
            {
                SetShowWirelessRecoveryPopup(false);
            }
        }

        #endregion

        #region Cancel Button Command

        private DelegateCommand _CancelCommand; 
        
        public ICommand CancelCommand
        {
            get
            {
                if (_CancelCommand == null)
                {
                    _CancelCommand = new DelegateCommand(ExecuteCancel);
                }

                return _CancelCommand;
            }
        }

        private void ExecuteCancel(object parameter)
        {
            CancelRecovery();
        }

        public void CancelRecovery()
        {
            // Cancel hides the popup unconditionally, then resolves the same attempted side as OK
            // but passes DialogResult.Cancel to the callbacks.
            SetShowWirelessRecoveryPopup(false);
            SetRecoveryAttemptedSide();

            foreach (Side recoverySide in _RecoveryAttemptedSide.GetSingleSideIterator())
            {
                RemoveFailedRecoverySide(recoverySide);
                // Skips sides with no pending callback, so a repeated cancel does nothing further.
                if (_ResumeActions.ContainsKey(recoverySide))
                {
                    _ResumeActions[recoverySide].Invoke(recoverySide, DialogResult.Cancel);
                    _ResumeActions.Remove(recoverySide);
                }
            }
        }
        #endregion

        #region Determine Failed Recovery Side

        public void SetRecoveryAttemptedSide()
        {
            // Example: failed list [Left, Right] gives Both, [Left] gives Left, and an empty list
            // leaves the previous value unchanged.
            if (_FailedRecoverySides.Count == 2)
            {
                _RecoveryAttemptedSide = Side.Both;
            }

            if (_FailedRecoverySides.Contains(Side.Left) && _FailedRecoverySides.Count == 1)
            {
                _RecoveryAttemptedSide = Side.Left;
            }

            if (_FailedRecoverySides.Contains(Side.Right) && _FailedRecoverySides.Count == 1)
            {
                _RecoveryAttemptedSide = Side.Right;
            }
        }

        #endregion

        #region Display Recovery/Recovery Succeeded

        public void DisplayRecovery(Side side, Boolean isInitial, Action<Side, DialogResult> resume, Func<Side, Boolean> setCdmAction, Boolean isCrosMode)
        {
            // The mode and callback from the latest call replace earlier ones for all sides.
            IsCrosMode = isCrosMode;
            _setCdmAction = setCdmAction;

            // A later failure on the same side replaces its pending callback.
            _ResumeActions[side] = resume;
            CanInitiateRecovery = true;
            OnPropertyChanged("CanInitiateRecovery");

            LogDebugInfo(side + " side needs to be recovered");

            AddFailedRecoverySide(side);
            // A side that fails again is no longer counted as recovered, so the text does not
            // report it as reestablished.
            RemoveSuccessfulRecoverySide(side);
            UpdateRecoveryText(isInitial);
            SetShowWirelessRecoveryPopup(true);

            // In CROS mode SetShowWirelessRecoveryPopup changes nothing, so this callback is the
            // only signal of which side is failing.
            if (IsCrosMode && _setCdmAction != null)
            {
                _setCdmAction(GetFailedRecoverySide());
            }
        }

        public void DisplayRecoverySucceeded(Side side)
        {
            LogDebugInfo("Recovery for side " + side + "was successful");

            RemoveFailedRecoverySide(side);
            // Stays true while the other side is still failing, so OK can still start its
            // recovery.
            CanInitiateRecovery = _FailedRecoverySides.Count > 0;
            OnPropertyChanged("CanInitiateRecovery");
            AddSuccessfulRecoverySide(side);
            UpdateRecoveryText(false);
            SetShowWirelessRecoveryPopup(true);
            // The success text stays up until the timer clears it.
            BeginRecoverySuccessfulTimer();

            if (IsCrosMode && _setCdmAction != null)
            {
                _setCdmAction(GetFailedRecoverySide());
            }
        }
        #endregion

        #region Failed Recovery Sides and Update Recovery Text

        /// <summary>
        /// Updates recovery text and tells view to redraw text
        /// </summary>
        private void UpdateRecoveryText(Boolean isInitial)
        {
            WirelessRecoveryText = DetermineRecoveryText(isInitial);
            OnPropertyChanged("WirelessRecoveryText");
        }

        /// <summary>
        /// Check failed recovery sides and determines layout and text of common recovery UI
        /// </summary>
        /// <param name="isInitial"></param>
        private string DetermineRecoveryText(Boolean isInitial)
        {
            string recoveryText;

            // Initial failures come first: they report which sides could not be reached before any
            // recovery was attempted.
            if (isInitial)
            {
                if (_FailedRecoverySides.Count == 2)
                {
                    recoveryText = UITranslator.GetString(str.msg_lbl_UnableToCommunicateRightLeft);
                    return recoveryText;
                }
                if (_FailedRecoverySides.Contains(Side.Left))
                {
                    recoveryText = UITranslator.GetString(str.msg_lbl_UnableToCommunicateRight);
                    return recoveryText;
                }
                if (_FailedRecoverySides.Contains(Side.Right))
                {
                    recoveryText = UITranslator.GetString(str.msg_lbl_UnableToCommunicateLeft);
                    return recoveryText;
                }
            }

            // When no side is failing, the message depends on what was attempted. Example:
            // attempted Both with successes [Right, Left] gives the RightLeft reestablished text,
            // and attempted Both with only [Right] recorded gives the Right text.
            if (_FailedRecoverySides.Count == 0)
            {
                if (_RecoveryAttemptedSide == Side.Both && _SuccessfulRecoverySides.Count == 2)
                {
                    recoveryText = UITranslator.GetString(str.msg_lbl_CommunicationsReestablishedRightLeft);
                    return recoveryText;
                }
                if (_RecoveryAttemptedSide == Side.Right ||
                    (_RecoveryAttemptedSide == Side.Both && _SuccessfulRecoverySides.Contains(Side.Right)))
                {
                    recoveryText = UITranslator.GetString(str.msg_lbl_CommunicationsReestablishedRight);
                    return recoveryText;
                }
                if (_RecoveryAttemptedSide == Side.Left ||
                    (_RecoveryAttemptedSide == Side.Both && _SuccessfulRecoverySides.Contains(Side.Left)))
                {
                    recoveryText = UITranslator.GetString(str.msg_lbl_CommunicationsReestablishedLeft);
                    return recoveryText;
                }
            }

            // Both sides were attempted but at least one still fails, so the second set of
            // unable-to-communicate strings applies.
            if (_RecoveryAttemptedSide == Side.Both)
            {
                if (_FailedRecoverySides.Count == 2)
                {
                    recoveryText = UITranslator.GetString(str.msg_lbl_UnableToCommunicateRightLeft2);
                    return recoveryText;
                }
                if (_FailedRecoverySides.Contains(Side.Left))
                {
                    recoveryText = UITranslator.GetString(str.msg_lbl_UnableToCommunicateRight2);
                    return recoveryText;
                }
                if (_FailedRecoverySides.Contains(Side.Right))
                {
                    recoveryText = UITranslator.GetString(str.msg_lbl_UnableToCommunicateLeft2);
                    return recoveryText;
                }
            }

            //Still one of two sides failing
            if (_FailedRecoverySides.Contains(Side.Right))
            {
                recoveryText = UITranslator.GetString(str.msg_lbl_CommunicationsReestablishedRightPartial);
                return recoveryText;
            }
            if (_FailedRecoverySides.Contains(Side.Left))
            {
                recoveryText = UITranslator.GetString(str.msg_lbl_CommunicationsReestablishedRightPartial);
                return recoveryText;
            }

            // Reached when no side fails and no attempt matched, for example a success reported
            // while the attempted side is still None.
            recoveryText = UITranslator.GetString(str.msg_lbl_CommunicationsReestablishedRightLeft);
            return recoveryText;
        }


        private Side GetFailedRecoverySide()
        {
            // Folds each failed side into one combined Side through SideHelper; with an empty list
            // nothing is added before Side is read.
            SideHelper SideHelper = new SideHelper();
            foreach (Side _Side in _FailedRecoverySides)
            {
                SideHelper.Add(_Side);
            }
            return SideHelper.Side;
        }

        private void AddFailedRecoverySide(Side side)
        {
            // Each single side yielded for the argument is added once, and property changes are
            // raised only when the list actually grows.
            foreach (Side recoverySide in side.GetSingleSideIterator())
            {
                if (!_FailedRecoverySides.Contains(recoverySide))
                {
                    _FailedRecoverySides.Add(recoverySide);
                    OnPropertyChanged("CanInitiateRecovery");
                    OnPropertyChanged("WirelessRecoveryText");
                }
            }
        }

        private void RemoveFailedRecoverySide(Side side)
        {
            foreach (Side recoverySide in side.GetSingleSideIterator())
            {
            if (_FailedRecoverySides.Contains(recoverySide))
                {
                    _FailedRecoverySides.Remove(recoverySide);
                    OnPropertyChanged("CanInitiateRecovery");
                    OnPropertyChanged("WirelessRecoveryText");
                }
            }
        }

        private void AddSuccessfulRecoverySide(Side side)
        {
            foreach (Side recoverySide in side.GetSingleSideIterator())
            {
                if (!_SuccessfulRecoverySides.Contains(recoverySide))
                {
                    _SuccessfulRecoverySides.Add(recoverySide);
                }
            }
        }

        private void RemoveSuccessfulRecoverySide(Side side)
        {
            foreach (Side recoverySide in side.GetSingleSideIterator())
            {
                if (_SuccessfulRecoverySides.Contains(recoverySide))
                {
                    _SuccessfulRecoverySides.Remove(recoverySide);
                }
            }
        }

        #endregion

        #region Recovery Successful (Connection) Timer
        public string WirelessRecoveryText { get; set; }

        private DispatcherTimer _recoverySuccessfulTimer;
        
        /// <summary>
        /// Shows the recovery successful message for 5 seconds
        /// </summary>
        private void BeginRecoverySuccessfulTimer()
        {
            LogDebugInfo("Beginning recovery successful timer...");
            // A running timer is stopped and replaced, so a second success restarts the
            // five-second window.
            if (_recoverySuccessfulTimer != null)
            {
                _recoverySuccessfulTimer.Stop();
                _recoverySuccessfulTimer = null;
            }

            // Five seconds
            _recoverySuccessfulTimer = new DispatcherTimer(new TimeSpan(0, 0, 5), DispatcherPriority.Normal, RecoverySucessful, System.Windows.Threading.Dispatcher.CurrentDispatcher);
        }

        private void RecoverySucessful(object sender, EventArgs e)
        {
            LogDebugInfo("RecoverySuccessful timer fired.");
            // Every tick forgets the recorded successes, so later text no longer names them.
            _SuccessfulRecoverySides.Clear();

            // While a side is still failing, the timer keeps running and ticking every five
            // seconds, and the popup stays up.
            if (_FailedRecoverySides.Count == 0)
            {
                if (_recoverySuccessfulTimer != null)
                {
                    _recoverySuccessfulTimer.Stop();
                }

                _recoverySuccessfulTimer = null;
                SetShowWirelessRecoveryPopup(false);
            }
        }

        #endregion
        #region Show Wireless Recovery Popup

        /// <summary>
        /// Set by each DisplayRecovery call; while it is true, the popup flag on the owner is never
        /// changed here.
        /// </summary>
        public Boolean IsCrosMode { get; private set; }

        private void SetShowWirelessRecoveryPopup(Boolean isShowing)
        {
            if (!IsCrosMode)
            {
                _CommunicationsViewModel.CommunicationsStatusViewModel.IsShowingWirelessRecoveryPopup = isShowing;
            }
        }

        #endregion

        private void LogDebugInfo(String s)
        {
            // Logged at Info level through a logger for the runtime type, with the fixed prefix
            // and invariant culture formatting.
            Zenrovio.Framework.Logging.BasicLogManager.GetLogger(GetType()).Info
                (String.Format(CultureInfo.InvariantCulture, c_LogString, s));
        }
    }
}
