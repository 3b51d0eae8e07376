/*
 * Provides a device-access settings dialog for fitting instruments, with two switches per ear: a
 * hearing aid lock code switch and a read-rule switch that sets
 * AllowedToBeReadByAnyZenrovioInspire on the instrument's fitting data. The view model builds
 * working adjustments only for legacy instruments and disabled placeholders for other devices. On
 * refresh it wraps them into boolean view models, and its change-attempted handlers push switch
 * changes to the instruments. Activation opens an undo transaction, which OK commits and Cancel or
 * deactivation rolls back. The file also holds a null-skipping enumerator over side pairs and a
 * change-notifying name and state holder for XAML binding.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows.Controls;
using System.Windows.Input;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    /// <summary>
    /// Interaction logic for DeviceAccessSettingsView.xaml
    /// </summary>
    public partial class DeviceAccessSettingsView : UserControl
    {
        public DeviceAccessSettingsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Hands the link click to the view model's lock-key editor; the cast assumes the
        /// DataContext is a DeviceAccessSettingsViewModel and throws otherwise.
        /// </summary>
        private void HALockKeyLink_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ((DeviceAccessSettingsViewModel)this.DataContext).EditHaLockCodeKey.EditHALockCodeKey();
        }
    }

    /// <summary>
    /// Adjustment whose position is kept in the instrument's AllowedToBeReadByAnyZenrovioInspire
    /// flag rather than in the adjustment itself: 1 means allowed, 0 means not.
    /// </summary>
    public class DeviceReadRuleAdjustment : FittingAdjustment
    {
        private FittingInstrument _fi;

        public DeviceReadRuleAdjustment(FittingInstrument fi, string name, string[] performanceStrings)
        {
            this._fi = fi;
            base.Initialize(name, performanceStrings);
        }

        public override int Position
        {
            get
            {
                if (this._fi.Instrument != null)
                {
                    // The flag is read on every get, so the position follows writes made straight
                    // to the instrument, such as those from
                    // OnReadRuleAdjustment_PositionChangeAttempted for the opposite ear.
                    return ((IFittingMdaV1)this._fi.Instrument.FittingMDA).AllowedToBeReadByAnyZenrovioInspire ? 1 : 0;
                }
                // With no instrument attached, the rule reads as off.
                return 0;
            }
            set
            {
                if (this._fi.Instrument != null)
                {
                    ((IFittingMdaV1)this._fi.Instrument.FittingMDA).AllowedToBeReadByAnyZenrovioInspire = value != 0;
                }
                // Any nonzero value counts as on, so 2 also sets the flag to true; the base
                // position is updated even when no instrument is attached.
                base.Position = value;
            }
        }

    }

    [Export, PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceAccessSettingsViewModel : AdjustmentFittingViewModel
    {
        public BinauralBooleanAdjustmentCompositeViewModel _deviceReadRuleCompositeAdjustmentVM;
        private FittingAdjustment _leftReadRuleAdjustment;
        private FittingAdjustment _rightReadRuleAdjustment;

        public IEditHALockCodeKey EditHaLockCodeKey { get; private set; }

        readonly Side _FittingSide;     // The enum value used for adding the required HearingAidLockCodes, and for the undo system, they depend on whether there are left, right, or dual instruments connected (current and legacy instrument)
        readonly Side _HearingAidLockCodeLiveSide;   // The enum value used for device communication to determine which HA is on
        /// <summary>
        /// True between SetActive and OK or Cancel; SetInactive uses it to decide whether an undo
        /// transaction is still open and must be rolled back.
        /// </summary>
        bool _TransactionStillActive = false;
        public BinauralBooleanAdjustmentCompositeViewModel _HearingAidLockCode = null;
        /// <summary>
        /// Per-side lock code adjustments; a side stays null when no device is connected on it.
        /// </summary>
        public GenericPair<IFittingAdjustment> _HearingAidLockCodeAdjustment = new GenericPair<IFittingAdjustment>(null, null);
        /// <summary>
        /// Maps an instrument to its side's entry in _HearingAidLockCodeAdjustment, for use by
        /// RefreshAdjustmentViewModel.
        /// </summary>
        readonly GetAdjustment GetHearingAidLockCodeAdjustment;

        /// <summary>
        /// For the DeviceAccessSettings, we've added a clickable link to open the Hearing Aid Lock Key Dialog that allows the 
        /// user to enter their HA Lock Key.
        /// </summary>
        [ImportingConstructor]
        public DeviceAccessSettingsViewModel(IFittingViewModelContext context, bool validCode, IEditHALockCodeKey editHaLockCodeKey) : base(context)
        {
            EditHaLockCodeKey = editHaLockCodeKey;
            IsHearingAidLockCodeSupported = true;
            ValidHearingAidLockCode = validCode;

            // Both side sets start empty and gain one side per connected device, but the live side
            // only counts legacy instruments. Example: a legacy left device with a non-legacy
            // right device gives fitting side Left and Right but live side Left.
            Side fittingside = Side.None;
            Side liveside = Side.None;

            if (this.HasLeftDevice)
            {
                fittingside = fittingside.AddSide(Side.Left);
                if (context.LeftInstrument.Source == FittingInstrumentSource.LegacyInstrument)
                {
                    this._HearingAidLockCodeAdjustment.SetValue(Side.Left, new FittingAdjustment("LeftHearingAidLockCodeAdj", new string[] { "Off", "On" }));
                    // The switch starts from the instrument's current subscription state: true
                    // becomes position 1, false becomes 0.
                    var instrumentLockService = context.LeftInstrument.Instrument.GetInstrumentService<IInstrumentLockService>();
                    ((IPositionAdjustment)this._HearingAidLockCodeAdjustment.GetValue(Side.Left)).Position = Convert.ToInt32(instrumentLockService.GetSubscriptionEnabled());
                    ((IPositionAdjustment)this._HearingAidLockCodeAdjustment.GetValue(Side.Left)).PositionChangeAttempted += new AdjustmentPositionChangeAttemptedEventHandler(this.HearingAidLockCodeViewModel_PositionChangeAttempted);
                    liveside = liveside.AddSide(Side.Left);
                    // Reads and writes the left instrument's flag directly; the change-attempted
                    // handler also copies changes to the other ear.
                    _leftReadRuleAdjustment = new DeviceReadRuleAdjustment(this._LeftFI, "LeftReadRuleAdj", new string[] { "Off", "On" });
                    _leftReadRuleAdjustment.PositionChangeAttempted += OnReadRuleAdjustment_PositionChangeAttempted;
                }
                else
                {
                    // Non-legacy devices get disabled placeholders, so each group still has an
                    // entry for this side but no handler is attached.
                    this._HearingAidLockCodeAdjustment.SetValue(Side.Left, new DisabledFittingAdjustment("LeftHearingAidLockCodeAdj", new string[] { "Off", "On" }));
                    _leftReadRuleAdjustment = new DisabledFittingAdjustment("LeftReadRuleAdj", new string[] { "Off", "On" });
                }
            }
            if (this.HasRightDevice)
            {
                fittingside = fittingside.AddSide(Side.Right);
                if (context.RightInstrument.Source == FittingInstrumentSource.LegacyInstrument)
                {
                    this._HearingAidLockCodeAdjustment.SetValue(Side.Right, new FittingAdjustment("RightHearingAidLockCodeAdj", new string[] { "Off", "On" }));
                    var instrumentLockService = context.RightInstrument.Instrument.GetInstrumentService<IInstrumentLockService>();
                    ((IPositionAdjustment)this._HearingAidLockCodeAdjustment.GetValue(Side.Right)).Position = Convert.ToInt32(instrumentLockService.GetSubscriptionEnabled());
                    ((IPositionAdjustment)this._HearingAidLockCodeAdjustment.GetValue(Side.Right)).PositionChangeAttempted += new AdjustmentPositionChangeAttemptedEventHandler(this.HearingAidLockCodeViewModel_PositionChangeAttempted);
                    liveside = liveside.AddSide(Side.Right);
                    _rightReadRuleAdjustment = new DeviceReadRuleAdjustment(this._RightFI, "RightReadRuleAdj", new string[] { "Off", "On" });
                    _rightReadRuleAdjustment.PositionChangeAttempted += OnReadRuleAdjustment_PositionChangeAttempted;
                }
                else
                {
                    this._HearingAidLockCodeAdjustment.SetValue(Side.Right, new DisabledFittingAdjustment("RightHearingAidLockCodeAdj", new string[] { "Off", "On" }));
                    _rightReadRuleAdjustment = new DisabledFittingAdjustment("RightReadRuleAdj", new string[] { "Off", "On" });
                }
            }

            _FittingSide = fittingside;
            _HearingAidLockCodeLiveSide = liveside;

            // These side values are temporary; RefreshAdjustmentViewModels sets both CurrentSide
            // and SupportedSide to FittingSide.
            this.HearingAidLockCodeAdjustmentGroup = new BinauralBooleanAdjustmentContainerViewModel()
            {
                CurrentSide = this.FittingSide,
                SupportedSide = this.SupportedSide
            };

            // Returns null for a side with no device, because the pair was created with null on
            // both sides.
            GetHearingAidLockCodeAdjustment = fi => this._HearingAidLockCodeAdjustment.GetValue(fi.Side);

            DeviceReadRuleCompositeAdjustmentVMGroup = new BinauralBooleanAdjustmentContainerViewModel()
            {
                CurrentSide = this.FittingSide,
                SupportedSide = this.SupportedSide
            };
        }

        private void OnReadRuleAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Position 0 maps to false and any nonzero position to true.
            bool isOn = Convert.ToBoolean(e.NewPosition);

            // Copies the new value to the ear opposite CurrentSide: a change made on the right
            // writes the left legacy instrument, and one made on the left writes the right
            // instrument. With any other CurrentSide value, neither instrument is written here.
            if (this.HasLeftDevice && this._LeftFI.Source == FittingInstrumentSource.LegacyInstrument && this.CurrentSide == Side.Right)
            {
                ((IFittingMdaV1)this._LeftFI.Instrument.FittingMDA).AllowedToBeReadByAnyZenrovioInspire = isOn;
            }

            if (this.HasRightDevice && this._RightFI.Source == FittingInstrumentSource.LegacyInstrument && this.CurrentSide == Side.Left)
            {
                ((IFittingMdaV1)this._RightFI.Instrument.FittingMDA).AllowedToBeReadByAnyZenrovioInspire = isOn;
            }

            // Records the new checkbox state once per attempt, whichever branch ran.
            TrackData.TrackDeviceReadRuleCheckboxes(isOn);
        }

        /// <summary>
        /// Raised by OK and Cancel after the undo transaction is settled, so the host can close the
        /// dialog.
        /// </summary>
        public event EventHandler CloseDialogEvent; private void FireCloseDialogEvent() { if (this.CloseDialogEvent != null) { this.CloseDialogEvent(this, EventArgs.Empty); } }

        #region dynamics
        private void ExecuteOK(object parameter)
        {
            // Commits the transaction opened in SetActive as one named undo step for the feature's
            // supported side, then clears the flag so SetInactive does not roll it back.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(FeatureSupportedSide, UITranslator.GetString(InspireStringKeys._1642923));
            _TransactionStillActive = false;

            this.FireCloseDialogEvent();
        }
        DelegateCommand _OkCommand = null;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public System.Windows.Input.ICommand OkCommand { get { return _OkCommand ?? (_OkCommand = new DelegateCommand(ExecuteOK)); } }

        private void ExecuteCancel(object parameter)
        {
            // Rolls back the transaction opened in SetActive; clearing the flag afterwards keeps
            // SetInactive from rolling back a second time.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();

            _TransactionStillActive = false;

            this.FireCloseDialogEvent(); 
        }

        DelegateCommand _CancelCommand = null;
        public System.Windows.Input.ICommand CancelCommand { get { return _CancelCommand ?? (_CancelCommand = new DelegateCommand(ExecuteCancel)); } }


        
        public BinauralBooleanAdjustmentContainerViewModel DeviceReadRuleCompositeAdjustmentVMGroup { get; private set; }

        /// <summary>
        /// Returns true when the EnableUnrestrictedReadRule app setting equals "true" in any letter
        /// case. Otherwise the theme's RestrictRead string decides, and bool.Parse throws unless
        /// that string reads true or false.
        /// </summary>
        public static bool CatalogSupportsDeviceReadRule()
        {
            var setting = SDKAppSettings.GetAppSettingFromAnywhere("EnableUnrestrictedReadRule");
            if (setting != null && setting.ToLowerInvariant() == "true")
            {
                return true;
            }
            else
            {
                return bool.Parse(StringThemeManager.GetString(Inspire.Framework.GlobalResources.ThemeString.RestrictRead));
            }
        }

        /// <summary>
        /// Re-reads the app setting and theme string on every get.
        /// </summary>
        public bool IsDeviceReadRuleAvailable => CatalogSupportsDeviceReadRule();

        public bool IsHearingAidLockCodeSupported { get; private set; }

        public Side FittingSide { get { return _FittingSide; } }

        public Side HearingAidLockCodeLiveSide { get { return _HearingAidLockCodeLiveSide; } }

        public BinauralBooleanAdjustmentContainerViewModel HearingAidLockCodeAdjustmentGroup { get; private set; }

        public bool ValidHearingAidLockCode
        {
            get; set;
        }
        #endregion dynamics

        #region Framework
        protected override void SetActive()
        {
            base.SetActive();
            // Opens the undo transaction that OK commits and that Cancel or SetInactive rolls
            // back.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(UITranslator.GetString(InspireStringKeys._1642902), FeatureSupportedSide);
            _TransactionStillActive = true;
        }

        /// <summary>
        /// If the user cancels this operation the undo transaction is rolled back.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            // Rolls back only when the dialog was left without OK or Cancel; after either of those
            // the flag is already false.
            if (_TransactionStillActive)
            {
                GlobalFittingData.Instance.UndoMgr.UndoTransactionRollBack();
            }
        }


        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();


            // RefreshAdjustmentViewModel receives the previous view model and the per-side lookup;
            // the tooltip is always an empty string.
            _HearingAidLockCode = this.RefreshAdjustmentViewModel(_HearingAidLockCode,
                                                           new BooleanAdjustmentViewModelFactory()
                                                           {
                                                               Name = UITranslator.GetString( InspireStringKeys._1642910 ),
                                                               GetToolTip = (adj, side) => String.Empty
                                                           },
                                                           GetHearingAidLockCodeAdjustment);
            this.HearingAidLockCodeAdjustmentGroup.BooleanAdjustments = new[] {
                _HearingAidLockCode
            };
            // Both values are set to FittingSide, replacing the SupportedSide value given in the
            // constructor.
            this.HearingAidLockCodeAdjustmentGroup.CurrentSide = this.FittingSide;
            this.HearingAidLockCodeAdjustmentGroup.SupportedSide = this.FittingSide;

            // The lookup maps Left to the left adjustment and any other side to the right one; a
            // side with no device yields null.
            _deviceReadRuleCompositeAdjustmentVM = this.RefreshAdjustmentViewModel(_deviceReadRuleCompositeAdjustmentVM, new BooleanAdjustmentViewModelFactory()
                {
                    Name = UITranslator.GetString( InspireStringKeys._1642924 ),
                }, fi => fi.Side == Side.Left ? _leftReadRuleAdjustment : _rightReadRuleAdjustment);

            DeviceReadRuleCompositeAdjustmentVMGroup.BooleanAdjustments = new[]
            {
                _deviceReadRuleCompositeAdjustmentVM,
            };

            DeviceReadRuleCompositeAdjustmentVMGroup.CurrentSide = this.FittingSide;
            DeviceReadRuleCompositeAdjustmentVMGroup.SupportedSide = this.FittingSide;
        }

        /// <summary>
        /// The HA lock code functionality is stored in preferences, so this function gets the preferences value and
        /// enables or disables the HA lock code functionality.
        /// </summary>
        private void HearingAidLockCodeViewModel_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Records the requested state before any instrument is changed.
            DataTracking.TrackData.TrackHearingAidLockCodeChecked(Convert.ToBoolean(e.NewPosition));
            GeneralTabUserPreferencesFacade generalUserPrefs = new GeneralTabUserPreferencesFacade();

            // Both connected ears are updated, whichever side's switch fired.
            if (this.HasLeftDevice)
            {
                var instrumentLockService = this._LeftFI.Instrument.GetInstrumentService<IInstrumentLockService>();
                // Turning on sets the stored preference code, parsed as an integer with invariant
                // culture, on legacy instruments. Turning off, or any non-legacy instrument,
                // clears the lock code instead.
                if (Convert.ToBoolean(e.NewPosition) && _LeftFI.Source == FittingInstrumentSource.LegacyInstrument)
                {
                    instrumentLockService.SetLockCode(Convert.ToInt32(((GeneralAccessUserPreferencesFacade)generalUserPrefs).HearingAidLockCode, System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    instrumentLockService.ClearLockCode();
                }
            }
            if (this.HasRightDevice)
            {
                var instrumentLockService = this._RightFI.Instrument.GetInstrumentService<IInstrumentLockService>();
                if (Convert.ToBoolean(e.NewPosition) && _RightFI.Source == FittingInstrumentSource.LegacyInstrument)
                {
                    instrumentLockService.SetLockCode(Convert.ToInt32(((GeneralAccessUserPreferencesFacade)generalUserPrefs).HearingAidLockCode, System.Globalization.CultureInfo.InvariantCulture));
                }
                else
                {
                    instrumentLockService.ClearLockCode();
                }
            }
        }

        #endregion




    }


    public static class GenericPairExtensions
    {
        /// <summary>
        /// Yields the right value before the left and skips nulls; a pair with both sides null
        /// yields nothing.
        /// </summary>
        public static IEnumerable<T> GetObjects<T>(this GenericPair<T> pair)
        {
            if (pair.GetValue(Side.Right) != null) yield return pair.GetValue(Side.Right);
            if (pair.GetValue(Side.Left) != null) yield return pair.GetValue(Side.Left);
        }
    }

    /// <summary>
    /// Reflects data for some name/value pair that is intended for the UI.
    /// Handles INotifyPropertyChanged
    /// Used for binding easier from XAML.
    /// </summary>
    public class PropertyInfo : System.ComponentModel.INotifyPropertyChanged
    {
        #region Private Members

        private string _ToolTip;

        private bool _IsEnabled;

        private bool _IsVisible;

        private bool _IsSelected;

        #endregion

        #region Constructors

        /// <summary>
        /// Assigns through the property setters; no notification is delivered because nothing can
        /// have subscribed yet.
        /// </summary>
        public PropertyInfo(string name, string tooltip, bool isVisible, bool isEnabled, bool isSelected)
        {
            this.Name = name;
            this.ToolTip = tooltip;
            this.IsVisible = isVisible;
            this.IsEnabled = isEnabled;
            this.IsSelected = isSelected;
        }

        public PropertyInfo(string name, bool isVisible, bool isEnabled, bool isSelected) :
            this(name, null, isVisible, isEnabled, isSelected)
        { }

        #endregion

        #region Public Properties

        /// <summary>
        /// Name raises no change notification, so bindings do not see later internal changes to it.
        /// </summary>
        public string Name { get; internal set; }

        public string ToolTip
        {
            get
            {
                return this._ToolTip;
            }

            internal set
            {
                // Notifies only on an actual change; assigning the same value again raises
                // nothing.
                if (this._ToolTip != value)
                {
                    this._ToolTip = value;

                    this.OnPropertyChanged("ToolTip");
                }
            }
        }

        public bool IsEnabled
        {
            get
            {
                return this._IsEnabled;
            }

            internal set
            {
                if (this._IsEnabled != value)
                {
                    this._IsEnabled = value;

                    this.OnPropertyChanged("IsEnabled");
                }
            }
        }

        public bool IsVisible
        {
            get
            {
                return this._IsVisible;
            }

            internal set
            {
                if (this._IsVisible != value)
                {
                    this._IsVisible = value;

                    this.OnPropertyChanged("IsVisible");
                }
            }
        }

        public bool IsSelected
        {
            get
            {
                return this._IsSelected;
            }

            // Unlike the other flags, IsSelected has a public setter, so two-way bindings can
            // write it.
            set
            {
                if (this._IsSelected != value)
                {
                    this._IsSelected = value;

                    this.OnPropertyChanged("IsSelected");
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Public, so callers can raise a notification for any property name; does nothing when
        /// there are no subscribers.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }

}
