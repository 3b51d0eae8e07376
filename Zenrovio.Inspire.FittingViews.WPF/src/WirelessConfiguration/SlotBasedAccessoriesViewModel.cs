/*
 * Lets a fitting user pair, list and unpair wireless streaming accessories and Bluetooth remotes
 * on the left and right hearing aids, and shows three accessory-related adjustments. SetActive
 * subscribes to fitting-data, undo-stack and pairing-status events on each supported side and
 * builds the slot collections; SetInactive undoes those subscriptions, may clear slot pairing
 * info, exits pairing mode and cancels outstanding polls. Pairing puts each connected side into
 * BLE pairing mode, then polls that side's pairing manager on a background task until a new
 * pairing is seen or the pairing window runs out, and blocks until every poll ends. Failures not
 * explained by a replaced accessory are reported in one warning box. Pairing-status events then
 * rebuild the affected slot on the UI thread, clear the undo stacks and record the pairing for
 * data tracking.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Timers;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.DataTracking;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration
{
    /// <summary>
    /// View model for all accessory slot views.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SlotBasedAccessoriesViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Command-parameter value that marks a remote-control pairing attempt; any other string is
        /// treated as a streaming accessory by HandleSpecialFailureCases and
        /// GetPairingErrorMessage.
        /// </summary>
        private const string RemoteControlIdentifier = "REMOTE_CONTROL";
        /// <summary>
        /// Filled from the application controller in the constructor; each use goes through ?. so
        /// that without communication services no pairing-mode commands are sent.
        /// </summary>
        private readonly ICommunicationsServiceProvider _commServices= null;
        private readonly IBasicLog _log = BasicLogManager.GetLogger(typeof(SlotBasedAccessoriesViewModel));
        /// <summary>
        /// Per-side polling tasks from the latest pairing attempt; a side that was never started
        /// keeps a null entry, which AttemptToPairAccessory filters out before waiting.
        /// </summary>
        private readonly GenericPair<Task<PollAccessoryPairingManagerResult>> _pollingThreads = 
            new GenericPair<Task<PollAccessoryPairingManagerResult>>(null, null);
        /// <summary>
        /// Per-side cancellation sources, each set to cancel itself when the pairing window ends;
        /// SetInactive cancels whichever are present so polling also stops when the view is left.
        /// </summary>
        private readonly GenericPair<CancellationTokenSource> _cancellationTokens = 
            new GenericPair<CancellationTokenSource>(null, null);
        /// <summary>
        /// 60000 ms is 60 seconds; it is passed to EnterBLEPairingMode and also used as the polling
        /// cancel time, so polling ends when the aid's pairing window closes.
        /// </summary>
        private const int PairingModeDurationInMilliseconds = 60000;
        /// <summary>
        /// With 5000 ms between memory reads inside a 60-second window, each side gets about 12
        /// reads plus one last check after cancellation.
        /// </summary>
        private const int PairingManagerPollingInterval = 5000;
        /// <summary>
        /// Lazily filled by SupportedInstruments and then kept for the life of this view model.
        /// </summary>
        private GenericPair<IAudiologyInstrument> _supportedInstruments = null;
        private BinauralOptionAdjustmentCompositeViewModel _RemoteControlSpecialFeatureViewModel;
        private BinauralOptionAdjustmentCompositeViewModel _GlobalStreamingMicAttenuationViewModel;
        private BinauralOptionAdjustmentCompositeViewModel _NuanceTableMicStreamingMicAttenuationViewModel;
        /// <summary>
        /// UndoManager for adjustment undo/redo.
        /// </summary>
        public IUndoManager UndoManager { get; }
   
        /// <summary>
        /// List of accessory slots to configure.
        /// </summary>
        public ObservableCollection<AccessorySlotViewModel<StreamingAccessory>> AccessorySlots { get; set; }

        /// <summary>
        /// List of bluetooth remote slots to configure.
        /// </summary>
        public ObservableCollection<AccessorySlotViewModel<BluetoothRemoteAccessory>> BluetoothRemoteAccessorySlots { get; set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        [ImportingConstructor]
        public SlotBasedAccessoriesViewModel(IFittingViewModelContext context, IUndoManager undoManager,
            IWasSideOriginallyLiveProvider wasSideOriginallyLiveProvider)
            : base(context)
        {
            UndoManager = undoManager;
            ShowRemoteControlInstructionsPopupCommand = GetNavigationCommand(commands => commands.NavigateToParisBluetoothRemotePairingInstructions);
            ShowStreamingAccessoriesInstructionsPopupCommand = GetNavigationCommand(commands => commands.NavigateToParisBluetoothStreamingAccessoryPairingInstructions);
            ShowNuanceTableMicInstructionsPopupCommand = GetNavigationCommand(commands => commands.NavigateToNuanceTableMicPairingInstructions);
            // Both pair commands use the same handler; the accessory type reaches it as the
            // command parameter string, compared against RemoteControlIdentifier.
            PairNewAccessoryCommand = new DelegateCommand(AttemptToPairAccessory, CanPerformAccessoryPairing);
            PairNewRemoteCommand = new DelegateCommand(AttemptToPairAccessory, CanPerformAccessoryPairing);
            UnpairAccessoryCommand = new DelegateCommand(AttemptToUnpairAccessory, CanPerformAccessoryPairing);
            _commServices = AppController.Instance.CommunicationsController.CommServices;
            // If either side counts as simulated, simulated pairing data is loaded into every
            // supported instrument, not only the simulated side.
            if (IsFittingSimulated(_LeftFI, wasSideOriginallyLiveProvider) || IsFittingSimulated(_RightFI, wasSideOriginallyLiveProvider))
            {
                LoadSimulatedData();
            }
        }

        /// <summary>
        /// A side counts as simulated when it was chosen from simulation, or when it came from
        /// Savio and the provider says that side was not originally live. A null instrument is
        /// never simulated.
        /// </summary>
        private bool IsFittingSimulated(FittingInstrument fi, IWasSideOriginallyLiveProvider wasSideOriginallyLiveProvider)
        {
            if (fi == null)
            {
                return false;
            }

            return fi.Source == FittingInstrumentSource.ChosenFromSimulation || (fi.Source == FittingInstrumentSource.Savio && !wasSideOriginallyLiveProvider.WasSideOriginallyLive(fi.Side));
        }

        private void LoadSimulatedData()
        {
            foreach (IAudiologyInstrument instrument in SupportedInstruments)
            {
                instrument.AccessoryPairingManager.LoadSimulatedData();
            }
        }

        public override bool AllowSideChange
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Subscriptions are made per supported side and must be mirrored in SetInactive;
        /// subscribing again without removing would make each event run its handler twice.
        /// </summary>
        protected override void SetActive()
        {
            foreach (var side in new SideHelper(SupportedSide).SingleSideIterator)
            {
                FittingInstrument fittingInstrument = GetInstrument(side);
                fittingInstrument.FittingDataChanged += FittingDataChanged;

                IAccessoryPairingManager accessoryPairingManager = fittingInstrument.Instrument.AccessoryPairingManager;

                if (accessoryPairingManager != null)
                {
                    accessoryPairingManager.StreamingAccessoryPairingStatusChanged += AccessoryPairingManager_PairingStatusChanged;
                    accessoryPairingManager.RemotePairingStatusChanged += AccessoryPairingManager_RemoteControlPairingStatusChanged;
                }
            }

            UndoManager.UndoStackChanged += UndoManager_UndoStackChanged;

            // The base activation runs after the subscriptions, and the refreshes run after it, so
            // the adjustments and slot lists are built against the active state.
            base.SetActive();

            RefreshPropertiesForFittingDataChanges();
            RefreshPairingDataProperties();
        }

        /// <summary>
        /// Mirrors SetActive: removes the same event handlers, then may drop the slot pairing info,
        /// exits pairing mode on connected sides and cancels any polls still running.
        /// </summary>
        protected override void SetInactive()
        {
            foreach (var side in new SideHelper(SupportedSide).SingleSideIterator)
            {
                FittingInstrument fittingInstrument = GetInstrument(side);
                fittingInstrument.FittingDataChanged -= FittingDataChanged;

                IAccessoryPairingManager accessoryPairingManager = fittingInstrument.Instrument.AccessoryPairingManager;

                if (accessoryPairingManager != null)
                {
                    accessoryPairingManager.StreamingAccessoryPairingStatusChanged -= AccessoryPairingManager_PairingStatusChanged;
                    accessoryPairingManager.RemotePairingStatusChanged -= AccessoryPairingManager_RemoteControlPairingStatusChanged;

                    // Slot pairing info is cleared only when neither side is a Programmed (live)
                    // instrument, the same condition under which IsLiveFitting is false.
                    if (_LeftFI?.Source != FittingInstrumentSource.Programmed 
                        && _RightFI?.Source != FittingInstrumentSource.Programmed)
                    {
                        accessoryPairingManager.ClearSlotPairingInfoData();
                    }

                    var fi = GetInstrument(side);
                    // Pairing mode is exited only on a connected aid, and never through a Telriria
                    // programmer, matching the sides where it may have been entered.
                    if (_commServices?.GetCommMgr().GetAudiologyInstrumentConnected(side) != null 
                        && !IsZenvaTecProgrammer)
                    {
                        fi.GetUsableFeatureCommandServices()?.FeatureCommandAgent.ExitBLEPairingMode(side);
                    }
                }
            }

            UndoManager.UndoStackChanged -= UndoManager_UndoStackChanged;

            // Cancelling ends the polling loops at their next check; entries that were never set
            // are null and skipped by ?.
            foreach (var cts in _cancellationTokens)
            {
                cts?.Cancel();
            }

            base.SetInactive();
        }

        /// <summary>
        /// Each composite is rebuilt by the base helper from the current adjustment on each side,
        /// using a factory that allows left and right to differ. The getters below look up each
        /// adjustment by name.
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
            RemoteControlSpecialFeatureViewModel =
                RefreshAdjustmentViewModel(RemoteControlSpecialFeatureViewModel,
                    new VisibilityEnabledOptionAdjustmentViewModelFactory() { AreBinauralDifferencesSupported = true }, GetRemoteControlSpecialFeatureViewModel);

            GlobalStreamingMicAttenuationViewModel =
                RefreshAdjustmentViewModel(GlobalStreamingMicAttenuationViewModel,
                new VisibilityEnabledOptionAdjustmentViewModelFactory() { AreBinauralDifferencesSupported = true }, GetGlobalStreamingMicAttenuationViewModel);

            NuanceTableMicStreamingMicAttenuationViewModel =
                RefreshAdjustmentViewModel(NuanceTableMicStreamingMicAttenuationViewModel,
                new VisibilityEnabledOptionAdjustmentViewModelFactory() { AreBinauralDifferencesSupported = true }, GetNuanceTableMicStreamingMicAttenuationAdjustmentViewModel);
        }

        /// <summary>
        /// Undo and redo change adjustment values, so the composites are rebuilt to show the
        /// restored values.
        /// </summary>
        private void UndoManager_UndoStackChanged(object sender, EventArgs e)
        {
            RefreshAdjustmentViewModels();
        }

        private void FittingDataChanged(object sender, EventArgs e)
        {
            RefreshPropertiesForFittingDataChanges();
        }

        private void RefreshPropertiesForFittingDataChanges()
        {
            RefreshAdjustmentViewModels();
        }

        /// <summary>
        /// RebuildSlotCollections replaces both collections through setters that raise no change
        /// notification, so the notifications are raised here for the bindings to pick up the new
        /// instances.
        /// </summary>
        private void RefreshPairingDataProperties()
        {
            RebuildSlotCollections();
            RaisePropertyChanged(nameof(AccessorySlots));
            RaisePropertyChanged(nameof(BluetoothRemoteAccessorySlots));
        }

        /// <summary>
        /// Handles a streaming-accessory pairing change on one side. It exits pairing mode on that
        /// side if it is connected and no Telriria programmer is used, replaces only the affected
        /// slot, clears the undo stacks and records the pairing.
        /// </summary>
        private void AccessoryPairingManager_PairingStatusChanged(object sender, PairingStatusChangedEventArgs e)
        {
            int slotIndex = e.SlotIndex;
            Side side = e.Side;
            var instrument = GetInstrument(side);
            
            if (_commServices?.GetCommMgr().GetAudiologyInstrumentConnected(side) != null 
                && !IsZenvaTecProgrammer)
            {
                instrument.GetUsableFeatureCommandServices()?.FeatureCommandAgent.ExitBLEPairingMode(side);
            }
            // The slot is replaced through the WPF dispatcher so the bound ObservableCollection is
            // changed on the UI thread; because BeginInvoke queues the work, the replacement may
            // run after the lines below.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => AccessorySlots[slotIndex] = BuildAccessorySlot(slotIndex)));
            GlobalFittingData.Instance.UndoMgr.ClearStacks();
            DataTrackAccessoryPaired(side, slotIndex);
        }

        /// <summary>
        /// Same steps as the streaming handler, but for the remote slot collection; it also raises
        /// IsRemoteControlPaired because that value is read from the remote slots.
        /// </summary>
        private void AccessoryPairingManager_RemoteControlPairingStatusChanged(object sender, PairingStatusChangedEventArgs e)
        {
            int slotIndex = e.SlotIndex;
            Side side = e.Side;
            var instrument = GetInstrument(side);

            if (_commServices?.GetCommMgr().GetAudiologyInstrumentConnected(side) != null
                && !IsZenvaTecProgrammer)
            {
                instrument.GetUsableFeatureCommandServices()?.FeatureCommandAgent.ExitBLEPairingMode(side);
            }
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => BluetoothRemoteAccessorySlots[slotIndex] = BuildRemoteAccessorySlot(slotIndex)));
            GlobalFittingData.Instance.UndoMgr.ClearStacks();
            DataTrackRemotePaired(side, slotIndex);
            // This notification can be raised before the queued slot replacement has run, in which
            // case bindings read the old slot values.
            RaisePropertyChanged(nameof(IsRemoteControlPaired));
        }

        /// <summary>
        /// Left and right entries hold an instrument only when it has the AccessoryStreaming
        /// feature; otherwise they stay null. The pair is built on first access and never rebuilt,
        /// so later feature changes are not seen.
        /// </summary>
        private GenericPair<IAudiologyInstrument> SupportedInstruments
        {
            get
            {
                if (_supportedInstruments == null)
                {
                    _supportedInstruments = new GenericPair<IAudiologyInstrument>(null, null);
                    if (_LeftFI.Instrument?.Has(AudiologyFeature.AccessoryStreaming) ?? false)
                    {
                        _supportedInstruments.SetValue(Side.Left, _LeftFI.Instrument);
                    }

                    if (_RightFI.Instrument?.Has(AudiologyFeature.AccessoryStreaming) ?? false)
                    {
                        _supportedInstruments.SetValue(Side.Right, _RightFI.Instrument);
                    }
                }

                return _supportedInstruments;
            }
        }

        /// <summary>
        /// View model for remote control special feature.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel RemoteControlSpecialFeatureViewModel
        {
            get
            {
                return _RemoteControlSpecialFeatureViewModel;
            }
            private set
            {
                SetProperty(ref _RemoteControlSpecialFeatureViewModel, value, nameof(RemoteControlSpecialFeatureViewModel));
            }
        }

        /// <summary>
        /// View model for global streaming mic attenuation.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel GlobalStreamingMicAttenuationViewModel
        {
            get
            {
                return _GlobalStreamingMicAttenuationViewModel;
            }
            private set
            {
                SetProperty(ref _GlobalStreamingMicAttenuationViewModel, value, nameof(GlobalStreamingMicAttenuationViewModel));
            }
        }

        /// <summary>
        /// View model for Nuance table mic streaming attenuation.
        /// </summary>
        public BinauralOptionAdjustmentCompositeViewModel NuanceTableMicStreamingMicAttenuationViewModel
        {
            get
            {
                return _NuanceTableMicStreamingMicAttenuationViewModel;
            }
            private set
            {
                SetProperty(ref _NuanceTableMicStreamingMicAttenuationViewModel, value, nameof(NuanceTableMicStreamingMicAttenuationViewModel));
            }
        }


        /// <summary>
        /// True when at least one side's instrument source is Programmed; a null side counts as not
        /// programmed.
        /// </summary>
        public bool IsLiveFitting => (_LeftFI?.Source == FittingInstrumentSource.Programmed || _RightFI?.Source == FittingInstrumentSource.Programmed);

        /// <summary>
        /// True when any remote slot holds RemoteMeter on any side, for example a RemoteMeter on
        /// the right aid in slot 0 alone.
        /// </summary>
        public bool IsRemoteControlPaired => BluetoothRemoteAccessorySlots.Any(slot => slot.PairedAccessories.Any(acc => acc.Value == BluetoothRemoteAccessory.RemoteMeter));

        /// <summary>
        /// A supported instrument whose pairing manager is null counts as not supporting the table
        /// mic.
        /// </summary>
        public bool IsNuanceTableMicSupported => SupportedInstruments.Any(x => x.AccessoryPairingManager?.IsNuanceTableMicSupported ?? false);

        /// <summary>
        /// The programmer handle is parsed on every read. The result is true only for the
        /// CleoMDTTelriria programmer type and false when parsing yields null.
        /// </summary>
        public bool IsZenvaTecProgrammer 
        { 
            get
            {
                var programmerHandleInfo = ProgrammerHandleParser.ParseHandle(_commServices?.GetCommMgr().ProgrammerHandle, false);

                return programmerHandleInfo?.ProgrammerType == ProgrammerType.CleoMDTTelriria;
            }
        }

        /// <summary>
        /// Pairing and unpairing commands are disabled when a Telriria programmer is in use.
        /// AttemptToPairAccessory checks this again itself.
        /// </summary>
        public bool CanPerformAccessoryPairing(object parameter)
        {
            return !IsZenvaTecProgrammer;
        }

        /// <summary>
        /// Command to show remote pairing instructions popup.
        /// </summary>
        public ICommand ShowRemoteControlInstructionsPopupCommand { get; }

        /// <summary>
        /// Command to show accessory pairing instructions popup.
        /// </summary>
        public ICommand ShowStreamingAccessoriesInstructionsPopupCommand { get; }

        /// <summary>
        /// Command to show Nuance table mic pairing instructions popup.
        /// </summary>
        public ICommand ShowNuanceTableMicInstructionsPopupCommand { get; }

        /// <summary>
        /// Command to pair a new streaming accessory.
        /// </summary>
        public ICommand PairNewAccessoryCommand { get; }

        /// <summary>
        /// Command to pair a new remote.
        /// </summary>
        public ICommand PairNewRemoteCommand { get; }

        /// <summary>
        /// Command to unpair an accessory from slot.
        /// </summary>
        public ICommand UnpairAccessoryCommand { get; }
        #region utility methods

        /// <summary>
        /// Builds a list of translated names in a fixed order: remote control, AudioHub, Thread,
        /// TVBox, then NuanceTableMic. It returns an empty list when nothing is paired and needs a
        /// non-null pairing manager.
        /// </summary>
        public static IEnumerable<String> GetCurrentlyPairedAccessories(IAccessoryPairingManager pairingManager)
        {
            List<string> accessories = new List<string>();

            if (pairingManager.IsRemoteControlPaired)
            {
                accessories.Add(UITranslator.GetString(InspireStringEnums.InspireStringKeys.RemoteControl));
            }

            if (pairingManager.IsAccessoryPaired(StreamingAccessory.AudioHub))
            {
                accessories.Add(GetAccessoryDisplayName(StreamingAccessory.AudioHub));
            }

            if (pairingManager.IsAccessoryPaired(StreamingAccessory.Thread))
            {
                accessories.Add(GetAccessoryDisplayName(StreamingAccessory.Thread));
            }

            if (pairingManager.IsAccessoryPaired(StreamingAccessory.TVBox))
            {
                accessories.Add(GetAccessoryDisplayName(StreamingAccessory.TVBox));
            }

            if (pairingManager.IsNuanceTableMicPaired)
            {
                accessories.Add(GetAccessoryDisplayName(StreamingAccessory.NuanceTableMic));
            }

            return accessories;
        }

        /// <summary>
        /// Maps each listed accessory to its translated label; any other value yields an empty
        /// string.
        /// </summary>
        private static string GetAccessoryDisplayName(StreamingAccessory accessory)
        {
            switch (accessory)
            {
                case StreamingAccessory.AudioHub:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FMRadioAdapter);
                case StreamingAccessory.Thread:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.SpeechToneAdapter);
                case StreamingAccessory.TVBox:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.TVAdapter);
                case StreamingAccessory.NuanceTableMic:
                    return UITranslator.GetString(InspireStringEnums.InspireStringKeys.NuanceTableMic);
                default:
                    return string.Empty;
            }
        }

        private IAdjustment GetRemoteControlSpecialFeatureViewModel(Side side)
        {
            return GetInstrument(side).GetAdjustment("RemoteControlSpecialFeature");
        }

        private IAdjustment GetGlobalStreamingMicAttenuationViewModel(Side side)
        {
            return GetInstrument(side).GetAdjustment("AccessoryStreamingMicrophoneAttenuation");
        }

        private IAdjustment GetNuanceTableMicStreamingMicAttenuationAdjustmentViewModel(Side side)
        {
            return GetInstrument(side).GetAdjustment("NuanceTableMicStreamingMicrophoneAttenuation");
        }

        /// <summary>
        /// Both collections are replaced with new instances rather than cleared, and each is sized
        /// by the largest slot count among the supported instruments.
        /// </summary>
        private void RebuildSlotCollections()
        {
            AccessorySlots = new ObservableCollection<AccessorySlotViewModel<StreamingAccessory>>();
            // The count is the maximum across sides: with 2 slots on the left and 3 on the right,
            // three slot view models are built. With no supported instruments it is 0 and the
            // collection stays empty.
            int slotCount = SupportedInstruments.Any() ? SupportedInstruments.Max(instrument => instrument.AccessoryPairingManager.SlotCount) : 0;
            
            foreach (int slotIndex in Enumerable.Range(0, slotCount))
            {
                AccessorySlots.Add(BuildAccessorySlot(slotIndex));
            }

            BluetoothRemoteAccessorySlots = new ObservableCollection<AccessorySlotViewModel<BluetoothRemoteAccessory>>();
            slotCount = SupportedInstruments.Any() ? SupportedInstruments.Max(instrument => instrument.AccessoryPairingManager.RemoteSlotCount) : 0;

            foreach (int slotIndex in Enumerable.Range(0, slotCount))
            {
                BluetoothRemoteAccessorySlots.Add(BuildRemoteAccessorySlot(slotIndex));
            }
        }

        /// <summary>
        /// The slot takes the view's current side, but its PairedAccessories holds one entry per
        /// supported instrument, keyed by that instrument's own side.
        /// </summary>
        private AccessorySlotViewModel<StreamingAccessory> BuildAccessorySlot(int slotIndex)
        {
            AccessorySlotViewModel<StreamingAccessory> accessorySlot = 
                new AccessorySlotViewModel<StreamingAccessory>() {
                    SlotIndex = slotIndex,
                    Side = CurrentSide
                };

            foreach (IAudiologyInstrument instrument in SupportedInstruments)
            {
                accessorySlot.PairedAccessories[instrument.Side] = instrument.AccessoryPairingManager.GetPairedAccessoryForSlot(slotIndex);
            }

            return accessorySlot;
        }

        /// <summary>
        /// Remote counterpart of BuildAccessorySlot, reading the paired remote for each side from
        /// the same slot index.
        /// </summary>
        private AccessorySlotViewModel<BluetoothRemoteAccessory> BuildRemoteAccessorySlot(int slotIndex)
        {
            AccessorySlotViewModel<BluetoothRemoteAccessory> remoteAccessorySlot = 
                new AccessorySlotViewModel<BluetoothRemoteAccessory>() {
                    SlotIndex = slotIndex,
                    Side = CurrentSide
                };

            foreach (IAudiologyInstrument instrument in SupportedInstruments)
            {
                remoteAccessorySlot.PairedAccessories[instrument.Side] = instrument.AccessoryPairingManager.GetPairedRemoteForSlot(slotIndex);
            }

            return remoteAccessorySlot;
        }

        #endregion utility methods

        #region pairing

        /// <summary>
        /// Runs from the pair commands. It returns at once if a Telriria programmer is in use,
        /// starts one polling task per connected side, blocks the calling thread until those tasks
        /// end, then reports any failures.
        /// </summary>
        private void AttemptToPairAccessory(object parameter)
        {
            if (IsZenvaTecProgrammer)
            {
                return;
            }

            // The parameter must be a string; a different type throws here, before the try block,
            // so the wait cursor has not been set yet.
            string accessoryTypeString = (string)parameter;

            try
            {
                ApplicationCursorManager.SetCursor(CursorType.Wait);  

                foreach (var side in new SideHelper(SupportedSide).SingleSideIterator)
                {
                    // Only connected sides are put into pairing mode and polled; unconnected sides
                    // get no task.
                    if (_commServices?.GetCommMgr()?.GetAudiologyInstrumentConnected(side) != null)
                    {
                        GetInstrument(side).GetUsableFeatureCommandServices()?.FeatureCommandAgent.EnterBLEPairingMode(side, PairingModeDurationInMilliseconds);
                        _log.Info(string.Format(CultureInfo.InvariantCulture, "ACCESSORY PAIRING - Put {0} side into pairing mode.", side));
                        // The source cancels itself after the same 60 seconds as the pairing mode,
                        // and it is stored so SetInactive can end the poll early.
                        var cts = new CancellationTokenSource();
                        cts.CancelAfter(PairingModeDurationInMilliseconds);
                        var token = cts.Token;
                        _cancellationTokens.SetValue(side, cts);
                        // The token is also passed to StartNew, so a task cancelled before it
                        // begins running ends in the Canceled state without polling.
                        Task<PollAccessoryPairingManagerResult> pollingTask = Task.Factory.StartNew(
                            () =>
                            {
                                var result = PollPairingManager(token, side);
                                return new PollAccessoryPairingManagerResult(side, result, accessoryTypeString);
                            },
                            token);
                        _pollingThreads.SetValue(side, pollingTask);
                    }
                }

                // Task.WaitAll throws an AggregateException if any task faulted or was cancelled.
                // That lands in the catch below, which reports failure for the whole supported
                // side.
                Task.WaitAll(_pollingThreads.Where(x => x != null).ToArray());
                // Null entries for sides that were never started are left out.
                OnPollingCompleted(_pollingThreads.Where(x => x != null).ToList());
            }
            catch (Exception ex)
            {
                _log.Warn(string.Format(CultureInfo.InvariantCulture, "ACCESSORY PAIRING - Error attempting to pair accessory: {0} - {1}", 
                    ex.GetType().Name, ex.Message), ex);
                DisplayMessageOnPairingFailure(SupportedSide, accessoryTypeString);
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }

        /// <summary>
        /// Collects the sides whose polls found no new pairing, drops those explained by a replaced
        /// accessory, and shows one message for what is left. If any task was cancelled, nothing is
        /// shown.
        /// </summary>
        private void OnPollingCompleted(IEnumerable<Task<PollAccessoryPairingManagerResult>> pollingTasks)
        {
            if(pollingTasks.Any(x => x.Status == TaskStatus.Canceled))
            {
                return;
            }
            // Starts from no sides; each failing side is added, and HandleSpecialFailureCases may
            // remove it again.
            var failedPairingSide = new SideHelper(Side.None);


            foreach (var task in pollingTasks)
            {
                var result = task.Result;

                if (!result.Success)
                {
                    failedPairingSide.Add(result.SideThatWasChecked);
                    HandleSpecialFailureCases(failedPairingSide, result);
                }
            }

            // The accessory type is read from the first task. The tasks started in one attempt all
            // carry the same string, so any of them gives the same value. When no failed side is
            // left, no message is shown.
            DisplayMessageOnPairingFailure(failedPairingSide.Side, pollingTasks.First().Result.AccessoryType);
        }

        /// <summary>
        /// Removes a failed side when the failure matches a replacement of the same kind. For
        /// example, a "REMOTE_CONTROL" attempt on a side whose remote was replaced is not reported.
        /// A side with no supported instrument counts as not replaced.
        /// </summary>
        private void HandleSpecialFailureCases(SideHelper failedPairingSide, PollAccessoryPairingManagerResult result)
        {
            var remoteControlWasReplaced = SupportedInstruments[result.SideThatWasChecked]?.AccessoryPairingManager.CheckIfRemoteControlWasReplaced() ?? false;
            var streamingAccessoryWasReplaced = SupportedInstruments[result.SideThatWasChecked]?.AccessoryPairingManager.CheckIfStreamingAccessoryWasReplaced() ?? false;
            var oneOfTheRemotePairingsFailedBecauseOfReplacedRemote = (result.AccessoryType == RemoteControlIdentifier) && remoteControlWasReplaced;
            var oneOfTheStreamingPairingsFailedBecauseOfReplacedAccessories = (result.AccessoryType != RemoteControlIdentifier) && streamingAccessoryWasReplaced;
            var failedDueToReplacementWhichIsHandled =
                oneOfTheRemotePairingsFailedBecauseOfReplacedRemote || oneOfTheStreamingPairingsFailedBecauseOfReplacedAccessories;

            if (failedDueToReplacementWhichIsHandled)
            {
                failedPairingSide.Remove(result.SideThatWasChecked);
            }
        }

        /// <summary>
        /// Runs on a pool thread. A timer re-arms a flag every 5000 ms; the loop reads the aid's
        /// pairing memory and checks for a new pairing each time the flag is set, until a pairing
        /// is found or the token is cancelled.
        /// </summary>
        private bool PollPairingManager(CancellationToken ct, Side side)
        {
            var timer = new System.Timers.Timer(PairingManagerPollingInterval);
            var foundPairings = false;
            // Starts as true so the first read happens at once instead of after the first timer
            // interval.
            var canReadAgain = true;
            timer.Elapsed += (object sender, ElapsedEventArgs args) => { canReadAgain = true; };
            timer.Start();

            try
            {
                while (!foundPairings && !ct.IsCancellationRequested)
                {
                    if (canReadAgain)
                    {
                        _log.Info(string.Format(CultureInfo.InvariantCulture, "ACCESSORY PAIRING - Checking for new accessories on {0} side", side));
                        CommunicationsMgr.CurrentManagerInstance.ReadMemoryBlocksForBluetoothAccessoryPairing(side);
                        foundPairings = CheckForPairingSuccess(side);
                        canReadAgain = false;
                    }
                }

                // On cancellation one last check is made against the pairing manager, without a
                // new memory read, so a pairing from the last read still counts.
                if (ct.IsCancellationRequested && !foundPairings)
                {
                    foundPairings = CheckForPairingSuccess(side);
                }
            }
            catch (UndoException uex)
            {
                // An undo error is logged and treated as success, so that side is not reported as
                // a failed pairing.
                _log.Warn(string.Format(CultureInfo.InvariantCulture, "ACCESSORY PAIRING - Swallowing undo error polling pairing manager on {0} side - {1}:\n   {2}\n   {3}", side, uex.GetType().Name, uex.Message, uex.StackTrace), uex);
                foundPairings = true;

            }
            catch(Exception ex)
            {
                // Any other error ends the loop and returns the value found so far, which is false
                // unless a pairing had already been seen.
                _log.Warn(string.Format(CultureInfo.InvariantCulture, "ACCESSORY PAIRING - Error polling pairing manager on {0} side - {1}:\n   {2}\n   {3}", side, ex.GetType().Name, ex.Message, ex.StackTrace), ex);
            }

            return foundPairings;
        }

        /// <summary>
        /// Success means the side's pairing manager reports a new remote or a new streaming
        /// accessory. A side with no supported instrument always yields false.
        /// </summary>
        private bool CheckForPairingSuccess(Side side)
        {
            var pairingManager = SupportedInstruments[side]?.AccessoryPairingManager;

            return pairingManager != null && (pairingManager.CheckIfNewRemoteControlPaired() || pairingManager.CheckIfNewStreamingAccessoryPaired());
        }

        /// <summary>
        /// Side.None means nothing failed and no box is shown; any other value produces one warning
        /// with an OK button.
        /// </summary>
        private void DisplayMessageOnPairingFailure(Side failedPairingSide, string accessoryType)
        {
            if (failedPairingSide != Side.None)
            {
                SimpleCustomWpfMessageBox.ShowWithCustomButtons(
                    GetPairingErrorMessage(failedPairingSide, accessoryType),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.TitleWarning),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.ButtonOK),
                    true,
                    CustomMessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Picks the text for the failed side. It uses the both-aids message when the failure
        /// covers the whole supported side; otherwise it formats a one-side message with that
        /// side's initial.
        /// </summary>
        private string GetPairingErrorMessage(Side errorSide, string accessoryType)
        {
            // When only one side is supported, a failure on it also equals SupportedSide and so
            // gets the both-aids message.
            if (errorSide == SupportedSide)
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.CannotPairAccessoryWithBothAids);
            }
            else
            {
                string side = errorSide == Side.Right ? 
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.TitleRightInitial) : 
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.TitleLeftInitial);
                
                InspireStringEnums.InspireStringKeys error = InspireStringEnums.InspireStringKeys.CannotPairHearingAidWithAccessoryBothSides;
                
                // A remote failure on one side uses the one-aid message; any other accessory type
                // keeps the both-sides message. Both are formatted with the side initial.
                if(accessoryType == RemoteControlIdentifier)
                {
                    error = InspireStringEnums.InspireStringKeys.CannotPairAccessoryWithOneAid;
                }

                return string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(error), side);
            }
        }

        #endregion pairing

        #region unpairing

        /// <summary>
        /// Asks for confirmation, then unpairs the slot on each supported instrument. An undo error
        /// on one side is logged and skipped so the other side is still processed, and the finally
        /// block restores the cursor.
        /// </summary>
        private void AttemptToUnpairAccessory(object parameter)
        {
            ApplicationCursorManager.SetCursor(CursorType.Wait);

            try
            {
                // The parameter must be a boxed int slot index; anything else throws here, and
                // that exception is not caught in this method.
                int slotToUnpair = (int)parameter;

                if (SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.UnpairScanCompleteBody),
                    UITranslator.GetString(InspireStringEnums.InspireStringKeys.TitleWarning), MessageBoxButtons.OKCancel, 
                    CustomMessageBoxIcon.Exclamation).Equals(CustomMessageBoxResult.OK))
                {
                    foreach (var instrument in SupportedInstruments)
                    {
                        try
                        {
                            // Tracking runs before UnpairSlot, while the accessory is still
                            // recorded in the slot and can be read.
                            DataTrackAccessoryToBeUnpaired(instrument.Side, slotToUnpair);
                            instrument.AccessoryPairingManager.UnpairSlot(slotToUnpair);
                        }
                        catch (UndoException uex)
                        {
                            _log.Warn(string.Format(CultureInfo.InvariantCulture, "ACCESSORY PAIRING - Swallowing undo error deleting accessory on {0} side - {1}:\n   {2}\n   {3}", instrument.Side, uex.GetType().Name, uex.Message, uex.StackTrace), uex);
                        }
                    }
                }
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
            }
        }

        #endregion unpairing
        /// <summary>
        /// Immutable result from one side's poll: the side checked, whether a new pairing was
        /// found, and the accessory-type string from the command.
        /// </summary>
        private class PollAccessoryPairingManagerResult
        {
            public PollAccessoryPairingManagerResult(Side checkedSide, bool success, string accessoryType)
            {
                SideThatWasChecked = checkedSide;
                Success = success;
                AccessoryType = accessoryType;
            }

            public Side SideThatWasChecked { get; }
            public bool Success { get; }
            public string AccessoryType { get; }
        }

        #region Tracking Data
        /// <summary>
        /// Records a pairing only when the slot now holds a remote; None is not tracked. The side
        /// is expected to have a supported instrument.
        /// </summary>
        private void DataTrackRemotePaired(Side side, int slotIndex)
        {
            var acc = SupportedInstruments[side].AccessoryPairingManager.GetPairedRemoteForSlot(slotIndex);

            if (acc != BluetoothRemoteAccessory.None)
            {
                TrackData.TrackAccessoryPaired(side.ToString(), acc.ToString());
            }
        }

        private void DataTrackAccessoryPaired(Side side, int slotIndex)
        {
            var acc = SupportedInstruments[side].AccessoryPairingManager.GetPairedAccessoryForSlot(slotIndex);

            if (acc != StreamingAccessory.None)
            {
                TrackData.TrackAccessoryPaired(side.ToString(), acc.ToString());
            }
        }

        /// <summary>
        /// Reads the slot before it is unpaired and records a deletion only when it holds a
        /// streaming accessory.
        /// </summary>
        private void DataTrackAccessoryToBeUnpaired(Side side, int slotIndex)
        {
            var acc = SupportedInstruments[side].AccessoryPairingManager.GetPairedAccessoryForSlot(slotIndex);

            if (acc != StreamingAccessory.None)
            {
                TrackData.TrackAccessoryDeleted(side.ToString(), acc.ToString());
            }
        }
        #endregion
    }
}
