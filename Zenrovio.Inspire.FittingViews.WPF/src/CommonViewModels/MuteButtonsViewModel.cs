using System;
using System.Linq.Expressions;
using System.Windows.Input;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    /// <summary>
    /// A common view model to support mute behavior
    /// </summary>
    public class MuteButtonsViewModel : ViewModelBase
    {
        /// <summary>
        /// May be null; SetActive, SetInactive, LeftMuteEnabled and RightMuteEnabled guard for that.
        /// </summary>
        ICurrentSideProvider _currentSideProvider;
        IFittingViewModelContext _context;

        ICommand _returnToSelectProductsCommand;

        bool _isSelectProductsSession = false;

        /// <summary>
        /// Create an instance of a view model for this control.
        /// </summary>
        /// <param name="context">Provides the instruments, the active service and information about which side is currently active.</param>
        public MuteButtonsViewModel(IFittingViewModelContext context)
            : base(context.IsActiveService)
        {
            _context = context;
            _currentSideProvider = context.CurrentSideProvider;
            ReturnToSelectProductsCommand = new DelegateCommand(ExecuteReturnToSelectProductsCommand);
        }

        /// <summary>
        /// Turn on the object. Always call the base class when overridding this method.
        /// </summary>
        protected override void SetActive()
        {
            // Subscriptions here must match the unsubscriptions in SetInactive one for one, or
            // handlers keep this view model alive and fire while inactive.
            RightMuteSideManager.MuteEnabledChanged += RightMuteSideManager_MuteEnabledChanged;
            RightMuteSideManager.MuteActiveChanged += RightMuteSideManager_MuteActiveChanged;

            LeftMuteSideManager.MuteEnabledChanged += LeftMuteSideManager_MuteEnabledChanged;
            LeftMuteSideManager.MuteActiveChanged += LeftMuteSideManager_MuteActiveChanged;

            _context.LeftInstrument.SameInstrumentConnectedChanged += LeftInstrument_SameInstrumentConnectedChanged;
            _context.RightInstrument.SameInstrumentConnectedChanged += RightInstrument_SameInstrumentConnectedChanged;

            // We don't require that the selector exist
            if (_currentSideProvider != null)
            {
                _currentSideProvider.CurrentSideChanged += CurrentSideProvider_CurrentSideChanged;
            }

            // Raise these properties so that all values are correct.
            RaisePropertyChanged(() => LeftMuteEnabled);
            RaisePropertyChanged(() => RightMuteEnabled);
            RaisePropertyChanged(() => LeftMuteActive);
            RaisePropertyChanged(() => RightMuteActive);

            base.SetActive();
        }

        /// <summary>
        /// Shutdown the object.  Always call the base class when overridding this method.
        /// </summary>
        protected override void SetInactive()
        {
            // The base is called first on shutdown but last on startup, so events are attached
            // before the base activates and detached after it deactivates.
            base.SetInactive();

            RightMuteSideManager.MuteEnabledChanged -= RightMuteSideManager_MuteEnabledChanged;
            RightMuteSideManager.MuteActiveChanged -= RightMuteSideManager_MuteActiveChanged;

            LeftMuteSideManager.MuteEnabledChanged -= LeftMuteSideManager_MuteEnabledChanged;
            LeftMuteSideManager.MuteActiveChanged -= LeftMuteSideManager_MuteActiveChanged;

            _context.LeftInstrument.SameInstrumentConnectedChanged -= LeftInstrument_SameInstrumentConnectedChanged;
            _context.RightInstrument.SameInstrumentConnectedChanged -= RightInstrument_SameInstrumentConnectedChanged;

            // We don't require that the selector exist
            if (_currentSideProvider != null)
            {
                _currentSideProvider.CurrentSideChanged -= CurrentSideProvider_CurrentSideChanged;
            }
        }

        /// <summary>
        /// The side selection only affects the enabled state, so the active state and tooltips are
        /// not raised here.
        /// </summary>
        void CurrentSideProvider_CurrentSideChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => LeftMuteEnabled);
            RaisePropertyChanged(() => RightMuteEnabled);
        }


        private void LeftInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            // Re-applies the current mute state with the second argument set when the same
            // instrument reconnects, so the device gets the state the UI shows.
            LeftMuteSideManager.SetMuteState(LeftMuteSideManager.MuteActive, true);
        }


        private void RightInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            RightMuteSideManager.SetMuteState(RightMuteSideManager.MuteActive, true);
        }

        /// <summary>
        /// The command used for returning to select products screen
        /// </summary>
        public ICommand ReturnToSelectProductsCommand {
            get 
            {
                return _returnToSelectProductsCommand;
            }
            set
            {
                _returnToSelectProductsCommand = value;
                RaisePropertyChanged(() => ReturnToSelectProductsCommand);
            }
        }

        /// <summary>
        /// Resolved through the context on every access, so a replaced MuteSideManager is picked
        /// up; the events in SetActive are attached to the instance current at that time.
        /// </summary>
        private MuteSideManager LeftMuteSideManager => _context.LeftInstrument.MuteSideManager;

        private MuteSideManager RightMuteSideManager => _context.RightInstrument.MuteSideManager;

        /// <summary>
        /// Whether the left mute button should be enabled.
        /// </summary>
        public bool LeftMuteEnabled
        {
            // The button is enabled only when the side is part of the current selection (or there
            // is no selector) and its manager allows muting.
            get { return (_currentSideProvider == null || _currentSideProvider.CurrentSide.IsSideIncluded(Side.Left)) && LeftMuteSideManager.MuteEnabled; }
        }

        /// <summary>
        /// Whether the right mute button should be enabled.
        /// </summary>
        public bool RightMuteEnabled
        {
            get { return (_currentSideProvider == null || _currentSideProvider.CurrentSide.IsSideIncluded(Side.Right)) && RightMuteSideManager.MuteEnabled; }
        }

        /// <summary>
        /// Whether the device is in mute mode or not.
        /// </summary>
        public bool RightMuteActive
        {
            get
            {
                return RightMuteSideManager.MuteActive;
            }
            set
            {
                // The setter only forwards to the manager; the UI is refreshed through the
                // MuteActiveChanged handler, not from here.
                RightMuteSideManager.SetMuteState(value);
            }
        }

        /// <summary>
        /// Whether the device is in mute mode or not.
        /// </summary>
        public bool LeftMuteActive
        {
            get
            {
                return LeftMuteSideManager.MuteActive;
            }
            set
            {
                LeftMuteSideManager.SetMuteState(value);
            }
        }

        /// <summary>
        /// The tooltip for the left mute button.
        /// </summary>
        public string LeftMuteTooltip
        {
            get
            {
                // When not muted the tooltip offers to mute; when muted it offers to unmute.
                if (LeftMuteActive == false)
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_MUTE_ON_TEXT);
                else
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_MUTE_OFF_TEXT);
            }
        }

        /// <summary>
        /// The tooltip for the right mute button.
        /// </summary>
        public string RightMuteTooltip
        {
            get
            {
                // The right button uses its own ON and OFF string keys, which are separate from
                // the left button's keys.
                if (RightMuteActive == false)
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_MUTEL_ON_TEXT);
                else
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_MUTEL_OFF_TEXT);
            }
        }

        /// <summary>
        /// Change mute button tooltip according the currents active screen
        /// </summary>
        public bool IsSelectProductsSession
        {
            get
            {
                return _isSelectProductsSession;
            }
            set
            {
                _isSelectProductsSession = value;
                RaisePropertyChanged(() => IsSelectProductsSession);
            }
        }
        /// <summary>
        ///  Action for navigate to Select Product Screen
        /// </summary>
        public Action NavigateToDefaultSelection { get; set; }

        void LeftMuteSideManager_MuteEnabledChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => LeftMuteEnabled);
            RaisePropertyChanged(() => LeftMuteTooltip);
        }

        void RightMuteSideManager_MuteEnabledChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => RightMuteEnabled);
            RaisePropertyChanged(() => RightMuteTooltip);
        }

        void LeftMuteSideManager_MuteActiveChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => LeftMuteActive);
            RaisePropertyChanged(() => LeftMuteTooltip);
        }

        void RightMuteSideManager_MuteActiveChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => RightMuteActive);
            RaisePropertyChanged(() => RightMuteTooltip);
        }

        /// <summary>
        /// Execute on ReturnToSelectProductsCommand Click
        /// </summary>
        private void ExecuteReturnToSelectProductsCommand(object parameter)
        {
            // Does nothing when no navigation action has been assigned.
            NavigateToDefaultSelection?.Invoke();
        }
    }
}
