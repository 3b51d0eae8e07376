/*
 * A MEF-exported, non-shared view model that shows self-check status text for the right and left
 * instruments. SetActive subscribes to each side's SelfDiagnosisSideManager.StatusChanged and
 * refreshes, and SetInactive removes those handlers. RefreshSelfCheckStatus reads each side's
 * status text and sets the Show flags that choose between one shared text and separate right and
 * left texts. It also runs whenever CurrentSide changes. The push-button tooltip is rebuilt from
 * the current status on every read.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.ComponentModel.Composition;
using System.Windows.Input;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SelfCheckViewModel : BinauralFittingViewModel
    {
        #region Constructors

        [ImportingConstructor]
        public SelfCheckViewModel(
            IFittingViewModelContext context)
            : base(context)
        {
            // The command comes from the base navigation helper and selects the
            // NavigateToSelfCheck entry.
            LaunchSelfCheckCommand = GetNavigationCommand(commands => commands.NavigateToSelfCheck);
        }

        #endregion

        #region Public Properties

        public bool IsSelfCheckSupported
        {
            get
            {
                // This is true if at least one side qualifies. A side qualifies when its
                // instrument is active, BirthDateManager allows self check, and the instrument
                // definition supports SelfDiagnostics.
                return SupportsSelfCheck(_RightFI)
                || SupportsSelfCheck(_LeftFI);
            }
        }

        public ICommand LaunchSelfCheckCommand { get; private set; }

        public BinauralToolTip PushButtonToolTip
        {
            get
            {
                // Each single side from SupportedSide gets its status text, and only sides with
                // non-empty text are added to the tooltip's side. For example, if the right side
                // is active with text and the left side is inactive, the result is Side.Right
                // alone.
                GenericPair<string> selfCheckStringPair = new GenericPair<string>(String.Empty, String.Empty);
                Side selfCheckCurrentSide = Side.None;
                foreach (var side in SupportedSide.GetSingleSideIterator())
                {
                    selfCheckStringPair.SetValue(side, GetSelfCheckStatusText(GetInstrument(side)));
                    if (selfCheckStringPair.GetValue(side) != String.Empty)
                        selfCheckCurrentSide = selfCheckCurrentSide.AddSide(side);
                }
                // The field is overwritten on each get, so the tooltip always reflects the status
                // at read time.
                return _PushButtonToolTip = new BinauralToolTip(
                    selfCheckCurrentSide,
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.SELFCHECK_PUSHBUTTON),
                    selfCheckStringPair.GetValue(Side.Left),
                    selfCheckStringPair.GetValue(Side.Right),
                    CrosTransmitterSide);
            }
        }

        private BinauralToolTip _PushButtonToolTip;


        public bool ShowBinaural
        {
            get { return _showBinaural; }
            // Each setter here and below raises PropertyChanged only when the value actually
            // differs.
            set { var r = _showBinaural != value;
                _showBinaural = value; if (r) OnPropertyChanged("ShowBinaural");
            }
        }
        private bool _showBinaural;

        public bool ShowRight
        {
            get { return _showRight; }
            set { var r = _showRight != value; _showRight = value; if (r) OnPropertyChanged("ShowRight"); }
        }
        private bool _showRight;
        
        public bool ShowLeft
        {
            get { return _showLeft; }
            set { var r = _showLeft != value; _showLeft = value; if (r) OnPropertyChanged("ShowLeft"); }
        }
        private bool _showLeft;
        
        public string RightText
        {
            get { return _rightText; }
            set { var r = _rightText != value; _rightText = value; if (r) OnPropertyChanged("RightText"); }
        }              
        private string _rightText = String.Empty;
        
        public string LeftText
        {
            get { return _leftText; }
            set { var r = _leftText != value; _leftText = value; if (r) OnPropertyChanged("LeftText"); }
        }
        private string _leftText = String.Empty;

        #endregion

        #region Protected methods

        protected override void SetActive()
        {
            // Subscribing comes before the refresh, so the flags are correct at once and later
            // status changes keep them current.
            base.SetActive();
            BindToSelfCheckEvents();
            RefreshSelfCheckStatus();
        }

        protected override void SetInactive()
        {
            // This removes the handlers added in SetActive. Events keep one entry per +=, so an
            // unmatched activation would refresh twice per change.
            UnBindFromSelfCheckEvents();
            base.SetInactive();
        }

        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            // Only the name "CurrentSide" triggers a refresh. The property names raised by the
            // refresh itself differ, so it cannot recurse.
            if (propertyName == "CurrentSide")
                RefreshSelfCheckStatus();
        }     

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks whether the self check is supported for current instrument.
        /// </summary>
        /// <param name="fi">Fitting Instrument.</param>
        /// <returns>True, if supported otherwise false.</returns>
        private bool SupportsSelfCheck(FittingInstrument fi)
        {
            // Because && short-circuits, fi.Instrument is read only after the instrument is
            // confirmed active.
            return IsInstrumentActive(fi)
                && BirthDateManager.IsSelfCheckSupported
                && fi.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SelfDiagnostics);
        }

        /// <summary>
        /// Refresh Right, Left and Binaural Status.
        /// </summary>
        private void RefreshSelfCheckStatus()
        {
            RightText = GetSelfCheckStatusText(GetInstrument(Side.Right));
            LeftText = GetSelfCheckStatusText(GetInstrument(Side.Left));

            // With CurrentSide Both and texts "A"/"A", ShowBinaural is true and both single flags
            // are false. With "A"/"B", ShowRight and ShowLeft are true instead. Two empty texts
            // count as equal, so ShowBinaural is then true.
            ShowBinaural = CurrentSide == Side.Both && RightText == LeftText;
            ShowRight = CurrentSide == Side.Right || (CurrentSide == Side.Both && RightText != LeftText);
            ShowLeft = CurrentSide == Side.Left || (CurrentSide == Side.Both && RightText != LeftText);
        }

        /// <summary>
        /// Self check status text for the given side.
        /// </summary>
        /// <param name="fi">Fitting instrument.</param>
        /// <returns>String equal to push-button</returns>
        private string GetSelfCheckStatusText(FittingInstrument fi)
        {
            // An inactive instrument yields an empty string, which the tooltip treats as having no
            // status for that side.
            if (!IsInstrumentActive(fi))
                return String.Empty;
            else
                return fi.SelfDiagnosisSideManager.GetSelfDiagnosisStatus(false, null).indicatorText;
        }

        /// <summary>
        /// Bind to self check events during view activation.
        /// </summary>
        private void BindToSelfCheckEvents()
        {
            // Both sides share one handler that ignores sender, so a change on either side
            // refreshes both texts.
            _RightFI.SelfDiagnosisSideManager.StatusChanged += selfDiagnosisSideManager_StatusChanged;
            _LeftFI.SelfDiagnosisSideManager.StatusChanged += selfDiagnosisSideManager_StatusChanged;
        }

        /// <summary>
        /// UnBind from self check events during view deactivation.
        /// </summary>
        private void UnBindFromSelfCheckEvents()
        {
            _RightFI.SelfDiagnosisSideManager.StatusChanged -= selfDiagnosisSideManager_StatusChanged;
            _LeftFI.SelfDiagnosisSideManager.StatusChanged -= selfDiagnosisSideManager_StatusChanged;
        }
        #endregion

        #region Event Handlers

        private void selfDiagnosisSideManager_StatusChanged(object sender, EventArgs e)
        {
            // A full refresh recomputes all texts and flags rather than updating only the side
            // that raised the event.
            RefreshSelfCheckStatus();
        }

        #endregion
    }
}
