using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System.Linq;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    /// <summary>
    /// Representation of all wired devices detected on USB port.
    /// </summary>
    public class WiredDetectedDevicesViewModel : DetectedDevicesViewModelBase
    {
        #region Fields (1)

        /// <summary>
        /// Helper variable to indicate which sides we have received instrument connection status messages for.
        /// </summary>
        private readonly SideHelper _InitialInstrumentConnectionStatusSide = new SideHelper();

        #endregion Fields

        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the WiredDetectedDevicesViewModel class.
        /// </summary>
        public WiredDetectedDevicesViewModel(CommunicationsViewModel commViewModel, ICommunicationsServiceProvider service, ICommuncationsFittingProxy fittingProxy)
            : base(commViewModel, service, fittingProxy)
        {
        }

        #endregion Constructors

        #region Methods (20)

        // Public Methods (5) 

        /// <summary>
        /// Updates the flag indicating whether or not we can start fitting or reading instruments.
        /// </summary>
        /// <param name="side">The side that we are updating the CanStartFitting flag for.</param>
        public override void UpdateCanStartFittingStatus(Side side)
        {
            UpdateWiredConnectionData(side);
        }

        /// <summary>
        /// Refreshes the connected instrument data.
        /// </summary>
        public override void RefreshConnectedInstrumentData(Side side)
        {
            UpdateWiredConnectionData(side);
        }

        /// <summary>
        /// Updates the wired connection data.
        /// </summary>
        /// <param name="side">The side to update the data for.</param>
        private void UpdateWiredConnectionData(Side side)
        {
            // Walks each single side of the given side, so Bilateral updates both ears and a
            // single side updates only that one.
            foreach (Side circuitSide in side.GetSingleSideIterator())
            {
                AddOrUpdateWiredData(circuitSide, CommService.GetSideInterface<ISideConnectionServices>(circuitSide).InstrumentConnectionData);
            }
        }

        /// <summary>
        /// This method will add or update a wired device based on the instrument connection data passed in, and update the
        /// wired source on the DetectionStatus class.  It will also enable/disable wireless discovery based on if there is
        /// a wired device.
        /// </summary>
        /// <param name="side">The side for the associated connection data.</param>
        /// <param name="data">The instrument connection data for the associated side.</param>
        /// <returns>A value indicating if any devices are in a state of addition to the DevicesDetected collection.</returns>
        private bool AddOrUpdateWiredData(Side side, IInstrumentConnectionData data)
        {
            bool updatedWiredDeviceAdded = false;
            IDetectedAid existing = DevicesDetected.FirstOrDefault(ida => ida.Side == side);
            IDetectedAid existingMotivate = MotivateDevicesDetected.FirstOrDefault(x => x.Side == side);

            // A known wired Piccolo is only parked in MotivateDevicesDetected and returns true
            // before any DevicesDetected work, so it is never added to or removed from the main
            // list here.
            if (data.IsKnownToBeConnectedWiredPiccoloDevice == true)
            {
                // Encountered a wired device that we want to re-discover as a wireless device.

                if (existingMotivate == null)
                {
                    // The parked entry is built with no view model, fitting proxy or comm manager,
                    // so it has no owner to report selection to. At most one parked entry exists
                    // per side.
                    MotivateDevicesDetected.Add(new WiredDetectedAid(side, data, null, null, null));
                }

                return true;
            }

            // Any other state for this side drops the parked entry first, so a side is never left
            // in both lists.
            if (existingMotivate != null)
            {
                MotivateDevicesDetected.Remove(existingMotivate);
            }

            // A device that disconnects or can't be read is deselected before it is removed, so
            // the selection doesn't point at an item that has left the list.
            if (existing != null)
            {
                // The device exists already in the collection.
                // Update the connection data object for this wired device if we are still receiving updates from it.
                // Otherwise, remove it from the collection.
                if (!data.IsConnected || data.UnableToReadInstrument)
                {
                    existing.SetIsSelected(false);
                    DevicesDetected.Remove(existing);
                }
                else
                {
                    existing.UpdateConnectionData(data);
                }
            }
            else if (data.IsConnected && !data.UnableToReadInstrument &&
                     data.InstrumentConfig != AudiologyInstrumentConfig.Empty)
            {
                // The first wired device we detect when we aren't currently fitting
                // the wired aid should be the selected item.
                foreach (IDetectedAid aid in DevicesDetected.Where(aid => !aid.IsWired))
                {
                    // Only wireless entries are deselected; other wired entries keep their
                    // selection.
                    aid.SetIsSelected(false);
                }

                AddWiredDeviceDetected(side, data);
                updatedWiredDeviceAdded = true;
            }

            // True only when a new wired device was added; updates and removals return false.
            return updatedWiredDeviceAdded;
        }

        /// <summary>
        /// Adds the wired device detected.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <param name="data">The data.</param>
        private void AddWiredDeviceDetected(Side side, IInstrumentConnectionData data)
        {
            // check to see if the associated aid with this wired aid is on the wireless device detected page.
            WirelessDetectedDevicesViewModel ddvm;
            IDetectedAid wirelessAid;
            // A wired aid that is also in the wireless list is moved across: it is taken off the
            // wireless list, and its wireless partner loses its pairing.
            if (CommViewModel.CheckForMatchingAid<WirelessDetectedDevicesViewModel>(data.InstrumentAddress, out ddvm, out wirelessAid))
            {
                // Wired Device Detected
                // found in wireless list, remove from wireless.
                wirelessAid.SetIsSelected(false);
                ddvm.DevicesDetected.Remove(wirelessAid);

                // if this wireless ida is paired, unpair the paired aid.
                if (wirelessAid.IsPaired)
                {
                    IDetectedAid pairedAid = ddvm.DevicesDetected
                        .Where(aid => CommunicationsViewModel.AreAddressesSame(wirelessAid.PairedInstrumentAddress, aid.InstrumentAddress))
                        .FirstOrDefault();
                    if (pairedAid != null)
                    {
                        pairedAid.IsPaired = false;
                    }
                }
            }

            // add to the collection in the right place
            WiredDetectedAid newDeviceDetected = new WiredDetectedAid(side, data, this, _FittingProxy, CommService.GetCommMgr());

            // The programmer handle supplies the display name and programmer type shown for the
            // new device; the benchmark check below also uses the type.
            var handleInfo = ProgrammerHandleParser.ParseHandle(CommService.GetInterface<IProgrammerServices>().CurrentProgrammerHandle);
            newDeviceDetected.DisplayName = handleInfo.DisplayName;
            newDeviceDetected.ProgrammerType = handleInfo.ProgrammerType;

            CompatibilityFailureReason reason;
            // set IsPaired property of wired to know if its a binaural pair
            foreach (IDetectedAid wired in DevicesDetected)
            {
                if (!wired.IsWired)
                    continue;

                // Only the first wired entry in the list is checked. If it is compatible, both are
                // marked as a binaural pair; if not, the search stops without pairing.
                if (!CommonFittingDataFunctions.CheckBinauralFittingCompatibility(newDeviceDetected.InstrumentConfig, wired.InstrumentConfig, out reason, newDeviceDetected.CrosType, wired.CrosType, false, newDeviceDetected.IsDemoUnit, wired.IsDemoUnit))
                {
                    break;
                }

                newDeviceDetected.IsPaired = true;
                wired.IsPaired = true;

                break;
            }

            // The handler is attached before the device is inserted or selected, so the
            // SetIsSelected calls below already raise IsSelectedChanged.
            newDeviceDetected.IsSelectedChanged += DeviceDetected_IsSelectedChanged;

            // Insert the device at the beginning of the detected devices list.
            if (newDeviceDetected.Side == Side.Right)
            {
                DevicesDetected.Insert(0, newDeviceDetected);
            }
            else if (DevicesDetected.Count == 0 || !DevicesDetected[0].IsWired)
            {
                DevicesDetected.Insert(0, newDeviceDetected);
            }
            else
            {
                DevicesDetected.Insert(1, newDeviceDetected);
            }

            // select wired aid if there arent any wireless aids selected on any ddvm
            if (!CommViewModel.AreAnyAidsSelectedOnOtherDDVMs(this) && newDeviceDetected.IsSideValid)
            {
                // During a live fitting on any manager, the new aid is auto-selected only when it
                // is already part of that fitting.
                if (!CommunicationsMgr.IsLiveFittingActiveForEitherSideOnAnyManager() || newDeviceDetected.IsAlreadyInFitting)
                {
                    newDeviceDetected.SetIsSelected(true);
                }
            }

            // hide get started if a device is found
            CommViewModel.UpdateGetStartedViewBecauseDeviceDetected(this);

            // Benchmark runs select the device even when the rules above did not, and may start
            // the connection task at once.
            if (BenchmarkController.CheckRunBenchmarks() && BenchmarkController.IsValidWiredDevice(handleInfo.ProgrammerType))
            {
                newDeviceDetected.SetIsSelected(true);
                if (BenchmarkController.AutomaticallyLaunchToQuickFit())
                {
                    CommViewModel.ConnectionTaskViewModel.ConnectionTaskStartCommand.Execute(null);
                }
            }

            // Raised last, once the device is inserted, paired and possibly selected.
            FireOnDeviceAdded();
        }

        /// <summary>
        /// Raises the <see cref="E:HideCommunicationsView"/> event.
        /// </summary>
        internal override void OnHideCommunicationsView()
        {
        }

        /// <summary>
        /// Called when an instrument's connection status changes.  This method will update the
        /// wired device endpoint if necessary and the UI if necessary.
        /// </summary>
        /// <param name="side">The side the instrument was removed/connected to.</param>
        /// <param name="instrumentConnectionStatus">The instrument connection status.</param>
        /// <param name="serialNumber">The instrument serial number, if applicable.</param>
        public override void UpdateInstrumentConnectionStatus(Side side, InstrumentConnectionStatus instrumentConnectionStatus, string serialNumber)
        {
            // The value is read before this side is recorded, so the view update below fires only
            // on the call where both sides first become known.
            bool isInitialConnectionStatusReceived = IsInitialConnectionStatusReceived;

            _InitialInstrumentConnectionStatusSide.Add(side);

            if (instrumentConnectionStatus == InstrumentConnectionStatus.Connected)
            {
                // Known wired, possibly discoverable Piccolo will have already been added to this.DevicesDetected.
                // So, we want to check if updates are needed or if they should be removed from the list.
                // If the following statements execute without an exception, then the connection status for this
                // particular aid (side) is wired.
                try
                {
                    IInstrumentConnectionData instrumentData = CommService.GetSideInterface<ISideConnectionServices>(side).InstrumentConnectionData;
                    // Only a known wired Piccolo is handled here; other devices are updated
                    // through RefreshConnectedInstrumentData.
                    if (instrumentData.IsKnownToBeConnectedWiredPiccoloDevice == true)
                    {
                        AddOrUpdateWiredData(side, instrumentData);
                    }
                }
                catch { }
            }

            // Fires exactly once, when the sides recorded change from incomplete to both.
            if (IsInitialConnectionStatusReceived != isInitialConnectionStatusReceived)
            {
                // Update "Getting Started"
                CommViewModel.FireUpdateGetStartedViewState(false);
            }
        }

        // Properties (9) 

        /// <summary>
        /// Gets a value indicating whether an initial instrument connection status change has been received.
        /// Readonly property to prevent potential side-specific code and review associated code paths if necessary.
        /// </summary>
        public bool IsInitialConnectionStatusReceived
        {
            // True once status has been received for both sides, whatever the order of arrival.
            get { return _InitialInstrumentConnectionStatusSide.Side == Side.Binaural; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether we are currently locating a wireless device.
        /// </summary>
        /// <value><c>true</c> if this instance is locating wireless device; otherwise, <c>false</c>.</value>
        /// <remarks>Not applicable for wired aids.</remarks>
        public override bool IsLocatingWirelessDevice
        {
            // Always false and setters ignore values, since wired devices are never located,
            // side-assigned or discovered.
            get { return false; }
            set { }
        }

        /// <summary>
        /// Gets or sets a value indicating whether we are assigning a side to a device (if the instrument config has been read).
        /// </summary>
        /// <value><c>true</c> if this instance is assigning side to device; otherwise, <c>false</c>.</value>
        /// <remarks>Not applicable for wired aids.</remarks>
        public override bool IsAssigningSideToDevice
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Gets a value indicating whether the discover button and discover automatically
        /// flags should be enabled.
        /// </summary>
        /// <value><c>true</c> if this instance can start discovery; otherwise, <c>false</c>.</value>
        /// <remarks>Not applicable for wired aids.</remarks>
        public override bool CanStartDiscovery
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether there is an active discovery in progress.
        /// </summary>
        public override bool ActiveDiscoveryInProgress
        {
            get { return false; }
            set { }
        }

        #endregion Properties

        #region Methods (14)

        #region Public

        /// <summary>
        /// Resets any properties after refresh was called.
        /// </summary>
        public override void ResetPropertiesOnRefresh()
        {
            // Invoke "refresh connected instrument" to reselect operative side.
            // The instrument config reading subsequently invokes "getting started" view control visibility.
            RefreshConnectedInstrumentData(Side.Binaural);
        }
        #endregion
        #endregion Methods

        /// <summary>
        /// Removes the connected instrument immediately from wired detected devices view model ddvm
        /// (used when console instrument has been disconnected while locating).
        /// </summary>
        public override void RemoveConnectedInstrument(Side side)
        {
            // The main list is searched first; the parked wired Piccolo list is searched only when
            // the side is absent there. A missing side is a no-op.
            IDetectedAid existing = DevicesDetected.FirstOrDefault(ida => ida.Side == side);

            if (existing == null)
            {
                existing = MotivateDevicesDetected.FirstOrDefault(x => x.Side == side);

                if (existing == null)
                    return;

                // Deselects with the extra false argument before removal, unlike
                // AddOrUpdateWiredData, which uses the one-argument call.
                existing.SetIsSelected(false, false);

                MotivateDevicesDetected.Remove(existing);

                return;
            }

            existing.SetIsSelected(false, false);

            DevicesDetected.Remove(existing);
        }
    }
}
