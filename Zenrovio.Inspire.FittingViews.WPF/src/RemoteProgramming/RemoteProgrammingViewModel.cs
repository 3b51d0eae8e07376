/*
 * Drives the remote-programming fitting panel: it toggles the DTMF remote-programming adjustment
 * per ear, exposes T2 and microphone-muted status per side, and offers OK, help and navigation
 * commands. The constructor records which sides' instruments carry the DTMFRemoteProgrammingEnable
 * adjustment, and SetActive and SetInactive hook and unhook that adjustment's
 * PositionChangeAttempted event on just those sides. The event handler re-raises change
 * notifications for the four status properties. RefreshAdjustmentViewModels rebuilds the enable
 * toggle and pushes it into the container the view binds to. Reading
 * MicrophoneOffT2MemorySpecificWarnings also fills the list returned by
 * MicrophoneOffT2Navigations, so the warnings must be read first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Controls.General.WPF;
using InspireStringEnums;

namespace Zenrovio.Inspire.FittingViews.WPF.RemoteProgramming
{
    /// <summary>
    /// Exported through MEF with a non-shared policy, so each import gets its own instance,
    /// commands and event subscriptions.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class RemoteProgrammingViewModel : AdjustmentFittingViewModel
    {
        #region members...

        /// <summary>
        /// Holds only the sides whose instrument had the DTMFRemoteProgrammingEnable adjustment at
        /// construction; SetActive and SetInactive use it to limit their indexer lookups to those
        /// sides.
        /// </summary>
        private readonly SideHelper _remoteProgrammingSupportedSide = new SideHelper();

        /// <summary>
        /// Passed back into RefreshAdjustmentViewModel on each refresh, then wrapped in a
        /// one-element array for the container.
        /// </summary>
        private BinauralBooleanAdjustmentCompositeViewModel _enabledRemoteProgramming;

        /// <summary>
        /// Stays null until MicrophoneOffT2MemorySpecificWarnings is first read; each later read
        /// replaces it with a fresh list.
        /// </summary>
        List<Tuple<System.Windows.Input.ICommand, string, bool>> _microphoneOffT2Navigations;

        readonly IT2RemoteProgrammerService _t2RemoteProgrammerService;

        #endregion members...

        #region construction and disposal...

        [ImportingConstructor]
        public RemoteProgrammingViewModel(IT2RemoteProgrammerService t2RemoteProgrammerService, KeypadKeyGroupViewModel keypadKeyGroupViewModel, IFittingViewModelContext context)
            : base(context)
        {
            // The service may be null; ExecuteHelp checks for that before using it.
            _t2RemoteProgrammerService = t2RemoteProgrammerService;
            KeypadKeyGroupViewModel = keypadKeyGroupViewModel;

            /// Build local _remoteProgrammingSupportedSide based on sides that support remote programming.
            foreach (var side in new SideHelper(this.SupportedSide).SingleSideIterator)
            {
                var fittingInstrument = this.GetInstrument(side);
                // A null instrument is skipped rather than dereferenced. For example, if only the
                // right instrument has the key, only Right is added, and only the right adjustment
                // is subscribed later.
                if (fittingInstrument.Instrument != null &&
                    fittingInstrument.Instrument.Adjustments.ContainsKey("DTMFRemoteProgrammingEnable"))
                    _remoteProgrammingSupportedSide.Add(side);
            }

            // Must init with supported side first so GetAdjustment from base does not enabled remote programming and disable TMic.
            this.EnabledRemoteProgrammingAdjustmentGroup = new BinauralBooleanAdjustmentContainerViewModel
                                                           {
                                                               CurrentSide = this.CurrentSide,
                                                               SupportedSide = this.SupportedSide
                                                           };

    	    // The navigation commands are created eagerly here, whereas OK and Help are created
    	    // lazily on their first get.
    	    _navigateToTinnitusCommand = new Shared.Controls.WPF.DelegateCommand(this.ExecuteNavigateToTinnitusCommand);
            _navigateToMemoriesCommand = new Shared.Controls.WPF.DelegateCommand(this.ExecuteNavigateToMemoriesCommand);

        }

        #endregion construction and disposal...


        #region binding

        Shared.Controls.WPF.DelegateCommand _OkCommand;

        Shared.Controls.WPF.DelegateCommand _HelpCommand;

        /// <summary>
        /// OK to close.
        /// </summary>
        public System.Windows.Input.ICommand OkCommand
        {
            // Created on first access and then reused, so every binding sees the same command
            // instance.
            get { return _OkCommand ?? (_OkCommand = new Shared.Controls.WPF.DelegateCommand(this.ExecuteOK)); }
        }

        private void ExecuteOK(object parameter)
        {
            // The tracking call runs before closing; both navigation commands go through this
            // method, so they record it too.
            Zenrovio.DataTracking.TrackData.RemoteProgrammingShown();

            this.FireCloseCommandExecuted();
        }

        /// <summary>
        /// Implement to attach to a view's Close event.
        /// </summary>
        public event System.EventHandler<Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding.CloseCommandEventArgs> CloseCommandExecuted;

        /// <summary>
        /// Fire close command.
        /// </summary>
        private void FireCloseCommandExecuted()
        {
            // With no view attached the event is not raised, and the command closes nothing.
            if (CloseCommandExecuted != null)
                CloseCommandExecuted(this, new CloseCommandEventArgs(false));
        }


        public System.Windows.Input.ICommand HelpCommand
        {
            get { return _HelpCommand ?? (_HelpCommand = new Shared.Controls.WPF.DelegateCommand(this.ExecuteHelp)); }
        }

        private void ExecuteHelp(object parameter)
        {
            // With no service injected, the help command does nothing.
            if (_t2RemoteProgrammerService != null)
                _t2RemoteProgrammerService.DisplayT2RemoteProgrammingWorksheet(); 
        }

        #endregion binding

        #region Adjustments

        public BinauralBooleanAdjustmentContainerViewModel EnabledRemoteProgrammingAdjustmentGroup { get; private set; }
        public KeypadKeyGroupViewModel KeypadKeyGroupViewModel { get; private set; }
        /// <summary>
        /// Each handler added here must be removed by SetInactive from the same sides, or it stays
        /// attached to the instrument adjustments.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            KeypadKeyGroupViewModel.IsActive = true;
            // Only sides recorded in the constructor are visited, so the key is never looked up on
            // an instrument that lacked it then.
            foreach (var side in _remoteProgrammingSupportedSide.SingleSideIterator)
                GetInstrument(side).Instrument.Adjustments["DTMFRemoteProgrammingEnable"].PositionChangeAttempted += this.RemoteProgrammingEnabled_PositionChangeAttempted;
        }

        protected override void SetInactive()
        {
            base.SetInactive();
            KeypadKeyGroupViewModel.IsActive = false;
            foreach (var side in _remoteProgrammingSupportedSide.SingleSideIterator)
                GetInstrument(side).Instrument.Adjustments["DTMFRemoteProgrammingEnable"].PositionChangeAttempted -= this.RemoteProgrammingEnabled_PositionChangeAttempted;
        }

        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
            // Reuses or replaces the existing toggle view model, using the static selector and a
            // factory that gives the toggle and its tooltip the same translated text.
            _enabledRemoteProgramming = this.RefreshAdjustmentViewModel(_enabledRemoteProgramming,
                                new BooleanAdjustmentViewModelFactory
                                {
                                    Name = (UITranslator.GetString(InspireStringKeys.RemoteProgrammerViewModel_EnableRemoteProgramming)),
                                    GetToolTip = (adj, side) => UITranslator.GetString(InspireStringKeys.RemoteProgrammerViewModel_EnableRemoteProgramming),
                                }, GetRemoteProgrammingEnabledAdjustment, true);
            // Side values are copied again on each refresh, so the container reflects the view
            // model's sides at refresh time and not only those set in the constructor.
            EnabledRemoteProgrammingAdjustmentGroup.BooleanAdjustments = new[] { _enabledRemoteProgramming };
            EnabledRemoteProgrammingAdjustmentGroup.CurrentSide = this.CurrentSide;
            EnabledRemoteProgrammingAdjustmentGroup.SupportedSide = this.SupportedSide;

            // The keypad group is refreshed together with the toggle, so both reflect the same
            // instrument state.
            KeypadKeyGroupViewModel.ForceRefreshAdjustmentContexts();
        }

        /// <summary>
        /// Selector handed to RefreshAdjustmentViewModel to fetch the enable adjustment from each
        /// fitting instrument by its key.
        /// </summary>
        private static readonly GetAdjustment GetRemoteProgrammingEnabledAdjustment = (fi) => fi.Instrument.Adjustments["DTMFRemoteProgrammingEnable"];

        
        /// <summary>
        /// These four flags are computed from the live instrument on every get; the view learns of
        /// changes only through the notifications raised in
        /// RemoteProgrammingEnabled_PositionChangeAttempted.
        /// </summary>
        public bool RightT2OnDemandEnabled              { get { return InstrumentAlertWatch.IsT2OnDemandEnabled(this.GetInstrument(Side.Right).Instrument); } }
    
        public bool LeftT2OnDemandEnabled               { get { return InstrumentAlertWatch.IsT2OnDemandEnabled(this.GetInstrument(Side.Left).Instrument); } }
        
        public bool RightMicrophoneMutedForAnyMemory    { get { return InstrumentAlertWatch.GetMicrophoneMutedForAnyMemory(this.GetInstrument(Side.Right).Instrument); } }
    
        public bool LeftMicrophoneMutedForAnyMemory     { get { return InstrumentAlertWatch.GetMicrophoneMutedForAnyMemory(this.GetInstrument(Side.Left).Instrument); } }

        public string MicrophoneOffT2Warning
        {
            get { return UITranslator.GetString(InspireStringKeys.RemoteProgrammerViewModel_MicrophoneOffT2Warning); }
        }

        public List<System.Tuple<Side, string>> MicrophoneOffT2MemorySpecificWarnings
        {
            get
            {
                bool maskedAtTinnitus_right, maskedAtTinnitus_left, remappedAtTinnitus_right, remappedAtTinnitus_left;

                // Apart from returning the per-side warnings, this call yields four out flags that
                // drive the navigation list built below.
                var warnings = InstrumentAlertWatch.GetMicrophoneOffT2Info(
                    this.GetInstrument(Side.Left).Instrument,
                    this.GetInstrument(Side.Right).Instrument,
                    out maskedAtTinnitus_right, out maskedAtTinnitus_left,
                    out remappedAtTinnitus_right, out remappedAtTinnitus_left, false, true, true, true);

                List<Tuple<System.Windows.Input.ICommand, string, bool>> tinnitusWarningNav = new List<Tuple<System.Windows.Input.ICommand, string, bool>>();
                // Either ear masked at tinnitus adds a link to the tinnitus view, and either ear
                // remapped adds a link to memories. So the list holds zero, one or two entries,
                // tinnitus first; masked left and remapped right gives both.
                if (maskedAtTinnitus_right || maskedAtTinnitus_left)
                {
                    tinnitusWarningNav.Add(new System.Tuple<System.Windows.Input.ICommand, string, bool>(NavigateToTinnitusCommand, Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.TinnitusObject), true));
                }
                if (remappedAtTinnitus_right || remappedAtTinnitus_left)
                {
                    tinnitusWarningNav.Add(new System.Tuple<System.Windows.Input.ICommand, string, bool>(NavigateToMemoriesCommand, Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringKeys.Memories_Header_Title), true));
                }
                
                // Stored before returning, so MicrophoneOffT2Navigations read after this getter
                // matches these warnings; no change notification is raised for it here.
                _microphoneOffT2Navigations = tinnitusWarningNav;
                
                return warnings;
            }
        }

        public List<Tuple<System.Windows.Input.ICommand, string, bool>> MicrophoneOffT2Navigations
        {
            get { return _microphoneOffT2Navigations; }
        }


        Shared.Controls.WPF.DelegateCommand _navigateToTinnitusCommand;
        public System.Windows.Input.ICommand NavigateToTinnitusCommand
        {
            get { return _navigateToTinnitusCommand; }
        }
        private void ExecuteNavigateToTinnitusCommand(object sender)
        {
            // Closes the panel through ExecuteOK, which also records the tracking event, and only
            // then switches the fitting view.
            this.ExecuteOK(null);
            AppController.Instance.NavigateToFitting(FittingViewType.TinnitusObject);
        }

        Shared.Controls.WPF.DelegateCommand _navigateToMemoriesCommand;
        public System.Windows.Input.ICommand NavigateToMemoriesCommand
        {
            get { return _navigateToMemoriesCommand; }
        }
        private void ExecuteNavigateToMemoriesCommand(object sender)
        {
            this.ExecuteOK(null);
            AppController.Instance.NavigateToFitting(FittingViewType.Memories);
        }


        /// <summary>
        /// Runs on any attempted change to the enable adjustment on a subscribed side. All four
        /// flags are re-announced whichever side changed, since neither sender nor e is inspected.
        /// </summary>
        private void RemoteProgrammingEnabled_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.RaisePropertyChanged(() => RightT2OnDemandEnabled);
            this.RaisePropertyChanged(() => RightMicrophoneMutedForAnyMemory);
            this.RaisePropertyChanged(() => LeftT2OnDemandEnabled);
            this.RaisePropertyChanged(() => LeftMicrophoneMutedForAnyMemory);
        }
        #endregion Adjustments
    }
}
