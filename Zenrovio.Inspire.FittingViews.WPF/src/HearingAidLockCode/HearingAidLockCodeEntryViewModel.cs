/*
 * Holds the state behind a lock code prompt: which sides need a code, the instruction to show, the
 * digits typed and whether each entry matched. RefreshView turns a side-to-code dictionary into
 * show flags and stored expected codes, and it merges both sides into one binaural entry when
 * their codes are equal. The constructor calls RefreshView, so the expected codes are set before
 * any command can run. The OK command compares the joined digit properties with the stored codes
 * and hides each side that matched. It raises CloseCommandExecuted only when the visible entries
 * all match, while Cancel and the factory settings command raise that event at once with their own
 * navigation targets.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Input;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.HearingAidLockCode
{
    /// <summary>
    /// The display property setters raise change notifications through RaisePropertyChanged, so
    /// bound views update; the digit entry properties do not.
    /// </summary>
    public class HearingAidLockCodeEntryViewModel : PropertyChangedViewModel
    {
        #region Private Member Variables

        /// <summary>
        /// These are the expected codes from the last RefreshView, empty for a side missing from
        /// the dictionary; they are compared as strings, so "0123" never matches "123".
        /// </summary>
        private string _RightConnectedLockCode;
        private string _LeftConnectedLockCode;

        /// <summary>
        /// These start as true, so no entry reads as mismatched before the first OK attempt.
        /// </summary>
        private bool _IsLeftValid = true;
        private bool _IsRightValid = true;
        private bool _IsBinauralValid = true;

        private bool _ShowLeft;
        private bool _ShowRight;
        private bool _ShowBinaural;

        private string _InstructionText;

        #endregion

        #region Constructors

        public HearingAidLockCodeEntryViewModel(Dictionary<Side, string> lockedSide)
        {
            RefreshView(lockedSide);
        }
        

        #endregion

        #region Display Properties

        /// <summary>
        /// Examples: {Right:"1234", Left:"1234"} gives ShowBinaural only; {Right:"1234",
        /// Left:"5678"} shows both sides separately; {Left:"1111"} shows the left side only. An
        /// empty dictionary shows nothing and leaves InstructionText as it was.
        /// </summary>
        public void RefreshView(Dictionary<Side, string> lockedSide)
        {
            string rightLockCode, leftLockCode;
            bool r, l;

            bool isBinaural = false;

            r = lockedSide.ContainsKey(Side.Right);
            l = lockedSide.ContainsKey(Side.Left);

            rightLockCode = (r ? lockedSide[Side.Right] : string.Empty);
            leftLockCode = (l ? lockedSide[Side.Left] : string.Empty);

            // Equal codes on both sides merge into one binaural entry, and both side flags are
            // cleared so the separate panels stay hidden.
            if (r && l)
            {
                if (rightLockCode == leftLockCode)
                {
                    isBinaural = true;
                    r = false;
                    l = false;
                }
            }

            ShowLeft = l;
            ShowRight = r;
            ShowBinaural = isBinaural;

            // At most one instruction applies: the two side-only cases exclude each other, and the
            // last branch covers both separate sides or the binaural case.
            if (ShowLeft && !ShowRight)
            {
                InstructionText = UITranslator.GetString(InspireStringKeys.HearingAidLockCode_LeftView_EnterCode);
            }
            if (ShowRight && !ShowLeft)
            {
                InstructionText = UITranslator.GetString(InspireStringKeys.HearingAidLockCode_RightView_EnterCode);
            }
            if (ShowBinaural || (ShowRight && ShowLeft))
            {
                InstructionText = UITranslator.GetString(InspireStringKeys.HearingAidLockCode_BothView_EnterCode);
            }

            // The expected codes are stored here so that ValidateEntry can compare against them.
            _RightConnectedLockCode = rightLockCode;
            _LeftConnectedLockCode = leftLockCode;
        }

        public bool ShowLeft
        {
            get { return _ShowLeft; }
            // A change notification is raised on every set, even when the value is unchanged.
            set
            {
                _ShowLeft = value;
                this.RaisePropertyChanged(() => this.ShowLeft);
            }
        }
        public bool IsLeftValid
        {
            get { return _IsLeftValid; }
            set
            {
                _IsLeftValid = value;
                this.RaisePropertyChanged(() => this.IsLeftValid);
            }
        }

        public bool ShowRight
        {
            get { return _ShowRight; }
            set
            {
                _ShowRight = value;
                this.RaisePropertyChanged(() => this.ShowRight);
            }
        }
        public bool IsRightValid
        {
            get { return _IsRightValid; }
            set
            {
                _IsRightValid = value;
                this.RaisePropertyChanged(() => this.IsRightValid);
            }
        }

        public bool ShowBinaural
        {
            get { return _ShowBinaural; }
            set
            {
                _ShowBinaural = value;
                this.RaisePropertyChanged(() => this.ShowBinaural);
            }
        }

        public bool IsBinauralValid
        {
            get { return _IsBinauralValid; }
            set
            {
                _IsBinauralValid = value;
                this.RaisePropertyChanged(() => this.IsBinauralValid);
            }
        }

        public string InstructionText
        {
            get { return _InstructionText; }
            set
            {
                _InstructionText = value;
                this.RaisePropertyChanged(() => this.InstructionText);
            }
        }
        #endregion

        #region Command Routines

        /// <summary>
        /// These entry fields are read only when ValidateEntry joins each group of four in order,
        /// and setting them raises no change notification.
        /// </summary>
        public string LeftHearingAidLockCode1 { get; set; }
        public string LeftHearingAidLockCode2 { get; set; }
        public string LeftHearingAidLockCode3 { get; set; }
        public string LeftHearingAidLockCode4 { get; set; }

        public string RightHearingAidLockCode1 { get; set; }
        public string RightHearingAidLockCode2 { get; set; }
        public string RightHearingAidLockCode3 { get; set; }
        public string RightHearingAidLockCode4 { get; set; }

        public string BinauralHearingAidLockCode1 { get; set; }
        public string BinauralHearingAidLockCode2 { get; set; }
        public string BinauralHearingAidLockCode3 { get; set; }
        public string BinauralHearingAidLockCode4 { get; set; }

        #region OK

        private DelegateCommand _OkCommand;

        /// <summary>
        /// Records the click, then closes toward the tune patient tab only when ValidateEntry
        /// allows it; otherwise the prompt stays open with the validity and show flags updated for
        /// the next try.
        /// </summary>
        private void ExecuteOK(Object parameter)
        {
            DataTracking.TrackData.TrackHearingAidLockCodeButtonClicked("OK");
            var isValidEntry = ValidateEntry();
            if (isValidEntry)
            {
                FireCloseCommandExecuted(NavigateTo.TunePatientTab);
            }
        }
        public ICommand OkCommand
        {
            get
            {
                // The command is created on first access and cached, so every read returns the
                // same instance.
                return _OkCommand ?? (_OkCommand
                           = new DelegateCommand(ExecuteOK));
            }
        }

        #endregion

        #region Cancel

        private DelegateCommand _CancelCommand;

        /// <summary>
        /// Closes without checking any entry.
        /// </summary>
        private void ExecuteCancel(Object parameter)
        {
            DataTracking.TrackData.TrackHearingAidLockCodeButtonClicked("Cancel");
            FireCloseCommandExecuted(NavigateTo.HearingAidLockCode_Cancel);
        }
        public ICommand CancelCommand
        {
            get
            {
                return _CancelCommand ?? (_CancelCommand
                           = new DelegateCommand(ExecuteCancel));
            }
        }

        #endregion

        #region SetToFactorySettings

        private DelegateCommand _SetToFactorySettingsCommand;

        /// <summary>
        /// Closes without checking any entry; the tracking label is passed on unchanged.
        /// </summary>
        private void ExecuteSetToFactorySettings(Object parameter)
        {
            DataTracking.TrackData.TrackHearingAidLockCodeButtonClicked("Reset to Full-on Gain");
            FireCloseCommandExecuted(NavigateTo.HearingAidLockCode_SetToFactorySettings);
        }
        public ICommand SetToFactorySettingsCommand
        {
            get
            {
                return _SetToFactorySettingsCommand ?? (_SetToFactorySettingsCommand
                           = new DelegateCommand(ExecuteSetToFactorySettings));
            }
        }

        #endregion

        #endregion

        #region Events

        public event EventHandler<CloseCommandNavigateToEventArgs> CloseCommandExecuted;

        /// <summary>
        /// Invokes the CloseCommandExecuted event with the navigation target
        /// </summary>
        /// <param name="navigateTo"></param>
        private void FireCloseCommandExecuted(NavigateTo navigateTo)
        {
            // With no subscribers nothing happens, and the close request goes nowhere.
            if (CloseCommandExecuted != null)
            {
                CloseCommandExecuted(this, new CloseCommandNavigateToEventArgs(navigateTo));
            }
        }

        #endregion
        #region Lock code validation

        /// <summary>
        /// Returns whether the prompt may close. Each group of four fields is joined, so
        /// "1","2","3","4" becomes "1234", and the result is compared with the stored code. A side
        /// that matches is hidden, so a second attempt asks only for the side that failed. When any
        /// field of a group is empty, that group's validity flag keeps its previous value.
        /// </summary>
        private bool ValidateEntry()
        {
            var canClose = false;
            // When both sides are shown separately, each is checked on its own, and closing needs
            // both flags to be true.
            if (ShowRight && ShowLeft)
            {
                if (!string.IsNullOrEmpty(RightHearingAidLockCode1) &&
                    !string.IsNullOrEmpty(RightHearingAidLockCode2) &&
                    !string.IsNullOrEmpty(RightHearingAidLockCode3) &&
                    !string.IsNullOrEmpty(RightHearingAidLockCode4))
                {
                    string rightLockCodeFull = RightHearingAidLockCode1 + RightHearingAidLockCode2 +
                                               RightHearingAidLockCode3 +
                                               RightHearingAidLockCode4;

                    IsRightValid = (rightLockCodeFull == _RightConnectedLockCode);
                    ShowRight = !IsRightValid;
                }

                if (!string.IsNullOrEmpty(LeftHearingAidLockCode1) &&
                    !string.IsNullOrEmpty(LeftHearingAidLockCode2) &&
                    !string.IsNullOrEmpty(LeftHearingAidLockCode3) &&
                    !string.IsNullOrEmpty(LeftHearingAidLockCode4))
                {
                    string leftLockCodeFull = LeftHearingAidLockCode1 + LeftHearingAidLockCode2 +
                                              LeftHearingAidLockCode3 + LeftHearingAidLockCode4;

                    IsLeftValid = (leftLockCodeFull == _LeftConnectedLockCode);
                    ShowLeft = !IsLeftValid;
                }

                canClose = (IsRightValid && IsLeftValid);
            }
            // The single-side branches below read the show flags after the combined branch may
            // have changed them, so when one side matched there and the other failed, the failed
            // side is checked again in one of them and canClose stays false.
            if (ShowRight && !ShowLeft)
            {
                if (!string.IsNullOrEmpty(RightHearingAidLockCode1) &&
                    !string.IsNullOrEmpty(RightHearingAidLockCode2) &&
                    !string.IsNullOrEmpty(RightHearingAidLockCode3) &&
                    !string.IsNullOrEmpty(RightHearingAidLockCode4))
                {
                    string rightLockCodeFull = RightHearingAidLockCode1 + RightHearingAidLockCode2 +
                                               RightHearingAidLockCode3 +
                                               RightHearingAidLockCode4;

                    IsRightValid = (rightLockCodeFull == _RightConnectedLockCode);
                    canClose = IsRightValid;
                    ShowRight = !IsRightValid;
                }
            }


            if (ShowLeft && !ShowRight)
            {
                if (!string.IsNullOrEmpty(LeftHearingAidLockCode1) &&
                    !string.IsNullOrEmpty(LeftHearingAidLockCode2) &&
                    !string.IsNullOrEmpty(LeftHearingAidLockCode3) &&
                    !string.IsNullOrEmpty(LeftHearingAidLockCode4))
                {
                    string leftLockCodeFull = LeftHearingAidLockCode1 + LeftHearingAidLockCode2 +
                                              LeftHearingAidLockCode3 + LeftHearingAidLockCode4;

                    IsLeftValid = (leftLockCodeFull == _LeftConnectedLockCode);
                    canClose = IsLeftValid;
                    ShowLeft = !IsLeftValid;
                }
            }



            if (ShowBinaural)
            {
                if (!string.IsNullOrEmpty(BinauralHearingAidLockCode1) &&
                    !string.IsNullOrEmpty(BinauralHearingAidLockCode2) &&
                    !string.IsNullOrEmpty(BinauralHearingAidLockCode3) &&
                    !string.IsNullOrEmpty(BinauralHearingAidLockCode4))
                {
                    string binauralLockCodeFull = BinauralHearingAidLockCode1 + BinauralHearingAidLockCode2 +
                                                  BinauralHearingAidLockCode3 + BinauralHearingAidLockCode4;

                    // A binaural entry must equal both stored codes; RefreshView sets this mode
                    // only when those codes are equal, so matching one code means matching both.
                    IsBinauralValid = (binauralLockCodeFull == _RightConnectedLockCode) &&
                                      (binauralLockCodeFull == _LeftConnectedLockCode);
                    canClose = IsBinauralValid;
                    ShowBinaural = !IsBinauralValid;
                }
            }

            // The result stays false when no branch ran or no group was complete.
            return canClose;
        }

        #endregion
    }
}
