/*
 * View model for the real-time panel. While active, it hands one imported RealTimeControlViewModel
 * to three imported child menus, shows per-side input levels from live real-time data, and gates
 * the launch of integrated speech mapping. SetActive wires the children and subscribes to provider
 * and manager events. SetInactive deactivates the children, clears their shared reference and
 * removes the same handlers, so the two must stay paired. Input monitor values drop to 0 when
 * polling stops or when the panel switches to the other side, and they are not updated while the
 * view is paused.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.RealTime;
using Zenrovio.Shared.Controls.WPF;
using System.Windows.Forms;
using System.Globalization;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;

namespace Zenrovio.Inspire.FittingViews.WPF.RealTime
{
    /// <summary>
    /// NonShared creation gives each import a fresh instance with its own event subscriptions.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RealTimePanelViewModel : AdjustmentFittingViewModel
    {
        #region private members

        private IRealTimeProvider _RealTimeProvider;
        private readonly RealTimeManager _RealTimeManager;
        private bool _InformationPopupIsOpen;
        private DataTypeInfo _SelectedDataType;
        private ICommand _InformationButtonCommand;
        private double _RightInputMonitorValue;
        private double _LeftInputMonitorValue;

        /// <summary>
        /// Gauge range and step for the input monitors; the constructor sets them to 50 through 90
        /// in steps of 5.
        /// </summary>
        private double _MiniumumValue;
        private double _MaxiumumValue;
        private int _StepSize;
        private bool _SpeechMappingEnabled;
        private ICommand _LaunchIntegratedSpeechMappingCommand;

        #endregion private members

        #region constructors

        /// <summary>
        /// Starts both input levels at 0 and creates the two commands before any binding reads
        /// them.
        /// </summary>
        [ImportingConstructor]
        public RealTimePanelViewModel(IRealTimeProvider realTimeProvider, RealTimeManager realTimeManager, IFittingViewModelContext context)
            : base(context)
        {
            _RealTimeProvider = realTimeProvider;
            _RealTimeManager = realTimeManager;
            InformationButtonCommand = new DelegateCommand(ExecuteInformationButton);
            LeftInputMonitorValue = 0;
            RightInputMonitorValue = 0;
            MinimumValue = 50;
            MaximumValue = 90;
            StepSize = 5;
            LaunchIntegratedSpeechMappingCommand = new DelegateCommand(ExecuteLaunchIntegratedSpeechMapping);
        }

        #endregion constructors

        #region private methods
        /// <summary>
        /// Only ever sets the popup flag to true.
        /// </summary>
        private void ExecuteInformationButton(object obj)
        {
            InformationPopupIsOpen = true;
        }

        public bool InformationPopupIsOpen
        {
            get
            {
                return _InformationPopupIsOpen;
            }
            set
            {
                SetProperty(ref _InformationPopupIsOpen, value, () => InformationPopupIsOpen);
            }
        }

        /// <summary>
        /// Keeps SelectedDataType in step with the capture manager's current mode by matching it
        /// against ViewsMenuViewModel.DataTypes on DataType.
        /// </summary>
        private void RealTimePanelViewModel_DataCaptureModeChanged(object sender, EventArgs e)
        {
            SelectedDataType = ViewsMenuViewModel.DataTypes.FirstOrDefault(x => x.DataType == _RealTimeProvider.CaptureManager_GetCaptureManager().DataCaptureMode);
        }

        #endregion private methods

        #region public members

        [Import]
        public CaptureDisplayMenuViewModel CapturesViewModel { get; set; }

        [Import]
        public DisplayMenuViewModel DisplayMenuViewModel { get; set; }

        [Import]
        public ViewsMenuViewModel ViewsMenuViewModel { get; set; }

        [Import]
        public RealTimeControlViewModel RealTimeControlVM { get; set; }

        /// <summary>
        /// Plain auto-property with no change notification. ExecuteLaunchIntegratedSpeechMapping
        /// checks it first and stops with a warning when it is false.
        /// </summary>
        public bool IsSoundCardValid { get; set; }

        public DataTypeInfo SelectedDataType
        {
            get
            {
                return _SelectedDataType;
            }
            set
            {
                // Assigning a value both records the selection and runs its ClickCommand with an
                // empty argument array. The command runs on every assignment, even when the value
                // is unchanged.
                SetProperty(ref _SelectedDataType, value, () => SelectedDataType);
                _SelectedDataType.ClickCommand.Execute(new object[] { });
            }
        }

        #endregion public members

        #region overrides

        /// <summary>
        /// The children receive the shared RealTimeControlVM before it or they are set active. The
        /// selected type is synced from the capture manager before mode-change events are
        /// subscribed. IsRealTimeCurrentlyPolling is raised last because it is read live from the
        /// provider and may have changed while the panel was inactive.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            CapturesViewModel.RealTimeControlVM = RealTimeControlVM;
            DisplayMenuViewModel.RealTimeControlVM = RealTimeControlVM;
            ViewsMenuViewModel.RealTimeControlVM = RealTimeControlVM;
            RealTimeControlVM.IsActive = true;

            CapturesViewModel.IsActive = true;
            DisplayMenuViewModel.IsActive = true;
            ViewsMenuViewModel.IsActive = true;

            // Sets the initial speech-mapping availability; later changes arrive through the
            // Mediator availability event.
            SpeechMappingEnabled = _RealTimeProvider.Mediator_IsRealTimePresentationAvailable;

            SelectedDataType = ViewsMenuViewModel.DataTypes.FirstOrDefault(x => x.DataType == _RealTimeProvider.CaptureManager_GetCaptureManager().DataCaptureMode);
            _RealTimeProvider.CaptureManager_RealTimeCurrentPollingChanged += _RealTimeProvider_CaptureManager_RealTimeCurrentPollingChanged;
            // The handler is attached to the capture manager instance returned now. SetInactive
            // removes it from the instance returned at that time, so both calls must yield the
            // same manager for the removal to match.
            _RealTimeProvider.CaptureManager_GetCaptureManager().DataCaptureModeChanged += RealTimePanelViewModel_DataCaptureModeChanged;

            _RealTimeManager.RealTimeDataAvailable += _RealTimeManager_RealTimeDataAvailable;

            _RealTimeProvider.Mediator_RealTimePresentationAvailableChanged += _RealTimeProvider_Mediator_RealTimePresentationAvailableChanged;

            base.RaisePropertyChanged( () => IsRealTimeCurrentlyPolling);
        }
      
        private void _RealTimeProvider_Mediator_RealTimePresentationAvailableChanged(object sender, EventArgs e)
        {
            SpeechMappingEnabled = _RealTimeProvider.Mediator_IsRealTimePresentationAvailable;
        }

        /// <summary>
        /// Zeroes both monitors when polling stops, so old levels are not left on screen. It then
        /// notifies the computed polling flag.
        /// </summary>
        private void _RealTimeProvider_CaptureManager_RealTimeCurrentPollingChanged(object sender, EventArgs e)
        {
            if (!IsRealTimeCurrentlyPolling)
            {
                RightInputMonitorValue = 0;
                LeftInputMonitorValue = 0;
            }
            base.RaisePropertyChanged(() => IsRealTimeCurrentlyPolling);
        }

        /// <summary>
        /// Read from the provider on every get, with no backing field. The view only sees a change
        /// when RaisePropertyChanged is called for it, as SetActive and the polling handler do.
        /// </summary>
        public bool IsRealTimeCurrentlyPolling
        {
            get
            {
                return _RealTimeProvider.CaptureManager_IsRealTimeCurrentlyPolling();
            }
        }

        /// <summary>
        /// Routes each sample's input level in dB SPL to the monitor for its side. Samples are
        /// dropped while the view is paused and for sides that CurrentSide does not include. For
        /// example, with CurrentSide Left, a Right sample is ignored. Side values other than Left
        /// or Right match no case and change nothing.
        /// </summary>
        private void _RealTimeManager_RealTimeDataAvailable(object sender, RealTimeDataAvailableEventArgs e)
        {
            if (_RealTimeProvider.Mediator_RealTimeViewPaused)  //stop updating monitor values while the view is paused
                return;

            if (CurrentSide.IsSideIncluded(e.Side))
            {
                switch (e.Side)
                {
                    case Side.Left:
                        LeftInputMonitorValue = e.Data.InputLevelInDbSpl;
                        break;
                    case Side.Right:
                        RightInputMonitorValue = e.Data.InputLevelInDbSpl;
                        break;
                }
            }
        }

        /// <summary>
        /// Mirrors SetActive. The children are deactivated, then their RealTimeControlVM references
        /// are cleared. Then every handler added in SetActive is removed, so this instance stops
        /// receiving provider and manager events.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();
            CapturesViewModel.IsActive = false;
            DisplayMenuViewModel.IsActive = false;
            ViewsMenuViewModel.IsActive = false;
            RealTimeControlVM.IsActive = false;

            CapturesViewModel.RealTimeControlVM = null;
            DisplayMenuViewModel.RealTimeControlVM = null;
            ViewsMenuViewModel.RealTimeControlVM = null;

            _RealTimeProvider.CaptureManager_RealTimeCurrentPollingChanged -= _RealTimeProvider_CaptureManager_RealTimeCurrentPollingChanged;
            _RealTimeProvider.CaptureManager_GetCaptureManager().DataCaptureModeChanged -= RealTimePanelViewModel_DataCaptureModeChanged;

            _RealTimeManager.RealTimeDataAvailable -= _RealTimeManager_RealTimeDataAvailable;
            _RealTimeProvider.Mediator_RealTimePresentationAvailableChanged -= _RealTimeProvider_Mediator_RealTimePresentationAvailableChanged;
        }

        /// <summary>
        /// On a switch to a single side, the other side's monitor is zeroed because its samples are
        /// no longer routed. For any other side value, neither monitor is changed.
        /// </summary>
        protected override void OnSideChanged(EventArgs e)
        {
            base.OnSideChanged(e);
            if (CurrentSide == Side.Left)
            {
                RightInputMonitorValue = 0;
            }
            else if (CurrentSide == Side.Right)
            {
                LeftInputMonitorValue = 0;
            }
        }

        #endregion overrides

        #region public properties

        public ICommand InformationButtonCommand
        {
            get
            {
                return _InformationButtonCommand;
            }
            set
            {
                SetProperty(ref _InformationButtonCommand, value, () => InformationButtonCommand);
            }
        }

        /// <summary>
        /// Always raises PropertyChanged, even when repeated samples carry the same level.
        /// </summary>
        public double RightInputMonitorValue
        {
            get
            {
                return _RightInputMonitorValue;
            }
            set
            {
                _RightInputMonitorValue = value;
                RaisePropertyChanged(() => RightInputMonitorValue);
            }
        }

        public double LeftInputMonitorValue
        {
            get
            {
                return _LeftInputMonitorValue;
            }
            set
            {
                _LeftInputMonitorValue = value;
                RaisePropertyChanged(() => LeftInputMonitorValue);
            }
        }

        /// <summary>
        /// Hidden when there is no left device or when the CROS transmitter side includes Left;
        /// otherwise visible.
        /// </summary>
        public Visibility LeftInputMonitorVisible
        {
            get
            {
                if (!HasLeftDevice || ViewModelContext.CurrentSideProvider.CrosTransmitterSide.IsSideIncluded(Side.Left))
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Same rule as the left monitor, applied to the right device and Side.Right.
        /// </summary>
        public Visibility RightInputMonitorVisible
        {
            get
            {
                if (!HasRightDevice || ViewModelContext.CurrentSideProvider.CrosTransmitterSide.IsSideIncluded(Side.Right))
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// The setters do no range check, so nothing keeps MinimumValue below MaximumValue.
        /// </summary>
        public double MinimumValue
        {
            get { return _MiniumumValue; }
            set
            {
                _MiniumumValue = value;
                RaisePropertyChanged(() => MinimumValue);
            }
        }

        public double MaximumValue
        {
            get { return _MaxiumumValue; }
            set
            {
                _MaxiumumValue = value;
                RaisePropertyChanged(() => MaximumValue);
            }
        }

        public int StepSize
        {
            get { return _StepSize; }
            set
            {
                _StepSize = value;
                RaisePropertyChanged(() => StepSize);
            }
        }

        /// <summary>
        /// Mirrors the provider's real-time presentation availability. It is refreshed in SetActive
        /// and by the availability-changed handler.
        /// </summary>
        public bool SpeechMappingEnabled
        {
            get
            {
                return _SpeechMappingEnabled;
            }
            set
            {
                _SpeechMappingEnabled = value;
                RaisePropertyChanged(() => SpeechMappingEnabled);
            }
        }

        /// <summary>
        /// The setter raises no change notification; the constructor assigns the command once.
        /// </summary>
        public ICommand LaunchIntegratedSpeechMappingCommand
        {
            get
            {
                return _LaunchIntegratedSpeechMappingCommand;
            }
            set
            {
                _LaunchIntegratedSpeechMappingCommand = value;
            }
        }

        /// <summary>
        /// Runs three checks in order, and each one shows a message and returns when it fails:
        /// sound card validity, PcLPlay real-time support on the collected SoundPoint sides, and
        /// room for one more capture. Only when all three pass does it execute the navigation
        /// command to integrated speech mapping, passing the parameter through.
        /// </summary>
        private void ExecuteLaunchIntegratedSpeechMapping(object parameter)
        {
            if (IsSoundCardValid == false)
            {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.C1640667),
                                                UITranslator.GetString(InspireStringEnums.InspireStringKeys.C1640666),
                                                MessageBoxButtons.OK,
                                                CustomMessageBoxIcon.Warning);
                return;
            }

            // Collects only the single sides whose instrument source is SoundPoint. For example,
            // if both ears are current but only the right instrument comes from SoundPoint, the
            // result holds just Right.
            var side = new SideHelper();
            var sides = CurrentSide.GetSingleSideIterator();
            foreach (var tempSide in sides)
            {
                var instrument = GetInstrument(tempSide);
                if (instrument.Source == FittingInstrumentSource.SoundPoint)
                {
                    side.Add(tempSide);
                }
            }

            if (!_RealTimeManager.IsRealTimeSupportedOnAllSides(side.Side, RealTimeSupport.PcLPlay, false))
            {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.C1641228),
                                               string.Empty,
                                               MessageBoxButtons.OK,
                                               CustomMessageBoxIcon.Warning);
                return;
            }

            if (!_RealTimeProvider.CaptureManager_GetCaptureManager().CanCaptureAdditional(1))
            {
                // The translated text is formatted with the number 20, written for the current
                // culture.
                SimpleCustomWpfMessageBox.Show(string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringEnums.InspireStringKeys.C1641205), 20.ToString(CultureInfo.CurrentCulture)),
                                               string.Empty,
                                               MessageBoxButtons.OK,
                                               CustomMessageBoxIcon.Information);
                return;
            }

            GetNavigationCommand(commands => commands.NavigateToIntegratedSpeechMapping).Execute(parameter);
        }

        #endregion public properties

    }
}
