/*
 * Exposes one communications manager through many service interfaces by forwarding nearly every
 * call, property and event subscription straight to it. It also keeps a right and a left side
 * adapter built on that same manager. A static map from manager to adapter lets code that holds
 * only the manager find its adapter through FromCommMgr, and the constructor registers each new
 * adapter there. Startup must run before StartNewFitting, because Startup stores the dispatcher
 * that StartNewFitting uses to decide whether to marshal its work. Dispose tears down both side
 * adapters, and after that every side lookup fails.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Framework;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Provides services required to work with the Comm Manager through data binding
    /// </summary>
    public class CommunicationsAdapter : 
        ICommunicationsServiceProvider, 
        IDisposable,
        IInstrumentConnectionServices, 
        IConnectionStatusServices, 
        IFittingServices, 
        IStartupShutdownServices, 
        IAudiometerServices, 
        IProgrammerServices, 
        IWirelessProgrammerServices,
        ITimeConstantsServices, 
        IReadTransactionServices,
        IRemoteProgrammerServices,
        ICrosCommunicationServices
    {
        /// <summary>
        /// Used only by StartNewFitting, to reconcile the retrieved session and clean up
        /// non-fitting programmers before the manager starts a fitting.
        /// </summary>
        ICommunicationsController _commController;
        ICommunicationsUI _commUI;
        
        private readonly ICommunicationsMgr _CommMgr;
        /// <summary>
        /// Set only by Startup and null until then, so StartNewFitting depends on Startup having
        /// been called first.
        /// </summary>
        IBeginInvoke _beginInvoke;
        /// <summary>
        /// Holds one side adapter per ear, keyed Right and Left, and both wrap the same manager.
        /// GetSideInterface and CreateFittingInstrumentCommunicationsServiceProvider look sides up
        /// here, so any other key makes the indexer throw KeyNotFoundException.
        /// </summary>
        Dictionary<Side, SideCommunicationsAdapter> _SideCommServices = new Dictionary<Side, SideCommunicationsAdapter>();

        /// <summary>
        /// Both side adapters subscribe to manager events as soon as they are built, before this
        /// adapter is registered. Dictionary.Add throws ArgumentException if the same manager is
        /// already in the static map, so a manager can back only one registered adapter at a time,
        /// and a second construction fails after its side adapters already exist.
        /// </summary>
        public CommunicationsAdapter(ICommunicationsMgr commMgr, ICommunicationsController commController, ICommunicationsUI commUI)
        {
            _CommMgr = commMgr;
            _commController = commController;
            _commUI = commUI;

            _SideCommServices.Add(Side.Right, new SideCommunicationsAdapter(_CommMgr, Side.Right));
            _SideCommServices.Add(Side.Left, new SideCommunicationsAdapter(_CommMgr, Side.Left));

            // this is how we can find the original ICommunicationsServiceProvider from a ICommunicationsMgr
            _managerToAdapterMap.Add(commMgr, this);
        }

        #region Public Interfaces

        #region Internal methods providing acccess to the CommMgr object connected to the adapter
        /// <summary>
        /// Returns the Communication Manager that is the core of this communication adapter
        /// </summary>
        public ICommunicationsMgr GetCommMgr()
        {
            return _CommMgr;
        }

        /// <summary>
        /// Given a comm manager, returns the ICommunicationsServiceProvider
        /// that owns the comm manager.
        /// </summary>
        /// <param name="commMgr">A comm manager to use to find the owning ICommunicationsServiceProvider</param>
        /// <returns>The ICommunicationsServiceProvider that owns <paramref name="commMgr"/></returns>
        public static ICommunicationsServiceProvider FromCommMgr(ICommunicationsMgr commMgr)
        {
            // The null check comes first because a Dictionary lookup with a null key throws
            // ArgumentNullException. Both a null manager and an unregistered manager yield null
            // rather than an exception.
            if (commMgr != null && _managerToAdapterMap.ContainsKey(commMgr))
            {
                return _managerToAdapterMap[commMgr];
            }
            return null;
        }

        public static IEnumerable<ICommunicationsServiceProvider> GetAllCommServiceObjects()
        {
            // Returns the live value collection of the static map, not a snapshot, so registering
            // or removing a manager while a caller enumerates it makes that enumeration throw
            // InvalidOperationException.
            return _managerToAdapterMap.Values;
        }

        public static IEnumerable<ICommunicationsMgr> GetAllCommMgrs()
        {
            // Like GetAllCommServiceObjects, this is a live view of the map keys rather than a
            // copy.
            return _managerToAdapterMap.Keys;
        }

        public static void RemoveCommMgrFromMap(ICommunicationsMgr mgr)
        {
            // Null and unregistered managers are ignored, so a second call for the same manager
            // has no further effect.
            if (mgr != null && _managerToAdapterMap.ContainsKey(mgr))
            {
                _managerToAdapterMap.Remove(mgr);
            }
        }

        /// <summary>
        /// Implements a map that will allow us to find which CommunicationsAdapter the CommMgr is associated with.
        /// Used in FittingSession to allow the FittingInstruments to create their side CommServices
        /// </summary>
        static Dictionary<ICommunicationsMgr, ICommunicationsServiceProvider> _managerToAdapterMap = new Dictionary<ICommunicationsMgr, ICommunicationsServiceProvider>();

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Disposing each side adapter detaches its manager event handlers, and clearing the
        /// dictionary afterwards makes later side lookups throw KeyNotFoundException. The static
        /// map entry for this manager is left in place; RemoveCommMgrFromMap is the separate call
        /// that drops it.
        /// </summary>
        public void Dispose()
        {
            foreach (SideCommunicationsAdapter sideAdapter in _SideCommServices.Values)
            {
                sideAdapter.Dispose();
            }
            _SideCommServices.Clear();
        }

        #endregion

        #region ICommAdapterServices Members

        /// <summary>
        /// Succeeds only for a type this adapter is assignable to:
        /// GetInterface&lt;IFittingServices&gt;() returns this, while an interface it does not
        /// implement throws a plain Exception naming that type instead of returning null.
        /// </summary>
        public T GetInterface<T>() where T : class
        {
            if (!(this is T))
            {
                throw new Exception(String.Format(CultureInfo.InvariantCulture, "Interface {0} is not implemented by CommunicationsAdapter", typeof(T).Name));
            }
            return this as T;
        }

        public T GetSideInterface<T>(Side side) where T : class
        {
            // Defers to the side adapter's own GetInterface, so a side interface that the side
            // adapter lacks throws there. A Side value other than Right or Left has no entry.
            return _SideCommServices[side].GetInterface<T>(); 
        }
        #endregion

        #region public API to create Fitting Instrument Services

        public ISideCommunicationsServiceProvider CreateFittingInstrumentCommunicationsServiceProvider(FittingInstrument fittingInstrument)
        {
            // Reuses the existing side adapter for the instrument's side instead of creating one,
            // so every instrument provider on that side shares its event subscriptions.
            // fittingInstrument must be non-null and on Right or Left.
            return new FittingInstrumentCommunicationsAdapter(_CommMgr, _SideCommServices[fittingInstrument.Side], fittingInstrument);
        }
        #endregion

        #region IReadTransactionServices Members

        public event WritePendingChangedEventHandler WritePendingChanged
        {
            // The custom accessors attach the caller's handler directly to the manager's event, so
            // this adapter keeps no handler list of its own. Removal must pass the same delegate
            // that was added, and handlers see whatever sender the manager raises with. The other
            // pass-through events below follow the same pattern.
            add { _CommMgr.WritePendingChanged += value; }
            remove { _CommMgr.WritePendingChanged -= value; }
        }

        #endregion
        #endregion

        #region ICrosCommunicationServices Members

        public void SetCrosDemoModeEnabled(bool enabled, int idxMem)
        {
            // The CROS demo members keep no state in the adapter; the flag and the memory index
            // reach the manager exactly as given.
            _CommMgr.SetCrosDemoModeEnabled(enabled,idxMem);
        }

        public void SetIsCrosDemoModeFlag(bool value)
        {
            _CommMgr.SetIsCrosDemoModeFlag(value);
        }

        public bool IsExitingCrosDemoMode
        {
            get
            {
                return _CommMgr.IsExitingCrosDemoMode;
            }
            set
            {
                _CommMgr.IsExitingCrosDemoMode = value;
            }
        }
        #endregion

        #region IInstrumentConnectionServices Members

        public void ReadWirelessInstrument(string nodeAddress, Side side, bool mustConnectUnsecured, bool isPublicAddress)
        {
            _CommMgr.ReadWirelessInstrument(nodeAddress, side, mustConnectUnsecured, isPublicAddress);
        }

        #endregion

        #region IConnectionStatusServices Members

        public void StopInstrumentConnectionStatus()
        {
            _CommMgr.StopInstrumentConnectionStatus();
        }

        public void StopInstrumentConnectionStatus(Side side)
        {
            _CommMgr.StopInstrumentConnectionStatus(side);
        }

        public void WaitForInstrumentConnectionStatusWorkflowFinished(Side side)
        {
            _CommMgr.WaitForInstrumentConnectionStatusWorkflowFinished(side);
        }

        /// <summary>
        /// The parameterless overload calls the manager's no-side form and the other calls its
        /// single-side form. SideCommunicationsAdapter always uses the single-side form with its
        /// own side.
        /// </summary>
        public IAsyncResult StartBeginGetInstrumentConnectionStatus()
        {
            return _CommMgr.StartBeginGetInstrumentConnectionStatus();
        }

        public IAsyncResult StartBeginGetInstrumentConnectionStatus(Side side)
        {
            return _CommMgr.StartBeginGetInstrumentConnectionStatus(side);
        }

        public bool AutoProgram
        {
            get { return _CommMgr.AutoProgram; }
            set { _CommMgr.AutoProgram = value; }
        }

        #region Events

        public event InstrumentConnectionStatusChangedEventHandler InstrumentConnectionStatusChanged
        {
            add { _CommMgr.InstrumentConnectionStatusChanged += value; }
            remove { _CommMgr.InstrumentConnectionStatusChanged -= value; }
        }

        public event InitialReadCompleteChangedEventHandler InitialReadCompleteChanged
        {
            // Handlers added here receive the manager's side-carrying notification directly. The
            // side adapters subscribe to this same manager event and re-raise it only when the
            // side matches their own.
            add { _CommMgr.InitialReadCompleteChanged += value; }
            remove { _CommMgr.InitialReadCompleteChanged -= value; }
        }

        public event ReadCompleteChangedEventHandler ReadCompleteChanged
        {
            add { _CommMgr.ReadCompleteChanged += value; }
            remove { _CommMgr.ReadCompleteChanged -= value; }
        }

        public event LiveDisconnectedModeChangedEventHandler LiveDisconnectedModeChanged
        {
            add { _CommMgr.LiveDisconnectedModeChanged += value; }
            remove { _CommMgr.LiveDisconnectedModeChanged -= value; }
        }
        #endregion
        #endregion

        #region IFittingServices

        public void StartNewFitting(Side side, FittingType fittingType, GenericPair<IStartFittingAid> startFittingAids, object rightSessionInstrument, object leftSessionInstrument)
        {
            Action doWork = () =>
            {
                // The retrieved session is reloaded only for a session live-tuning fitting when
                // the controller also reports a bound programmer mismatch. Every other fitting
                // type goes straight to cleanup.
                if (fittingType == FittingType.SessionLiveTuning &&
                    _commController.BoundProgrammerMismatchDuringLiveSession())
                {
                    _commController.ReloadRetrievedSessionForSessionConnect();
                }

                // Cleanup runs before the manager starts the fitting, and this order holds whether
                // doWork runs inline or is marshalled.
                _commController.CleanupAllNonFittingProgrammers();
                _CommMgr.StartNewFitting(side, fittingType, startFittingAids, rightSessionInstrument, leftSessionInstrument);
            };

            // Off the dispatcher's thread, the work is queued with BeginInvoke and this method
            // returns before the fitting has started, so the caller cannot assume it is under way
            // on return. On the dispatcher's thread it runs inline and completes before returning.
            if (_beginInvoke.InvokeRequired)
            {
                _beginInvoke.BeginInvoke(doWork);
            }
            else
            {
                doWork();
            }
        }

        public void TerminateFitting(Side side, bool terminateCommunications)
        {
            _CommMgr.TerminateFitting(side, terminateCommunications);
        }

        public void AbortFittingWorkflow()
        {
            _CommMgr.AbortFittingWorkflow();
        }

        public event InstrumentTransitionWhileInFittingEventHandler InstrumentTransitionWhileInFittingEvent
        {
            add { _CommMgr.InstrumentTransitionWhileInFittingEvent += value; }
            remove { _CommMgr.InstrumentTransitionWhileInFittingEvent -= value; }
        }

        #endregion

        #region ICommunicationsServiceProvider Members

        public void FinishPendingTasks()
        {
            _CommMgr.FinishPendingTasks();
        }

        public bool IsLiveFittingActiveForEitherSide()
        {
            return _CommMgr.IsLiveFittingActiveForEitherSide();
        }

        #endregion

        #region IStartupShutdownServices Members

        public void Startup(IBeginInvoke beginInvoke, ICommunicationsUI commUI, int catalogId, bool checksumOnRead, bool allowSharc, byte currentWirelessRFProfile, FirmwareDefinitionType firmwareDefinitionType = FirmwareDefinitionType.FirmwareDefinition)
        {
            // The dispatcher is stored before the manager starts so that StartNewFitting can
            // marshal its work. The commUI forwarded here is the one passed to Startup, not the
            // one held from the constructor.
            _beginInvoke = beginInvoke;
            _CommMgr.Startup(beginInvoke, commUI, catalogId, checksumOnRead, allowSharc, currentWirelessRFProfile, firmwareDefinitionType);
        }

        public void Shutdown()
        {
            _CommMgr.Shutdown();
        }

        public void Reset()
        {
            _CommMgr.Reset();
        }

        #endregion

        #region IAudiometerServices

        public IAudiometerManager GetAudiometerManager(bool isCloudFitting)
        {
            return _CommMgr.GetAudiometerManager(isCloudFitting);
        }

        #region Programmer
        public bool IsProgrammerConnected()
        {
            return _CommMgr.IsProgrammerConnected();
        }

        public bool IsProgrammerOpen()
        {
            return _CommMgr.IsProgrammerOpen();
        }

        public bool IsHIPROProgrammerConnected
        {
            get
            {
                return _CommMgr.IsHIPROProgrammerConnected;
            }
        }

        public bool IsProgrammerWireless()
        {
            return _CommMgr.IsProgrammerWireless();
        }

        public bool IsProgrammerRemote()
        {
            return _CommMgr.IsProgrammerRemote();
        }

        public string GetCurrentDisplayableProgrammerName(bool useInvariantName=false)
        {
            return _CommMgr.GetCurrentDisplayableProgrammerName(useInvariantName);
        }

        public string CurrentProgrammerHandle
        {
            get { return _CommMgr.ProgrammerHandle; }
        }

        public string GetProgrammerFirmware()
        {
            // Returns an empty string rather than null when the manager has no agent.
            if (_CommMgr.Agent == null) return String.Empty;
            return _CommMgr.Agent.ProgrammerFirmwareVersion;
        }
        #endregion
        #endregion

        #region IWirelessProgrammerServices Members

        public void FireBadRemoteProgrammerPasswordEvent()
        {
            _CommMgr.FireBadRemoteProgrammerPasswordEvent();
        }

        public void DoTargetedDiscovery(string rightInstrumentAddress, string leftInstrumentAddress)
        {
             // Only the method name changes on the way through: the manager call is
             // StartTargetedWirelessDiscovery, with the right address first and the left second.
             _CommMgr.StartTargetedWirelessDiscovery(rightInstrumentAddress, leftInstrumentAddress);
        }

        public void StartWirelessDiscovery(bool isPassive, bool isOnGetStarted)
        {
            _CommMgr.StartWirelessDiscovery(isPassive, isOnGetStarted);
        }

        public void StopWirelessDiscovery()
        {
            // Always passes false for the manager's flag; this interface offers no way to pass
            // true.
            _CommMgr.StopWirelessDiscovery(false);
        }

        public event WirelessResetAidSideCompleteEventHandler WirelessResetAidSideComplete
        {
            add { _CommMgr.WirelessResetAidSideComplete += value; }
            remove { _CommMgr.WirelessResetAidSideComplete -= value; }
        }

        public event WirelessPresentToneCompleteEventHandler WirelessPresentToneCompleteEvent
        {
            add { _CommMgr.WirelessPresentToneCompleteEvent += value; }
            remove { _CommMgr.WirelessPresentToneCompleteEvent -= value; }
        }

        public IAsyncResult StartResetWirelessAidSide(WirelessAidDiscoveryInfo discovery, Side side, object state)
        {
            // This begins a Begin/End pair: the IAsyncResult returned here is what
            // EndResetWirelessAidSide takes, and the state object goes to the manager as given.
            return _CommMgr.StartResetWirelessAidSide(discovery, side, state);
        }

        public void EndResetWirelessAidSide(IAsyncResult ar)
        {
            _CommMgr.EndResetWirelessAidSide(ar);
        }

        public IAsyncResult PresentTone(WirelessAidDiscoveryInfo aidDiscInfo, TimeSpan interval, TimeSpan duration, byte count, int additionalLevel, int frequency, Audiogram audiogram, object stateObject)
        {
            // The returned IAsyncResult is the handle that EndPresentTone and CancelPresentTone
            // accept. CancelPresentTone also takes a discovery info alongside it.
            return _CommMgr.PresentTone(aidDiscInfo, interval, duration, count, additionalLevel, frequency, audiogram, stateObject);
        }

        public void EndPresentTone(IAsyncResult ar)
        {
            _CommMgr.EndPresentTone(ar);
        }

        public void CancelPresentTone(IAsyncResult result, WirelessAidDiscoveryInfo discovery)
        {
            _CommMgr.CancelPresentTone(result, discovery);
        }

        public int[] PerformWirelessEnvironmentDiagnostics()
        {
            return _CommMgr.PerformWirelessEnvironmentDiagnostics();
        }

        #endregion

        #region ITimeConstantsServices Members

        public void SetAidToFastTimeConstants(Side side)
        {
            // Paired with RestoreAidToOriginalTimeConstants per side. The adapter records nothing
            // about which sides were switched, so the caller has to issue the matching restore.
            _CommMgr.SetAidToFastTimeConstants(side);
        }

        public void RestoreAidToOriginalTimeConstants(Side side)
        {
            _CommMgr.RestoreAidToOriginalTimeConstants(side);
        }

        #endregion

        #region IReadTransactionServices Members

        public event EventHandler BeforeApplyReadTransaction
        {
            // The before and after events wrap the manager's application of a read transaction.
            // Each side adapter also subscribes to AfterApplyReadTransaction and re-raises it with
            // itself as sender.
            add { _CommMgr.BeforeApplyReadTransaction += value; }
            remove { _CommMgr.BeforeApplyReadTransaction -= value; }
        }

        public event EventHandler AfterApplyReadTransaction
        {
            add { _CommMgr.AfterApplyReadTransaction += value; }
            remove { _CommMgr.AfterApplyReadTransaction -= value; }
        }

        public FeatureCommandAgent GetFeatureCommandAgent(Side side)
        {
            return _CommMgr.GetFeatureCommandAgent(side);
        }

        #endregion

        #region IProgrammerServices Members

        public HAFirmwareFieldUpgradeInfo GetFirmwareFieldUpgradeInfo(Side side)
        {
            return _CommMgr.Agent.GetFirmwareUpgradeInfo(side);
        }

        public event RealEarMeasurementProgressEventHandler RealEarMeasurementProgress
        {
            // Each side adapter exposes these progress events with the same pass-through, so a
            // handler added through either one lands on the same manager event and is not filtered
            // by side here.
            add { _CommMgr.RealEarMeasurementProgress += value; }
            remove { _CommMgr.RealEarMeasurementProgress -= value; }
        }

        public event FeedbackCancelInitializationProgressEventHandler FeedbackCancelInitializationProgress
        {
            add { _CommMgr.FeedbackCancelInitializationProgress += value; }
            remove { _CommMgr.FeedbackCancelInitializationProgress -= value; }
        }

        public event HAFirmwareUpgradeProgressEventHandler FirmwareUpgradeProgress
        {
            add { _CommMgr.FirmwareUpgradeProgress += value; }
            remove { _CommMgr.FirmwareUpgradeProgress -= value; }
        }

        public event ReceiverGainChangeProgressEventHandler ReceiverGainChangeProgress
        {
            add { _CommMgr.ReceiverGainChangeProgress += value; }
            remove { _CommMgr.ReceiverGainChangeProgress -= value; }
        }

        public event SetToShipSettingsProgressEventHandler SetToShipSettingsProgress
        {
            add { _CommMgr.SetToShipSettingsProgress += value; }
            remove { _CommMgr.SetToShipSettingsProgress -= value; }
        }

        #endregion
    }
}
