/*
 * Abstract view-model base that tracks the hearing aids a programmer has found and turns their
 * selection state into bindable flags, labels and tooltips for a WPF view. Two observable
 * collections hold the normal and the motivate detected aids. Their change handlers, and
 * DeviceDetected_IsSelectedChanged, push property-change notifications to this object and to the
 * owning CommunicationsViewModel, then recompute the DSLv5 notification. Facts about the
 * programmer are worked out on every read by parsing the comm manager's programmer handle, so none
 * of them is cached here. Selected aids are read back as a left/right pair through SelectedData,
 * which drives the connect, upgrade and CROS-compatibility checks, while subclasses supply
 * discovery and connection-status behaviour.
 */
using Grs.Hia.Communications.Wrapper;
using Zenrovio.DataTracking;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.Communications.CommWorkFlow.Workflows;
using Zenrovio.Inspire.Framework;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.OfficeSystem;
using Zenrovio.Inspire.OfficeSystem.Interfaces;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using System.Text;

namespace Zenrovio.Inspire.GlobalViews.WPF.Toast
{
    public abstract class DetectedDevicesViewModelBase : PropertyChangedViewModel
    {
        /// <summary>
        /// Used in this class only to show message boxes. It is protected so that subclasses can
        /// reuse the same proxy.
        /// </summary>
        protected ICommuncationsFittingProxy _FittingProxy;
        private CommunicationsViewModel _CommViewModel;

        private DelegateCommand _runProFitCommand;
        /// <summary>
        /// Readonly and created in the constructor, so the CollectionChanged subscription made
        /// there stays attached for the life of the object.
        /// </summary>
        private readonly ObservableCollection<IDetectedAid> _devicesDetected;
        private readonly ObservableCollection<IDetectedAid> _motivateDevicesDetected;
        /// <summary>
        /// Holds the side or sides whose selected aid uses the DSLv5 formula. Side.None means no
        /// DSLv5 notification is shown; RefreshNotificationHeaderAndMessage keeps it up to date.
        /// </summary>
        private Side _DslV5Side;
        private bool _programmerHasBeenDisconnected;
        private InspireProgrammerStatus _programmerStatus;
        private string _secondaryProgrammerIconPopupText;

        private bool _hasBluetoothWarning;
        /// <summary>
        /// Static, so one dismissal is shared by every instance of every subclass. Only the
        /// instance whose setter ran raises the change notification.
        /// </summary>
        private static bool _bluetoothWarningHasBeenDismissed;

        private string _subIconTooltipText;
        private string _notificationHeader = string.Empty;
        private string _notificationMessage = string.Empty;

        public ICommunicationsServiceProvider CommService { get; private set; }

        public abstract bool IsLocatingWirelessDevice { get; set; }
        public abstract bool IsAssigningSideToDevice { get; set; }
        public abstract bool CanStartDiscovery { get; }
        public abstract bool ActiveDiscoveryInProgress { get; set; }
        public abstract void UpdateInstrumentConnectionStatus(Side side, InstrumentConnectionStatus instrumentConnectionStatus,
            string serialNumber);
        public abstract void UpdateCanStartFittingStatus(Side side);
        public abstract void RefreshConnectedInstrumentData(Side side);
        public abstract void ResetPropertiesOnRefresh();
        internal abstract void OnHideCommunicationsView();
        public abstract void RemoveConnectedInstrument(Side side);

        /// <summary>
        /// Result of GetCrosPairingIncompatibilityReason. Compatible means the two aids can pair;
        /// every other member names the first rule that failed.
        /// </summary>
        protected enum CrosPairingIncompatibilityReason
        {
            Compatible,
            TwoTransmitters,
            TwoReceivers,
            Style,
            Tier,
        }

        /// <summary>
        /// Assigns CommViewModel through its property, so a change notification is raised during
        /// construction. Both collections are subscribed here, which is why every later add, remove
        /// or clear reaches the handlers below.
        /// </summary>
        protected DetectedDevicesViewModelBase(CommunicationsViewModel commViewModel, ICommunicationsServiceProvider service, ICommuncationsFittingProxy fittingProxy)
        {
            CommService = service;
            _FittingProxy = fittingProxy;
            CommViewModel = commViewModel;
            _devicesDetected = new ObservableCollection<IDetectedAid>();
            _devicesDetected.CollectionChanged += devicesDetected_CollectionChanged;

            _motivateDevicesDetected = new ObservableCollection<IDetectedAid>();
            _motivateDevicesDetected.CollectionChanged += _motivateDevicesDetected_CollectionChanged;
        }

        /// <summary>
        /// Read live from the comm manager on every access. Every programmer property below parses
        /// this value again, so they always reflect the current programmer, with no cached copy to
        /// go stale.
        /// </summary>
        public string ProgrammerHandle
        {
            get { return CommService.GetCommMgr().ProgrammerHandle; }
        }

        public string ProgrammerDisplayName
        {
            get
            {
                var programmerInfo = ProgrammerHandleParser.ParseHandle( ProgrammerHandle, false );
                return programmerInfo.DisplayName;
            }
        }

        /// <summary>
        /// Returns a translated short name for FutureBLE programmers and the parsed display name
        /// for all others. BluetoothWarningMessage uses it.
        /// </summary>
        public string ProgrammerShortName
        {
            get
            {
                if ( ProgrammerType == ProgrammerType.FutureBLE )
                {
                    return UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringShortNameForFuture );
                }
                return ProgrammerDisplayName;
            }
        }

        /// <summary>
        /// Upper-cased with the invariant culture, so the result does not change with the user's
        /// locale.
        /// </summary>
        public string ProgrammerText
        {
            get { return ProgrammerDisplayName.ToUpper( CultureInfo.InvariantCulture ); }
        }

        /// <summary>
        /// Returns null for any programmer that is not FutureBLE, so bindings can hide the label.
        /// </summary>
        public string ProgrammerSessionIdLabel
        {
            get
            {
                if ( ProgrammerType != ProgrammerType.FutureBLE )
                {
                    return null;
                }

                return UITranslator.GetString( InspireStringEnums.InspireStringKeys.LabelForSessionIdInBleSharing );
            }
        }

