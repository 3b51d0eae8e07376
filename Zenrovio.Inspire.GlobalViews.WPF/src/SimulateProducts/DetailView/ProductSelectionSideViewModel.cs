/*
 * Adapts one ear's ProductSelectionSide model into bindable WPF state: option lists, the current
 * selections, the matrix lists, a feature summary and the audiogram fitting ranges. The
 * constructor subscribes to the model's list-changed events. Each handler rebuilds one
 * ObservableCollection of wrappers from the model and raises PropertyChanged for it. The selection
 * setters write Checked or Selected flags back onto the wrapped inputs and raise events that
 * outside code can subscribe to. Matrix selection is kept in step both ways between a
 * SelectionCollection and each SelectionMatrix2.Selected, using per-side reentrancy flags and the
 * parent's PreventSideLinking. Dispose removes the subscriptions and disposes every option
 * wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Fitting.ProductSelection;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView
{
    /// <summary>
    /// Holds the state for exactly one side. The parent DetailViewModel receives compatibility
    /// checks, has PreventSideLinking toggled around matrix work, and is read for
    /// InitialNavigateInProgress before matrix-change events are raised.
    /// </summary>
    public class ProductSelectionSideViewModel : PropertyChangedViewModel, IDisposable
    {
        #region Fields

        /// <summary>
        /// Reference to the parent VM
        /// </summary>
        private DetailViewModel _parentVM;

        /// <summary>
        /// Source of every option list. Its events drive the Refresh methods, and its
        /// SelectedInstrumentConfig feeds the feature text, the fitting ranges and the device-age
        /// check used when sorting.
        /// </summary>
        private readonly ProductSelectionSide _productSelectionSide;

        /// <summary>
        /// Each refresh replaces these collections with new instances instead of editing them, so
        /// bindings only see new content through the matching PropertyChanged notification.
        /// </summary>
        private ObservableCollection<ISelectionInputWrapper> _circuitOptions;
        private ObservableCollection<ISelectionInputWrapper> _styleGroupOptions;
        private ObservableCollection<ISelectionInputWrapper> _styleOptions;
        private ObservableCollection<ISelectionInputWrapper> _volumeOptions;
        private ObservableCollection<ISelectionInputWrapper> _memoryOptions;
        private ObservableCollection<ISelectionInputWrapper> _ricReceiverOptions;

        /// <summary>
        /// Only the collection for this view model's own side is created in the constructor. The
        /// other one stays null, and the LeftMatrices and RightMatrices getters return null for the
        /// side that is not included.
        /// </summary>
        private Zenrovio.Inspire.Controls.General.WPF.SelectionCollection<KeyValuePair<string, SelectionMatrix2>> _leftMatrices;
        private Zenrovio.Inspire.Controls.General.WPF.SelectionCollection<KeyValuePair<string, SelectionMatrix2>> _rightMatrices;
        private ObservableCollection<string> _productFeatures;

        private SimulateProductsAudiogramViewModel _AudiogramViewModel;

        private bool _isDisposed;

        /// <summary>
        /// Used only by the SelectedStyle setter to detect a change. The getter ignores it and
        /// reads the Checked flags instead.
        /// </summary>
        private ISelectionInputWrapper _selectedStyle;
        private ISelectionInputWrapper _selectedRICReceiver;
        private bool _hasDevice;
        private DelegateCommand _ClearSelectionCommand;

        /// <summary>
        /// Reentrancy guards for each side. Each is true while a SelectedItemChanged handler writes
        /// SelectionMatrix2.Selected, so the matrix's own SelectedChanged callback sees the flag
        /// and does not push the selection back into the collection.
        /// </summary>
        private bool _LeftMatrixChanging;
        private bool _RightMatrixChanging;

        #endregion

        #region Events

        /// <summary>
        /// All four events are raised with this view model as the sender and null event args.
        /// </summary>
        public event EventHandler SelectedStyleChanged;
        public event EventHandler SelectedRicReceiverChanged;
        public event EventHandler SelectedMatrixChanged;
        public event EventHandler SelectedVolumeControlChanged;

        #endregion

        /// <summary>
        /// Forwards the request to the parent, which has access to both sides.
        /// </summary>
        public void CheckForSideCompatibility()
        {
            _parentVM.CheckForSideCompatibility();
        }

        /// <summary>
        /// Keys that SelectedStyleIsCustom treats as custom styles. The match is exact and
        /// case-sensitive through array Contains.
        /// </summary>
        private string[] CustomStyleKeys = new string[] { "IIC", "CIC", "ITC", "ITE", "Half Shell", "Mini ITC", "Low Profile", "ITC R", "ITE R", "HalfShell R" };

        #region Construction/Destruction

        /// <summary>
        /// The side must be a single side. Binaural throws before any subscription is made, so a
        /// rejected instance leaves no handlers attached to the model.
        /// </summary>
        public ProductSelectionSideViewModel(DetailViewModel parentVm, ProductSelectionSide productSelectionSide, Side side)
        {
            _parentVM = parentVm;
            if (side == Side.Binaural)
                throw new Exception("ProductSelectionSideViewModel is for single instruments only, but Binaural was passed as the side.");

            Side = side;
            _productSelectionSide = productSelectionSide;
            // Every handler attached here is removed again in Dispose. While they stay attached,
            // the model holds a reference to this view model.
            _productSelectionSide.CircuitOptionsListChanged += _ProductSelectionSide_CircuitOptionsListChanged;
            _productSelectionSide.CircuitOptionsCheckedChanged += _ProductSelectionSide_CircuitOptionsCheckedChanged;
            _productSelectionSide.MatricesListChanged += _ProductSelectionSide_MatricesListChanged;
            _productSelectionSide.StyleGroupsListChanged += _ProductSelectionSide_StyleGroupsListChanged;
            _productSelectionSide.StylesListChanged += _ProductSelectionSide_StylesListChanged;
            _productSelectionSide.VolumeControlsListChanged += _ProductSelectionSide_VolumeControlsListChanged;
            _productSelectionSide.MemoryOptionsListChanged += _ProductSelectionSide_MemoryOptionsListChanged;
            _productSelectionSide.SelectedInstrumentChanged += _ProductSelectionSide_SelectedInstrumentChanged;
            _productSelectionSide.ReceiverTypeListChanged += _ProductSelectionSide_ReceiverTypeListChanged;

            // With Side.Left only _leftMatrices is created and hooked up, and with Side.Right only
            // _rightMatrices. RefreshMatrices depends on this pairing.
            if (Side.IsSideIncluded(Side.Left))
            {
                _leftMatrices = new SelectionCollection<KeyValuePair<string, SelectionMatrix2>>();
                _leftMatrices.SelectedItemChanged += _LeftMatrices_SelectedItemChanged;
            }

            if (Side.IsSideIncluded(Side.Right))
            {
                _rightMatrices = new SelectionCollection<KeyValuePair<string, SelectionMatrix2>>();
                _rightMatrices.SelectedItemChanged += _RightMatrices_SelectedItemChanged;
            }

            // Writes the backing field instead of the HasDevice property, because the setter calls
            // FireCanExecuteChanged on ClearSelectionCommand, which does not exist yet at this
            // point.
            _hasDevice = _productSelectionSide.HasSelectedInstrument;

            // The command and AudiogramViewModel must be set before Refresh, because Refresh ends
            // with RefreshFittingRangesInAudiogram, which writes into AudiogramViewModel. The
            // option collections stay null until Refresh builds them.
            ClearSelectionCommand = new DelegateCommand(ExecuteClearSelection, CanExecuteLeftClearSelection);
            AudiogramViewModel = new SimulateProductsAudiogramViewModel();
            Cancelled = false;
            Refresh();
        }

        /// <summary>
        /// Dispose(false) returns at once because of the disposing check, so finalization does not
        /// touch the model's events or the wrappers.
        /// </summary>
        ~ProductSelectionSideViewModel()
        {
            Dispose(false);
        }

        #endregion Construction/Destruction

        #region Properties

        /// <summary>
        /// Indicates whether the view model is refreshing the tabs.
        /// This is required during the refresh.
        /// </summary>
        public bool SidesAreChanging { get; set; }

        /// <summary>
        /// Product selection options
        /// </summary>
        public ObservableCollection<ISelectionInputWrapper> CircuitOptions { get { return _circuitOptions; } }
        /// <summary>
        /// Read live from the model's selected configuration. The view learns of changes through
        /// the PropertyChanged raised in the instrument-changed handler.
        /// </summary>
        public int CircuitFeaturePackageID
        {
            get { return _productSelectionSide.SelectedInstrumentConfig.CircuitFeaturePackageID; }
        }

        /// <summary>
        /// Style (Form) options
        /// </summary>
        public ObservableCollection<ISelectionInputWrapper> Styles { get { return _styleOptions; } }
        /// <summary>
        /// The getter takes the first checked style in list order, so after RefreshStyles replaces
        /// the list it reflects the model's checked state without any extra bookkeeping.
        /// </summary>
        public ISelectionInputWrapper SelectedStyle
        {
            get
            {
                return Styles.FirstOrDefault(s => s.Checked);
            }
            set
            {
                // Null is ignored, so this setter cannot clear the style. Assigning the instance
                // already cached in _selectedStyle does nothing.
                if (_selectedStyle != value && value != null)
                {
                    // Unchecks every checked style, including the new value, before checking the
                    // new value, so exactly one style ends up checked.
                    foreach (ISelectionInputWrapper input in Styles.Where(s => s.Checked))
                        input.Checked = false;
                    if (value != null)
                        value.Checked = true;
                    _selectedStyle = value;

                    RaisePropertyChanged(() => SelectedStyle);
                    RaisePropertyChanged(() => SelectedStyleIsCustom);

                    // Subscribers are notified after the flags and bindings are updated. The
                    // receiver list and selection are then re-announced so bindings read them
                    // again after the style change.
                    if (SelectedStyleChanged != null)
                        SelectedStyleChanged(this, null);

                    RaisePropertyChanged(() => this.RicReceiverOptions);
                    RaisePropertyChanged(() => this.SelectedRicReceiver);
                }
            }
        }

        /// <summary>
        /// Style Group options
        /// </summary>
        public ObservableCollection<ISelectionInputWrapper> StyleGroups { get { return _styleGroupOptions; } }

        /// <summary>
        /// Property to indicate the selected style is custom. Depends upon the <see cref="SelectedStyle"/> value.
        /// </summary>
        public bool SelectedStyleIsCustom
        {
            // For example, a Key of "CIC" gives true, "cic" gives false, and no checked style
            // gives false.
            get { return SelectedStyle != null && CustomStyleKeys.Contains(SelectedStyle.Key); }
        }

        /// <summary>
        /// Volume control options
        /// </summary>
        public ObservableCollection<ISelectionInputWrapper> VolumeControls { get { return _volumeOptions; } }
        /// <summary>
        /// The getter accepts either flag and returns the first wrapper in list order whose Checked
        /// or Selected flag is set. After sorting, that is the first match in the sorted order.
        /// </summary>
        public ISelectionInputWrapper SelectedVolumeControl
        {
            get
            {
                return VolumeControls.FirstOrDefault(vc => vc.Checked || vc.Selected);
            }
            set
            {
                // Null is ignored. Every other Selected wrapper is cleared, but value keeps its
                // flag, and the change event is raised even when value was already the selection.
                if (value != null)
                {
                    foreach (ISelectionInputWrapper input in VolumeControls.Where(v => v.Selected && v != value))
                        input.Selected = false;
                    value.Selected = true;

                    RaisePropertyChanged(() => SelectedVolumeControl);

                    if (SelectedVolumeControlChanged != null)
                        SelectedVolumeControlChanged(this, null);
                }
            }
        }

        /// <summary>
        /// Memory options
        /// </summary>
        public ObservableCollection<ISelectionInputWrapper> Memories { get { return _memoryOptions; } }

        /// <summary>
        /// Matrix options for left side instrument
        /// </summary>
        public SelectionCollection<KeyValuePair<string, SelectionMatrix2>> LeftMatrices
        {
            get
            {
                // Returns null for a right-side view model, so bindings treat the left matrix list
                // as absent.
                if (!Side.IsSideIncluded(Side.Left))
                    return null;

                return _leftMatrices;
            }
        }

        /// <summary>
        /// Matrix options for right side instrument. 
        /// </summary>
        public SelectionCollection<KeyValuePair<string, SelectionMatrix2>> RightMatrices
        {
            get
            {
                // Returns null for a left-side view model.
                if (!Side.IsSideIncluded(Side.Right))
                    return null;

                return _rightMatrices;
            }
        }

        /// <summary>
        /// Receiver options
        /// </summary>
        public ObservableCollection<ISelectionInputWrapper> RicReceiverOptions { get { return _ricReceiverOptions; } }
        public ISelectionInputWrapper SelectedRicReceiver
        {
            // Backed by a field, unlike SelectedStyle, so it only changes through this setter.
            get { return _selectedRICReceiver; }
            set
            {
                if (_selectedRICReceiver != value && value != null)
                {
                    // Resolves value by Key in the current option list, so a wrapper from a list
                    // that has since been replaced maps onto the matching current instance. First
                    // throws when no current option has that key.
                    var receiver = RicReceiverOptions.First(r => r.Key == value.Key);
                    // Clears the Checked flag on every other receiver so only the resolved one
                    // stays checked.
                    foreach (ISelectionInputWrapper input in RicReceiverOptions.Where(r => r.Checked && r != receiver))
                        input.Checked = false;

                    if (receiver != null)
                        receiver.Checked = true;

                    _selectedRICReceiver = receiver;
                    RaisePropertyChanged(() => SelectedRicReceiver);
                    if (SelectedRicReceiverChanged != null)
                        SelectedRicReceiverChanged(this, null);
                }

            }
        }

        /// <summary>
        /// Name of the chosen instrument.
        /// </summary>
        public string InstrumentName { get { return _productSelectionSide.SelectedInstrumentProductName; } }

        /// <summary>
        /// Image of the chosen instrument.
        /// </summary>
        public Image InstrumentImage { get { return _productSelectionSide.SelectedInstrumentImage; } }

        /// <summary>
        /// Fitting range of the chosen instrument
        /// </summary>
        public FittingRange FittingRange { get { return _productSelectionSide.SelectedInstrumentFittingRange; } }

        /// <summary>
        /// Gets the audiogram view model.
        /// </summary>
        public SimulateProductsAudiogramViewModel AudiogramViewModel
        {
            get { return _AudiogramViewModel; }
            private set
            {
                _AudiogramViewModel = value;
                RaisePropertyChanged(() => AudiogramViewModel);
            }
        }

        /// <summary>
        /// Gets the selected product features.
        /// </summary>
        public ObservableCollection<string> SelectedProductFeatures { get { return _productFeatures; } }

        /// <summary>
        /// Gets the side this view model is for.
        /// </summary>
        public Side Side { get; private set; }

        /// <summary>
        /// Besides notifying bindings, the setter re-queries the command, so the clear button
        /// enables or disables whenever device presence changes.
        /// </summary>
        public bool HasDevice
        {
            get { return _hasDevice; }
            private set
            {
                _hasDevice = value;
                RaisePropertyChanged(() => this.HasDevice);
                this.ClearSelectionCommand.FireCanExecuteChanged();
            }
        }

        /// <summary>
        /// For example, a Side.Right view model with a device gives false here and true from
        /// HasRightDevice.
        /// </summary>
        public bool HasLeftDevice
        {
            get { return _hasDevice && Side.IsSideIncluded(Side.Left); }
        }

        public bool HasRightDevice
        {
            get { return _hasDevice && Side.IsSideIncluded(Side.Right); }
        }

        public DelegateCommand ClearSelectionCommand
        {
            get { return _ClearSelectionCommand; }
            set
            {
                _ClearSelectionCommand = value;
                RaisePropertyChanged(() => this.ClearSelectionCommand);
            }
        }

        /// <summary>
        /// Only asks the model to clear. This view model's properties are updated by whatever
        /// events the model raises.
        /// </summary>
        private void ExecuteClearSelection(object parameter)
        {
            _productSelectionSide.ClearSelection();
        }

        /// <summary>
        /// The clear command can run only while a device is selected.
        /// </summary>
        private bool CanExecuteLeftClearSelection(object parameter)
        {
            return HasDevice;
        }

        /// <summary>
        /// Flag set to true if the user cancels the simulation. Used to disable side linking.
        /// </summary>
        public bool Cancelled { get; set; }
        #endregion Properties
        
        #region Event Handlers
        /// <summary>
        /// When the change came from a matrix change, the parent is told first. All
        /// instrument-derived properties, the fitting ranges and the feature list are then
        /// refreshed. HasDevice is set last, so its setter also updates the clear command.
        /// </summary>
        private void _ProductSelectionSide_SelectedInstrumentChanged(object sender, ProductSelectionSide.InstrumentChangedEventArgs e)
        {
            if (e.DueToMatrixChange)
                _parentVM.OnProductChangeDueToMatrixChangeOccurred();

            RaisePropertyChanged(() => InstrumentName);
            RaisePropertyChanged(() => InstrumentImage);
            RaisePropertyChanged(() => FittingRange);
            RaisePropertyChanged(() => SelectedStyleIsCustom);
            RaisePropertyChanged(() => CircuitFeaturePackageID);
            RefreshFittingRangesInAudiogram();
            RefreshSelectedProductFeatures();
            HasDevice = _productSelectionSide.HasSelectedInstrument;
        }

        /// <summary>
        /// The volume-control list combines volume controls and memories, so it is rebuilt as a
        /// whole.
        /// </summary>
        private void _ProductSelectionSide_VolumeControlsListChanged(object sender, EventArgs e)
        {
            RefreshVolumeControls();
        }

        private void _ProductSelectionSide_MemoryOptionsListChanged(object sender, EventArgs e)
        {
            RefreshMemories();
        }

        private void _ProductSelectionSide_StylesListChanged(object sender, EventArgs e)
        {
            RefreshStyles();
        }

        private void _ProductSelectionSide_StyleGroupsListChanged(object sender, EventArgs e)
        {
            RefreshStyleGroups();
        }

        /// <summary>
        /// Holds PreventSideLinking true for the whole rebuild, during which setting SelectedItem
        /// raises selection events. The finally block resets it even if the rebuild throws.
        /// </summary>
        private void _ProductSelectionSide_MatricesListChanged(object sender, EventArgs e)
        {
            try
            {
                _parentVM.PreventSideLinking = true;
                RefreshMatrices();
            }
            finally
            {
                _parentVM.PreventSideLinking = false;
            }
        }

        private void _ProductSelectionSide_ReceiverTypeListChanged(object sender, EventArgs e)
        {
            RefreshRICReceivers();
        }

        private void _ProductSelectionSide_CircuitOptionsListChanged(object sender, EventArgs e)
        {
            RefreshCircuits();
        }

        /// <summary>
        /// A circuit check change rebuilds the volume-control list, because BuildDualOptionList
        /// depends on the Checked and Enabled state of the model's inputs.
        /// </summary>
        private void _ProductSelectionSide_CircuitOptionsCheckedChanged(object sender, EventArgs e)
        {
            RefreshVolumeControls();
        }
        #endregion Event Handlers

        #region Methods

        /// <summary>
        /// Refreshes the view model.
        /// </summary>
        public void Refresh()
        {
            // Each step rebuilds from the model and raises its own notifications. The features and
            // fitting ranges come last and read the selected instrument configuration.
            RefreshStyleGroups();
            RefreshStyles();
            RefreshMemories();
            RefreshCircuits();
            RefreshRICReceivers();
            RefreshVolumeControls();
            RefreshMatrices();
            RefreshSelectedProductFeatures();
            RefreshFittingRangesInAudiogram();
        }

        private void RefreshMemories()
        {
            // Memory wrappers are built with BuildOptionList, so each one carries a reference to
            // this view model.
            _memoryOptions = BuildOptionList(_productSelectionSide.Memories);
            RaisePropertyChanged(() => Memories);
        }

        private void RefreshStyles()
        {
            _styleOptions = BuildMonauralOptionList(_productSelectionSide.Styles);
            RaisePropertyChanged(() => Styles);
            // SelectedStyle is derived from the Styles list, so it must be re-announced after the
            // list is replaced.
            RaisePropertyChanged(() => SelectedStyle);
        }

        private void RefreshStyleGroups()
        {
            _styleGroupOptions = BuildOptionList(_productSelectionSide.StyleGroups);
            RaisePropertyChanged(() => StyleGroups);
        }

        private void RefreshCircuits()
        {
            _circuitOptions = BuildOptionList(_productSelectionSide.CircuitOptions);
            RaisePropertyChanged(() => CircuitOptions);
        }

        private void RefreshRICReceivers()
        {
            // While SidesAreChanging is true, the existing receiver list is kept, but the
            // selection is still re-read from its Checked flags.
            if (!SidesAreChanging)
                _ricReceiverOptions = BuildMonauralOptionList(_productSelectionSide.RICReceiverType);

            RaisePropertyChanged(() => this.RicReceiverOptions);
            // If no receiver is checked, FirstOrDefault yields null and the setter ignores it, so
            // the previous selection remains.
            SelectedRicReceiver = RicReceiverOptions.FirstOrDefault(r => r.Checked);
        }

        private void RefreshVolumeControls()
        {
            // BuildDualOptionList temporarily flips Checked flags on the model's inputs, so the
            // model's state-changed events are switched off for that time. The finally block
            // switches them back on even if the build throws.
            _productSelectionSide.RaiseStateChangedEvent = false;

            try
            {
                _volumeOptions = BuildDualOptionList(_productSelectionSide.VolumeControls, _productSelectionSide.Memories);
            }
            finally
            {
                _productSelectionSide.RaiseStateChangedEvent = true;
            }

            // Only selects when some entry is Selected or Checked. Otherwise the previous
            // selection is not cleared. A match raises SelectedVolumeControlChanged on every
            // refresh, even when the match is unchanged.
            if (VolumeControls.Any(v => v.Selected || v.Checked))
                SelectedVolumeControl = VolumeControls.First(vc => vc.Selected || vc.Checked);
            RaisePropertyChanged(() => VolumeControls);
        }

        private void RefreshSelectedProductFeatures()
        {
            // Texts are gathered first in a fixed order (style, matrix, volume control, memory,
            // telephone/coil, directional). Null or empty texts are dropped when they are copied.
            IList<string> features = new List<string>();
            if (_productSelectionSide.HasSelectedInstrument)
            {
                features.Add(Naming.GetStyleNameForProductLineAndCircuitFeaturePackage(_productSelectionSide.SelectedInstrumentConfig.StyleID, _productSelectionSide.SelectedInstrumentConfig.ProductLineIncludeID, _productSelectionSide.SelectedInstrumentConfig.CircuitFeaturePackageID));
                features.Add(Matrix.ToString(_productSelectionSide.SelectedInstrumentConfig.Matrix.Output, _productSelectionSide.SelectedInstrumentConfig.Matrix.Gain, string.Empty));
                features.Add(Naming.GetTextVolumeControl(_productSelectionSide.SelectedInstrumentConfig.CircuitFeaturePackageID));
                features.Add(Naming.GetTextMemory(_productSelectionSide.SelectedInstrumentConfig.CircuitFeaturePackageID));
                features.Add(Naming.GetTextTelephoneOrCoil(_productSelectionSide.SelectedInstrumentConfig.CircuitFeaturePackageID));
                features.Add(Naming.GetTextDirectional(_productSelectionSide.SelectedInstrumentConfig.CircuitFeaturePackageID));
            }

            // Unlike the option lists, this collection instance is created once and then cleared
            // and refilled, so views bound to it see item-level changes.
            if (_productFeatures == null)
                _productFeatures = new ObservableCollection<string>();
            _productFeatures.Clear();
            foreach (string feature in features)
            {
                if (!string.IsNullOrEmpty(feature))
                    _productFeatures.Add(feature);
            }

            RaisePropertyChanged(() => SelectedProductFeatures);
        }

        private void RefreshFittingRangesInAudiogram()
        {
            // The fitting ranges go to the matching side of the audiogram, and any side other than
            // Right goes to the left one. Primary and secondary both come from
            // GetPrimaryFittingRange, with true and false as its flag.
            if (Side.IsSideIncluded(Side.Right))
            {
                AudiogramViewModel.RightPrimaryFittingRange = SimulateProductsAudiogramViewModel.GetPrimaryFittingRange(FittingRange, true);
                AudiogramViewModel.RightSecondaryFittingRange = SimulateProductsAudiogramViewModel.GetPrimaryFittingRange(FittingRange, false);
            }
            else
            {
                AudiogramViewModel.LeftPrimaryFittingRange = SimulateProductsAudiogramViewModel.GetPrimaryFittingRange(FittingRange, true);
                AudiogramViewModel.LeftSecondaryFittingRange = SimulateProductsAudiogramViewModel.GetPrimaryFittingRange(FittingRange, false);
            }

            // Called after all four range properties are written.
            AudiogramViewModel.UpdateUIProperties();
        }

        /// <summary>
        /// Builds the cross product of primary inputs (volume controls) and secondary inputs
        /// (memories). If either list has no checked item, an empty list is returned and no flags
        /// are touched. For example, primaries A (checked) and B, and secondaries X (checked), Y
        /// (enabled) and Z (neither) give A/X, A/Y, B/X and B/Y, if Y and Z keep those flags while
        /// each primary is checked.
        /// </summary>
        private ObservableCollection<ISelectionInputWrapper> BuildDualOptionList(IEnumerable<SelectionInput> selectionInputPrimary, IEnumerable<SelectionInput> selectionInputSecondary)
        {
            SelectionInput inputChecked1 = selectionInputPrimary.FirstOrDefault(i1 => i1.Checked);
            SelectionInput inputChecked2 = selectionInputSecondary.FirstOrDefault(i2 => i2.Checked);
            var options = new ObservableCollection<ISelectionInputWrapper>();
            if ((inputChecked1 == null) || (inputChecked2 == null))
                return options;

            for (int i = 0; i < selectionInputPrimary.Count(); i++)
            {
                SelectionInput in1 = selectionInputPrimary.ElementAt(i);
                // Each primary is checked while its secondaries are tested, so the Enabled flags
                // read in the inner loop are the ones seen under that primary.
                in1.Checked = true;
                for (int j = 0; j < selectionInputSecondary.Count(); j++)
                {
                    SelectionInput in2 = selectionInputSecondary.ElementAt(j);
                    // A secondary is paired only when it is checked or enabled at that moment.
                    if (in2.Checked || in2.Enabled)
                    {
                        options.Add(new DualSelectionInputWrapper(in1, in2));
                    }
                }

                if (in1 != inputChecked1 && in1 != inputChecked2)
                    in1.Checked = false;
            }

            // Restores the checked items found at the start, so the model ends with its original
            // checked primary and secondary.
            if (inputChecked1 != null)
                inputChecked1.Checked = true;
            if (inputChecked2 != null)
                inputChecked2.Checked = true;

            // Overrides are added before sorting. The sort keys are read from the inputs, not from
            // the override texts.
            PostProcessSelectionListToEnforceUserControlNames(options);
            options = SortSelectionList(options);

            return options;
        }
          
        /// <summary>
        /// For each wrapper, counts how many wrappers share its primary input's Text. Two or three
        /// of them register fixed override pairs, keyed by secondary-input key, on that wrapper.
        /// The set chosen also depends on IsTopazTwoOrOlderDevice.
        /// </summary>
        private void PostProcessSelectionListToEnforceUserControlNames(ObservableCollection<ISelectionInputWrapper> list)
        {
            foreach(ISelectionInputWrapper wrapper in list)
            {
                DualSelectionInputWrapper selection = wrapper as DualSelectionInputWrapper;
                if (wrapper == null)
                    continue;
                // The count includes the wrapper itself. A primary shown once gives 1 and gets no
                // overrides. A primary paired with three secondaries gives 3.
                switch (list.Where(i => ((DualSelectionInputWrapper)i).Input1.Text == selection.Input1.Text).Count())
                {
                    case 1:
                        break;
                    case 2:
                        selection.AddTextOverrideToDictionary("4M", "+ Push Button");
                        if (IsTopazTwoOrOlderDevice())
                        {
                            selection.AddTextOverrideToDictionary("2M", "Switchless 2M");
                            selection.AddTextOverrideToDictionary("1M", "Single Memory");
                        }
                        break;
                    case 3:
                        selection.AddTextOverrideToDictionary("4M", "+ Push Button");
                        selection.AddTextOverrideToDictionary("4T2", "Switchless 4M");
                        selection.AddTextOverrideToDictionary("2M", "Switchless 2M");
                        if (IsTopazTwoOrOlderDevice())
                        {
                            selection.AddTextOverrideToDictionary("1M", "Single Memory");
                        }
                        break;
                    default:
                        break;
                
                }
            }
        }

        /// <summary>
        /// Builds a new list group by group, in a fixed order of primary key. Within a group the
        /// original order is kept. Wrappers matched by no group are appended at the end in their
        /// original order, so every input wrapper appears exactly once.
        /// </summary>
        private ObservableCollection<ISelectionInputWrapper> SortSelectionList(ObservableCollection<ISelectionInputWrapper> list)
        {
            ObservableCollection<ISelectionInputWrapper> sortedList = new ObservableCollection<ISelectionInputWrapper>();
            if (IsTopazTwoOrOlderDevice())
            {
                // put VC/None at the top of the list first
                var _noList = list.Where(i => ((DualSelectionInputWrapper)i).Input1.Key == "NoVC");
                // Older devices use three groups only: "NoVC", then "DigVC", then "VC".
                sortedList = AppendCollection(sortedList, _noList);
                var _digList = list.Where(i => ((DualSelectionInputWrapper)i).Input1.Key == "DigVC");
                sortedList = AppendCollection(sortedList, _digList);
                var _VCList = list.Where(i => ((DualSelectionInputWrapper)i).Input1.Key == "VC");
                sortedList = AppendCollection(sortedList, _VCList);
            }
            else
            {
                // put VC/None at the top of the list first
                var _noList = list.Where(i => ((DualSelectionInputWrapper)i).Input1.Key == "NoVC");
                sortedList = AppendCollection(sortedList, _noList);
                // On newer devices, pairs whose secondary key is "4M" are held back here and in
                // the "VC" group. They come back later through the whole-wrapper keys "DigVC/4M"
                // and "VC/4M".
                var _digList = list.Where(i => ((DualSelectionInputWrapper)i).Input1.Key == "DigVC" && 
                                                                ((DualSelectionInputWrapper)i).Input2.Key != "4M"); // this selection wanted to be at the top of the VC list. VK Ticket: 332794
                sortedList = AppendCollection(sortedList, _digList);
                var _VCList = list.Where(i => ((DualSelectionInputWrapper)i).Input1.Key == "VC" && 
                                                                ((DualSelectionInputWrapper)i).Input2.Key != "4M"); // this selection wanted to be at the top of the VC list. VK Ticket: 332794
                sortedList = AppendCollection(sortedList, _VCList);
                var _touch = list.Where(i => ((DualSelectionInputWrapper)i).Input1.Key == "TouchVC");
                sortedList = AppendCollection(sortedList, _touch);
                // These two groups match on the wrapper's own Key, not on Input1.Key.
                var _highList = list.Where(i => i.Key == "DigVC/4M");
                sortedList = AppendCollection(sortedList, _highList);
                var _highVCList = list.Where(i => i.Key == "VC/4M");
                sortedList = AppendCollection(sortedList, _highVCList);
            }
            // Any remaining, append to the end.
            var reminaing = list.Where(i => sortedList.Contains(i) == false);
            if (reminaing.Count() > 0)
                sortedList = AppendCollection(sortedList, reminaing);
            return sortedList;
        }

        /// <summary>
        /// Indicates whether the current device is "pre-secondary remote signaling" (older than Topaz 2.4).
        /// </summary>
        private bool IsTopazTwoOrOlderDevice()
        {
            // No firmware is most likely a device with firmware < T2.4.
            // Firmware won't be in the db if the device does not have the firmware on it. Thats why 
            // we need to check wether its Topaz 1.
            if (_productSelectionSide.SelectedInstrumentConfig.Firmware == Firmware.None)
                return true;

            // Besides the no-firmware case, either of these two product-family checks returns
            // true. Every other configuration counts as newer.
            if (_productSelectionSide.SelectedInstrumentConfig.ProductFamily.IsTopazTwoProductFamily()
                || _productSelectionSide.SelectedInstrumentConfig.ProductFamily.IsTopazOneProductFamily())
                return true;

            return false;    
        }

        /// <summary>
        /// Adds to the given list and returns that same instance, so the reassignments at the call
        /// sites do not change which list is built.
        /// </summary>
        private static ObservableCollection<ISelectionInputWrapper> AppendCollection(ObservableCollection<ISelectionInputWrapper> list, IEnumerable<ISelectionInputWrapper> listToAdd)
        {
            foreach (ISelectionInputWrapper input in listToAdd)
            {
                list.Add(input);
            }
            return list;
        }

        /// <summary>
        /// Wraps each input as a ProductSelectionOption that also receives this view model.
        /// BuildMonauralOptionList below uses plain SelectionInputWrapper objects without that
        /// reference.
        /// </summary>
        private ObservableCollection<ISelectionInputWrapper> BuildOptionList(IEnumerable<SelectionInput> selectionInputs)
        {
            ObservableCollection<ISelectionInputWrapper> options = new ObservableCollection<ISelectionInputWrapper>();
            foreach (SelectionInput input in selectionInputs)
            {
                ProductSelectionOption option = new ProductSelectionOption(this, input);
                options.Add(option);
            }
            return options;
        }

        private ObservableCollection<ISelectionInputWrapper> BuildMonauralOptionList(IEnumerable<SelectionInput> selectionInputs)
        {
            ObservableCollection<ISelectionInputWrapper> options = new ObservableCollection<ISelectionInputWrapper>();
            foreach (SelectionInput input in selectionInputs)
            {
                options.Add(new SelectionInputWrapper(input));
            }
            return options;
        }

        /// <summary>
        /// Repopulates the list for this side from the model's matrices, keyed by display text. The
        /// last matrix flagged Selected becomes SelectedItem, and if none is flagged the first
        /// entry is chosen. Each assignment of SelectedItem runs the matching SelectedItemChanged
        /// handler.
        /// </summary>
        private void RefreshMatrices()
        {
            // The collections are cleared before filling, so a repeated refresh does not duplicate
            // entries.
            if (_leftMatrices != null)
                _leftMatrices.Clear();
            if (_rightMatrices != null)
                _rightMatrices.Clear();

            bool found = false;
            if (Side.IsSideIncluded(Side.Left))
            {
                foreach (SelectionMatrix2 m in _productSelectionSide.Matrices)
                {
                    _leftMatrices.Add(new KeyValuePair<string, SelectionMatrix2>(m.TextDisplay, m));
                    if (m.Selected)
                    {
                        _leftMatrices.SelectedItem = _leftMatrices.Last();
                        found = true;
                    }
                    // Subscribes each matrix so that selection changes made on the model side flow
                    // back into SelectedItem.
                    m.SelectedChanged += leftMatrix_SelectedChanged;
                }

                if (!found)
                    _leftMatrices.SelectedItem = LeftMatrices.FirstOrDefault();

                RaisePropertyChanged(() => LeftMatrices);
            }
            else if (Side.IsSideIncluded(Side.Right))
            {
                found = false;
                foreach (SelectionMatrix2 m in _productSelectionSide.Matrices)
                {
                    _rightMatrices.Add(new KeyValuePair<string, SelectionMatrix2>(m.TextDisplay, m));
                    if (m.Selected)
                    {
                        _rightMatrices.SelectedItem = _rightMatrices.Last();
                        found = true;
                    }
                    m.SelectedChanged += rightMatrix_SelectedChanged;
                }

                if (!found)
                    _rightMatrices.SelectedItem = RightMatrices.FirstOrDefault();

                RaisePropertyChanged(() => RightMatrices);
            }

        }

        /// <summary>
        /// While the guard is set, writing Selected on the chosen matrix cannot loop back through
        /// rightMatrix_SelectedChanged. SelectedMatrixChanged is held back while the parent reports
        /// an initial navigation in progress.
        /// </summary>
        private void _RightMatrices_SelectedItemChanged(object sender, SelectionChangeEventArgs<KeyValuePair<string, SelectionMatrix2>> e)
        {
            if (!_RightMatrixChanging)
            {
                _RightMatrixChanging = true;
                e.Selection.Value.Selected = true;
                if (!_parentVM.InitialNavigateInProgress)
                {
                    if (SelectedMatrixChanged != null)
                        SelectedMatrixChanged(this, null);
                }
                _RightMatrixChanging = false;
            }
        }

        /// <summary>
        /// Mirrors the right-side handler: the selection is pushed to the matrix under the left
        /// guard, and the event is raised unless an initial navigation is in progress.
        /// </summary>
        private void _LeftMatrices_SelectedItemChanged(object sender, SelectionChangeEventArgs<KeyValuePair<string, SelectionMatrix2>> e)
        {
            if (!_LeftMatrixChanging)
            {
                _LeftMatrixChanging = true;
                e.Selection.Value.Selected = true;
                if (!_parentVM.InitialNavigateInProgress)
                {
                    if (SelectedMatrixChanged != null)
                        SelectedMatrixChanged(this, null);
                }
                _LeftMatrixChanging = false;
            }
        }

        /// <summary>
        /// Runs when a matrix's Selected flag changes in the model. PreventSideLinking stays true
        /// throughout, and the finally block resets it.
        /// </summary>
        private void leftMatrix_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                _parentVM.PreventSideLinking = true;
                SelectionMatrix2 selection = sender as SelectionMatrix2;
                // Deselections are ignored, and so are changes caused by this view model's own
                // SelectedItemChanged handler.
                if (selection.Selected && !_LeftMatrixChanging)
                {
                    foreach (KeyValuePair<string, SelectionMatrix2> pair in _leftMatrices)
                    {
                        // Pairs are matched by display text, and the first pair with equal text
                        // wins.
                        if (pair.Key == selection.TextDisplay)
                        {
                            _leftMatrices.SelectedItem = pair;
                            break;
                        }
                    }
                }
            }
            finally
            {
                _parentVM.PreventSideLinking = false;
            }
        }

        /// <summary>
        /// Right-side counterpart of leftMatrix_SelectedChanged, using _rightMatrices and the
        /// right-side guard.
        /// </summary>
        private void rightMatrix_SelectedChanged(object sender, EventArgs e)
        {
            try
            {
                _parentVM.PreventSideLinking = true;
                SelectionMatrix2 selection = sender as SelectionMatrix2;
                if (selection.Selected && !_RightMatrixChanging)
                {
                    foreach (KeyValuePair<string, SelectionMatrix2> pair in _rightMatrices)
                    {
                        if (pair.Key == selection.TextDisplay)
                        {
                            _rightMatrices.SelectedItem = pair;
                            break;
                        }
                    }
                }
            }
            finally
            {
                _parentVM.PreventSideLinking = false;
            }
        }
        #endregion Methods

        #region IDisposable Members

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        /// <remarks>When implementing IDisposable, do not mark this method as virtual.</remarks>
        public void Dispose()
        {
            // After a full dispose, finalization is no longer needed, so it is suppressed.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        /// <param name="disposing">true if called from Dispose(), false if called through finalization.</param>
        protected void Dispose(bool disposing)
        {
            //Ignore multiple calls.
            if (_isDisposed || !disposing)
                return;

            //NOTE: When the code was outside of "if (disposing)", the following error occurred: "System.InvalidOperationException: A call is made on a garbage collected delegate of type 'ProductSelectionSideViewModel::_productSelectionSide_CircuitOptionsListChanged'."

            //See the comment for remarks below should this article be found at some point regarding the link below.
            //http://blogs.msdn.com/ericlippert/archive/2007/04/03/when-everything-you-know-is-wrong-part-two.aspx

            //Currently no resources used and don't want to check for null all the time.
            _productSelectionSide.CircuitOptionsListChanged -= _ProductSelectionSide_CircuitOptionsListChanged;
            // Removes the same handlers the constructor attached, one for each event.
            _productSelectionSide.CircuitOptionsCheckedChanged -= _ProductSelectionSide_CircuitOptionsCheckedChanged;
            _productSelectionSide.MatricesListChanged -= _ProductSelectionSide_MatricesListChanged;
            _productSelectionSide.StyleGroupsListChanged -= _ProductSelectionSide_StyleGroupsListChanged;
            _productSelectionSide.StylesListChanged -= _ProductSelectionSide_StylesListChanged;
            _productSelectionSide.VolumeControlsListChanged -= _ProductSelectionSide_VolumeControlsListChanged;
            _productSelectionSide.MemoryOptionsListChanged -= _ProductSelectionSide_MemoryOptionsListChanged;
            _productSelectionSide.SelectedInstrumentChanged -= _ProductSelectionSide_SelectedInstrumentChanged;
            _productSelectionSide.ReceiverTypeListChanged -= _ProductSelectionSide_ReceiverTypeListChanged;
            // Both matrix handlers are removed from each current matrix. Removing a handler that
            // was never attached has no effect in C#, so it does not matter which side this
            // instance served.
            foreach (SelectionMatrix2 m in _productSelectionSide.Matrices)
            {
                m.SelectedChanged -= leftMatrix_SelectedChanged;
                m.SelectedChanged -= rightMatrix_SelectedChanged;
            }
            // Flattens all six option collections and disposes every wrapper in them.
            foreach (ISelectionInputWrapper input in new[] { _circuitOptions, _styleGroupOptions, _styleOptions, _volumeOptions, _memoryOptions, _ricReceiverOptions }.SelectMany(c => c))
            {
                input.Dispose();
            }

            // Set last, so any later call returns at the guard at the top.
            _isDisposed = true;
        }


        #endregion IDisposable Members
    }
}
