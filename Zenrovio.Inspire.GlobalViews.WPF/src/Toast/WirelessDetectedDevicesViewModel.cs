/*
 * Maintains the communications view's list of wirelessly detected aids, plus the
 * MotivateDevicesDetected list. It drives discovery through the wireless programmer service and
 * folds the results back into ordering, pairing and selection. Results enter through
 * UpdateDetectedDevices and AddOrUpdateWirelessData, and new aids are placed by
 * AddWirelessDeviceDetected, which pairs mutual opposite-side partners and orders the rest by
 * signal strength. OnDiscoveryComplete then prunes aids not seen in the round. Tone presentation
 * and side reset both set WaitingOnCallBack, which mirrors into ActiveDiscoveryInProgress and
 * blocks new discovery until the matching service event clears it. Fitting start, termination and
 * connection-status callbacks keep a per-side record of the fitted aids and trim the list to them.
 */
using Zenrovio.DataTracking;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
	public class WirelessDetectedDevicesViewModel : DetectedDevicesViewModelBase
	{
		/// <summary>
		/// Supplies IgnoreSerialNumberList, whose serial numbers UpdateDetectedDevices skips.
		/// </summary>
		private readonly WirelessAccessUserPreferencesFacade _UserPreference = new WirelessAccessUserPreferencesFacade();
		private bool _IsLocatingWirelessDevice;
		private bool _IsAssigningSideToDevice;
		private bool _activeDiscoveryInProgress;
		/// <summary>
		/// Backs WaitingOnCallBack; true while a tone or side-reset request is waiting for its
		/// completion event.
		/// </summary>
		private bool _WaitingOnCallBack;
		/// <summary>
		/// Left/right slots holding the aid being fitted on each side. OnFittingStarted fills them
		/// and OnFittingTerminated clears them per side; a null slot makes
		/// UpdateInstrumentConnectionStatus ignore that side.
		/// </summary>
		private readonly GenericPair<IDetectedAid> _DetectedAidsInFitting = new GenericPair<IDetectedAid>(null, null);
		/// <summary>
		/// Null until IsAutoDiscovery is first read, then holds the cached preference value for the
		/// life of this instance.
		/// </summary>
		private bool? _IsAutoDiscovery;
		/// <summary>
		/// Last state seen by UpdateProgrammerConnected, so that only transitions trigger work.
		/// </summary>
		private bool _isProgrammerConnected;

        /// <summary>
        /// Subscribes to the service's tone and side-reset completion events and to user preference
        /// changes.
        /// </summary>
        public WirelessDetectedDevicesViewModel(CommunicationsViewModel commViewModel, ICommunicationsServiceProvider service,
            ICommuncationsFittingProxy fittingProxy)
            : base(commViewModel, service, fittingProxy)
        {            
            // These completion handlers re-enable the per-aid actions and clear the
            // WaitingOnCallBack flag that PresentTone and ResetAidSide set.
            service.GetInterface<IWirelessProgrammerServices>().WirelessPresentToneCompleteEvent +=
                CommunicationsViewModel_WirelessPresentToneCompleteEvent;
            service.GetInterface<IWirelessProgrammerServices>().WirelessResetAidSideComplete +=
                CommunicationsViewModel_WirelessResetAidSideComplete;
            UserPreferencesManagerProxy.Manager.UserPreferenceChanged += Manager_UserPreferenceChanged;
        }

        private void Manager_UserPreferenceChanged(UserPreference changedPreference)
        {
            // A change to this preference requests an active discovery so the list is rebuilt
            // under the new setting; CanStartDiscovery can still skip it.
            if (changedPreference == UserPreference.DisableMixedIncompatibleConnections)
            {
                this.StartWirelessDiscovery(false);
            }
        }

        #region Programmer Access

        /// <summary>
        ///  Called on show comm view. Won't start discovery if already in progress.
        /// </summary>
        public override void OnShowCommunicationsView()
        {
            // Discovery is only attempted while the programmer reports Ready; in any other state
            // showing the view does nothing.
            if (CommViewModel.GetProgrammerStatus(this) != InspireProgrammerStatus.Ready)
            {
                return;
            }
            StartWirelessDiscovery(false);
        }

        /// <summary>
        ///  Stops discovery
        /// </summary>
        internal override void OnHideCommunicationsView()
        {
            StopWirelessDiscovery();
        }

        /// <summary>
        /// Starts the wireless discovery.
        /// </summary>
        public void StartWirelessDiscovery(bool isPassive)
        {
            // CanStartDiscovery is false during an active discovery or an outstanding tone/reset
            // callback (both show in ActiveDiscoveryInProgress). It is also false with two aids in
            // fitting, or when the programmer is not Ready.
            if (!CanStartDiscovery)
            {
                LogDebugInfo("Skipping discovery because it's not currently allowed");
                return;
            }
            LogDebugInfo(String.Format(CultureInfo.CurrentCulture, "Starting wireless discovery.  Auto discovery is {0}.", IsAutoDiscovery));
            // The BLE reminder cycle runs only for an active, non-passive discovery.
            if (ProgrammerType.IsBLEProgrammer() && !isPassive)
            {
                CommViewModel.BeginBluetoothReminderTimerCycle();
            }
         
            // Only an active discovery sets ActiveDiscoveryInProgress, so a passive one does not
            // block a later call. Clearing WasDiscoveredMostRecent lets OnDiscoveryComplete tell
            // which aids reappear, and tones stay off until a completion handler turns them back
            // on.
            if (!isPassive)
            {
                // reset the discovery and tone state of the known devices
                ActiveDiscoveryInProgress = true;
                // ToList snapshots both lists before the flags are changed.
                foreach (var device in DevicesDetected.Concat(MotivateDevicesDetected).ToList())
                {
                    device.WasDiscoveredMostRecent = false;
                    device.CanPresentTone = false;
                }
            }

            if (CommViewModel.GetProgrammerStatus(this) == InspireProgrammerStatus.Ready)
            {
                // Timeout alerts are requested only when the toast popup cannot be shown.
                var showTimeoutAlert = !CommViewModel.CommunicationsStatusViewModel.CanShowToastPopup;
                CommService.GetInterface<IWirelessProgrammerServices>().StartWirelessDiscovery(isPassive, showTimeoutAlert);
            }
        }

        /// <summary>
        /// Stops the wireless discovery.
        /// </summary>
        public void StopWirelessDiscovery()
        {
            LogDebugInfo("Stopping wireless discovery.");
            // This does not touch ActiveDiscoveryInProgress; the completion handlers and the
            // WaitingOnCallBack setter clear it.
            CommService.GetInterface<IWirelessProgrammerServices>().StopWirelessDiscovery();
        }

        /// <summary>
        /// Prunes the aids missed by the round that just ended. Wired aids and aids whose fitting
        /// has started are never removed, and motivator entries count as missed when they are not
        /// flagged as seen.
        /// </summary>
        private void OnDiscoveryComplete(bool discoveryWasInterrupted)
        {
            LogDebugInfo("OnDiscoveryComplete().");
            var aidsToRemove = DevicesDetected.Where(aid => !aid.IsWired && !aid.WasDiscoveredMostRecent && !aid.WasFittingStarted)
                .Concat(MotivateDevicesDetected.Where(device => !device.WasDiscoveredMostRecent)).ToList();

            if (!discoveryWasInterrupted) // aids aren't found when discovery is interrupted
            {
                foreach (var aid in aidsToRemove) // pairs that weren't found in last discovery
                {
                    LogDebugInfo("Removing aid: " + aid?.SerialNumber);
                    var devicesPaired = aid;
                    // If a removed aid's partner is still listed, the partner is unpaired and its
                    // SignalStrengthPaired is reset to -1, so it is no longer ranked as half of a
                    // pair.
                    if (!devicesPaired.IsPiccoloAid && DevicesDetected.Any(aid => devicesPaired.WantsToPairWith(aid)))
                    {
                        var devicePairedPartner = DevicesDetected.First(aid => devicesPaired.WantsToPairWith(aid));
                        devicePairedPartner.IsPaired = false;
                        ResetPairedSignalStrength(devicePairedPartner);
                    }
                    // The aid is deselected without a dialog before it leaves the list.
                    aid.SetIsSelected(false, false);
                    // Entries flagged IsPiccoloAid clear the whole motivator list instead. That
                    // list holds at most one item, because AddWirelessDeviceDetected only adds to
                    // it when it is empty.
                    if (!devicesPaired.IsPiccoloAid)
                    {
                        DevicesDetected.Remove(aid);
                    }
                    else
                    {
                        MotivateDevicesDetected.Clear();
                    }
                }
            }
            // This also runs after an interrupted round, so every entry starts the next round
            // unseen.
            foreach (var device in DevicesDetected.Concat(MotivateDevicesDetected).ToList())
            {
                device.WasDiscoveredMostRecent = false;
            }
        }

        /// <summary>
        /// Completion of a user-started discovery: tones become available, missing aids are pruned,
        /// and the get-started view state is refreshed.
        /// </summary>
        public override void UpdateManualDiscoveryComplete(bool discoveryWasInterrupted)
        {
            foreach (var aid in DevicesDetected)
            {
                aid.CanPresentTone = true;
            }
            OnDiscoveryComplete(discoveryWasInterrupted);
            CommViewModel.FireUpdateGetStartedViewState(false);
            // Must be cleared before the passive restart below, because CanStartDiscovery refuses
            // to start while this is true.
            ActiveDiscoveryInProgress = false;
            // restart auto discovery when aids are suspended
            if (!discoveryWasInterrupted && !CommunicationsMgr.IsLiveFittingActiveForEitherSideOnAnyManager())
            {
                StartWirelessDiscovery(true); // is a passive discovery
            }
        }

        /// <summary>
        /// Same as the manual completion, but with no view refresh and no passive restart.
        /// </summary>
        public override void UpdateCallForAllAidsDiscoveryComplete(bool discoveryWasInterrupted)
        {
            foreach (var aid in DevicesDetected)
            {
                aid.CanPresentTone = true;
            }
            OnDiscoveryComplete(discoveryWasInterrupted);
            ActiveDiscoveryInProgress = false;
        }

        /// <summary>
        /// Only clears the active flag; no pruning happens when discovery is switched off.
        /// </summary>
        public override void UpdateDiscoveryOff(bool discoveryWasInterrupted)
        {
            ActiveDiscoveryInProgress = false;
        }

        public override void UpdateDetectedDevices(List<WirelessAidDiscoveryInfo> discoveryResults)
        {
            // Each result is classified in this order: null, Piccolo, side None, ignored serial,
            // and otherwise added or updated.
            foreach (var discoveryInfo in discoveryResults)
            {
                if (discoveryInfo == null)
                {
                    LogDebugInfo("Skipping aid because discovery is null.");
                }
                else if (discoveryInfo.GetIsPiccoloAid())
                {
                    LogDebugInfo("Piccolo aid " + discoveryInfo.ConnectionAddress + " detected.");
                    AddOrUpdateWirelessData(discoveryInfo);
                }
                else if (discoveryInfo.Side == Side.None)
                {
                    // this check needs to go after the check for whether or not this is a piccolo           
                    LogDebugInfo("Skipping aid " + discoveryInfo.SerialNumber + " because side is None so discovery info is invalid.");
                }
                else if (_UserPreference.IgnoreSerialNumberList.Contains(discoveryInfo.SerialNumber))
                {
                    LogDebugInfo("Skipping aid " + discoveryInfo.SerialNumber + " because it is in the skip serial numbers list.");
                }
                else
                {
                    LogDebugInfo("Adding or updating aid " + discoveryInfo.SerialNumber);
                    AddOrUpdateWirelessData(discoveryInfo);
                }
            }
            // The count includes null and skipped entries, so the view refresh fires for any
            // non-empty batch.
            if (discoveryResults.Count > 0)
            {
                CommViewModel.FireUpdateGetStartedViewState(false);
            }
        }


        private void AddOrUpdateWirelessData(WirelessAidDiscoveryInfo discovery)
        {
            // Existing entries are matched by node address, and every match is updated, not just
            // the first.
            var matchingAids = DevicesDetected
                .Where(a => CommunicationsViewModel.AreAddressesSame(a.InstrumentNodeAddress, discovery.NodeAddress)).ToList();
            // A motivator not yet seen this round is treated as the match for a Piccolo result, so
            // it is updated rather than created again.
            if (discovery.GetIsPiccoloAid() && MotivateDevicesDetected.FirstOrDefault() is var device && device != null && !device.WasDiscoveredMostRecent)
            {
                matchingAids.Add(device);
            }

            // This check runs after matching, so an invalid BLE address leaves existing entries
            // unchanged and adds nothing.
            if (ProgrammerType.IsBLEProgrammer() && !BleAddressHelper.IsBleAddressValid(discovery.ConnectionAddress)) // BLE always needs a valid connection address
            {
                return;
            }
            if (matchingAids.Count > 0)
            {
                foreach (var aid in matchingAids)
                {
                    aid.UpdateWirelessDiscovery(discovery);

                    var partner = GetPairedAid(aid);
                    if (partner != null)
                    {
                        if (aid.Side == partner.Side)
                        {
                            // This side of the aid has been reset and paired partner does not know yet so unpair and
                            // notify ui so both sides are not incorrectly shown checked and filled in.
                            aid.IsPaired = false;
                            partner.IsPaired = false;
                            // Passing null raises a change notification for all properties.
                            OnPropertyChanged(null);
                        }
                        else
                        {
                            // The partner mirrors whether this aid's fitting has started.
                            partner.IsPairInFitting = aid.WasFittingStarted;
                            if (aid.IsPaired && partner.IsPaired)
                            {
                                // Shared strength is set only when both sides already consider
                                // themselves paired.
                                SetPairedSignalStrength(aid, partner);
                            }
                        }
                    }
                }
            }
            else
            {
                // No listed aid matched, so a new entry is created.
                AddWirelessDeviceDetected(discovery);
            }

            // Both CommViewModel's current detected-devices view model, when set, and this
            // instance are refreshed.
            if (CommViewModel.DetectedDevicesViewModel != null)
            {
                CommViewModel.DetectedDevicesViewModel.ForcePropertyChange();
            }

            ForcePropertyChange();
        }

        private void AddWirelessDeviceDetected(WirelessAidDiscoveryInfo discovery)
        {
            // The out values are unused; only whether CommViewModel reports a matching aid for
            // this node address decides the early return.
            if (CommViewModel.CheckForMatchingAid(
                discovery.NodeAddress,
                out WiredDetectedDevicesViewModel matchingWVm,
                out IDetectedAid matchingWAid))
            {
                return; // If we found an aid, the chances are we've called this by mistake
            }

            var device = new WirelessDetectedAid(discovery, this, CommService, _FittingProxy);

            // Motivator entries get no selection handler and keep their default tone and reset
            // flags.
            if (!device.IsPiccoloAid)
            {
                device.IsSelectedChanged += DeviceDetected_IsSelectedChanged;
                // During an active discovery a new aid cannot present a tone yet; the
                // discovery-complete handlers set CanPresentTone back to true.
                if (ActiveDiscoveryInProgress)
                {
                    device.CanPresentTone = false;
                    device.CanResetSide = true;
                }
            }

            AddWirelessDeviceDetected(device);
        }

        /// <summary>
        /// Inserts an aid that is not currently in DevicesDetected; callers remove it first or
        /// check Contains. A mutual opposite-side partner puts the pair side by side, a lone aid
        /// goes into signal-strength order, and Piccolo devices go to the motivator list. Callers
        /// include discovery, fitting start, connection recovery, side reset and refresh.
        /// </summary>
        private void AddWirelessDeviceDetected(IDetectedAid device)
        {
            IDetectedAid devicePair = null;

            if (!device.IsPiccoloAid)
            {
                // Pairing needs mutual WantsToPairWith and opposite sides; the first such listed
                // aid is taken.
                devicePair = DevicesDetected.FirstOrDefault(aid => aid.WantsToPairWith(device) && device.WantsToPairWith(aid) && aid.Side != device.Side);
            }

            if (devicePair != null) // if there is another on that wants to pair then update both
            {
                // Partners that fail the cross-pairing check are not marked paired, but are still
                // placed next to each other below.
                if (GetCrosPairingIncompatibilityReason(device, devicePair) == CrosPairingIncompatibilityReason.Compatible)
                {
                    device.IsPaired = true;
                    devicePair.IsPaired = true;
                    device.IsPairInFitting = devicePair.WasFittingStarted;
                }

                // When the new device is stronger than its partner, it takes a ranked slot and the
                // partner is pulled in next to it.
                if (device.SignalStrength > devicePair.SignalStrength)
                {
                    // Unlike the lone-aid branch this starts at 0, so with no weaker wireless
                    // entry the device goes to the top.
                    var newPosition = 0;
                    for (var i = 0; i < DevicesDetected.Count; i++)
                    {
                        // Wired entries are skipped; the first wireless entry with a lower
                        // SignalStrengthPaired gives the slot.
                        if (!DevicesDetected[i].IsWired && device.SignalStrengthPaired > DevicesDetected[i].SignalStrengthPaired)
                        {
                            newPosition = i;
                            break;
                        }
                    }

                    // Use better signalStrengthPaired
                    devicePair.SignalStrengthPaired = device.SignalStrength;

                    // move the better aid up
                    DevicesDetected.Insert(newPosition, device);

                    // The partner is re-inserted relative to newPosition. A right partner goes one
                    // slot after it; a left partner goes at it, which pushes the device down,
                    // giving left-then-right order.
                    var removeAndReplaceIndex = devicePair.Side == Side.Right ? newPosition + 1 : newPosition;
                    DevicesDetected.Remove(devicePair);
                    DevicesDetected.Insert(removeAndReplaceIndex, devicePair);
                }
                else
                {
                    // Use better signalStrengthPaired
                    device.SignalStrengthPaired = devicePair.SignalStrength;

                    // move the better aid up
                    var devicePairIndex = device.Side == Side.Right ? DevicesDetected.IndexOf(devicePair) + 1 : DevicesDetected.IndexOf(devicePair);

                    DevicesDetected.Insert(devicePairIndex, device);
                }

                // retain user's selection when switching
                device.SetIsSelected(device.IsSelected || devicePair.IsSelected, showDialog: false);
            }
            else if (device.IsPiccoloAid)
            {
                // Only one motivator is kept: an existing one is refreshed, or else the incoming
                // device becomes it.
                var motivator = MotivateDevicesDetected.FirstOrDefault() ?? device;
                motivator.LastDetected = DateTime.Now; // Always update the LastDetected time
                motivator.WasDiscoveredMostRecent = true;
                if (!MotivateDevicesDetected.Any())
                {
                    MotivateDevicesDetected.Add(motivator);
                }
            }
            else
            {
                // A lone aid goes before the first weaker wireless entry. For example, with paired
                // strengths [wired, 80, 50], a 60 lands at index 2, while a 40 leaves -1 and is
                // appended.
                var newPosition = -1;
                for (var i = 0; i < DevicesDetected.Count; i++)
                {
                    if (!DevicesDetected[i].IsWired && device.SignalStrengthPaired > DevicesDetected[i].SignalStrengthPaired)
                    {
                        newPosition = i;
                        break;
                    }
                }

                newPosition = newPosition == -1 ? DevicesDetected.Count : newPosition;
                DevicesDetected.Insert(newPosition, device);
            }

            CommViewModel.UpdateGetStartedViewBecauseDeviceDetected(this);

            // Benchmark runs auto-select a recognised device and, when configured, start
            // connecting once the list holds the expected number of aids.
            if (BenchmarkController.CheckRunBenchmarks() && BenchmarkController.IsValidWirelessDevice(device.ProgrammerType, device.SerialNumber))
            {
                ((WirelessDetectedAid)device).SetIsSelected(true, showDialog: false);
                if (BenchmarkController.AutomaticallyLaunchToQuickFit()
                    && DevicesDetected.Count == BenchmarkController.NumAids)
                {
                    CommViewModel.ConnectionTaskViewModel.ConnectionTaskStartCommand.Execute(null);
                }
            }
            FireOnDeviceAdded();
        }

        /// <summary>
        /// Both partners get the larger SignalStrength (40 and 70 both become 70), so the pair
        /// ranks as one entry.
        /// </summary>
        private static void SetPairedSignalStrength(IDetectedAid aid1, IDetectedAid aid2)
        {
            var bestSignal = aid1.SignalStrength > aid2.SignalStrength ? aid1.SignalStrength : aid2.SignalStrength;

            aid1.SignalStrengthPaired = bestSignal;
            aid2.SignalStrengthPaired = bestSignal;
        }

        private static void ResetPairedSignalStrength(IDetectedAid aid)
        {
            // -1 marks that no paired strength applies.
            aid.SignalStrengthPaired = -1;
        }

        /// <summary>
        /// The order of steps matters. Missing aids are added and selected, then selected aids on
        /// included sides are marked and recorded per side. Next, non-fitting wireless entries and
        /// all motivators are dropped and dangling pairs cleared, and only then is the base class
        /// called.
        /// </summary>
        internal override void OnFittingStarted(GenericPair<IDetectedAid> detectedAids)
        {
            // An aid absent from the list, for example one pruned earlier, is put back and
            // selected so it passes the selection check below.
            foreach (var side in detectedAids.NonDefaultSide.GetSingleSideIterator())
            {
                var aid = detectedAids.GetValue(side);
                if (!DevicesDetected.Contains(aid))
                {
                    AddWirelessDeviceDetected(aid);
                    aid.SetIsSelected(true, showDialog: false);
                }
            }

            // Get aids we are fitting
            foreach (var aid in DevicesDetected)
            {
                if (aid.IsSelected && detectedAids.NonDefaultSide.IsSideIncluded(aid.Side))
                {
                    aid.WasFittingStarted = true;
                    IDetectedAid aidPair = GetPairedAid(aid);
                    if (aidPair != null)
                    {
                        aidPair.IsPairInFitting = true;
                    }

                    _DetectedAidsInFitting.SetValue(aid.Side, aid);
                }
            }

            // Remove aids that aren't being fit            
            foreach (var aid in DevicesDetected.Where(aid => !aid.IsWired && !aid.WasFittingStarted).ToList())
            {
                DevicesDetected.Remove(aid);
            }

            MotivateDevicesDetected.Clear();

            // Remove pairs that aren't in fitting
            foreach (var aid in DevicesDetected)
            {
                // An aid whose partner was removed above loses its pairing.
                if (aid.IsPaired && !DevicesDetected.Any(p => aid.WantsToPairWith(p)))
                {
                    aid.IsPaired = false;
                }
            }
            OnPropertyChanged(null);

            base.OnFittingStarted(detectedAids); // must be after we re-populate DetectedAidsInFitting
        }

        /// <summary>
        /// Clears this side's fitting slot, plus the fitting flags of aids on that side and of
        /// their partners.
        /// </summary>
        internal override void OnFittingTerminated(Side side)
        {
            _DetectedAidsInFitting.SetValue(side, null);
            foreach (var aid in DevicesDetected)
            {
                if (aid.Side == side)
                {
                    aid.WasFittingStarted = false;
                    IDetectedAid aidPair = GetPairedAid(aid);
                    if (aidPair != null)
                    {
                        aidPair.IsPairInFitting = false;
                    }
                }
            }
            base.OnFittingTerminated(side);
        }

        public override void UpdateInstrumentConnectionStatus(
            Side side,
            InstrumentConnectionStatus instrumentConnectionStatus,
            string serialNumber)
        {
            LogDebugInfo(String.Format(CultureInfo.InvariantCulture, "Wireless UpdateInstrumentConnectionStatus side={0}; instrumentConnectionStatus={1}.",
                    Enum.GetName(typeof (Side), side), instrumentConnectionStatus));
            IDetectedAid aid = _DetectedAidsInFitting.GetValue(side);
            if (aid == null)
            {
                return; // If we weren't fitting a device on this side, ignore the callback
            }
            // Only a non-connected status for an aid already in fitting counts as lost. The aid is
            // then deselected, its partner unpaired, the motivators cleared and the aid removed.
            if (instrumentConnectionStatus != InstrumentConnectionStatus.Connected && aid.IsAlreadyInFitting)
            {
                // lost connection
                aid.SetIsSelected(false, showDialog: false);
                if (aid.IsPaired)
                {
                    // Unpair aid's pair.
                    IDetectedAid pairAid = DevicesDetected.FirstOrDefault(
                        d => d.IsPaired && d.WantsToPairWith(aid));
                    if (pairAid != null)
                    {
                        pairAid.IsPaired = false;
                    }
                }
                MotivateDevicesDetected.Clear();
                DevicesDetected.Remove(aid);
            }
            else
            {
                // Just in case we lost track of this device, add it back in
                if (!DevicesDetected.Contains(aid) && aid.SerialNumber == serialNumber)
                {
                    AddWirelessDeviceDetected(aid);
                    aid.SetIsSelected(true, showDialog: false);
                }
            }
        }

        /// <summary>
        /// Starts a side reset for one aid; while IsAssigningSideToDevice is true further requests
        /// are ignored. Discovery is stopped, WaitingOnCallBack is set (which sets
        /// ActiveDiscoveryInProgress), and tone and reset actions stay disabled for every aid until
        /// the completion event restores them.
        /// </summary>
        public void ResetAidSide(WirelessDetectedAid aidToReset, Side side)
        {
            if (IsAssigningSideToDevice)
            {
                return;
            }
            LogDebugInfo("Resetting wireless aid side...");
            StopWirelessDiscovery();
            WaitingOnCallBack = true;
            foreach (var aid in DevicesDetected)
            {
                aid.CanPresentTone = false;
                aid.CanResetSide = false;
            }
            IsAssigningSideToDevice = true;
            CommService.GetInterface<IWirelessProgrammerServices>().StartResetWirelessAidSide(aidToReset.WirelessDiscovery, side, aidToReset.InstrumentAddress);
        }

        /// <summary>
        /// Returns a partner only when aid is paired and not a Piccolo, and a listed aid is also
        /// paired with mutual WantsToPairWith; sides are not compared.
        /// </summary>
        private IDetectedAid GetPairedAid(IDetectedAid aid)
        {
            if (!aid.IsPaired || aid.IsPiccoloAid) return null;
            var pair = DevicesDetected.FirstOrDefault(d => d.IsPaired && aid.WantsToPairWith(d) && d.WantsToPairWith(aid));
            return pair;
        }

        /// <summary>
        /// Handles each side-reset completion, matching the aid by InstrumentAddress. For a paired
        /// aid this runs twice: the first call flags the reset aid and requests its partner's reset
        /// to the other side. The second call, for the partner, sees that flag, re-enables actions,
        /// removes both aids and restarts active discovery to find them again. An unpaired aid
        /// finishes in one call with a passive restart.
        /// </summary>
        private void CommunicationsViewModel_WirelessResetAidSideComplete(string InstrumentAddress, bool Success)
        {
            LogDebugInfo("ResetAidSideCallBack begin.");
            IsAssigningSideToDevice = false;
            // WirelessDetectedDevicesViewModel was calling aid.NodeAddress, but it's null for BLE
            var aidThatWasReset = (WirelessDetectedAid)DevicesDetected.FirstOrDefault(d => d.InstrumentAddress == InstrumentAddress);
            if (aidThatWasReset != null)
            {
                LogDebugInfo(string.Format(CultureInfo.InvariantCulture, "Switching aid side {0} to {1} {2}",
                aidThatWasReset.Side.GetOppositeSide().GetSideString(false), aidThatWasReset.Side.GetSideString(false), Success ? "succeeded" : "failed"));

                var pairedAid = (WirelessDetectedAid)GetPairedAid(aidThatWasReset);

                if (pairedAid != null)
                {
                    //reseting partner of the already reset aid
                    if (pairedAid.ResetAidSideForPair)
                    {
                        foreach (var aid in DevicesDetected)
                        {
                            aid.CanPresentTone = true;
                            aid.CanResetSide = true;
                        }
                        aidThatWasReset.ResetAidSideForPair = false;
                        pairedAid.ResetAidSideForPair = false;
                        OnSelectedDevicesChanged();
                        // Must come before StartWirelessDiscovery, because clearing it clears
                        // ActiveDiscoveryInProgress, which CanStartDiscovery requires.
                        WaitingOnCallBack = false;
                        DevicesDetected.Remove(pairedAid);
                        DevicesDetected.Remove(aidThatWasReset);
                        this.StartWirelessDiscovery(false);

                        TrackData.TrackAidSideSwitched(aidThatWasReset.Side.GetSideString(false), pairedAid.Side.GetSideString(false), binauralswap: true);
                    }
                    else
                    {
                        LogDebugInfo("ResetAidSideCallBack: Switching the other side.");
                        // Marks this aid so that the partner's completion is recognised as the
                        // second half of the swap.
                        aidThatWasReset.ResetAidSideForPair = true;
                        CommService.GetInterface<IWirelessProgrammerServices>().StartResetWirelessAidSide(pairedAid.WirelessDiscovery, pairedAid.Side.OtherSide(), pairedAid.InstrumentAddress);
                    }
                }
                else
                {
                    TrackData.TrackAidSideSwitched(aidThatWasReset.Side.GetSideString(false), aidThatWasReset.Side.GetOppositeSide().GetSideString(false), binauralswap: false);
                    foreach (var aid in DevicesDetected)
                    {
                        aid.CanPresentTone = true;
                        aid.CanResetSide = true;
                    }
                    OnSelectedDevicesChanged();
                    // Cleared first so that the passive restart is allowed.
                    WaitingOnCallBack = false;
                    StartWirelessDiscovery(true);
                }

                if (Success)
                {
                    // The side flips only when the device reported success.
                    aidThatWasReset.Side = DetectedDevicesViewModelBase.GetOppositeSide(aidThatWasReset.Side);
                }

                // After a flip, an unpaired opposite-side aid may now match this one. Both are
                // removed and re-added so AddWirelessDeviceDetected pairs and orders them.
                IDetectedAid devicePair = DevicesDetected.FirstOrDefault(current => !current.IsPaired && current.WantsToPairWith(aidThatWasReset) && aidThatWasReset.WantsToPairWith(current) && current.Side != aidThatWasReset.Side);
                if (devicePair != null) // if there is another on that wants to pair then update both
                {
                    // replace portion of AddWirelessDeviceDetected function for aids
                    DevicesDetected.Remove(aidThatWasReset);
                    DevicesDetected.Remove(devicePair);
                    AddWirelessDeviceDetected(aidThatWasReset);
                    AddWirelessDeviceDetected(devicePair);
                }
            }
            // Runs even when no listed aid matched the address.
            CommViewModel.ConnectionTaskViewModel.FireUIEvents_EnabledStates();
        }

        /// <summary>
        /// Plays a locating tone on one aid. Discovery stops, and every aid's tone and reset
        /// actions stay disabled until WirelessPresentToneCompleteEvent; the returned handle is
        /// what CancelPresentTone takes.
        /// </summary>
        public IAsyncResult PresentTone(WirelessAidDiscoveryInfo discovery, int additionalLevel, Audiogram audiogram)
        {
            LogDebugInfo("PresentTone");
            StopWirelessDiscovery();
            WaitingOnCallBack = true;
            foreach (var aid in DevicesDetected)
            {
                aid.CanPresentTone = false;
                aid.CanResetSide = false;
            }
            IsLocatingWirelessDevice = true;

            // The timing and count arguments are fixed here; the caller supplies only the extra
            // level and the audiogram.
            return CommService.GetInterface<IWirelessProgrammerServices>().PresentTone(discovery, TimeSpan.FromMilliseconds(500), TimeSpan.FromSeconds(1), 6, additionalLevel, 3000, audiogram, null);
        }

        /// <summary>
        /// The aid whose IsPresentTonePlaying is true is told the tone ended. Actions are
        /// re-enabled and WaitingOnCallBack cleared whether or not the tone succeeded.
        /// </summary>
        private void CommunicationsViewModel_WirelessPresentToneCompleteEvent(bool Success)
        {
            LogDebugInfo("PresentToneCallbackEvent");
            IsLocatingWirelessDevice = false;
            var detectedAid = DevicesDetected.FirstOrDefault(d => d.IsPresentTonePlaying);
            if (detectedAid != null)
            {
                detectedAid.OnPresentToneComplete();
            }
            foreach (var aid in DevicesDetected)
            {
                aid.CanPresentTone = true;
                aid.CanResetSide = true;
            }
            WaitingOnCallBack = false;
            if (Success)
            {
                // On success, passive discovery resumes only when the toast popup cannot show and
                // the comm manager's ignore flag is not set. The flag is reset after this one
                // check, and only on success.
                var restartDiscovery = !CommViewModel.CommunicationsStatusViewModel.CanShowToastPopup;
                var ignoreRestart = CommService.GetCommMgr().IgnoreRestartingDiscoveryAfterStopDetectAidTone;
                if (restartDiscovery && !ignoreRestart)
                {
                    StartWirelessDiscovery(true);
                }
                // Only ignore for one restart attempt
                CommService.GetCommMgr().IgnoreRestartingDiscoveryAfterStopDetectAidTone = false;
            }
        }

        internal void CancelPresentTone(IAsyncResult task, WirelessAidDiscoveryInfo discovery)
        {
            CommService.GetInterface<IWirelessProgrammerServices>().CancelPresentTone(task, discovery);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Enforces selection rules when an aid's IsSelected changes. In diagnostics mode only one
        /// aid may be selected. Otherwise the new aid's partner is selected silently and any other
        /// selected aid that conflicts is deselected with its partner; the base handler always runs
        /// last.
        /// </summary>
        protected override void DeviceDetected_IsSelectedChanged(object sender, DetectedAidIsSelectedEventArgs e)
        {
            if (!(sender is IDetectedAid newSelected))
            {
                return;
            }
            if (IsDiagnostics)
            {
                if (newSelected.IsSelected)
                {
                    foreach (var detectedDevice in DevicesDetected)
                    {
                        // Aids are compared by InstrumentAddress, so only one address stays
                        // selected.
                        if (detectedDevice.InstrumentAddress != newSelected.InstrumentAddress)
                        {
                            detectedDevice.SetIsSelected(false, false);
                        }
                    }
                }
            }
            else
            {
                if (newSelected.IsSelected)
                {
                    var bluetoothAid = false;
                    IDetectedAid aidPair = null;
                    // The first listed aid the new one wants to pair with is taken as its partner.
                    if (newSelected.IsPaired && DevicesDetected.Any(a => newSelected.WantsToPairWith(a)))
                    {
                        aidPair = DevicesDetected.First(a => newSelected.WantsToPairWith(a));
                        // By default update the paired aid at the same time to avoid unexpected behavior
                        aidPair.SetSelectedNoEvents(true);
                        // With a Piccolo partner, every other selected aid except that partner is
                        // dropped below.
                        if (aidPair.IsPiccoloAid)
                        {
                            bluetoothAid = true;
                        }
                    }

                    foreach (var aid in DevicesDetected)
                    {
                        // We don't want to deselect our partner aid if it was automatically set selected
                        if (aid != newSelected && aid.IsSelected)
                        {
                            // Conflict checks run in order and the first hit deselects: Piccolo
                            // partner present, same side, wired versus wireless, binaural
                            // incompatibility, then frequency band.
                            if (bluetoothAid && aid != aidPair)
                            {
                                DeselectAidAndPairedAid(aid);
                            }
                            else if (aid.Side == newSelected.Side)
                            {
                                // only aids of opposite sides can be selected
                                DeselectAidAndPairedAid(aid);
                            }
                            else if (aid.IsWired != newSelected.IsWired)
                            {
                                DeselectAidAndPairedAid(aid);
                            }
                            else if (!CommonFittingDataFunctions.CheckBinauralFittingCompatibility(
                                aid.InstrumentConfig, newSelected.InstrumentConfig, out CompatibilityFailureReason failureReason, aid.CrosType, newSelected.CrosType, false, aid.IsDemoUnit, newSelected.IsDemoUnit))
                            {
                                // The dialog is shown only when the event asked for one.
                                DeselectAidAndPairedAid(aid);
                                if (e.ShowDialog)
                                {
                                    ShowCompatibilityFailureDialog(failureReason);
                                }
                            }
                            else if (!aid.IsWired && ((WirelessDetectedAid)aid).WirelessAidDiscoveryInfo.RequiredFrequencyBand
                                != ((WirelessDetectedAid)newSelected).WirelessAidDiscoveryInfo.RequiredFrequencyBand)
                            {
                                // This is reached only when both aids have the same IsWired value,
                                // so both are cast to WirelessDetectedAid to compare their
                                // required frequency bands.
                                DeselectAidAndPairedAid(aid);
                                if (e.ShowDialog)
                                {
                                    ShowCompatibilityFailureDialog(CompatibilityFailureReason.FrequencyBandMismatch);
                                }
                            }
                        }
                    }
                    // Deselect extra selected devices over 2
                    while (DevicesDetected.Count(a => a.IsSelected) > 2)
                    {
                        // Repeatedly deselects the last other selected aid until at most two
                        // remain; unlike DeselectAidAndPairedAid, this path raises events.
                        DevicesDetected.Last(a => a.IsSelected && a != newSelected).SetIsSelected(false, false);
                    }
                }
            }
            base.DeviceDetected_IsSelectedChanged(sender, e);
        }

        /// <summary>
        /// Maps a reason to translated reason and instruction texts. FirmwareFeaturePackage shares
        /// the core-mismatch text, and any other reason leaves both empty, so no message box
        /// appears.
        /// </summary>
        private void ShowCompatibilityFailureDialog(CompatibilityFailureReason failureReason)
        {
            string failureReasonString, failureInstructionsString;

            switch (failureReason)
            {
                case CompatibilityFailureReason.FrequencyBandMismatch:
                    failureReasonString = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.DiscoveryUI_ConnectIdenticalFailReason);
                    failureInstructionsString = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.DiscoveryUI_ConnectIdenticalFailInstruction);
                    break;
                case CompatibilityFailureReason.ProductFamily:
                    failureReasonString = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.DiscoveryUI_ConnectBinauralFailReason);
                    failureInstructionsString = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.DiscoveryUI_ConnectBinauralFailInstruction);
                    break;
                case CompatibilityFailureReason.FamilyGroup:
                    failureReasonString = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.DiscoveryUI_ConnectFailGenerationMismatchReason);
                    failureInstructionsString = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.DiscoveryUI_ConnectIdenticalFailInstruction);
                    break;
                case CompatibilityFailureReason.FirmwareFeaturePackage:
                case CompatibilityFailureReason.CoreMismatch:
                    failureReasonString = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.DiscoveryUI_ConnectFailCoreMismatchReason);
                    failureInstructionsString = Zenrovio.Inspire.Framework.GlobalResources.UITranslator.GetString(InspireStringEnums.InspireStringKeys.DiscoveryUI_ConnectIdenticalFailInstruction);
                    break;
                default:
                    failureReasonString = string.Empty;
                    failureInstructionsString = string.Empty;
                    break;
            }

            if (!string.IsNullOrEmpty(failureReasonString))
            {
                _FittingProxy.DisplayMessageBox(failureReasonString, failureInstructionsString, MessageBoxButtons.OK, Zenrovio.Inspire.Framework.CustomMessageCore.CustomMessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Deselects without raising selection events, so the selection handler is not re-entered;
        /// the partner is the first aid this one wants to pair with.
        /// </summary>
        private void DeselectAidAndPairedAid(IDetectedAid aid)
        {
            if (aid.IsSelected)
            {
                aid.SetSelectedNoEvents(false);
                if (aid.IsPaired)
                {
                    if (DevicesDetected.Any(a => aid.WantsToPairWith(a)))
                    {
                        // Deselect paired aid
                        DevicesDetected.First(a => aid.WantsToPairWith(a)).SetSelectedNoEvents(false);
                    }
                }
            }
        }

        public override bool IsLocatingWirelessDevice
        {
            get { return _IsLocatingWirelessDevice; }
            set
            {
                // Notifies only on an actual change, and also tells CommViewModel so its own
                // bindings update.
                if (_IsLocatingWirelessDevice != value)
                {
                    _IsLocatingWirelessDevice = value;
                    RaisePropertyChanged(() => IsLocatingWirelessDevice);
                    CommViewModel.FirePropertyChanged_IsLocatingWirelessDevice();
                }
            }
        }

        public override bool IsAssigningSideToDevice
        {
            get { return _IsAssigningSideToDevice; }
            set
            {
                // Same pattern as IsLocatingWirelessDevice: notify only on change, then forward to
                // CommViewModel.
                if (_IsAssigningSideToDevice != value)
                {
                    _IsAssigningSideToDevice = value;
                    RaisePropertyChanged(() => IsAssigningSideToDevice);
                    CommViewModel.FirePropertyChanged_IsAssigningSideToDevice();
                }
            }
        }

        public override bool CanStartDiscovery
        {
            get
            {
                return !ActiveDiscoveryInProgress
                    && !AreTwoAidsInFitting /* don't start new discovery while we're in fitting */
                    && CommViewModel.GetProgrammerStatus(this) == InspireProgrammerStatus.Ready;
            }
        }

        /// <summary>
        /// Exactly two are needed; a single aid in fitting still allows discovery.
        /// </summary>
        private bool AreTwoAidsInFitting => DevicesDetected.Where(aid => aid.IsAlreadyInFitting).Count() == 2;

        public override bool ActiveDiscoveryInProgress
        {
            get { return _activeDiscoveryInProgress; }
            set
            {
                // CommViewModel is updated before this property's own change is raised.
                if (_activeDiscoveryInProgress != value)
                {
                    _activeDiscoveryInProgress = value;
                    CommViewModel.UpdateActiveDiscoveryInProgress();
                    RaisePropertyChanged(() => ActiveDiscoveryInProgress);
                }
            }
        }

        /// <summary>
        /// Setting this always drives ActiveDiscoveryInProgress to the same value. An outstanding
        /// callback therefore blocks discovery, and clearing it also ends any active-discovery
        /// flag.
        /// </summary>
        private bool WaitingOnCallBack
        {
            get
            {
                return _WaitingOnCallBack;
            }
            set
            {
                _WaitingOnCallBack = value;
                RefreshInProgress();
            }
        }

        private void RefreshInProgress()
        {
            ActiveDiscoveryInProgress = WaitingOnCallBack;
        }

        /// <summary>
        /// Read once from a fresh preferences facade and cached; it is only used in the
        /// start-discovery log line.
        /// </summary>
        private bool IsAutoDiscovery
        {
            get
            {
                if (!_IsAutoDiscovery.HasValue)
                {
                    var userPref = new WirelessAccessUserPreferencesFacade();
                    _IsAutoDiscovery = userPref.SharcEnvironment == SharcEnvironment.AutomaticDiscoveryAndRecovery;
                }

                return _IsAutoDiscovery.Value;
            }
        }

        /// <summary>
        /// Switches DeviceDetected_IsSelectedChanged to single selection.
        /// </summary>
        public bool IsDiagnostics { get; set; }
        #endregion

        #region Connected Devices Comms VM

        /// <summary>
        /// Acts only on transitions: connecting refreshes all bindings, and disconnecting runs
        /// OnProgrammerDisconnected.
        /// </summary>
        public void UpdateProgrammerConnected(bool isConnected)
        {
            if (isConnected != _isProgrammerConnected)
            {
                _isProgrammerConnected = isConnected;
                if (isConnected)
                {
                    OnPropertyChanged(null);
                }
                else
                {
                    OnProgrammerDisconnected();
                }
            }
        }

        internal int StatusReadyCounter { get; set; }

        /// <summary>
        /// Clearing WaitingOnCallBack also clears ActiveDiscoveryInProgress, so a later
        /// StartWirelessDiscovery is not blocked by a callback that never arrived.
        /// </summary>
        internal override void OnProgrammerDisconnected()
        {
            base.OnProgrammerDisconnected();
            _isProgrammerConnected = false;
            WaitingOnCallBack = false;
            ActiveDiscoveryInProgress = false;
        }

        /// <summary>
        /// No-op in this view model.
        /// </summary>
        public override void UpdateCanStartFittingStatus(Side side)
        {
        }

        /// <summary>
        /// Ignores side and rebuilds the whole list. Each aid is removed and re-added so pairing
        /// and ordering are recomputed, and ToList snapshots the list first.
        /// </summary>
        public override void RefreshConnectedInstrumentData(Side side)
        {
            // remove and refresh
            foreach (var aid in DevicesDetected.ToList())
            {
                DevicesDetected.Remove(aid);
                AddWirelessDeviceDetected(aid);
            }

            // do the same for piccolos
            var piccolo = MotivateDevicesDetected.FirstOrDefault();
            if (piccolo != null)
            {
                // Clearing first makes the motivator branch of AddWirelessDeviceDetected take this
                // device and add it back.
                MotivateDevicesDetected.Clear();
                AddWirelessDeviceDetected(piccolo);
            }
        }

        /// <summary>
        /// No-op in this view model.
        /// </summary>
        public override void ResetPropertiesOnRefresh()
        {
        }

        /// <summary>
        /// No-op in this view model.
        /// </summary>
        public override void RemoveConnectedInstrument(Side side)
        {
        }

        #endregion

        /// <summary>
        /// Builds the diagnostics dialog; its view model gets the wireless services, the dialog
        /// factory and the dialog itself.
        /// </summary>
        public IWPFDialog CreateWirelessDiagnosticsDialog()
        {
            var view = new Zenrovio.Inspire.GlobalViews.WPF.Dialogs.BluetoothWirelessDiagnosticsView();
            var dialog = _FittingProxy.CreateWPFDialog("Bluetooth Wireless Diagnostics", false, view);
            view.DataContext =
                new Zenrovio.Inspire.GlobalViews.WPF.Toast.ViewModels.BluetoothWirelessDiagnosticsViewModel(CommService.GetInterface<IWirelessProgrammerServices>(), _FittingProxy.CreateWPFDialog, dialog);
            return dialog;
        }
    }
}