        /// <summary>
        /// Returns a value only for a local FutureBLE programmer whose handle carries a non-blank
        /// SessionId. In every other case it returns null, and InactiveProgrammerIconTooltip relies
        /// on that null.
        /// </summary>
        public string ProgrammerSessionId
        {
            get
            {
                if ( ProgrammerType == ProgrammerType.FutureBLE && IsProgrammerLocal )
                {
                    var sessionId = ProgrammerHandleParser.FindProgrammerProperty( "SessionId", ProgrammerHandle );

                    if ( !string.IsNullOrWhiteSpace( sessionId ) )
                    {
                        var formattedSessionId = string.Empty;
                        for ( int i = 0; i < sessionId.Length; i++ )
                        {
                            // A dash goes before every character whose index is a non-zero
                            // multiple of three. For example "ABCDEFGH" becomes "ABC-DEF-GH".
                            if ( i > 0 && i % 3 == 0 )
                            {
                                formattedSessionId += "-";
                            }
                            formattedSessionId += sessionId[i].ToString();
                        }

                        return formattedSessionId;
                    }

                }

                return null;
            }
        }

        /// <summary>
        /// A missing or blank SessionType counts as local. Otherwise the value must equal "Local",
        /// ignoring case.
        /// </summary>
        public bool IsProgrammerLocal
        {
            get
            {
                var sessionType = ProgrammerHandleParser.FindProgrammerProperty( "SessionType", ProgrammerHandle );
                return string.IsNullOrWhiteSpace( sessionType ) || sessionType.Equals( "Local", StringComparison.OrdinalIgnoreCase );
            }
        }

        public ProgrammerType ProgrammerType
        {
            get
            {
                ProgrammerHandleInfo programmerInfo = ProgrammerHandleParser.ParseHandle( ProgrammerHandle, false );
                return programmerInfo.ProgrammerType;
            }
        }

        /// <summary>
        /// True for BLE programmers except FutureBLE, which is excluded here.
        /// </summary>
        public bool ShowBLEProgrammerWarning
        {
            get
            {
                return ProgrammerType.IsBLEProgrammer() && ProgrammerType != ProgrammerType.FutureBLE;
            }
        }

        public bool IsHiPro2
        {
            get { return ProgrammerHandleParser.ParseHandle( ProgrammerHandle, false ).IsHiPro2; }
        }

        public InstrumentIconState LeftInstrumentIconState { get; set; }

        public InstrumentIconState RightInstrumentIconState { get; set; }

        public bool IsCurrentProgrammerWireless
        {
            // Decided by the runtime type of this instance, not by anything read from the
            // programmer handle.
            get { return this is WirelessDetectedDevicesViewModel; }
        }

        /// <summary>
        /// Side.Both updates both icons. The description properties are raised too, because
        /// GetInstrumentDescription reads the icon state.
        /// </summary>
        public void UpdateInstrumentStatusIcon( Side side, InstrumentIconState iconState )
        {
            if ( side.IsSideIncluded( Side.Left ) )
            {
                LeftInstrumentIconState = iconState;
                RaisePropertyChanged( () => LeftInstrumentIconState );
                RaisePropertyChanged( () => LeftInstrumentDescription );
            }

            if ( side.IsSideIncluded( Side.Right ) )
            {
                RightInstrumentIconState = iconState;
                RaisePropertyChanged( () => RightInstrumentIconState );
                RaisePropertyChanged( () => RightInstrumentDescription );
            }
        }

        /// <summary>
        /// Counts both collections. For example, 2 normal aids and 1 motivate aid give 3.
        /// </summary>
        public int NumberOfDevices => ( DevicesDetected?.Count ?? 0 ) + ( MotivateDevicesDetected?.Count ?? 0 );

        /// <summary>
        /// 0 gives null, so the label is hidden, and 1 gives the singular text. Any larger count is
        /// formatted into the plural text; for example, 3 is inserted into the format string.
        /// </summary>
        public string NumberOfDevicesLabel
        {
            get
            {
                if ( NumberOfDevices == 0 )
                {
                    return null;
                }
                else if ( NumberOfDevices == 1 )
                {
                    return UITranslator.GetString( InspireStringEnums.InspireStringKeys.LabelForSingleDetectedDevice );
                }
                else
                {
                    return string.Format( CultureInfo.CurrentCulture,
                                          UITranslator.GetString(
                                              InspireStringEnums.InspireStringKeys.LabelForMultipleDetectedDevices ),
                                          NumberOfDevices );
                }
            }
        }

        /// <summary>
        /// Has the same result as AreAnyInstrumentsDetected, but is not virtual.
        /// </summary>
        public bool AidesToDisplay
        {
            get
            {
                return DevicesDetected.Any() || MotivateDevicesDetected.Any();
            }
        }

        public CommunicationsViewModel CommViewModel
        {
            get { return _CommViewModel; }
            private set
            {
                _CommViewModel = value;
                RaisePropertyChanged( () => CommViewModel );
            }
        }

