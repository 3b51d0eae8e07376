/*
 * Backs the automatic real-ear tab of the preferences dialog. It loads a scan flag and an IP range
 * from AutoRealEarTabUserPreferencesFacade, validates them live through the IDataErrorInfo indexer
 * and again in ApplyChanges, and writes back only the values that changed. A scan runs
 * NetworkScanner on a worker thread. Its onDone event posts back through _beginInvoke, which
 * clears IsScanning and turns each discovered device into a Verifit row in Verifits. IsScanning
 * and SelectedVerifit decide which commands are enabled. Device names live in VerifitDeviceNames,
 * keyed by Verifit.Id: they are read when rows are built and are updated and saved by the edit and
 * delete commands.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq.Expressions;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Input;

using Audioscan.Common;
using Audioscan.NetworkScanner;
using Zenrovio.Inspire.Framework.CustomMessageCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main.Dialogs.UserPreferences.Wpf
{
    using ICommand = System.Windows.Input.ICommand;
    /// <summary>
    /// Row model for one discovered device. Every value is held as display text. Changing Model or
    /// SerialNumber also raises a change for Id, because Id is built from both.
    /// </summary>
    public class Verifit : PropertyChangedViewModel
    {
        #region "Data Fields"
        private string _model;
        private string _serialNumber;
        private string _ipAddress;
        private string _ipPort;
        /// <summary>
        /// Holds translated text saying whether the service is enabled, not a boolean.
        /// </summary>
        private string _enabled;
        private string _deviceName;
        #endregion

        #region "Properties"
        /// <summary>
        /// Key used to look up and store device names. For example, model "A" with serial "42"
        /// gives "A:42".
        /// </summary>
        public string Id { get { return _model + ":" + _serialNumber; } }
        public string Model { get { return _model; } set { SetProperty(ref _model, value, () => Model); OnPropertyChanged("Id"); } }
        public string SerialNumber { get { return _serialNumber; } set { SetProperty(ref _serialNumber, value, () => SerialNumber); OnPropertyChanged("Id"); } }
        public string IPAddress { get { return _ipAddress; } set { SetProperty(ref _ipAddress, value, () => IPAddress); } }
        public string IPPort { get { return _ipPort; } set { SetProperty(ref _ipPort, value, () => IPPort); } }
        public string Enabled { get { return _enabled; } set { SetProperty(ref _enabled, value, () => Enabled); } }
        public string DeviceName { get { return _deviceName; } set { SetProperty(ref _deviceName, value, () => DeviceName); } }
        #endregion
    }

    ////////////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// ViewModel for AutoRealEar configuration
    /// </summary>
    ////////////////////////////////////////////////////////////////////////////////
    public class AutoRealEarTabViewModel : TabViewModelBase, IDataErrorInfo
    {
        #region "Public Properties"
        /// <summary>
        /// Gets the verifits in the Verifits collection 
        /// </summary>
        ////////////////////////////////////////////////////////////////////////////////
        public ObservableCollection<Verifit> Verifits { get; } = new ObservableCollection<Verifit>();
        #endregion

        #region data fields
        /// <summary>
        /// The private field _informationCommand is allocated to hold data.
        /// </summary>
        private DelegateCommand _informationCommand;

        /// <summary>
        /// Holds the value of the ScanNetworkForVerifits setting of the auto real ear
        /// </summary>
        private bool _scanNetworkForVerifits;

        /// <summary>
        /// Holds the value of the ip address from
        /// </summary>
        private string _ipAddressFrom;

        /// <summary>
        /// Holds the value of the ip address to
        /// </summary>
        private string _ipAddressTo;

        /// <summary>
        /// Holds the selected verifit 
        /// </summary>
        private Verifit _selectedVerifit;

        /// <summary>
        /// Holds the value that shows the scanning is in progress or not
        /// </summary>
        private bool _isScanning;

        /// <summary>
        /// The private field _scanNetworkCommand is allocated to hold data.
        /// </summary>
        private DelegateCommand _scanNetworkCommand;

        /// <summary>
        /// The private field _stopScanNetworkCommand is allocated to hold data.
        /// </summary>
        private DelegateCommand _stopScanNetworkCommand;

        /// <summary>
        /// The private field _editDeviceNameCommand is allocated to hold data.
        /// </summary>
        private DelegateCommand _editDeviceNameCommand;

        /// <summary>
        /// The private field _deleteDeviceNameCommand is allocated to hold data.
        /// </summary>
        private DelegateCommand _deleteDeviceNameCommand;

        /// <summary>
        /// The private field for the thread that is used during the scanning process.
        /// </summary>
        private Thread _scanThread;

        /// <summary>
        /// The private field network scanner
        /// </summary>
        private INetworkScanner _networkScanner;

        /// <summary>
        /// The private field for the Begin Invoke interface.
        /// </summary>
        private readonly IBeginInvoke _beginInvoke;

        /// <summary>
        /// The private field for the tab specific user preferences.
        /// </summary>
        private AutoRealEarTabUserPreferencesFacade _autoRealEarTabFacade;
        #endregion

        #region constructors
        /// <summary>
        /// Initializes a new instance of the AutoRealEarTabViewModel class
        /// </summary>
        /// <param name="parent">UserPreferencesViewModel</param>
        ////////////////////////////////////////////////////////////////////////////////
        public AutoRealEarTabViewModel(UserPreferencesViewModel parent)
            : base(parent)
        {
            // The facade must exist before Initialize runs, because Initialize reads the stored
            // values from it.
            _autoRealEarTabFacade = new AutoRealEarTabUserPreferencesFacade();
            // Captured once. NetworkScanner_onDone posts its updates to Verifits and IsScanning
            // through this.
            _beginInvoke = AppController.Instance.BeginInvoke;

            // Initialize assigns through the property setters, so every loaded value raises change
            // notifications and sets IsDirty.
            Initialize();

            // A scan starts at once when the stored flag is on and the stored range passes the
            // same range rule the scan command checks.
            if (ScanNetworkForVerifits && IsValidIPAddressRange(this.IPAddressFrom, this.IPAddressTo))
            {
                this.ScanNetworkCommand.Execute(null);
            }
        }
        #endregion

        /// <summary>
        /// Gets the AutoRealEar tab's display name.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                // Looked up on every read rather than cached.
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_FormName_label);
            }
        }

        #region Main Tab View Functions
        ////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Initializes all the data for the view.
        /// </summary>
        ////////////////////////////////////////////////////////////////////////////////
        public void Initialize()
        {
            // Copies the stored preferences into the properties. RestoreToDefaults calls this too,
            // so a restore goes back to the facade's current values.
            this.ScanNetworkForVerifits = this._autoRealEarTabFacade.ScanNetworkForVerifits;
            this.IPAddressFrom = this._autoRealEarTabFacade.IPAddressFrom;
            this.IPAddressTo = this._autoRealEarTabFacade.IPAddressTo;
        }

        ////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Saves settings to the user preferences
        /// </summary>
        /// <returns>true if successful, false otherwise</returns>
        ////////////////////////////////////////////////////////////////////////////////
        public override bool ApplyChanges()
        {
            // Invalid entries block saving. CheckEntries has already shown its warning, and
            // returning false leaves the facade untouched.
            if (!CheckEntries())
            {
                return false;
            }

            // Each value is written to the facade only when it differs from the stored one, so
            // unchanged settings are not rewritten.
            if (this._autoRealEarTabFacade.ScanNetworkForVerifits != this.ScanNetworkForVerifits)
            {
                this._autoRealEarTabFacade.ScanNetworkForVerifits = this.ScanNetworkForVerifits;
            }

            if (this._autoRealEarTabFacade.IPAddressFrom != this.IPAddressFrom)
            {
                this._autoRealEarTabFacade.IPAddressFrom = this.IPAddressFrom;
            }

            if (this._autoRealEarTabFacade.IPAddressTo != this.IPAddressTo)
            {
                this._autoRealEarTabFacade.IPAddressTo = this.IPAddressTo;
            }

            return true;
        }

        /// <summary>
        /// Stops a running scan when the tab closes, so the scan thread is not left running.
        /// </summary>
        public override void OnClosed()
        {
            if (IsScanning)
                StopScanNetworkCommand.Execute(null);
        }

        /// <summary>
        /// Checks the entered IP address settings
        /// </summary>
        /// <returns>true if all the entries are correct</returns>
        private bool CheckEntries()
        {
            // With scanning off the addresses are never used, so any text, even an invalid one, is
            // accepted.
            if (ScanNetworkForVerifits == false)
                return true;

            // Checks run in order From, To, then range. The first failure shows a single warning
            // and stops, so the user sees one message at a time.
            if (IsValidIPAddress(IPAddressFrom) == false)
            {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_InvalidIPAddress_message), UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_FormName_label), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
                return false;
            }

            if (IsValidIPAddress(IPAddressTo) == false)
            {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_InvalidIPAddress_message), UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_FormName_label), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
                return false;
            }

            if (IsValidIPAddressRange(IPAddressFrom, IPAddressTo) == false)
            {
                SimpleCustomWpfMessageBox.Show(UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_InvalidIPRange_message), UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_FormName_label), System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        ////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Restores all the setting to their default values
        /// </summary>
        ////////////////////////////////////////////////////////////////////////////////
        public override void RestoreToDefaults()
        {
            try
            {
                // _restoringToDefaults is inherited state that is set only while Initialize runs.
                // The finally block clears it even if Initialize throws.
                this._restoringToDefaults = true;

                this.Initialize();
            }
            finally
            {
                this._restoringToDefaults = false;
            }
        }
        #endregion

        #region UserPreference
        /// <summary>
        /// Gets the tab type
        /// </summary>
        public override UserPreferenceTab UserPreferenceType { get { return UserPreferenceTab.AutoRealEar; } }
        #endregion

        #region Information 
        public ICommand InformationCommand
        {
            get
            {
                // Each command in this class is created lazily on first access and then reused.
                return _informationCommand ?? (_informationCommand = new DelegateCommand(ExecuteInformationCommand));
            }
        }

        private void ExecuteInformationCommand(object o)
        {
            SimpleCustomWpfMessageBox.Show(GetInformation(), UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_FormName_label),
                                           System.Windows.Forms.MessageBoxButtons.OK, CustomMessageBoxIcon.Information);
        }

        private string GetInformation()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Three translated descriptions, each separated from the next by a blank line (two
            // newlines).
            sb.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_ToolTipInterface_description));
            sb.Append(Environment.NewLine);
            sb.Append(Environment.NewLine);
            sb.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_ToolTipScan_description));
            sb.Append(Environment.NewLine);
            sb.Append(Environment.NewLine);
            sb.Append(UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_ToolTipVerifit_description));
            return sb.ToString();
        }
        #endregion

        #region ScanNetworkForVerifits
        public bool ScanNetworkForVerifits
        {
            get
            {
                return _scanNetworkForVerifits;
            }

            set
            {
                // The validation messages for both addresses depend on this flag. Their change
                // notifications are raised so that bindings query the IDataErrorInfo indexer
                // again.
                SetProperty(ref _scanNetworkForVerifits, value, () => ScanNetworkForVerifits);
                this.RaisePropertyChanged(() => IPAddressFrom);
                this.RaisePropertyChanged(() => IPAddressTo);
                // The ?. is needed because the command is built lazily and may not exist yet. When
                // it does exist, its enablement is re-evaluated because CanExecuteScanNetwork
                // reads the addresses.
                _scanNetworkCommand?.FireCanExecuteChanged();
                // Any assignment marks the tab dirty, even one that sets the same value.
                IsDirty = true;
            }
        }
        #endregion

        #region IPAddressFrom
        public string IPAddressFrom
        {
            get
            {
                return _ipAddressFrom;
            }

            set
            {
                SetProperty(ref _ipAddressFrom, value, () => IPAddressFrom);
                // Tells the view whether to show placeholder text for an empty field.
                this.RaisePropertyChanged(() => UseGhostTextFrom);
                // The range error shown on IPAddressTo also depends on this value, so its
                // notification is raised to refresh that field's validation.
                this.RaisePropertyChanged("IPAddressTo");
                _scanNetworkCommand?.FireCanExecuteChanged();
                IsDirty = true;
            }
        }

        public bool UseGhostTextFrom
        {
            get
            {
                // True while the field is null or empty.
                return string.IsNullOrEmpty(IPAddressFrom);
            }
        }
        #endregion

        #region IPAddressTo
        public string IPAddressTo
        {
            get
            {
                return _ipAddressTo;
            }

            set
            {
                SetProperty(ref _ipAddressTo, value, () => IPAddressTo);
                this.RaisePropertyChanged(() => UseGhostTextTo);
                // Mirrors the IPAddressFrom setter: the range error on the other field depends on
                // this value.
                this.RaisePropertyChanged("IPAddressFrom");
                _scanNetworkCommand?.FireCanExecuteChanged();
                IsDirty = true;
            }
        }

        public bool UseGhostTextTo
        {
            get
            {
                return string.IsNullOrEmpty(IPAddressTo);
            }
        }
        #endregion

        #region SelectedVerifit
        public Verifit SelectedVerifit
        {
            get
            {
                return _selectedVerifit;
            }
            set
            {
                // Both editing and deleting depend on the selection, so their enablement is
                // refreshed.
                SetProperty(ref _selectedVerifit, value, () => SelectedVerifit);
                _editDeviceNameCommand.FireCanExecuteChanged();
                _deleteDeviceNameCommand.FireCanExecuteChanged();
            }
        }
        #endregion

        #region IsScanning
        /// <summary>
        /// Gets or sets a value indicating whether a network scan is in progress.
        /// </summary>
        public bool IsScanning
        {
            get
            {
                return _isScanning;
            }

            set
            {
                // Notifications and command refreshes happen only when the value actually changes.
                if (_isScanning != value)
                {
                    _isScanning = value;
                    RaisePropertyChanged(() => IsScanning);
                    // Scanning is allowed only while no scan runs and stopping only while one
                    // runs, so both commands are refreshed together.
                    _scanNetworkCommand?.FireCanExecuteChanged();
                    _stopScanNetworkCommand?.FireCanExecuteChanged();
                }
            }
        }
        #endregion

        #region  ScanNetworkCommand
        ////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Command that starts scanning the network for verifits.
        /// </summary>
        ////////////////////////////////////////////////////////////////////////////////
        public ICommand ScanNetworkCommand
        {
            get
            {
                return _scanNetworkCommand ?? (_scanNetworkCommand = new DelegateCommand(ExecuteScanNetwork, CanExecuteScanNetwork));
            }
        }

        private bool CanExecuteScanNetwork(object o)
        {
            // Enabled only when no scan is running, both addresses are well formed and they form a
            // valid range.
            return !_isScanning && IsValidIPAddress(IPAddressFrom) && IsValidIPAddress(IPAddressTo) && IsValidIPAddressRange(IPAddressFrom, IPAddressTo);
        }

        private void ExecuteScanNetwork(object o)
        {
            // Results of the previous scan are dropped before the new scan starts.
            Verifits.Clear();
            
            // The addresses are parsed on the calling thread. The worker captures these IPAddress
            // values and does not read the bound properties later.
            IPAddress ipFrom = IPAddress.Parse(IPAddressFrom);
            IPAddress ipTo = IPAddress.Parse(IPAddressTo);
            
            // Set before the thread starts, so the scan command is disabled and the stop command
            // enabled immediately.
            this.IsScanning = true;

            _scanThread = new Thread(() =>
            {
                // The scanner is created once and reused. The onDone handler is attached only at
                // creation, so it is never subscribed twice. A reused scanner has its previous
                // server list cleared first.
                if (_networkScanner == null)
                {
                    _networkScanner = new NetworkScanner();
                    _networkScanner.onDone += NetworkScanner_onDone;
                }
                else
                    _networkScanner.getServerList().Clear();

                //Scan for all verifits in the given IP range
                _networkScanner.onStart(ipFrom, ipTo, "clfs");
            });
            // The scan runs on this worker thread, and completion is reported through onDone.
            _scanThread.Start();
        }

        private void NetworkScanner_onDone(object sender, EventArgs e)
        {
            // All the work is posted through _beginInvoke, so Verifits and IsScanning are changed
            // there and not on the thread that raised onDone.
            _beginInvoke.BeginInvoke(new Action(() =>
            {
                IsScanning = false;
                // Each entry the scanner found becomes one row. The port text uses the invariant
                // culture and Enabled holds translated text.
                List<IEquipment> servers = _networkScanner.getServerList();
                foreach (IEquipment s in servers)
                {
                    Verifit verifit = new Verifit
                    {
                        Model = s.model.label,
                        SerialNumber = s.serial,
                        IPAddress = s.ipaddress.ToString(),
                        IPPort = s.service.port.ToString(CultureInfo.InvariantCulture),
                        Enabled = s.service.enabled ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_Enabled_message) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_NotEnabled_message)
                    };

                    // A stored name is looked up by Id (model and serial joined by a colon) and
                    // applied only when one exists.
                    DeviceName dn = VerifitDeviceNames.Instance[verifit.Id];
                    if (dn != null)
                    {
                        verifit.DeviceName = dn.Name;
                    }

                    Verifits.Add(verifit);
                }
            }));
        }
        #endregion
        
        #region  StopScanNetworkCommand
        ////////////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// Command that stops a running network scan.
        /// </summary>
        ////////////////////////////////////////////////////////////////////////////////
        public ICommand StopScanNetworkCommand
        {
            get
            {
                return _stopScanNetworkCommand ?? (_stopScanNetworkCommand = new DelegateCommand(ExecuteStopScanNetwork, CanExecuteStopScanNetwork));
            }
        }

        private bool CanExecuteStopScanNetwork(object o)
        {
            return IsScanning;
        }

        private void ExecuteStopScanNetwork(object o)
        {
            // The stop runs on a separate thread, so waiting in Join does not block the caller.
            if (_scanThread != null)
            {
                new Thread(() =>
                {
                    // The field is taken and cleared first, so a later stop request finds no
                    // thread to stop.
                    var t = _scanThread;
                    _scanThread = null;
                    // Abort is called only while the thread is still running. Join then waits
                    // until the thread has ended.
                    if (t.IsAlive)
                        t.Abort();
                    t.Join();
                    // Reuses the completion path, so IsScanning is cleared and whatever the
                    // scanner's list holds is shown, as after a normal finish.
                    this.NetworkScanner_onDone(null, null);
                }).Start();
            }
        }
        #endregion
        
        #region EditDeviceNameCommand
        public ICommand EditDeviceNameCommand
        {
            get
            {
                return _editDeviceNameCommand ?? (_editDeviceNameCommand = new DelegateCommand(this.ExecuteEditDeviceName, this.CanExecuteEditDeviceName));
            }
        }

        private bool CanExecuteEditDeviceName(object o)
        {
            // Editing needs a selected row, but the row need not have a name yet.
            return SelectedVerifit != null;
        }

        private void ExecuteEditDeviceName(object o)
        {
            // The dialog is modal and centered on screen. ShowDialog blocks until the view model's
            // close command calls PerformClose.
            var dialog = new WPFDialog
            {
                Title = UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_EditDeviceName_title),
                WindowStartupLocation = WindowStartupLocation.CenterScreen
            };
            var editDeviceNameView = new EditDeviceNameView();
            EditDeviceNameViewModel vm = new EditDeviceNameViewModel();
            // The dialog edits the view model's copies of the serial and the name. The row changes
            // only after the dialog closes.
            vm.SerialNumber = this.SelectedVerifit.SerialNumber;
            vm.DeviceName = this.SelectedVerifit.DeviceName;
            vm.CloseCommandExecuted += (s, e) =>
            {
                dialog.PerformClose();
            };
            editDeviceNameView.DataContext = vm;
            dialog.Content = editDeviceNameView;
            dialog.ShowDialog();

            // Whatever name the view model holds at close is applied, however the dialog was
            // closed.
            this.SelectedVerifit.DeviceName = vm.DeviceName;
            // An empty name removes the stored entry; any other name adds or replaces the entry
            // for this Id. In both cases the store is saved at once.
            if (string.IsNullOrEmpty(vm.DeviceName))
            {
                VerifitDeviceNames.Instance.DeleteDeviceName(this.SelectedVerifit.Id);
            }
            else
            {
                VerifitDeviceNames.Instance.AddOrUpdateDeviceName(new DeviceName(this.SelectedVerifit.Id, this.SelectedVerifit.DeviceName));
            }
            VerifitDeviceNames.Instance.Save();
            // Deleting depends on whether the row now has a name, so that command's enablement is
            // refreshed.
            _deleteDeviceNameCommand.FireCanExecuteChanged();
        }
        #endregion

        #region DeleteDeviceNameCommand
        public ICommand DeleteDeviceNameCommand
        {
            get
            {
                return _deleteDeviceNameCommand ?? (_deleteDeviceNameCommand = new DelegateCommand(this.ExecuteDeleteDeviceName, this.CanExecuteDeleteDeviceName));
            }
        }

        private bool CanExecuteDeleteDeviceName(object o)
        {
            // Deleting is offered only when a row is selected and that row has a non-empty name.
            return SelectedVerifit != null && string.IsNullOrEmpty(SelectedVerifit.DeviceName) == false;
        }

        private void ExecuteDeleteDeviceName(object o)
        {
            // The translated text receives the device name as argument 0 and the serial number as
            // argument 1.
            string msg = string.Format(CultureInfo.InvariantCulture,
                UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_DeleteDevice_message),
                this.SelectedVerifit.DeviceName,
                this.SelectedVerifit.SerialNumber);
            var answer = SimpleCustomWpfMessageBox.Show(msg, UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_DeleteDevice_title), System.Windows.Forms.MessageBoxButtons.YesNo, CustomMessageBoxIcon.Question);
            // Only a Yes answer clears the row's name, removes it from the store and saves.
            if (answer == CustomMessageBoxResult.Yes)
            {
                this.SelectedVerifit.DeviceName = null;
                VerifitDeviceNames.Instance.DeleteDeviceName(this.SelectedVerifit.Id);
                VerifitDeviceNames.Instance.Save();
                _deleteDeviceNameCommand.FireCanExecuteChanged();
            }
        }
        #endregion
        
        #region Utilities
        private bool IsValidIPAddress(string ipAddress)
        {
            string[] octets = ipAddress.Split('.');
            if (octets.Length != 4)
                return false;

            foreach (string o in octets)
            {
                int i = -1;
                if (!int.TryParse(o, NumberStyles.Any, CultureInfo.InvariantCulture, out i))
                    return false;

                if (i < 0 || i > 255)
                    return false;
            }
            return true;
        }

        private bool IsValidIPAddressRange(string ipAddressFrom, string ipAddressTo)
        {
            try
            {
                if (!IsValidIPAddress(ipAddressFrom) || !IsValidIPAddress(ipAddressTo))
                    return false;

                string[] fromOctets = ipAddressFrom.Split('.');
                string[] toOctets = ipAddressTo.Split('.');
                // The first two octets are compared as text, so they must be written identically
                // in both addresses.
                if (fromOctets[0] != toOctets[0] || fromOctets[1] != toOctets[1])
                    return false;

                if (int.Parse(fromOctets[2], CultureInfo.InvariantCulture) > int.Parse(toOctets[2], CultureInfo.InvariantCulture) ||
                    int.Parse(fromOctets[3], CultureInfo.InvariantCulture) > int.Parse(toOctets[3], CultureInfo.InvariantCulture))
                    return false;
            }
            catch (Exception)
            { 
                // Any exception from splitting or parsing counts as an invalid range.
                return false;
            }

            return true;
        }

        #region IDataErrorInfo Members
        public string Error
        {
            // Only per-property errors from the indexer are reported; the object-level error is
            // always empty.
            get { return string.Empty; }
        }

        public string this[string propertyName]
        {
            get 
            {
                // Errors appear only while scanning is on. The address check comes before the
                // range check, so the range message appears only once the address itself is well
                // formed.
                if (propertyName == "IPAddressFrom" && ScanNetworkForVerifits == true)
                {
                    if (IsValidIPAddress(IPAddressFrom) == false)
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_InvalidIPAddress_message);
                    }
                    else if (IsValidIPAddressRange(IPAddressFrom, IPAddressTo) == false)
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_InvalidIPRange_message);
                    }
                }
                else if (propertyName == "IPAddressTo" && ScanNetworkForVerifits == true)
                {
                    if (IsValidIPAddress(IPAddressTo) == false)
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_InvalidIPAddress_message);
                    }
                    else if (IsValidIPAddressRange(IPAddressFrom, IPAddressTo) == false)
                    {
                        return UITranslator.GetString(InspireStringEnums.InspireStringKeys.autorealeartab_InvalidIPRange_message);
                    }
                }

                // Any other property name, or scanning being off, means no error.
                return string.Empty;
            }
        }
        #endregion
        #endregion
    }
}
