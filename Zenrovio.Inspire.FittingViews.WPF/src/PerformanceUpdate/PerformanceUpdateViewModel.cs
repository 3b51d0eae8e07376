/*
 * Drives a WPF view that upgrades the firmware, product or tier of the left and right audiology
 * instruments, swapping one displayed page between a selection page and an execution page.
 * Per-side state lives in four lazily created info view models. The Main pair points at either the
 * firmware pair or the product pair, depending on the UpgradeType chosen, and every per-side
 * lookup goes through that pair. UpdateAidReadiness decides which sides will run and which
 * downloader is current, Update starts the provider call, and the downloader events then drive
 * progress, per-side states and button visibility. SetActive wires the instrument, downloader and
 * info view model events, and SetInactive removes the same set, so the two must change together.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Framework.Logging;
using Zenrovio.DataTracking;
using Zenrovio.Inspire.Framework.UnhandledExceptions;
using System.IO;

namespace Zenrovio.Inspire.FittingViews.WPF.PerformanceUpdate
{
    /// <summary>
    /// MEF export with a NonShared creation policy, so each import gets its own instance; the
    /// latched fields, the pages and the info view models below belong to one view model and are
    /// never shared between importers.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class PerformanceUpdateViewModel : BinauralFittingViewModel
    {
        #region Member Variables
        private IBestFitProvider _BestFitProvider;
        private IDisplayServices _DisplayServices;
        private IFirmwareUpgradeProvider _FirmwareUpgradeProvider;
        private ProgressPageViewModel _ProgressPageViewModel;
        /// <summary>
        /// Sticky flag. It is set inside the IsUpgradeButtonEnabled getter once either main info
        /// reports an interrupted upgrade, and it is cleared only at the end of SetActive. While it
        /// is true the upgrade button stays disabled, even after the instrument reconnects and the
        /// view models clear their own interrupted flags.
        /// </summary>
        private bool _updateWasInterrupted = false;
        private bool _InProgress = false;
        /// <summary>
        /// The sides the next or current upgrade runs on. UpdateAidReadiness recomputes it from the
        /// active downloader minus the sides already complete, and Update narrows it further for
        /// tier upgrades. The completion, chargeable, button and bullet-list logic all iterate over
        /// it.
        /// </summary>
        private Side _SideRunningUpgrade = Side.None;
        /// <summary>
        /// Raw instruction flag. The ShowInstructions getter also requires a chargeable upgrade, so
        /// true here alone does not show the instructions.
        /// </summary>
        private bool _ShowInstructions = true;
        /// <summary>
        /// Programmer identifiers. They are both the keys looked up in the provider's upgrade-time
        /// dictionary in BulletList and the switch cases in
        /// MapProgrammerNameToInspireTranslationKey, so each value must match the dictionary key
        /// exactly.
        /// </summary>
        private const string SPEEDPORT_PROGRAMMER = "SpeedPortProgrammer";
        private const string NOAHLINK_PROGRAMMER = "Noahlink";
        private const string TRULINK_PROGRAMMER = "BLEProgrammer";
        private const string SURFLINK_PROGRAMMER = "USBWirelessProgrammer";
        private const string Sharc2Programmer = "Sharc2Programmer";
        private const string HIPRO_PROGRAMMER = "HIPRO";
        /// <summary>
        /// Downloader whose progress, completion and exception events get attached when any
        /// downloader raises FeatureCommandInitiated, and detached on completion.
        /// UpdateAidReadiness sets it to match CurrentUpgradeType. It must be set before a command
        /// starts, or the handlers attach to a different executor than the one running.
        /// </summary>
        private IFeatureCommandExecutor CurrentDownloader = null;
        
        /// <summary>
        /// Raised by Cancel so the hosting view can close.
        /// </summary>
        public event EventHandler CloseCommandExecuted;
        private EmptyPage _UpgradeTypeSelectionPage;
        private UpgradeExecutionPage _UpgradeEntryAndExecutionPage;
        private ProgressPage _ProgressBarPage;
        /// <summary>
        /// Page currently displayed. IsOnExecutionPage tests its runtime type, so the button
        /// visibility getters depend on which page class is stored here.
        /// </summary>
        private Page _BillBoard;
        private UpgradeType _CurrentUpgradeType;
        /// <summary>
        /// Backing store for TierUpdateEnabled. Writing through the property also re-notifies
        /// MultipleTiersAvailableOnBothSides, which writing this field directly would not.
        /// </summary>
        public bool _tierUpdateEnabled = true;

        /// <summary>
        /// The Main pair, read by the UI and by GetViewModel. EnterUpgradeScreen points it at the
        /// firmware or the product view models; before that, the first read falls back to the
        /// firmware pair.
        /// </summary>
        private InstrumentInfoViewModelBase _MainLeftInstrumentInfo;
        private InstrumentInfoViewModelBase _MainRightInstrumentInfo;
        /// <summary>
        /// Backing fields for the lazily created view models. The availability getters test these
        /// fields directly for null, so evaluating a binding never forces a view model to be
        /// created.
        /// </summary>
        private InstrumentInfoViewModelBase _RightFirmwareInstrumentInfo;
        private InstrumentInfoViewModelBase _LeftFirmwareInstrumentInfo;

        private InstrumentProductInfoViewModel _LeftProductInstrumentInfo;
        private InstrumentProductInfoViewModel _RightProductInstrumentInfo;

        /// <summary>
        /// Can only become true when both sides offer more than one tier; the
        /// ApplyTierChangesBinaurally setter enforces this.
        /// </summary>
        private bool _applyTierChangesBinaurally = false;

        /// <summary>
        /// Latch that starts true. The WaitingOnReads getter re-queries the provider only while it
        /// is true, and nothing sets it back to true, so once reads are finished it reads false for
        /// the life of the instance.
        /// </summary>
        private bool _WaitingOnReads = true;
        #endregion

        #region Constructor & Cleanup
        /// <summary>
        /// Built by MEF with injected services. The pages get this view model, or the progress view
        /// model, as their source, and the selection page is shown first. The execution page is
        /// rebuilt on each EnterUpgradeScreen.
        /// </summary>
        [ImportingConstructor]
        public PerformanceUpdateViewModel(IBestFitProvider bestFitProvider, IDisplayServices displayServices,
                                            IFirmwareUpgradeProvider firmwareUpgradeProvider, ProgressPageViewModel progressPageViewModel, IFittingViewModelContext context)
                    : base(context)
        {
            _BestFitProvider = bestFitProvider;
            _DisplayServices = displayServices;
            _FirmwareUpgradeProvider = firmwareUpgradeProvider;
            _ProgressPageViewModel = progressPageViewModel;
            _UpgradeEntryAndExecutionPage = new UpgradeExecutionPage(this);
            _UpgradeTypeSelectionPage = new EmptyPage(this);
            // ProgressBarViewModel returns the field assigned a few lines above, so the progress
            // page is bound to the injected progress view model.
            _ProgressBarPage = new ProgressPage(ProgressBarViewModel);
            BillBoard = UpgradeTypeSelectionPage;
        }

        protected override void SetActive()
        {
            base.SetActive();
            TierUpdateEnabled = true;

            // Defaults to the firmware downloader. UpdateAidReadiness, called below, replaces it
            // with the downloader for the current upgrade type.
            CurrentDownloader = FirmwareDownloader;
            // All three downloaders share one Initiated handler. That handler attaches the
            // follow-up events to CurrentDownloader, not to the sender.
            FirmwareDownloader.FeatureCommandInitiated += FirmwareDownloader_FeatureCommandInitiated;
            ProductDownloader.FeatureCommandInitiated += FirmwareDownloader_FeatureCommandInitiated;
            TierDownloader.FeatureCommandInitiated += FirmwareDownloader_FeatureCommandInitiated;

            _LeftFI.SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
            _RightFI.SameInstrumentConnectedChanged += FittingInstrument_SameInstrumentConnectedChanged;
            _LeftFI.ReadCompleteStateChanged += FittingInstrument_ReadCompleteStateChanged;
            _RightFI.ReadCompleteStateChanged += FittingInstrument_ReadCompleteStateChanged;

            // Reading these properties creates the four info view models on first activation,
            // before each one binds its status events.
            RightFirmwareInstrumentInfo.BindStatusChanged();
            LeftFirmwareInstrumentInfo.BindStatusChanged();
            RightProductInstrumentInfo.BindStatusChanged();
            LeftProductInstrumentInfo.BindStatusChanged();

            // Any property change on an info view model re-evaluates the upgrade and back button
            // bindings.
            RightFirmwareInstrumentInfo.PropertyChanged += InstrumentInfo_PropertyChanged;
            LeftFirmwareInstrumentInfo.PropertyChanged += InstrumentInfo_PropertyChanged;
            RightProductInstrumentInfo.PropertyChanged += InstrumentInfo_PropertyChanged;
            LeftProductInstrumentInfo.PropertyChanged += InstrumentInfo_PropertyChanged;

            UpdateAidReadiness();

            // A half-finished firmware, product or combined upgrade on the current side sends the
            // screen straight into an upgrade page instead of waiting for the user to choose. The
            // combined firmware-product upgrade takes priority over a product upgrade, and a plain
            // firmware upgrade is the fallback.
            if (_FirmwareUpgradeProvider.IsHalfBakedFirmwareUpdate(CurrentSide) ||
                _FirmwareUpgradeProvider.IsHalfBakedProductUpgrade(CurrentSide) ||
                _FirmwareUpgradeProvider.IsHalfBakedFirmwareProductUpgrade(CurrentSide))
            {
                // Called before entering the recovery screen, so the communications manager
                // overrides its incomplete-read flag for this case.
                CommunicationsMgr.CurrentManagerInstance.OverrideIncompleteReadFlagDueToFFU();

                if (_FirmwareUpgradeProvider.IsFirmwareProductUpgradeAvailable(CurrentSide))
                {
                    EnterUpgradeScreen(UpgradeType.FirmwareProductUpgrade);
                }
                else if (_FirmwareUpgradeProvider.IsProductUpgradeAvailable(CurrentSide))
                {
                    EnterUpgradeScreen(UpgradeType.ProductUpgrade);

                }
                else
                {
                    EnterUpgradeScreen(UpgradeType.FirmwareUpgrade);

                }
            }
            // The setter forces false unless both sides have more than one tier, so this enables
            // tier mirroring only when that holds.
            this.ApplyTierChangesBinaurally = true;
            // Clears the sticky interruption latch, so each activation starts with the upgrade
            // button eligible again.
            this._updateWasInterrupted = false;
        }

        /// <summary>
        /// Removes exactly the handlers SetActive added. A handler added there but not removed here
        /// would fire on an inactive view model and be added once more on every activation.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            FirmwareDownloader.FeatureCommandInitiated -= FirmwareDownloader_FeatureCommandInitiated;
            ProductDownloader.FeatureCommandInitiated -= FirmwareDownloader_FeatureCommandInitiated;
            TierDownloader.FeatureCommandInitiated -= FirmwareDownloader_FeatureCommandInitiated;

            _LeftFI.SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
            _RightFI.SameInstrumentConnectedChanged -= FittingInstrument_SameInstrumentConnectedChanged;
            _LeftFI.ReadCompleteStateChanged -= FittingInstrument_ReadCompleteStateChanged;
            _RightFI.ReadCompleteStateChanged -= FittingInstrument_ReadCompleteStateChanged;

            RightFirmwareInstrumentInfo.UnbindStatusChanged();
            LeftFirmwareInstrumentInfo.UnbindStatusChanged();
            RightProductInstrumentInfo.UnbindStatusChanged();
            LeftProductInstrumentInfo.UnbindStatusChanged();

            RightFirmwareInstrumentInfo.PropertyChanged -= InstrumentInfo_PropertyChanged;
            LeftFirmwareInstrumentInfo.PropertyChanged -= InstrumentInfo_PropertyChanged;
            RightProductInstrumentInfo.PropertyChanged -= InstrumentInfo_PropertyChanged;
            LeftProductInstrumentInfo.PropertyChanged -= InstrumentInfo_PropertyChanged;
        }

        /// <summary>
        /// Re-notifies the availability getters. They query the provider on every read, so bound
        /// controls pick up provider changes that raised no event of their own.
        /// </summary>
        public void Refresh()
        {
            RaisePropertyChanged(() => FirmwareUpdateAvailable);
            RaisePropertyChanged(() => ProductUpgradeAvailable);
            RaisePropertyChanged(() => TierUpdateAvailable);
            RaisePropertyChanged(() => TierUpdateButtonEnabled);
        }

        private void InstrumentInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            RefreshButtonProperties();
        }
        #endregion

        #region Button Properties
        /// <summary>
        /// Evaluated by binding and by UpdateAidReadiness. It is false while an upgrade runs, when
        /// neither main info can upgrade, after any interruption, when every considered side is
        /// disconnected, or when a product code or tier selection is invalid. Reading it can set
        /// _updateWasInterrupted as a side effect.
        /// </summary>
        public bool IsUpgradeButtonEnabled
        {
            get
            {
                if (InProgress)
                {
                    return false;
                }

                // If both sides are in one of these states, disable the upgrade button
                List<UpgradeState> disabledStates = new List<UpgradeState>() { UpgradeState.Disconnected, UpgradeState.NoAid, UpgradeState.UpgradeNotAvailable, UpgradeState.UpgradeNotSelected };
                // Both sides must be in a blocked state; one side in UpgradeAvailable is enough to
                // pass this check. Example: left Disconnected and right UpgradeNotSelected
                // disables the button.
                if (disabledStates.Contains(MainLeftInstrumentInfo.CurrentState) && disabledStates.Contains(MainRightInstrumentInfo.CurrentState))
                {
                    return false;
                }

                // If either of the devices are in an interrupted state then disable the upgrade
                if (MainLeftInstrumentInfo.IsUpgradeInterrupted ||
                        MainRightInstrumentInfo.IsUpgradeInterrupted ||
                        _updateWasInterrupted)
                {
                    // Latching here keeps the button disabled later, even once the view models no
                    // longer report IsUpgradeInterrupted.
                    this._updateWasInterrupted = true;
                    return false;
                }

                // If all considered devices are disconnected then disable the upgrade button
                Side isDisconnected = Side.None;
                // considered collects the sides that are running or selected, and isDisconnected
                // collects the disconnected subset of those. Example: CurrentSide Both, left
                // selected and Disconnected, right neither selected nor running. Then considered
                // and isDisconnected are both Left, and the button is disabled. If no side is
                // considered, both stay None, which also disables it.
                Side considered = Side.None;

                foreach (var currentSide in new SideHelper(this.CurrentSide).SingleSideIterator)
                {
                    // If we are on the page that actually executes this side gets considered
                    var viewModel = GetViewModel(currentSide);
                    if (this._SideRunningUpgrade.IsSideIncluded(currentSide) || !viewModel.IsNotSelected)
                    {
                        considered = considered.AddSide(currentSide);
                    }

                    // Only consider this side if it has been considered
                    if (considered.IsSideIncluded(currentSide) && viewModel.CurrentState == UpgradeState.Disconnected)
                    {
                        isDisconnected = isDisconnected.AddSide(currentSide);
                    }
                }

                // If all the considered devices are disconnected then disable the button
                if (isDisconnected == considered)
                {
                    return false;
                }

                // Extra checks apply only to product and tier upgrades. They iterate over the
                // sides that will run, not over every current side.
                if (CurrentUpgradeType == UpgradeType.ProductUpgrade
                    || CurrentUpgradeType == UpgradeType.TierUpgrade)
                {
                    // For a tier upgrade the button is only allowed if a tier change is selected on at least one ear
                    bool tierChangeSelected = false;

                    foreach (var currentSide in this._SideRunningUpgrade.GetSingleSideIterator())
                    {
                        var viewModel = GetViewModel(currentSide);
                        // If we are dealing with an upgradable product with a chargeable upgrade, then we limit the upgrade
                        // to only the code that we expect and all other codes are considered invalid and not allowed for upgrade.
                        if (CurrentUpgradeType == UpgradeType.ProductUpgrade
                            && !viewModel.IsUpgradeRequired
                            && viewModel.IsChargeableUpgrade)
                        {
                            // A chargeable upgrade that is not required needs an upgrade code of
                            // exactly 16 characters on every running side. Any other length,
                            // including an empty code, disables the button.
                            if (viewModel.UpgradeCode.Length != 16)
                            {
                                return false;
                            }
                        }

                        // A tier change counts only when the side can upgrade and its selected
                        // tier name differs from the instrument's current name. If both sides keep
                        // their current tier, the button stays disabled.
                        if (CurrentUpgradeType == UpgradeType.TierUpgrade)
                        {
                            // We need to check if there are any tier changes selected
                            var instrumentName = CommonFittingDataFunctions.GetInstrumentName(this.GetInstrument(currentSide).Instrument);
                            if (viewModel.CurrentState == UpgradeState.UpgradeAvailable
                                && viewModel.SelectedTierString != instrumentName)
                            {
                                tierChangeSelected = true;
                            }
                        }
                    }

                    if ((CurrentUpgradeType == UpgradeType.TierUpgrade) && !tierChangeSelected)
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Hidden when off the execution page, while an upgrade runs, and once every running side
        /// is complete.
        /// </summary>
        public bool IsUpgradeAndBackButtonsVisible
        {
            get
            {
                // These buttons are only visible when on the execution page and the upgrade is not complete
                if (!IsOnExecutionPage || InProgress || IsUpgradeComplete)
                {
                    return false;
                }

                // If this is a binaural session check if a side has errored before running the upgrade,
                // if so, hide this button and cause the user to see the error message rather than being able
                // to restart the upgrade
                if (CurrentSide == Side.Both)
                {
                    var left = GetViewModel(Side.Left);
                    var right = GetViewModel(Side.Right);

                    // Check the right side first and then cross it with the left. Don't show back/upgrade buttons if:
                    // this side has been interrupted and the other side is complete or has no update available
                    if (right.IsUpgradeInterrupted &&
                        (left.IsUpgradeComplete || !left.IsUpgradeAvailable))
                    {
                        return false;
                    }
                    // Now check the left incase the right wasn't interrupted
                    if (left.IsUpgradeInterrupted &&
                        (right.IsUpgradeComplete || !right.IsUpgradeAvailable))
                    {
                        return false;
                    }
                    // Catch the scenario where one side has an update available, and the other side does NOT have an update available.
                    // Don't show back/upgrade buttons since we can't complete the whole process.
                    if (right.IsUpgradeComplete && !left.IsUpgradeAvailable)
                    {
                        return false;
                    }
                    if (left.IsUpgradeComplete && !right.IsUpgradeAvailable)
                    {
                        return false;
                    }
                }

                // If no side is running the upgrade then show them
                if (this._SideRunningUpgrade == Side.None)
                {
                    return true;
                }

                // Otherwise only show them if there are outstanding upgrades
                bool makenow = true;
                foreach (var singleSide in this._SideRunningUpgrade.GetSingleSideIterator())
                {
                    var viewModel = GetViewModel(singleSide);
                    makenow = makenow && viewModel.IsUpgradeComplete;
                }

                return !makenow;
            }
        }

        /// <summary>
        /// Both getters are computed, not stored, so every state change that affects them has to
        /// call this to refresh the bindings.
        /// </summary>
        private void RefreshButtonProperties()
        {
            OnPropertyChanged("IsUpgradeAndBackButtonsVisible");
            OnPropertyChanged("IsUpgradeButtonEnabled");
        }

        /// <summary>
        /// Set true when a downloader initiates a command, and false on completion, cancellation,
        /// unknown error or an eaten exception. The upgrade and back buttons are disabled while it
        /// is true.
        /// </summary>
        public bool InProgress
        {
            get { return _InProgress; }
            set { SetProperty<bool>(ref _InProgress, value, () => this.InProgress); }
        }

        public bool ShowInstructions
        {
            // Instructions show only while the flag is set and at least one running side has a
            // chargeable upgrade.
            get { return _ShowInstructions && IsChargeableUpgrade; }
            set { SetProperty<bool>(ref _ShowInstructions, value, () => this.ShowInstructions); }
        }
        #endregion

        #region Services
        protected IDisplayServices DisplayService
        {
            get { return _DisplayServices; }
        }

        protected IFirmwareUpgradeProvider ProductUpgradeService
        {
            get { return _FirmwareUpgradeProvider; }
        }

        /// <summary>
        /// The three downloader getters read through the provider on every access, so SetActive and
        /// SetInactive reach whichever executor the provider exposes at that moment.
        /// </summary>
        private IFeatureCommandExecutor FirmwareDownloader
        {
            get { return this.ProductUpgradeService.FirmwareDownloader; }
        }

        private IFeatureCommandExecutor ProductDownloader
        {
            get { return this.ProductUpgradeService.ProductDownloader; }
        }

        private IFeatureCommandExecutor TierDownloader
        {
            get { return this.ProductUpgradeService.TierDownloader; }
        }
        #endregion

        #region Page Selection
        public Page UpgradeTypeSelectionPage
        {
            get { return _UpgradeTypeSelectionPage; }
            // The page setters accept any Page but store it through an as-cast, so a page of
            // another class is stored as null.
            set { SetProperty<EmptyPage>(ref _UpgradeTypeSelectionPage, value as EmptyPage); }
        }

        public Page UpgradeEntryAndExecutionPage
        {
            get { return _UpgradeEntryAndExecutionPage; }
            set { SetProperty<UpgradeExecutionPage>(ref _UpgradeEntryAndExecutionPage, value as UpgradeExecutionPage); }
        }

        public Page ProgressBarPage
        {
            get { return _ProgressBarPage; }
            set { SetProperty<ProgressPage>(ref _ProgressBarPage, value as ProgressPage); }
        }

        /// <summary>
        /// Assigning this swaps the displayed page. IsOnExecutionPage and the button getters depend
        /// on its type.
        /// </summary>
        public Page BillBoard
        {
            get { return _BillBoard; }
            set
            {
                SetProperty<Page>(ref _BillBoard, value, () => this.BillBoard);
            }
        }

        /// <summary>
        /// Resets the progress bar and raises CloseCommandExecuted. Nothing here stops a downloader
        /// that is already running.
        /// </summary>
        public void Cancel()
        {
            ProgressBarViewModel.ProgressBarValue = 0;
            ProgressBarViewModel.ShowText = true;
            CloseCommandExecuted(this, new EventArgs());
        }

        public UpgradeType CurrentUpgradeType
        {
            get { return _CurrentUpgradeType; }
            set { this.SetProperty<UpgradeType>(ref this._CurrentUpgradeType, value, () => this.CurrentUpgradeType); }
        }

        /// <summary>
        /// Entry point from the selection page and from the recovery path in SetActive. The type is
        /// set and the Main pair pointed at the matching view models before Init and
        /// UpdateAidReadiness run, because GetViewModel and the readiness logic both read them.
        /// </summary>
        public void EnterUpgradeScreen(UpgradeType type)
        {
            ProgressBarViewModel.ProgressBarMaximum = 100;
            this.TierUpdateEnabled = true;
            CurrentUpgradeType = type;
            if (type == UpgradeType.FirmwareUpgrade)
            {
                // The firmware and combined upgrades both work on the firmware view models;
                // product and tier upgrades use the product ones.
                this.MainLeftInstrumentInfo = this.LeftFirmwareInstrumentInfo;
                this.MainRightInstrumentInfo = this.RightFirmwareInstrumentInfo;
            }
            else if (type == UpgradeType.FirmwareProductUpgrade)
            {
                this.MainLeftInstrumentInfo = this.LeftFirmwareInstrumentInfo;
                this.MainRightInstrumentInfo = this.RightFirmwareInstrumentInfo;
            }
            else if (type == UpgradeType.ProductUpgrade)
            {
                // Only the first collected warning is shown, in a single info dialog.
                this.DisplayWarningsIfNecessary();
                this.MainLeftInstrumentInfo = this.LeftProductInstrumentInfo;
                this.MainRightInstrumentInfo = this.RightProductInstrumentInfo;
            }
            else if (type == UpgradeType.TierUpgrade)
            {
                // A tier selection change on either product view model calls back here, so the
                // upgrade button is re-evaluated.
                this.LeftProductInstrumentInfo.UpdateParent = () => { this.OnSelectedTierChanged(); };
                this.RightProductInstrumentInfo.UpdateParent = () => { this.OnSelectedTierChanged(); };
                this.MainLeftInstrumentInfo = this.LeftProductInstrumentInfo;
                this.MainRightInstrumentInfo = this.RightProductInstrumentInfo;
            }

            // Both sides are reset, whatever CurrentSide is, so a side outside the session also
            // starts clean.
            foreach (var side in new SideHelper(Side.Both).SingleSideIterator)
            {
                var viewModel = GetViewModel(side);
                viewModel.Init(true);
            }
            // Passing true forces the ready-to-update text on entry, even while the upgrade button
            // is still disabled.
            this.UpdateAidReadiness(true);
            // A fresh execution page is built on every entry.
            UpgradeEntryAndExecutionPage = new UpgradeExecutionPage(this);
            BillBoard = UpgradeEntryAndExecutionPage;

            // An empty property name tells WPF bindings that every property has changed.
            OnPropertyChanged("");
        }

        private void OnSelectedTierChanged()
        {
            RaisePropertyChanged(() => IsUpgradeButtonEnabled);
        }

        /// <summary>
        /// Returns to the selection page and resets all four info view models, not only the current
        /// Main pair, so per-side state does not carry over into the next upgrade type.
        /// </summary>
        public void GoBack()
        {
            BillBoard = UpgradeTypeSelectionPage;
            this.LeftFirmwareInstrumentInfo.Init(false);
            this.RightFirmwareInstrumentInfo.Init(false);
            this.LeftProductInstrumentInfo.Init(false);
            this.RightProductInstrumentInfo.Init(false);
            OnPropertyChanged("");
        }
        #endregion

        #region Instrument Status
        public Side SideRunningUpgrade
        {
            get
            {
                return this._SideRunningUpgrade;
            }
        }

        /// <summary>
        /// This is for restricting IsUpgradeAvailiable when the CurrentSide is Both but one side has an issue that prevents it from being run
        /// </summary>
        public Side CannotPerformUpgradeSide
        {
            get
            {
                // We only need to check the sides that we have selected
                var sidesToCheck = this.CurrentSide.GetSingleSideIterator().Where(side =>
                {
                    var viewModel = GetViewModel(side);
                    return viewModel.IsUpgradeRequiredButUnavailable;
                });

                return sidesToCheck.Aggregate(Side.None, (current, side) =>
                {
                    return current.AddSide(side);
                });
            }
        }

        public bool IsUpgradeComplete
        {
            get
            {
                bool isComplete = true;
                // With nothing running, the upgrade counts as not complete. Otherwise it is
                // complete only if every running side reports complete.
                if (this._SideRunningUpgrade == Side.None)
                {
                    isComplete = false;
                }
                else
                {
                    foreach (var currentSide in new SideHelper(this._SideRunningUpgrade).SingleSideIterator)
                    {
                        var viewModel = GetViewModel(currentSide);
                        isComplete &= viewModel.IsUpgradeComplete;
                    }
                }
                return isComplete;
            }
        }

        public bool IsChargeableUpgrade
        {
            get
            {
                bool isChargeable = false;
                // False with no running side; otherwise true as soon as any running side has a
                // chargeable upgrade.
                if (this._SideRunningUpgrade == Side.None)
                {
                    isChargeable = false;
                }
                else
                {
                    foreach (var currentSide in new SideHelper(this._SideRunningUpgrade).SingleSideIterator)
                    {
                        var viewModel = GetViewModel(currentSide);
                        isChargeable |= viewModel.IsChargeableUpgrade;
                    }
                }
                return isChargeable;
            }
        }

        public bool IsEitherSideDisconnected
        {
            get
            {
                // True when any current side's view model has IsUpgradeInterrupted set.
                // FittingInstrument_SameInstrumentConnectedChanged sets that flag when an
                // instrument can no longer communicate.
                foreach (var side in new SideHelper(this.CurrentSide).SingleSideIterator)
                {
                    var viewModel = GetViewModel(side);
                    if (viewModel.IsUpgradeInterrupted)
                    {
                        return true;
                    }
                }
                return false;
            }
        }
        #endregion

        #region Update

        /// <summary>
        /// Starts the provider call for CurrentUpgradeType on the running sides that
        /// UpdateAidReadiness computed. Progress and completion arrive later through the downloader
        /// events. An unsupported type throws before any tracking happens.
        /// </summary>
        public void Update()
        {
            if (this._CurrentUpgradeType == UpgradeType.FirmwareUpgrade)
            {
                this.ProductUpgradeService.BeginFirmwareUpdate(this._SideRunningUpgrade);
            }
            else if (this._CurrentUpgradeType == UpgradeType.FirmwareProductUpgrade)
            {
                Dictionary<Side, uint> upgradeValues = new Dictionary<Side, uint>();
                foreach (Side currentSide in new SideHelper(this._SideRunningUpgrade).SingleSideIterator)
                {
                    // The as-cast relies on the Main pair holding firmware view models, which
                    // EnterUpgradeScreen sets up for the combined upgrade type.
                    InstrumentFirmwareInfoViewModel viewModel = this.GetViewModel(currentSide) as InstrumentFirmwareInfoViewModel;
                    upgradeValues.Add(viewModel.Side, viewModel.GetProductUpgradeValue());
                }
                this.ProductUpgradeService.BeginProductUpdate(this._SideRunningUpgrade, upgradeValues);
            }
            else if (this._CurrentUpgradeType == UpgradeType.ProductUpgrade)
            {
                // Both codes are read before either swap, so each SwapIfNecessary sees the other
                // side's code as it was entered.
                string rightCode = RightProductInstrumentInfo.UpgradeCode;
                string leftCode = LeftProductInstrumentInfo.UpgradeCode;
                LeftProductInstrumentInfo.SwapIfNecessary(rightCode);
                RightProductInstrumentInfo.SwapIfNecessary(leftCode);
                Dictionary<Side, uint> upgradeValues = new Dictionary<Side, uint>();
                foreach (Side currentSide in new SideHelper(this._SideRunningUpgrade).SingleSideIterator)
                {
                    InstrumentProductInfoViewModel viewModel = this.GetViewModel(currentSide) as InstrumentProductInfoViewModel;
                    // Chargeable sides send the numeric value of their UpgradeType enum; the
                    // others send the upgrade ID from the view model.
                    if (viewModel.IsChargeableUpgrade)
                    {
                        upgradeValues.Add(viewModel.Side, (uint)viewModel.UpgradeType);
                    }
                    else
                    {
                        upgradeValues.Add(viewModel.Side, viewModel.GetUpgradeID());
                    }
                }
                this.ProductUpgradeService.BeginProductUpdate(this._SideRunningUpgrade, upgradeValues);
            }
            else if (this._CurrentUpgradeType == UpgradeType.TierUpgrade)
            {
                // Locks the tier controls for this run; EnterUpgradeScreen and SetActive enable
                // them again.
                this.TierUpdateEnabled = false;
                Dictionary<Side, uint> upgradeValues = new Dictionary<Side, uint>();
                foreach (Side currentSide in new SideHelper(this._SideRunningUpgrade).SingleSideIterator)
                {
                    IAudiologyInstrument instrument = this.GetInstrument(currentSide).Instrument;
                    InstrumentProductInfoViewModel viewModel = this.GetViewModel(currentSide) as InstrumentProductInfoViewModel;
                    var instrumentName = CommonFittingDataFunctions.GetInstrumentName(instrument);
                    // Uses the same test as the upgrade button. A side with a real change sends
                    // its selected tier ID, and records that tier as last successful before the
                    // download runs.
                    if (viewModel.CurrentState == UpgradeState.UpgradeAvailable
                        && viewModel.SelectedTierString != instrumentName)
                    {
                        upgradeValues.Add(viewModel.Side, viewModel.SelectedTierID);
                        viewModel.LastSuccessfulTier = viewModel.SelectedTierString;
                    }
                    else
                    {
                        if (viewModel.CurrentState == UpgradeState.UpgradeAvailable)
                        {
                            //  No tier change was selected for this side, so mark it as not selected
                            viewModel.CurrentState = UpgradeState.UpgradeNotSelected;
                        }
                        // Sides without a change leave the running set, so completion, tracking
                        // and the provider call ignore them. Example: both sides running but only
                        // left changes tier; the dictionary holds only Left, and BeginTierUpdate
                        // receives Side.Left.
                        this._SideRunningUpgrade = this._SideRunningUpgrade.RemoveSide(currentSide);
                    }
                }
                this.ProductUpgradeService.BeginTierUpdate(this._SideRunningUpgrade, upgradeValues);
            }
            else
            {
                throw new InvalidOperationException("Unsupported upgrade type = " + this._CurrentUpgradeType.ToString());
            }
            // Start tracking reads the product view models' source and selected tier IDs for every
            // upgrade type. Any failure is swallowed, so tracking cannot stop an upgrade that has
            // already begun.
            try
            {
                if (_SideRunningUpgrade.IsSideIncluded(Side.Left))
                {
                    var fromLeftTier = LeftProductInstrumentInfo.SourceTier.ToString(CultureInfo.InvariantCulture);
                    var toLeftTier = LeftProductInstrumentInfo.SelectedTierID.ToString(CultureInfo.InvariantCulture);
                    TrackData.TrackFFUStarted(CurrentUpgradeType.ToString(), LeftProductInstrumentInfo.DataTrackingObject, fromLeftTier, toLeftTier);
                }
                if (_SideRunningUpgrade.IsSideIncluded(Side.Right))
                {
                    var fromRightTier = RightProductInstrumentInfo.SourceTier.ToString(CultureInfo.InvariantCulture);
                    var toRightTier = RightProductInstrumentInfo.SelectedTierID.ToString(CultureInfo.InvariantCulture);
                    TrackData.TrackFFUStarted(CurrentUpgradeType.ToString(), RightProductInstrumentInfo.DataTrackingObject, fromRightTier, toRightTier);
                }
            }
            catch
            {
                // don't let data tracking errors bubble up
            }
        }
        #endregion

        #region Tier Update
        public bool TierUpdateEnabled
        {
            get
            {
                return this._tierUpdateEnabled;
            }
            set
            {
                // Always notifies, even when the value is unchanged, and also re-notifies the
                // derived multi-tier property.
                this._tierUpdateEnabled = value;
                RaisePropertyChanged(() => TierUpdateEnabled);
                RaisePropertyChanged(() => MultipleTiersAvailableOnBothSides);
            }
        }

        public bool MultipleTiersAvailableOnBothSides
        {
            get
            {
                // Needs both sides supported and more than one tier on each. Count() enumerates
                // Tiers on each side every time this is read.
                return TierUpdateEnabled && SupportedSide == Side.Both && LeftProductInstrumentInfo.Tiers.Count() > 1 && RightProductInstrumentInfo.Tiers.Count() > 1;
            }
        }
        #endregion

        #region Product Upgrade
        private void DisplayWarningsIfNecessary()
        {
            List<string> warnings = new List<string>();

            this.LeftProductInstrumentInfo.AddWarnings(warnings);
            this.RightProductInstrumentInfo.AddWarnings(warnings);

            // Only the first entry of the combined list is shown; any later warnings are not
            // displayed.
            if (warnings.Count > 0)
            {
                this.DisplayService.DisplayInfo(string.Empty, warnings[0]);
            }
        }
        #endregion

        #region Firmware Downloader
        /// <summary>
        /// True only if every running side can reach its live instrument. With no running side the
        /// loop does nothing and the result is true.
        /// </summary>
        private bool CanCommunicateWithAllLiveInstruments()
        {
            bool canCommunicateWithLive = true;
            foreach (var side in new SideHelper(this._SideRunningUpgrade).SingleSideIterator)
            {
                canCommunicateWithLive &= this.GetInstrument(side).CanCommunicateWithLiveInstrument;
            }
            return canCommunicateWithLive;
        }


        /// <summary>
        /// Shared handler for all three downloaders. It marks the run as in progress, hides the
        /// instructions and attaches the follow-up handlers to CurrentDownloader;
        /// FirmwareDownloader_FeatureCommandCompleted detaches the same three.
        /// </summary>
        private void FirmwareDownloader_FeatureCommandInitiated(object sender, SideEventArgs e)
        {
            InProgress = true;
            ShowInstructions = false;

            CurrentDownloader.FeatureCommandProgress += FirmwareDownloader_FeatureCommandProgress;
            CurrentDownloader.FeatureCommandCompleted += FirmwareDownloader_FeatureCommandCompleted;
            CurrentDownloader.UnexpectedExceptionEaten += FirmwareDownloader_UnexpectedExceptionEaten;

            RefreshButtonProperties();
        }

        private void FirmwareDownloader_FeatureCommandProgress(object sender, FeatureCommandProgressArgs e)
        {
            var log = BasicLogManager.GetLogger(this.GetType());
            // Logs the fraction as a percentage; for example, 0.42 is written as 42. A missing
            // percentage or description is logged as question marks.
            log.Info($"Updating FFU UI with Progress: {(e.PercentComplete != null ? (e.PercentComplete * 100).Value.ToString("###", CultureInfo.InvariantCulture) : "??")}% complete, status={e.ProgressDescription ?? "???"}");

            // A progress report for a side marks it in progress and clears its interrupted flag,
            // so a side that reconnected gets its normal state back.
            if (e.Side != null)
            {
                switch (e.Side)
                {
                    case Side.Right:
                        MainRightInstrumentInfo.CurrentState = UpgradeState.UpgradeInProgress;
                        MainRightInstrumentInfo.IsUpgradeInterrupted = false;
                        break;
                    case Side.Left:
                        MainLeftInstrumentInfo.CurrentState = UpgradeState.UpgradeInProgress;
                        MainLeftInstrumentInfo.IsUpgradeInterrupted = false;
                        break;
                }
            }

            if (e.PercentComplete != null)
            {

                // Scales the fraction to the maximum of 100 set in EnterUpgradeScreen and
                // truncates it: 0.427 gives 42.
                ProgressBarViewModel.ProgressBarValue = (int)(e.PercentComplete * 100);

                // A fraction of exactly 1 marks that side complete before the completion event
                // arrives.
                if (e.PercentComplete == 1 && e.Side != null)
                {
                    switch (e.Side)
                    {
                        case Side.Right:
                            MainRightInstrumentInfo.CurrentState = UpgradeState.UpgradeComplete;
                            break;
                        case Side.Left:
                            MainLeftInstrumentInfo.CurrentState = UpgradeState.UpgradeComplete;
                            break;
                    }
                }
            }

            if (!string.IsNullOrEmpty(e.ProgressDescription))
            {
                ProgressBarViewModel.Text = e.ProgressDescription;
                ProgressBarViewModel.ShowText = true;
            }

            RefreshButtonProperties();
        }

        /// <summary>
        /// Reacts to a side's instrument being lost or found again. Loss marks the side
        /// disconnected and interrupted, which disables the upgrade button through the latch, and
        /// sets the progress text according to whether all running sides are still reachable.
        /// Regaining the instrument marks the side available again.
        /// </summary>
        private void FittingInstrument_SameInstrumentConnectedChanged(object sender, EventArgs e)
        {
            if (sender is FittingInstrument)
            {
                var instrument = sender as FittingInstrument;
                if (!instrument.CanCommunicateWithLiveInstrument)
                {
                    this.GetViewModel(instrument.Side).CurrentState = UpgradeState.Disconnected;
                    this.GetViewModel(instrument.Side).IsUpgradeInterrupted = true;
                    SetProgressBarTextIfReadyToBegin(CanCommunicateWithAllLiveInstruments());
                }
                else
                {
                    this.GetViewModel(instrument.Side).CurrentState = UpgradeState.UpgradeAvailable;
                }
            }
            UpdateAidReadiness();
            RaisePropertyChanged("FittingInstrument_SameInstrumentConnectedChanged");
        }

        private void SetProgressBarTextIfReadyToBegin(bool isReadyToBeginUpdate)
        {
            // The not-ready text is formatted with the argument 0 under the invariant culture.
            ProgressBarViewModel.Text =
                isReadyToBeginUpdate ?
                UITranslator.GetString(InspireStringKeys.DeviceReadyForUpdate)
                : string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.DeviceNotReadyForUpdate), 0);
        }

        /// <summary>
        /// Once reads finish, the availability getters are re-notified, and WaitingOnReads is
        /// re-queried through them.
        /// </summary>
        private void FittingInstrument_ReadCompleteStateChanged(object sender, EventArgs e)
        {
            RaisePropertyChanged(() => this.ProductUpgradeAvailable);
            RaisePropertyChanged(() => this.FirmwareUpdateAvailable);
            RaisePropertyChanged(() => this.TierUpdateAvailable);
            RaisePropertyChanged(() => this.CanUpdateFirmware);
            RaisePropertyChanged(() => this.TierUpdateButtonEnabled);

            RefreshButtonProperties();
            UpdateAidReadiness();
        }

        private void FirmwareDownloader_FeatureCommandCompleted(object sender, FeatureCommandCompletedEventArgs e)
        {
            // Detaches from CurrentDownloader, which must still be the executor the Initiated
            // handler attached to.
            CurrentDownloader.FeatureCommandProgress -= FirmwareDownloader_FeatureCommandProgress;
            CurrentDownloader.FeatureCommandCompleted -= FirmwareDownloader_FeatureCommandCompleted;
            CurrentDownloader.UnexpectedExceptionEaten -= FirmwareDownloader_UnexpectedExceptionEaten;

            ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);

            // A cancel or unknown error resets the progress bar and the instructions, then returns
            // before any side is marked complete or tracked.
            if ((e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.Canceled) ||
                (e.FeatureCommandCompletedStatus == FeatureCommandCompletedStatus.UnknownError))

            {
                ProgressBarViewModel.ProgressBarValue = 0;
                InProgress = false;
                ShowInstructions = true;
                UpdateAidReadiness();
                RefreshButtonProperties();
                return;
            }

            // A side is marked complete only if its completed info exists and reports Complete; a
            // side that failed keeps its current state.
            foreach (var currentSide in new SideHelper(Side.Both).SingleSideIterator)
            {
                if (currentSide == Side.Left && e.LeftCompletedInfo != null && e.LeftCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Complete)
                {
                    GetViewModel(Side.Left).CurrentState = UpgradeState.UpgradeComplete;
                }
                else if (currentSide == Side.Right && e.RightCompletedInfo != null && e.RightCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Complete)
                {
                    GetViewModel(Side.Right).CurrentState = UpgradeState.UpgradeComplete;
                }
            }

            if (e.LeftCompletedInfo != null)
            {
                TrackData.TrackFFUComplete(e.LeftCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Complete, Side.Left.ToString(), MainLeftInstrumentInfo.UpdateDuration);
            }

            if (e.RightCompletedInfo != null)
            {
                TrackData.TrackFFUComplete(e.RightCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Complete, Side.Right.ToString(), MainRightInstrumentInfo.UpdateDuration);
            }

            ProgressBarViewModel.ProgressBarValue = int.MaxValue; // This will make the progress bar appear with a filling bar.
            // The completion getters are notified before the success text is chosen.
            this.OnPropertyChanged("IsUpgradeComplete");
            this.OnPropertyChanged("IsEitherSideDisconnected");
            InProgress = false;

            // We don't want to put "Upgrade successful" if only one side completed and the other was interrupted
            if (IsUpgradeComplete)
            {
                switch (CurrentUpgradeType)
                {
                    case UpgradeType.FirmwareUpgrade:
                    case UpgradeType.FirmwareProductUpgrade:
                    {
                        ProgressBarViewModel.Text = UITranslator.GetString(InspireStringKeys.FirmwareUpgradeSuccessful);
                        break;
                    }

                    case UpgradeType.ProductUpgrade:
                    {
                        ProgressBarViewModel.Text = UITranslator.GetString(InspireStringKeys.ProductUpgradeSuccessful);
                        break;
                    }

                    // For a tier upgrade, the extra text depends on which sides actually
                    // succeeded.
                    case UpgradeType.TierUpgrade:
                    {
                        ProgressBarViewModel.Text = UITranslator.GetString(InspireStringKeys.TierUpgradeSuccessful);
                        var leftSideUpgradeSuccessful = e.LeftCompletedInfo != null && e.LeftCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Complete;
                        var rightSideUpgradeSuccessful = e.RightCompletedInfo != null && e.RightCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Complete;
                        UpdateTierChangeAdditionalText(leftSideUpgradeSuccessful, rightSideUpgradeSuccessful);
                        break;
                    }

                    default:
                    {
                        ProgressBarViewModel.Text = "Unsupported Upgrade Type";
                        break;
                    }
                }
            }

            // Each side that reported Complete is written to CSV and data tracked, whether or not
            // the other side completed.
            if (CurrentUpgradeType == UpgradeType.TierUpgrade && e.LeftCompletedInfo != null && e.LeftCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Complete)
            {
                LogTierUpdate(Side.Left);
                DataTrackTierUpdate(Side.Left);
            }
            if (CurrentUpgradeType == UpgradeType.TierUpgrade && e.RightCompletedInfo != null && e.RightCompletedInfo.CompletedStatus == FeatureCommandCompletedStatus.Complete)
            {
                LogTierUpdate(Side.Right);
                DataTrackTierUpdate(Side.Right);
            }

            RefreshButtonProperties();
        }

        /// <summary>
        /// Looks only at sides that were successfully updated, and skips sides with no instrument
        /// or whose product family fails the range checks. A new tier ID of 1 on any qualifying
        /// side sets both texts. An old tier ID of 1 alone sets only the first. Otherwise all three
        /// values are cleared.
        /// </summary>
        private void UpdateTierChangeAdditionalText(bool leftInstrumentUpdated, bool rightInstrumentUpdated)
        {
            List<Side> sidesToCheck = new List<Side>();
            if (leftInstrumentUpdated)
            {
                sidesToCheck.Add(Side.Left);
            }
            if (rightInstrumentUpdated)
            {
                sidesToCheck.Add(Side.Right);
            }

            bool isSilkProduct = false;
            bool isSilkTier = false;

            foreach (var side in sidesToCheck)
            {
                InstrumentInfoViewModelBase viewModel = this.GetViewModel(side);
                FittingInstrument instrument = this.GetInstrument(side);
                if (instrument.Instrument == null)
                {
                    continue;
                }

                var productFamily = instrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily;
                if (!productFamily.IsQuebecOrNewer2_4GHz() || !productFamily.IsHealthable() || productFamily.IsUticaOrNewer2_4GHz())
                {
                    continue;
                }

                var newTierId = viewModel.SelectedTierID;
                var oldTierId = viewModel.SourceTier;
                if (newTierId == 1)
                {
                    // Upgrade to S-Silk
                    isSilkProduct = true;
                    isSilkTier = true;
                }
                else if(oldTierId == 1)
                {
                    // Upgrade from S-Silk
                    isSilkProduct = true;
                }
            }

            if (isSilkProduct)
            {
                IsTierChangeAdditionalTextNeeded = true;
                if (isSilkTier)
                {
                    TierChangeAdditionalText = UITranslator.GetString(InspireStringKeys.SilkAdditionalText);
                    TierChangeAdditionalText2 = UITranslator.GetString(InspireStringKeys.ReminderToUpdateBothHealthablesText);
                }
                else
                {
                    TierChangeAdditionalText = UITranslator.GetString(InspireStringKeys.SilkAdditionalText);
                    TierChangeAdditionalText2 = "";
                }
            }
            else
            {
                IsTierChangeAdditionalTextNeeded = false;
                TierChangeAdditionalText = "";
                TierChangeAdditionalText2 = "";
            }
            // These have to be notified as property changed not INCC
            RaisePropertyChanged(() => IsTierChangeAdditionalTextNeeded);
            RaisePropertyChanged(() => TierChangeAdditionalText);
            RaisePropertyChanged(() => TierChangeAdditionalText2);


        }

        /// <summary>
        /// Plain auto-properties that raise no notification on set, so
        /// UpdateTierChangeAdditionalText raises their notifications after assigning them.
        /// </summary>
        public bool IsTierChangeAdditionalTextNeeded { get; set; }
        public string TierChangeAdditionalText { get; set; }
        public string TierChangeAdditionalText2 { get; set; }

        /// <summary>
        /// Appends one CSV row per successful tier change, unless the instrument is a demo or
        /// safety-mode unit. The file sits in the user's Personal folder. There is no try block
        /// here, so an exception reaches the completion handler.
        /// </summary>
        private void LogTierUpdate(Side side)
        {
            IAudiologyInstrument instrument = GetInstrument(side).Instrument;
            InstrumentProductInfoViewModel info = (side == Side.Left) ? LeftProductInstrumentInfo : RightProductInstrumentInfo;

            // Don't log tier updates done on demo or safety mode devices
            if (IsDemo(instrument))
            {
                return;
            }

            CSVLogger logger = CSVLogger.GetLogger(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "InspireProduktAenderungen.csv"), _tierLogFileHeader);
            List<string> messages = new List<string>();
            // The row order must match _tierLogFileHeader: timestamp, serial, from tier, to tier,
            // style.
            messages.Add(GetDateTime());
            messages.Add(GetSerialNumber(info));
            messages.Add(GetFromTier(instrument));
            messages.Add(GetToTier(info));
            messages.Add(GetStyle(instrument));
            logger.WriteLine(messages);

        }

        /// <summary>
        /// Uses the same demo check as LogTierUpdate. Any exception, including one from the casts
        /// in GetStyle, is logged and swallowed.
        /// </summary>
        private void DataTrackTierUpdate(Side side)
        {
            try
            {
                IAudiologyInstrument instrument = GetInstrument(side).Instrument;
                InstrumentProductInfoViewModel info = (side == Side.Left) ? LeftProductInstrumentInfo : RightProductInstrumentInfo;

                // Don't log tier updates done on demo or safety mode devices
                if (IsDemo(instrument))
                {
                    return;
                }

                string serial = GetSerialNumber(info);
                string family = instrument.Definition.AudiologyInstrumentConfig.ProductFamilyID.ToString(CultureInfo.InvariantCulture);
                string fromTier = info.SourceTier.ToString(CultureInfo.InvariantCulture);
                string toTier = info.SelectedTierID.ToString(CultureInfo.InvariantCulture);
                string bauform = GetStyle(instrument);
                TrackData.TrackTierUpdateComplete(side.ToString(), serial, family, fromTier, toTier, bauform);
            }
            catch (Exception ex)
            {
                BasicLogManager.GetLogger(this.GetType()).Error("Could not data track tier update", ex);
            }
        }

        private string GetDateTime()
        {
            // Day.month.year with a 12-hour clock plus the AM/PM designator, under the invariant
            // culture, so the output does not change with the user's locale.
            return string.Format(CultureInfo.InvariantCulture, "{0:dd.MM.yyyy hh:mm tt}", DateTime.Now);
        }

        private string GetSerialNumber(InstrumentProductInfoViewModel info)
        {
            return info.LastKnownSerialNumber;
        }

        private string GetFromTier(IAudiologyInstrument instrument)
        {
            // The from-tier is the instrument's name as read when the row is written.
            return CommonFittingDataFunctions.GetInstrumentName(instrument);
        }

        private string GetToTier(InstrumentProductInfoViewModel info)
        {
            return info.SelectedTierString;
        }

        private string GetStyle(IAudiologyInstrument instrument)
        {
            // Casts IdentityMDA to AudiologyIdentityMdaV1 and StyleId to the Style enum, and
            // returns the member name. Another MDA type throws InvalidCastException, and an ID
            // with no matching enum member prints as its number.
            return ((Style)((AudiologyIdentityMdaV1)instrument.IdentityMDA).StyleId).ToString();
        }

        private bool IsDemo(IAudiologyInstrument instrument)
        {
            // A unit counts as demo if its config flag says so or, for a V6 fitting MDA, if
            // IsDemoUnit is set; other MDA versions rely on the config flag alone.
            bool isDemoUnit = instrument.Definition.AudiologyInstrumentConfig.IsKINDDemoDevice();

            bool isSafetyMode = false;
            var fittingMda = instrument.FittingMDA as IFittingMdaV6;
            if (fittingMda != null)
            {
                isSafetyMode = fittingMda.IsDemoUnit;
            }

            return isDemoUnit || isSafetyMode;
        }

        /// <summary>
        /// Forwards the exception to the global handler, then resets the progress bar, the
        /// in-progress flag and the instructions so the user can try again.
        /// </summary>
        private void FirmwareDownloader_UnexpectedExceptionEaten(object sender, UnexpectedExceptionEatenEventArgs e)
        {
            UnhandledExceptionManager.Instance.HandleUnhandledException(e.Exception);

            InProgress = false;
            ShowInstructions = true;
            MainLeftInstrumentInfo.CurrentState = UpgradeState.UpgradeAvailable;
            ProgressBarViewModel.ProgressBarValue = 0;
            ProgressBarViewModel.ShowText = true;
            UpdateAidReadiness();
        }
        #endregion

        #region Aid Readiness
        /// <summary>
        /// Recomputes _SideRunningUpgrade and CurrentDownloader for the current upgrade type: the
        /// downloader's valid sides for CurrentSide, minus any side whose Main view model already
        /// reports complete. Example: CurrentSide Both, both sides valid, left already complete
        /// gives Right. Returns early while FittingDataManager is null.
        /// </summary>
        private void UpdateAidReadiness(bool forceInitialUpdateReadyText = false)
        {
            if (this.FittingDataManager == null)
            {
                return;
            }

            if (this._CurrentUpgradeType == UpgradeType.FirmwareUpgrade)
            {
                Side haveValidSideForFirmwareUpdate = this.FirmwareDownloader.DetermineValidSideForFeature(this.CurrentSide);
                InstrumentInfoViewModelBase rightFirmware = this.GetViewModel(Side.Right);
                if (rightFirmware.CurrentState == UpgradeState.UpgradeComplete)
                {
                    haveValidSideForFirmwareUpdate = haveValidSideForFirmwareUpdate.RemoveSide(Side.Right);
                }
                InstrumentInfoViewModelBase leftFirmware = this.GetViewModel(Side.Left);
                if (leftFirmware.CurrentState == UpgradeState.UpgradeComplete)
                {
                    haveValidSideForFirmwareUpdate = haveValidSideForFirmwareUpdate.RemoveSide(Side.Left);
                }
                _SideRunningUpgrade = haveValidSideForFirmwareUpdate;
                this.CurrentDownloader = this.FirmwareDownloader;
            }
            else if (this._CurrentUpgradeType == UpgradeType.FirmwareProductUpgrade)
            {
                Side validSide = this.ProductDownloader.DetermineValidSideForFeature(this.CurrentSide);
                InstrumentInfoViewModelBase rightProduct = this.GetViewModel(Side.Right);
                if (rightProduct.CurrentState == UpgradeState.UpgradeComplete)
                {
                    validSide = validSide.RemoveSide(Side.Right);
                }
                InstrumentInfoViewModelBase leftProduct = this.GetViewModel(Side.Left);
                if (leftProduct.CurrentState == UpgradeState.UpgradeComplete)
                {
                    validSide = validSide.RemoveSide(Side.Left);
                }
                _SideRunningUpgrade = validSide;
                this.CurrentDownloader = this.ProductDownloader;
            }
            else if (this._CurrentUpgradeType == UpgradeType.ProductUpgrade)
            {
                Side validSide = this.ProductDownloader.DetermineValidSideForFeature(this.CurrentSide);
                InstrumentInfoViewModelBase rightProduct = this.GetViewModel(Side.Right);
                if (rightProduct.CurrentState == UpgradeState.UpgradeComplete)
                {
                    validSide = validSide.RemoveSide(Side.Right);
                }
                InstrumentInfoViewModelBase leftProduct = this.GetViewModel(Side.Left);
                if (leftProduct.CurrentState == UpgradeState.UpgradeComplete)
                {
                    validSide = validSide.RemoveSide(Side.Left);
                }
                _SideRunningUpgrade = validSide;
                this.CurrentDownloader = this.ProductDownloader;
            }
            else if (this._CurrentUpgradeType == UpgradeType.TierUpgrade)
            {
                Side validSide = this.TierDownloader.DetermineValidSideForFeature(this.CurrentSide);
                InstrumentInfoViewModelBase rightTier = this.GetViewModel(Side.Right);
                if (rightTier.CurrentState == UpgradeState.UpgradeComplete)
                {
                    validSide = validSide.RemoveSide(Side.Right);
                }
                InstrumentInfoViewModelBase leftTier = this.GetViewModel(Side.Left);
                if (leftTier.CurrentState == UpgradeState.UpgradeComplete)
                {
                    validSide = validSide.RemoveSide(Side.Left);
                }
                _SideRunningUpgrade = validSide;
                this.CurrentDownloader = this.TierDownloader;
            }

            // Readiness and button bindings refresh every time. The progress text and bullet list
            // refresh only when at least one side will run.
            RaisePropertyChanged(() => DevicesAreReady);
            RefreshButtonProperties();

            if (this._SideRunningUpgrade != Side.None)
            {
                // The forced flag from EnterUpgradeScreen, or an enabled upgrade button, selects
                // the ready text; otherwise the not-ready text is shown.
                SetProgressBarTextIfReadyToBegin(forceInitialUpdateReadyText || IsUpgradeButtonEnabled);
                RaisePropertyChanged(() => BulletList);
            }
        }

        public bool IsOnExecutionPage
        {
            get
            {
                // Only the execution page class counts, and GoBack leaves it by swapping in the
                // selection page.
                return BillBoard is UpgradeExecutionPage;
            }
        }

        public bool IsFirmwareProductUpgradeAllowed
        {
            get
            {
                // True if either side's product view model allows the upgrade.
                return LeftProductInstrumentInfo.IsFirmwareProductUpgradeAllowed
                        || RightProductInstrumentInfo.IsFirmwareProductUpgradeAllowed;
            }
        }

        public bool IsProductUpgradeAllowed
        {
            get
            {
                return LeftProductInstrumentInfo.IsProductUpgradeAllowed
                        || RightProductInstrumentInfo.IsProductUpgradeAllowed;
            }
        }

        /// <summary>
        /// True when a supported side has a firmware update, no half-finished product upgrade and a
        /// firmware view model that is not disconnected, and all reads are finished.
        /// </summary>
        public bool FirmwareUpdateAvailable
        {
            get
            {
                //  Note the nested extrnal if statements to narrow down which side and then access one member type
                //  Additional external if statements to ensure that the VM exists, as death will occur if someone binds to this before the VM objects
                //  have been created
                return ((this.SupportedSide.IsSideIncluded(Side.Right) && this._FirmwareUpgradeProvider.IsFirmwareUpdateAvailable(Side.Right) && !this._FirmwareUpgradeProvider.IsHalfBakedProductUpgrade(Side.Right) && this._RightFirmwareInstrumentInfo != null && this._RightFirmwareInstrumentInfo.CurrentState != UpgradeState.Disconnected) ||
                            (this.SupportedSide.IsSideIncluded(Side.Left) && this._FirmwareUpgradeProvider.IsFirmwareUpdateAvailable(Side.Left) && !this._FirmwareUpgradeProvider.IsHalfBakedProductUpgrade(Side.Left) && this._LeftFirmwareInstrumentInfo != null && this._LeftFirmwareInstrumentInfo.CurrentState != UpgradeState.Disconnected))
                        && !this.WaitingOnReads;
            }
        }

        public bool CanUpdateFirmware
        {
            get
            {
                // Mirrors FirmwareUpdateAvailable, so it needs its own notification, which
                // FittingInstrument_ReadCompleteStateChanged raises.
                return this.FirmwareUpdateAvailable;
            }
        }

        public bool DevicesAreReady
        {
            get
            {
                // Goes false once the read latch clears, and stays false after that.
                return !this.WaitingOnReads;
            }
        }

        public bool ProductUpgradeAvailable
        {
            get
            {
                // Note the nested extrnal if statements to narrow down which side and then access one member type
                // Additional external if statements to ensure that the VM exists, as death will occur if someone binds to this before the VM objects
                // have been created
                return ((this.SupportedSide.IsSideIncluded(Side.Right) && this._FirmwareUpgradeProvider.IsProductUpgradeAvailable(Side.Right) && this._RightProductInstrumentInfo != null && this._RightProductInstrumentInfo.CurrentState != UpgradeState.Disconnected ||
                            this.SupportedSide.IsSideIncluded(Side.Left) && this._FirmwareUpgradeProvider.IsProductUpgradeAvailable(Side.Left) && this._LeftProductInstrumentInfo != null && this._LeftProductInstrumentInfo.CurrentState != UpgradeState.Disconnected))
                         && !this.WaitingOnReads;
            }
        }

        public bool TierUpdateAvailable
        {
            get
            {
                // Note the nested extrnal if statements to narrow down which side and then access one member type
                // Additional external if statements to ensure that the VM exists, as death will occur if someone binds to this before the VM objects
                // have been created
                return ((this.SupportedSide.IsSideIncluded(Side.Right) && this._FirmwareUpgradeProvider.IsTierUpdateAvailable(Side.Right) && this._RightProductInstrumentInfo != null && this._RightProductInstrumentInfo.CurrentState != UpgradeState.Disconnected ||
                            this.SupportedSide.IsSideIncluded(Side.Left) && this._FirmwareUpgradeProvider.IsTierUpdateAvailable(Side.Left) && this._LeftProductInstrumentInfo != null && this._LeftProductInstrumentInfo.CurrentState != UpgradeState.Disconnected))
                        && !this.WaitingOnReads;
            }
        }

        public bool TierUpdateButtonEnabled
        {
            get
            {
                bool isEnabled = false;

                // Either side counts here, whether or not it is supported. After reads finish, the
                // button is disabled if any supported side's product view model is disconnected.
                if (_FirmwareUpgradeProvider.IsTierUpdateAvailable(Side.Left) ||
                    _FirmwareUpgradeProvider.IsTierUpdateAvailable(Side.Right))
                {
                    if (!WaitingOnReads)
                    {
                        isEnabled = !((_RightProductInstrumentInfo != null && _RightProductInstrumentInfo.CurrentState == UpgradeState.Disconnected && SupportedSide.IsSideIncluded(Side.Right)) ||
                                      (_LeftProductInstrumentInfo != null && _LeftProductInstrumentInfo.CurrentState == UpgradeState.Disconnected && SupportedSide.IsSideIncluded(Side.Left)));
                    }
                }

                return isEnabled;
            }
        }

        public bool WaitingOnReads
        {
            get
            {
                // While latched, this is true if any current side is still waiting on reads; the
                // first false result sticks.
                if (this._WaitingOnReads)
                {
                    //  Note the nested extrnal if statements to narrow down which side and then access one member type
                    //  Additional external if statements to ensure that the VM exists, as death will occur if someone binds to this before the VM objects
                    //  have been created
                    this._WaitingOnReads = (this.CurrentSide.IsSideIncluded(Side.Left) && this._FirmwareUpgradeProvider.IsWaitingOnReads(Side.Left) ||
                                                     this.CurrentSide.IsSideIncluded(Side.Right) && this._FirmwareUpgradeProvider.IsWaitingOnReads(Side.Right));
                }

                return this._WaitingOnReads;
            }
        }

        public ProgressPageViewModel ProgressBarViewModel
        {
            get { return _ProgressPageViewModel; }
            set { _ProgressPageViewModel = value; }
        }

        public InstrumentInfoViewModelBase MainLeftInstrumentInfo
        {
            get
            {
                // Falls back to the firmware view model on first read, so bindings evaluated
                // before EnterUpgradeScreen see a non-null value.
                return this._MainLeftInstrumentInfo ??
                        (this._MainLeftInstrumentInfo = this.LeftFirmwareInstrumentInfo);
            }
            set
            {
                this.SetProperty<InstrumentInfoViewModelBase>(
                    ref this._MainLeftInstrumentInfo, value, () => this.MainLeftInstrumentInfo);
            }
        }

        public InstrumentInfoViewModelBase MainRightInstrumentInfo
        {
            get
            {
                return this._MainRightInstrumentInfo ??
                        (this._MainRightInstrumentInfo = this.RightFirmwareInstrumentInfo);
            }
            set
            {
                this.SetProperty<InstrumentInfoViewModelBase>(
                    ref this._MainRightInstrumentInfo, value, () => this.MainRightInstrumentInfo);
            }
        }

        public InstrumentInfoViewModelBase RightFirmwareInstrumentInfo
        {
            get
            {
                // Created on first read and bound to that side's fitting instrument, this view
                // model, the provider and the context; later reads return the same object.
                return this._RightFirmwareInstrumentInfo ??
                        (this._RightFirmwareInstrumentInfo =
                            new InstrumentFirmwareInfoViewModel(this._RightFI, this, this._FirmwareUpgradeProvider,
                                this.ViewModelContext));
            }
        }

        public InstrumentInfoViewModelBase LeftFirmwareInstrumentInfo
        {
            get
            {
                return this._LeftFirmwareInstrumentInfo ??
                        (this._LeftFirmwareInstrumentInfo =
                            new InstrumentFirmwareInfoViewModel(this._LeftFI, this, this._FirmwareUpgradeProvider,
                                this.ViewModelContext));
            }
        }

        public InstrumentProductInfoViewModel LeftProductInstrumentInfo
        {
            get
            {
                return this._LeftProductInstrumentInfo ??
                        (this._LeftProductInstrumentInfo =
                            new InstrumentProductInfoViewModel(this._LeftFI, this, this._FirmwareUpgradeProvider,
                                this.ViewModelContext));
            }
        }

        public InstrumentProductInfoViewModel RightProductInstrumentInfo
        {
            get
            {
                return this._RightProductInstrumentInfo ??
                        (this._RightProductInstrumentInfo =
                            new InstrumentProductInfoViewModel(this._RightFI, this, this._FirmwareUpgradeProvider,
                                this.ViewModelContext));
            }
        }

        private InstrumentInfoViewModelBase GetViewModel(Side side)
        {
            // Every per-side lookup goes through the Main pair, so its result depends on the last
            // EnterUpgradeScreen. Both or None throws, so callers pass single sides from the
            // iterators.
            return side switch
            {
                Side.Right => this.MainRightInstrumentInfo,
                Side.Left => this.MainLeftInstrumentInfo,
                _ => throw new ArgumentException("Must select either Side.Right or Side.Left"),
            };
        }

        public bool ApplyTierChangesBinaurally
        {
            get
            {
                return this._applyTierChangesBinaurally;
            }

            set
            {
                // Without multiple tiers on both sides the value is always false
                if (!this.MultipleTiersAvailableOnBothSides)
                {
                    this._applyTierChangesBinaurally = false;
                }
                else
                {
                    this._applyTierChangesBinaurally = value;
                    // When mirroring is allowed and the session is binaural, each product view
                    // model gets a callback that copies its tier string to the other side;
                    // otherwise the callbacks are removed. The notification below is raised in
                    // every case, including when the value is forced to false.
                    if (this.SupportedSide == Side.Both && value != false)
                    {
                        this.LeftProductInstrumentInfo.UpdateTierOnOtherSide = s => this.RightProductInstrumentInfo.SelectedTierString = s;
                        this.RightProductInstrumentInfo.UpdateTierOnOtherSide = s => this.LeftProductInstrumentInfo.SelectedTierString = s;
                    }
                    else
                    {
                        this.LeftProductInstrumentInfo.UpdateTierOnOtherSide = null;
                        this.RightProductInstrumentInfo.UpdateTierOnOtherSide = null;
                    }
                }

                this.RaisePropertyChanged(() => this.ApplyTierChangesBinaurally);
            }
        }
        #endregion

        #region Bullet List

        /// <summary>
        /// Builds the instruction lines for the execution page. The right instrument is used only
        /// when exactly the right side is running; Both, Left or None use the left. Any exception
        /// returns the lines built so far.
        /// </summary>
        public List<MixedStyledTextLine> BulletList
        {
            get
            {
                List<MixedStyledTextLine> ret = new List<MixedStyledTextLine>();
                try
                {
                    FittingInstrument currentFI = (this._SideRunningUpgrade == Side.Right) ? this._RightFI : this._LeftFI; // not specifying side to upgrade, just want info about the Right/Left FI.
                    if (currentFI == null)
                    {
                        return ret;
                    }

                    if (this.CurrentUpgradeType == UpgradeType.TierUpgrade)
                    {
                        ret.Add(new MixedStyledTextLine(UITranslator.GetString(InspireStringKeys.TierUpgradeBulletText)));
                    }
                    else
                    {
                        MixedStyledTextLine heading = new MixedStyledTextLine();
                        heading.AddSection(UITranslator.GetString(InspireStringKeys.EstimatedFFUTimes));

                        List<string> programmers;
                        // Which programmers are listed depends on the instrument's communication
                        // features; Bluetooth is checked before USB wireless.
                        if (currentFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BluetoothCommunication))
                        {
                            programmers = new List<string>() { SPEEDPORT_PROGRAMMER, NOAHLINK_PROGRAMMER, TRULINK_PROGRAMMER, HIPRO_PROGRAMMER };
                        }
                        else if (currentFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UsbWirelessCommunication))
                        {
                            programmers = new List<string>() { SPEEDPORT_PROGRAMMER, NOAHLINK_PROGRAMMER, SURFLINK_PROGRAMMER, HIPRO_PROGRAMMER };
                        }
                        else
                        {
                            programmers = new List<string>() { SPEEDPORT_PROGRAMMER, NOAHLINK_PROGRAMMER, HIPRO_PROGRAMMER };
                        }

                        // These programmers don't support 2.4 FFU, so they are never in the list of valid programmers
                        if (currentFI.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer2_4GHz())
                        {
                            // For these families, the SPEEDPORT_PROGRAMMER and HIPRO_PROGRAMMER
                            // entries are dropped from whichever list was chosen.
                            programmers.Remove(SPEEDPORT_PROGRAMMER);
                            programmers.Remove(HIPRO_PROGRAMMER);
                        }

                        Dictionary<string, Tuple<double, double>> upgradeTimes = this.ProductUpgradeService.GetUpgradeInfo(currentFI.Side).UpgradeTimes;
                        // Times are per side and doubled when both sides run: a tuple of (3, 5)
                        // becomes a minimum of 6 and a maximum of 12.
                        int sideMultiplier = (this._SideRunningUpgrade == Side.Both) ? 2 : 1;

                        foreach (string programmer in programmers)
                        {
                            // A programmer missing from the provider's dictionary gets no line.
                            if (upgradeTimes.ContainsKey(programmer))
                            {
                                double min = upgradeTimes[programmer].Item1 * sideMultiplier;
                                double max = upgradeTimes[programmer].Item2 * sideMultiplier;
                                InspireStringKeys translationKey = this.MapProgrammerNameToInspireTranslationKey(programmer);
                                heading.AddSubSection(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(translationKey), min, max));
                            }
                        }

                        ret.Add(heading);
                    }

                    // The power-on heading and text are always added, whatever the upgrade type.
                    ret.Add(new MixedStyledTextLine(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.PowerOnLabel)), FontStyle.Bold));
                    ret.Add(new MixedStyledTextLine(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.PowerOnLabelText))));
                    if (currentFI.Instrument.Definition.AudiologyInstrumentConfig.Firmware == Firmware.Staccato)
                    {
                        ret.Add(new MixedStyledTextLine(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.StaccatoPowerOnBulletText))));
                    }

                    if (currentFI.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.BluetoothCommunication))
                    {
                        if (currentFI.Instrument.IsFaradayOrNewer() || currentFI.Instrument.IsHopperOrNewer())
                        {
                            ret.Add(new MixedStyledTextLine(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.PowerOnSmartInstrumentsLabelText)), FontStyle.Bold));
                        }
                        else
                        {
                            ret.Add(new MixedStyledTextLine(string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.TruLinkPowerOnLabel)), FontStyle.Bold));
                        }
                    }
                }
                catch (Exception)
                {
                    // If the bullet list fails when we are mid update, ignore the failure.
                }

                return ret;
            }
        }

        private InspireStringKeys MapProgrammerNameToInspireTranslationKey(string programmer)
        {
            // A name not in the switch falls back to the SPEEDPORT_PROGRAMMER key.
            switch (programmer)
            {
                case SPEEDPORT_PROGRAMMER:
                    return InspireStringKeys.SpeedPortProgrammerChoice;
                case NOAHLINK_PROGRAMMER:
                    return InspireStringKeys.NoahLinkProgrammerChoice;
                case TRULINK_PROGRAMMER:
                    return InspireStringKeys.TruLinkProgrammerChoice;
                case SURFLINK_PROGRAMMER:
                    return InspireStringKeys.SurflinkProgrammerChoice;
                case HIPRO_PROGRAMMER:
                    return InspireStringKeys.HIProProgrammerChoice;
                default:
                    return InspireStringKeys.SpeedPortProgrammerChoice;
            }
        }
        #endregion

        #region Version Info
        /// <summary>
        /// Builds a new provider on every read.
        /// </summary>
        public string VersionShort => new VersionNumberProvider().PFSVersionDisplayShort;
        #endregion
        /// <summary>
        /// Column names in the order LogTierUpdate writes its row values; changing the order here
        /// requires the same change there.
        /// </summary>
        private static readonly List<string> _tierLogFileHeader = new List<string>()
        {
            "Zeitmarke",                // Timestamp
            "Serialnummer",             // S/N
            "Von",                      // Change from tier
            "Nach",                     // Change to tier
            "Bauform",                  // Product type
        };
    }
}