        /// <summary>
        /// Runs on every add, remove or clear of the normal collection. It refreshes derived
        /// properties both here and on CommViewModel, so CommViewModel must already be set before
        /// the collection changes.
        /// </summary>
        private void devicesDetected_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            RaisePropertyChanged( () => AreAnyInstrumentsDetected );
            CommViewModel.FirePropertyChanged_AreAnyInstrumentsDetected();
            RaisePropertyChanged( () => NumberOfSelectedInstruments );
            CommViewModel.FirePropertyChanged_NumberOfSelectedInstruments();
            RaisePropertyChanged( () => WirelessAndLowBatteryForRechargeableDevices );
            CommViewModel.ConnectionTaskViewModel.FireUIEvents_EnabledStates();
            RefreshNotificationHeaderAndMessage();
            // A null property name tells WPF bindings that every property changed, so all bindings
            // on this object are re-read after the targeted notifications above.
            OnPropertyChanged( null );
            OnSelectedDevicesChanged();
            RaisePropertyChanged(() => NumberOfDevicesLabel);
        }

        /// <summary>
        /// Raises a smaller set than the normal-collection handler: NumberOfSelectedInstruments and
        /// WirelessAndLowBatteryForRechargeableDevices are not raised by name here, although the
        /// null notification still refreshes all bindings.
        /// </summary>
        private void _motivateDevicesDetected_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
        {
            CommViewModel.FirePropertyChanged_AreAnyInstrumentsDetected();
            OnPropertyChanged( "AreMotivateDevicesDetected" );
            RefreshNotificationHeaderAndMessage();
            OnPropertyChanged( null );
            OnSelectedDevicesChanged();
            OnPropertyChanged( "NumberOfDevicesLabel" );
        }

        /// <summary>
        /// Created lazily on first read and then reused. Its can-execute predicate always returns
        /// true, so the command is never disabled by this class.
        /// </summary>
        public DelegateCommand RunProFitCommand
        {
            get
            {
                return _runProFitCommand
                           ?? ( _runProFitCommand = new DelegateCommand( obj =>
                                                                        {
                                                                            RunProFitAction();
                                                                        },
                                                                        obj => { return true; } ) );
            }
        }

        /// <summary>
        /// The RunProFit Action, launch corresponding shell application.
        /// </summary>
        private void RunProFitAction()
        {
            // An empty or missing path shows an exclamation message box and stops before anything
            // is launched.
            String productPathValue = PlatformUtilities.GetProFitPath();

            if ( string.IsNullOrEmpty( productPathValue ) )
            {
                _FittingProxy.DisplayMessageBox( UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringUpdateFirmwareNoProFit ),
                                                 UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringProFitRequiredToUpdate ),
                                                 MessageBoxButtons.OK,
                                                 CustomMessageBoxIcon.Exclamation );
                return;
            }

            // Starts from the current manufacturer's module id. It is replaced only when
            // PlatformUtilities maps this installer name to a different one.
            ModuleIDEnum manufacturerModuleId = (ModuleIDEnum)ManufacturerInfos.Instance.InspireManufacturerInfo.ModuleID;
            string manufacturerInstallerName = ManufacturerInfos.Instance.InspireManufacturerInfo.GetManufacturerInstallerName();
            string installerNameToLaunch = PlatformUtilities.GetProFitManufacturerToLaunch( manufacturerInstallerName );

            if ( installerNameToLaunch != manufacturerInstallerName )
            {
                // Only a manufacturer entry with a fitting module type and the mapped installer
                // name is accepted.
                var manufactureToLaunch = ManufacturerInfos.Instance.FirstOrDefault( mi => mi.GetManufacturerInstallerName() == installerNameToLaunch &&
                                                                                           mi.ModuleType == ModuleType.Fitting );

                // If no such entry exists, the method returns without any message and without
                // launching.
                if ( manufactureToLaunch == null )
                {
                    return;
                }

                manufacturerModuleId = (ModuleIDEnum)manufactureToLaunch.ModuleID;
            }

            // The launched application receives "launch " followed by the enum member name of the
            // chosen module id.
            string manufacturerInfoPath = $"launch {manufacturerModuleId.ToString()}";

            Process.Start( productPathValue, manufacturerInfoPath );

            // We need to close the Inspire window after we have launched ProFit.
            System.Windows.Application.Current.Dispatcher.BeginInvoke( DispatcherPriority.Background, new Action( () =>
                {
                    System.Windows.Application.Current.MainWindow.Close();
                } ) );
        }

        /// <summary>
        /// Despite the method name, it logs at Info level through a logger keyed by the runtime
        /// subclass type, with a fixed prefix on every message.
        /// </summary>
        protected void LogDebugInfo( string text )
        {
            BasicLogManager.GetLogger( GetType() ).Info( string.Format( CultureInfo.InvariantCulture, "DetectedDevicesViewModel: {0}", text ) );
        }

        /// <summary>
        /// Accepts only Left or Right. Side.Both, Side.None or any other value throws
        /// ArgumentException, so callers must pass a single side.
        /// </summary>
        protected static Side GetOppositeSide( Side side )
        {
            switch( side )
            {
                case Side.Left:
                    return Side.Right;
                case Side.Right:
                    return Side.Left;
            }

            throw new ArgumentException( "Invalid Side" );
        }

        public ObservableCollection<IDetectedAid> DevicesDetected
        {
            get { return _devicesDetected; }
        }

        public ObservableCollection<IDetectedAid> MotivateDevicesDetected
        {
            get { return _motivateDevicesDetected; }
        }

        public bool AreMotivateDevicesDetected
        {
            get { return _motivateDevicesDetected.Any(); }
        }

        /// <summary>
        /// Clears both collections, including the motivate aids.
        /// </summary>
        public void ClearDevicesDetected()
        {
            ClearDevicesDetected( Side.Both );
        }

        /// <summary>
        /// Left or Right removes only the normal aids on that side, and motivate aids are kept.
        /// Both empties both collections. Any other value removes nothing but still raises the
        /// notifications below.
        /// </summary>
        internal void ClearDevicesDetected( Side side )
        {
            if ( side == Side.Left || side == Side.Right )
            {
                // The matches are copied with ToList first, because removing items while
                // enumerating the live collection would throw.
                foreach( IDetectedAid instrument in _devicesDetected.Where( dd => dd.Side == side ).ToList() )
                {
                    _devicesDetected.Remove( instrument );
                }
            }
            else if ( side == Side.Both )
            {
                DevicesDetected.Clear();
                MotivateDevicesDetected.Clear();
            }

            // Raised even when nothing was removed, so bindings and the DSLv5 notification are
            // refreshed on every call.
            RaisePropertyChanged( () => DevicesDetected );
            OnPropertyChanged( "MotivateDevicesDetected" );
            RefreshNotificationHeaderAndMessage();
            RaisePropertyChanged( () => NumberOfDevicesLabel );
        }

        /// <summary>
        /// Virtual, so subclasses can widen or narrow what counts as detected.
        /// </summary>
        public virtual bool AreAnyInstrumentsDetected
        {
            get { return DevicesDetected.Any() || MotivateDevicesDetected.Any(); }
        }

        public event EventHandler OnDeviceAdded;

        /// <summary>
        /// The handler is checked for null because raising an event that has no subscribers would
        /// throw NullReferenceException.
        /// </summary>
        protected void FireOnDeviceAdded()
        {
            if ( OnDeviceAdded != null )
            {
                OnDeviceAdded( this, EventArgs.Empty );
            }
        }

        /// <summary>
        /// Builds a new pair on every read from the first selected aid on each side. Changing the
        /// pair afterwards does not change the collection.
        /// </summary>
        internal GenericPair<IDetectedAid> SelectedData
        {
            get
            {
                return new GenericPair<IDetectedAid>( GetSelectedForSide( Side.Left ), GetSelectedForSide( Side.Right ) );
            }
        }

        internal GenericPair<IDetectedAid> AidsInFitting
        {
            get
            {
                return new GenericPair<IDetectedAid>( GetAidsInFittingForSide( Side.Left ), GetAidsInFittingForSide( Side.Right ) );
            }
        }

        /// <summary>
        /// Asks the pair which sides hold a selected aid that can fit with the current view.
        /// </summary>
        public Side SelectedCompatibleSide
        {
            get
            {
                return SelectedData.GetTrueSide( delegate(IDetectedAid aid, Side side )
                    {
                        return aid != null && aid.CanFitWithCurrentView;
                    } );
            }
        }

        /// <summary>
        /// Counts only normal aids. Motivate aids are never counted as selected here.
        /// </summary>
        public int NumberOfSelectedInstruments
        {
            get
            {
                return _devicesDetected.Where( aid => aid.IsSelected ).Count();
            }
        }

        /// <summary>
        /// If several aids on one side are selected, the first in collection order wins.
        /// AreBothSelectedAidsSameSide is what detects that case.
        /// </summary>
        public IDetectedAid GetSelectedForSide( Side side )
        {
            return DevicesDetected.FirstOrDefault( aid => aid.IsSelected && aid.Side == side );
        }

        internal IDetectedAid GetAidsInFittingForSide( Side side )
        {
            return DevicesDetected.FirstOrDefault( aid => aid.WasFittingStarted && aid.Side == side );
        }

        internal IDetectedAid GetSelectedAid( Side side )
        {
            return SelectedData.GetValue( side );
        }

        public Side SelectedSide
        {
            get { return SelectedData.NonDefaultSide; }
        }

        /// <summary>
        /// True only when the side's selected aid exists and reports IsAlreadyInFitting.
        /// </summary>
        public bool IsSideInFitting( Side side )
        {
            var aid = GetSelectedAid( side );
            return ( aid != null && aid.IsAlreadyInFitting );
        }

        /// <summary>
        /// Fills only the single sides contained in side and leaves the others null. Each selected
        /// aid must implement IStartFittingAid, or the cast throws InvalidCastException; a null aid
        /// casts to null.
        /// </summary>
        public GenericPair<IStartFittingAid> GetStartFittingAids( Side side )
        {
            var pair = new GenericPair<IStartFittingAid>( null, null );
            foreach( Side individualSide in side.GetSingleSideIterator() )
            {
                pair.SetValue( individualSide, (IStartFittingAid)SelectedData.GetValue( individualSide ) );
            }
            return pair;
        }

        /// <summary>
        /// An address of "0" skips that side, leaving it null in the result. Each side is looked up
        /// separately, so a missing match on one side does not affect the other.
        /// </summary>
        public GenericPair<IStartFittingAid> GetStartFittingAidsByAddresses( string rightAddress, string leftAddress )
        {
            var return_value = new GenericPair<IStartFittingAid>( null, null );

            if ( rightAddress != "0" )
            {
                IDetectedAid rightSideAid = DevicesDetected.FirstOrDefault( d => CommunicationsViewModel.AreAddressesSame( d.InstrumentAddress, rightAddress ) );

                // For BLE programmers the node-address match replaces the instrument-address match
                // found just above, including replacing it with null when no node address matches.
                if ( ProgrammerType.IsBLEProgrammer() )
                {
                    rightSideAid = DevicesDetected.FirstOrDefault( d => CommunicationsViewModel.AreAddressesSame( d.InstrumentNodeAddress, rightAddress ) );
                }

                if ( rightSideAid != null )
                {
                    // A matched aid is also marked selected as a side effect, so later
                    // SelectedData reads include it.
                    rightSideAid.SetIsSelected( true, false );
                    return_value.SetValue( Side.Right, (IStartFittingAid)rightSideAid );
                }
            }

            if ( leftAddress != "0" )
            {
                IDetectedAid leftSideAid = DevicesDetected.FirstOrDefault( d => CommunicationsViewModel.AreAddressesSame( d.InstrumentAddress, leftAddress ) );

                if ( ProgrammerType.IsBLEProgrammer() )
                {
                    leftSideAid = DevicesDetected.FirstOrDefault( d => CommunicationsViewModel.AreAddressesSame( d.InstrumentNodeAddress, leftAddress ) );
                }

                if ( leftSideAid != null )
                {
                    leftSideAid.SetIsSelected( true, false );
                    return_value.SetValue( Side.Left, (IStartFittingAid)leftSideAid );
                }
            }
            return return_value;
        }

        /// <summary>
        /// device.Side must be Left or Right, because GetOppositeSide throws for any other value.
        /// </summary>
        private void DeselectOtherSideIfBinauralIncompatible( IDetectedAid device, bool showDialog )
        {
            IDetectedAid other = GetSelectedForSide( GetOppositeSide( device.Side ) );
            CompatibilityFailureReason compatibilityFailureReason;
            if ( other != null )
            {
                // When the selected aid on the other side cannot be fitted together with this one,
                // the other aid is deselected, so the most recently selected aid wins.
                if ( other.IsSelected && !Zenrovio.Inspire.Framework.FittingLogicCore.CommonFittingDataFunctions.CheckBinauralFittingCompatibility( device.InstrumentConfig, other.InstrumentConfig, out compatibilityFailureReason, device.CrosType, other.CrosType ) )
                {
                    other.SetIsSelected( false );
                    if ( showDialog )
                    {
                        string title, message;
                        switch( compatibilityFailureReason )
                        {
                            case CompatibilityFailureReason.CrosTwoTransmitters:
                                title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringTransmitterInBinauralFittningTitle );
                                message = UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringTransmitterInBinauralFittningMessage );
                                break;
                            case CompatibilityFailureReason.BinauralCrosTransmitterRestriction:
                                title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringTransmitterInBinauralFittningCroP2Title );
                                message = UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringTransmitterInBinauralFittningCroP2Message );
                                break;
                            case CompatibilityFailureReason.Iteration2DifferentTier:
                                title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringCannotSelectSecondAidDifferentCompatibilities );
                                message = UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringDifferentTierMessageShort );
                                break;
                            case CompatibilityFailureReason.Iteration2TransmitterDifferentTier:
                            case CompatibilityFailureReason.Iteration2ReceiverDifferentTier:
                            case CompatibilityFailureReason.Generic:
                                title = UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringCannotSelectSecondAidDeviceRestrictions );
                                message = UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringDifferentTierMessageShort );
                                break;

                            // A failure reason not listed above leaves the title empty, so the aid
                            // is still deselected but no dialog appears.
                            default:
                                title = string.Empty;
                                message = string.Empty;
                                break;
                        }

                        if ( !string.IsNullOrEmpty( title ) )
                        {
                            _FittingProxy.DisplayMessageBox( title, message, MessageBoxButtons.OK, CustomMessageBoxIcon.Warning );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The checks run in a fixed order and the first failure is returned. For example, two
        /// transmitters of different styles report TwoTransmitters, not Style.
        /// </summary>
        protected CrosPairingIncompatibilityReason GetCrosPairingIncompatibilityReason(IDetectedAid a1, IDetectedAid a2)
        {
            // all normal devices are pairable
            if(a1.CrosType == CrosBiCrosDeviceType.Normal && a2.CrosType == CrosBiCrosDeviceType.Normal)
            {
                return CrosPairingIncompatibilityReason.Compatible;
            }

            // two cros transmitters or two cros receivers not pairable
            if(a1.CrosType == a2.CrosType)
            {
                if(a1.CrosType == CrosBiCrosDeviceType.Transmitter)
                {
                    return CrosPairingIncompatibilityReason.TwoTransmitters;
                }
                if(a1.CrosType == CrosBiCrosDeviceType.CrosReceiver)
                {
                    return CrosPairingIncompatibilityReason.TwoReceivers;
                }
                throw new InvalidOperationException();
            }

            // different styles not pairable
            if(a1.InstrumentConfig.Style != a2.InstrumentConfig.Style)
            {
                return CrosPairingIncompatibilityReason.Style;
            }

            // different tiers not pairable if neither are POWER CROS
            if(a1.InstrumentConfig.ProductFamily.Tier() != a2.InstrumentConfig.ProductFamily.Tier()
                && !a1.IsPartOf2_4CROSSystem() && !a2.IsPartOf2_4CROSSystem() )
            {
                return CrosPairingIncompatibilityReason.Tier;
            }

            // everything else is pairable
            return CrosPairingIncompatibilityReason.Compatible;
        }

        /// <summary>
        /// Only a selection, not a deselection, runs the compatibility check, the CommViewModel
        /// callback and the data tracking. The notifications after that block run in both cases.
        /// </summary>
        protected virtual void DeviceDetected_IsSelectedChanged( object sender, DetectedAidIsSelectedEventArgs e )
        {
            if ( ( (IDetectedAid)sender ).IsSelected )
            {
                if ( !( (IDetectedAid)sender ).IsPiccoloAid )
                {
                    DeselectOtherSideIfBinauralIncompatible( (IDetectedAid)sender, e.ShowDialog );
                }
                //raise events when user changes instrument selection. (aids-instruments)
                //currently we raise this event to update UsbCommunication back in FittingViewModel because
                //when user swaps channel configuration , SDK is not invoked and there is no callback we can
                //use to update the state   
                CommViewModel.OnUserSelectsHearingAid( this );

                DataTrackingForSelectedAid((IDetectedAid)sender);
            }
            RaisePropertyChanged( () => NumberOfSelectedInstruments );
            CommViewModel.FirePropertyChanged_NumberOfSelectedInstruments();
            CommViewModel.ConnectionTaskViewModel.OnSelectedAidChanged();
            RefreshNotificationHeaderAndMessage();
            OnSelectedDevicesChanged();
        }

        /// <summary>
        /// This method takes care of data tracking for selected aid.
        /// Justification: If an App selected an aid which does not need reset then do not track, else track the aid which needs reset in the start
        /// since permissions are required for reset.
        /// </summary>
        /// <param name="aid"></param>
        private void DataTrackingForSelectedAid(IDetectedAid aid)
        {
            // Tracks only when the aid is selected, on a valid side and in the middle of a
            // reset-settings operation.
            if (aid.IsSelected && aid.IsSideValid && aid.IsResetSettingsInProgress)
            {
                TrackData.TrackSelectedAidHalfBaked();
            }
        }

        public event EventHandler SelectedDevicesChanged;

        protected void OnSelectedDevicesChanged()
        {
            if ( SelectedDevicesChanged != null )
            {
                SelectedDevicesChanged( this, new EventArgs() );
            }
        }

        /// <summary>
        /// Quick connect needs a selected aid that allows it, at most one selected aid per side,
        /// CROS-compatible selections, no selected aid in reset and no selected aid with corrupted
        /// BLE non-volatile memory.
        /// </summary>
        public bool GetCanQuickConnect()
        {
            return SelectedData.Either( delegate(IDetectedAid aid, Side side)
                {
                    return aid != null && aid.CanQuickConnect;
                } ) && !AreBothSelectedAidsSameSide && SelectedAidsAreCrosCompatible( this.SelectedData )
                && !IsResetInProgressForAnySelectedAid( this.SelectedData ) && !IsBleNonvolatileMemoryCorruptedForAnySelectedAid( this.SelectedData );
        }

        /// <summary>
        /// Has the same rules as GetCanQuickConnect, but tests CanSessionConnect instead of
        /// CanQuickConnect.
        /// </summary>
        public bool GetCanSessionConnect()
        {
            return SelectedData.Either( delegate(IDetectedAid aid, Side side)
                {
                    return aid != null && aid.CanSessionConnect;
                } ) && !AreBothSelectedAidsSameSide && SelectedAidsAreCrosCompatible( this.SelectedData )
                && !IsResetInProgressForAnySelectedAid( this.SelectedData ) && !IsBleNonvolatileMemoryCorruptedForAnySelectedAid( this.SelectedData );
        }

        /// <summary>
        /// Also tests CanSessionConnect, but uses the performance-upgrade CROS rule, which allows a
        /// lone transmitter that is part of a 2.4 CROS system.
        /// </summary>
        public bool GetCanDoPerformanceUpgrade()
        {
            return SelectedData.Either( delegate(IDetectedAid aid, Side side)
                {
                    return aid != null && aid.CanSessionConnect;
                } ) && !AreBothSelectedAidsSameSide && SelectedAidsAreCrosCompatibleForPerformanceUpgrade( this.SelectedData )
                && !IsResetInProgressForAnySelectedAid( this.SelectedData ) && !IsBleNonvolatileMemoryCorruptedForAnySelectedAid( this.SelectedData );
        }

        /// <summary>
        /// When the pair reports both sides, two transmitters fail. Otherwise any transmitter fails
        /// unless the EnableMonauralTransmitterFitting app setting is true.
        /// </summary>
        private bool SelectedAidsAreCrosCompatible( GenericPair<IDetectedAid> selectedAids )
        {
            // A missing setting is treated as false, so monaural transmitter fitting stays blocked
            // unless it is turned on explicitly.
            var doesConfigExist = SDKAppSettings.GetAppSettingBool( "EnableMonauralTransmitterFitting" ) ?? false;
            if ( selectedAids.NonDefaultSide == Side.Both )
            {
                if( selectedAids.Both( delegate(IDetectedAid aid, Side side) {
                         return aid != null && aid.CrosType == CrosBiCrosDeviceType.Transmitter;
                } ) )
                {
                    return false;
                }
            }
            else
            {
                if( selectedAids.Either( delegate(IDetectedAid aid, Side side) {
                        return aid != null && aid.CrosType == CrosBiCrosDeviceType.Transmitter && !doesConfigExist;
                } ) )
                {
                    return false;
                }
            }
            return true;
        }

        private bool SelectedAidsAreCrosCompatibleForPerformanceUpgrade( GenericPair<IDetectedAid> selectedAids )
        {
            if( selectedAids.NonDefaultSide == Side.Both )
            {
                if( selectedAids.Both( delegate(IDetectedAid aid, Side side)
                {
                    return aid != null && aid.CrosType == CrosBiCrosDeviceType.Transmitter;
                } ) )
                {
                    return false;
                }
            }
            else
            {
                if( selectedAids.Either( delegate(IDetectedAid aid, Side side)
                {
                    return aid != null && aid.CrosType == CrosBiCrosDeviceType.Transmitter && !aid.IsPartOf2_4CROSSystem();
                } ) )
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Negates the pair's Both test of "absent or not resetting", so a reset on any selected
        /// aid makes the result true.
        /// </summary>
        private bool IsResetInProgressForAnySelectedAid( GenericPair<IDetectedAid> selectedAids )
        {
            return !selectedAids.Both( ( aid, side ) =>
            {
                return aid == null || !aid.IsResetSettingsInProgress;
            } );
        }

        /// <summary>
        /// Uses the same negated Both pattern as the reset check, this time applied to
        /// IsBleNonvolatileMemoryCorrupted.
        /// </summary>
        private bool IsBleNonvolatileMemoryCorruptedForAnySelectedAid( GenericPair<IDetectedAid> selectedAids )
        {
            return !selectedAids.Both( (aid, side ) =>
            {
                return aid == null || !aid.IsBleNonvolatileMemoryCorrupted;
            } );
        }

        private bool AreBothSelectedAidsSameSide
        {
            get
            {
                // True when more than one aid is selected on the left or on the right. For
                // example, two selected left aids give a count of 2, which exceeds 1, so the
                // result is true.
                return DevicesDetected.Count( aid => aid.IsSelected && aid.Side == Side.Left ) <= 1 && DevicesDetected.Count( aid => aid.IsSelected && aid.Side == Side.Right ) <= 1 ? false : true;
            }
        }

        /// <summary>
        /// Adds product-upgrade and tier-update availability to the firmware check. Only selected
        /// aids count.
        /// </summary>
        public bool HasAnyUpdateAvailable
        {
            get { return HasAnyFirmwareUpdateAvailable || DevicesDetected.Any( aid => aid.IsSelected && ( aid.IsProductUpgradeAvailable || aid.IsTierUpdateAvailable ) ); }
        }

        /// <summary>
        /// Either an available or a required firmware update counts, again only for selected aids.
        /// </summary>
        public bool HasAnyFirmwareUpdateAvailable
        {
            get { return DevicesDetected.Any( aid => aid.IsSelected && ( aid.IsFirmwareUpdateAvailable || aid.IsFirmwareUpdateRequired ) ); }
        }

        public bool HasAnyCriticalUpdateAvailable
        {
            get { return DevicesDetected.Any( aid => aid.IsSelected && aid.IsCriticalFirmwareUpdateAvailable ); }
        }

        /// <summary>
        /// No critical aids give an empty string. One distinct message is returned with "{0}"
        /// replaced by a line break and no side prefix, even when both sides share it. Several
        /// distinct messages are listed per aid as "side: message", each followed by a blank line.
        /// </summary>
        public string CriticalUpdateTooltip
        {
            get
            {
                var criticalAids = DevicesDetected.Where( aid => aid.IsSelected && aid.IsCriticalFirmwareUpdateAvailable );
                var messages = criticalAids.Select( device => device.CriticalFirmwareUpdateMessage ).Distinct();

                // Count and First each run the deferred LINQ query again over the live collection.
                if ( messages.Count() == 0 )
                {
                    return string.Empty;
                }

                if ( messages.Count() == 1 )
                {
                    return messages.First().Replace( "{0}", Environment.NewLine );
                }

                var stringBuilder = new StringBuilder();
                foreach ( var device in criticalAids )
                {
                    stringBuilder.Append( SideEnumTranslator.GetTranslatedAudiologySide( device.Side ) );
                    stringBuilder.Append( ": " );
                    stringBuilder.Append( device.CriticalFirmwareUpdateMessage.Replace( "{0}", Environment.NewLine ) );
                    stringBuilder.Append( Environment.NewLine );
                    stringBuilder.Append( Environment.NewLine );
                }

                return stringBuilder.ToString();
            }
        }

        /// <summary>
        /// Wireless subclasses only: true when a selected aid is rechargeable and its battery state
        /// is Low.
        /// </summary>
        public bool WirelessAndLowBatteryForRechargeableDevices
        {
            get
            {
                return IsCurrentProgrammerWireless
                       && SelectedData.Either( delegate(IDetectedAid inst, Side side )
                           {
                               return inst != null && inst.IsRechargeable && inst.BatteryState == BatteryState.Low;
                           } );

            }
        }

        public string NotificationHeader
        {
            get
            {
                return _notificationHeader;
            }
            set
            {
                _notificationHeader = value;
                OnPropertyChanged( nameof( NotificationHeader ) );
            }
        }

        public string NotificationMessage
        {
            get
            {
                return _notificationMessage;
            }
            set
            {
                _notificationMessage = value;
                OnPropertyChanged( nameof( NotificationMessage ) );
            }
        }
        
        public Side DslV5Side
        {
            get { return _DslV5Side; }
            set
            {
                _DslV5Side = value;
                RaisePropertyChanged( () => DslV5Side );
            }
        }

        /// <summary>
        /// Recomputes DslV5Side from the selected pair. Side.None clears the header and message;
        /// any other side fills both with the translated DSLv5 texts. CommViewModel is notified in
        /// both cases.
        /// </summary>
        private void RefreshNotificationHeaderAndMessage()
        {
            DslV5Side = SelectedData.ViewFrom( SelectedSide ).GetTrueSide( delegate(IDetectedAid aid, Side side)
            {
                return aid != null && aid.UsingDSLv5FittingFormula;
            } );
            if ( DslV5Side == Side.None )
            {
                NotificationHeader = string.Empty;
                NotificationMessage = string.Empty;
            }
            else
            {
                NotificationHeader = UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringDslV5NotificationHeaderFitting );
                NotificationMessage = UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringDslV5NotificationMessageFitting );
            }

            CommViewModel.FirePropertyChanged_DslNotificationNeeded();
        }

        /// <summary>
        /// Only raises SelectedDevicesChanged. Subclasses override it to react to a fitting start.
        /// </summary>
        internal virtual void OnFittingStarted( GenericPair<IDetectedAid> detectedAids )
        {
            OnSelectedDevicesChanged();
        }

        /// <summary>
        /// Also refreshes the DSLv5 notification, because a terminated side can change which
        /// selected aids use that formula.
        /// </summary>
        internal virtual void OnFittingTerminated( Side side )
        {
            OnSelectedDevicesChanged();
            RefreshNotificationHeaderAndMessage();
        }


        /// <summary>
        /// Empty hooks that do nothing in this class. Subclasses override the ones they need for
        /// discovery and display.
        /// </summary>
        public virtual void OnShowCommunicationsView() { }

        public virtual void UpdateDetectedDevices( List<WirelessAidDiscoveryInfo> discoveryResults ) { }

        public virtual void UpdateManualDiscoveryComplete( bool discoveryWasInterrupted ) { }

        public virtual void UpdateCallForAllAidsDiscoveryComplete( bool discoveryWasInterrupted ) { }

        public virtual void UpdateDiscoveryOff( bool discoveryWasInterrupted ) { }

        /// <summary>
        /// Notifies bindings that every property changed, for callers outside the collection
        /// handlers.
        /// </summary>
        public void ForcePropertyChange()
        {
            OnPropertyChanged( null );
        }

        /// <summary>
        /// Clears both collections, which triggers their handlers, then sets the disconnected flag
        /// and tells CommViewModel to leave the get-started state.
        /// </summary>
        internal virtual void OnProgrammerDisconnected()
        {
            ClearDevicesDetected();
            ProgrammerHasBeenDisconnected = true;
            CommViewModel.FireUpdateGetStartedViewState( false );
        }

        public bool ProgrammerHasBeenDisconnected
        {
            get
            {
                return _programmerHasBeenDisconnected;
            }
            set
            {
                _programmerHasBeenDisconnected = value;
                RaisePropertyChanged( () => ProgrammerHasBeenDisconnected );
            }
        }

        /// <summary>
        /// Also raises InactiveProgrammerIconTooltip, because that tooltip reads this status.
        /// </summary>
        public InspireProgrammerStatus ProgrammerStatus
        {
            get
            {
                return _programmerStatus;
            }
            set
            {
                _programmerStatus = value;
                RaisePropertyChanged( () => ProgrammerStatus );
                RaisePropertyChanged( "InactiveProgrammerIconTooltip" );
            }
        }

        public string ActiveProgrammerIconTooltip
        {
            get
            {
                return string.Format( CultureInfo.CurrentCulture, 
                                      UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringActiveProgrammerIconTooltip ), 
                                      ProgrammerDisplayName );
            }
        }

        /// <summary>
        /// Checked in order: a session id gives the session-available text, a FutureBLE programmer
        /// searching for a shared session gives the searching text, and anything else gives the
        /// generic inactive text with the display name.
        /// </summary>
        public string InactiveProgrammerIconTooltip
        {
            get
            {
                if ( ProgrammerSessionId != null )
                {
                    return string.Format( CultureInfo.CurrentCulture,
                                      UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringInactiveProgrammerSessionIdAvailable ),
                                      ProgrammerSessionIdLabel );
                }
                
                if ( ProgrammerType == ProgrammerType.FutureBLE && ProgrammerStatus == InspireProgrammerStatus.SearchForSharedSession )
                {
                    return UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringSearchingForBleSessionOwner );
                }

                return string.Format( CultureInfo.CurrentCulture,
                                      UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringInactiveProgrammerIconTooltip ),
                                      ProgrammerDisplayName );
            }
        }

        /// <summary>
        /// Also raises HasSecondaryProgrammerIconPopupText, which is derived from this value.
        /// </summary>
        public string SecondaryProgrammerIconPopupText
        {
            get
            {
                return _secondaryProgrammerIconPopupText;
            }
            set
            {
                _secondaryProgrammerIconPopupText = value;
                RaisePropertyChanged( () => SecondaryProgrammerIconPopupText );
                RaisePropertyChanged( () => HasSecondaryProgrammerIconPopupText );
            }
        }

        public bool HasSecondaryProgrammerIconPopupText
        {
            get
            {
                return !string.IsNullOrEmpty( SecondaryProgrammerIconPopupText );
            }
        }

        /// <summary>
        /// True only for local BLE programmers, so a remote shared session does not get the
        /// reminder.
        /// </summary>
        public bool ShouldShowBluetoothReminder
        {
            get
            {
                return ProgrammerType.IsBLEProgrammer() && IsProgrammerLocal;
            }
        }

        /// <summary>
        /// Always sets the warning flag and tooltip. The event and the tracking call happen only
        /// while the shared static dismissal flag is false.
        /// </summary>
        public void ShowBluetoothReminder()
        {
            HasBluetoothWarning = true;
            SubIconTooltipText = UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringSubIconBlePairingReminder );
            if ( !BluetoothWarningHasBeenDismissed )
            {
                if ( BlueToothWarningEvent != null )
                {
                    BlueToothWarningEvent( this, EventArgs.Empty );
                }
                TrackData.TrackUnpairBluetoothReminderDisplayed( true );
            }
        }

        public string BluetoothWarningMessage
        {
            get
            {
                return string.Format( CultureInfo.CurrentCulture, 
                                      UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringBluetoothWarning ), 
                                      ProgrammerShortName );
            }
        }

        public event EventHandler BlueToothWarningEvent;

        public bool HasBluetoothWarning
        {
            get
            {
                return _hasBluetoothWarning;
            }
            set
            {
                _hasBluetoothWarning = value;
                RaisePropertyChanged( () => HasBluetoothWarning );
            }
        }

        /// <summary>
        /// Backed by the static field, so setting it on one instance suppresses the reminder event
        /// on all instances.
        /// </summary>
        public bool BluetoothWarningHasBeenDismissed
        {
            get
            {
                return _bluetoothWarningHasBeenDismissed;
            }
            set
            {
                _bluetoothWarningHasBeenDismissed = value;
                RaisePropertyChanged( () => BluetoothWarningHasBeenDismissed );
            }
        }

        public string SubIconTooltipText
        {
            get { return _subIconTooltipText; }
            set
            {
                _subIconTooltipText = value;
                RaisePropertyChanged( () => SubIconTooltipText );
            }
        }

        /// <summary>
        /// Clears the flag and the tooltip but leaves the dismissal flag unchanged.
        /// </summary>
        public void HideBluetoothReminder()
        {
            HasBluetoothWarning = false;
            SubIconTooltipText = null;
        }


        public string LeftInstrumentDescription
        {
            get
            {
                return GetInstrumentDescription( Side.Left, LeftInstrumentIconState );
            }
        }

        public string RightInstrumentDescription
        {
            get
            {
                return GetInstrumentDescription( Side.Right, RightInstrumentIconState );
            }
        }

        /// <summary>
        /// Checked in order: an unreadable instrument gives the failure text and an Unknown icon
        /// gives the unknown text. A non-empty config then gives a summary built from the connected
        /// instrument, and anything else gives the unknown text.
        /// </summary>
        private string GetInstrumentDescription( Side side, InstrumentIconState iconState )
        {
            IInstrumentConnectionData instrumentConnectionData = CommService.GetSideInterface<ISideConnectionServices>( side ).InstrumentConnectionData;

            if ( instrumentConnectionData.UnableToReadInstrument )
            {
                return UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringFittingTabHiPro2Failure );
            }

            if ( iconState == InstrumentIconState.Unknown )
            {
                return UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringInstrumentUnknown );
            }
            // A config that is not empty but has no connected audiology instrument still falls
            // back to the unknown text.
            if ( instrumentConnectionData.InstrumentConfig != AudiologyInstrumentConfig.Empty )
            {
                //Not sure if this could happen.  Need to be connected for it to say we have an instrument with a config
                //But adding this just in case.
                IAudiologyInstrument aud = CommService.GetSideInterface<ISideConnectionServices>( side ).AudiologyInstrumentConnected;
                if( aud == null)
                {
                    return UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringInstrumentUnknown );
                }
                IAudiologyIdentityMda identityMda = aud.IdentityMDA;

                //German and other translations were longer than English, used StringBuilder instead of concatenating String objects
                StringBuilder sb = new StringBuilder();

                //Adding FirmwareUpgradeinfo directly into the translation to
                //give more detail to same instrument but different firmware versions.
                Version iffactory = instrumentConnectionData.FirmwareUpgradeInfo.SourceVersionInfo;
                
                // The flag is set after the first line, so three spaces go before every line
                // except the first. For example, lines A, B and C become "A   B   C".
                bool first = false;
                foreach( String line in AudiologyInstrumentBuilder.GetConciseSummary( identityMda, iffactory, instrumentConnectionData.InstrumentConfig.Style) )
                {
                    if ( first ) 
                    {
                        sb.Append( "   " );
                    } 
                    else 
                    {
                        first = true;
                    }
                    sb.Append( line );
                }
                return sb.ToString();
            }
            return UITranslator.GetString( InspireStringEnums.InspireStringKeys.StringInstrumentUnknown );
        }

    }
}
