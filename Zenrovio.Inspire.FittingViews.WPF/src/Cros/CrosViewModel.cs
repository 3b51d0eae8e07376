using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Undo;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Shared.Controls.WPF;


namespace Zenrovio.Inspire.FittingViews.WPF.Cros
{
    #region "Class" CrosViewModel

    /// <summary>
    /// This is the view model for the CROS Page.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CrosViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// The current memory index provider
        /// </summary>
        private ICurrentMemoryIndexProvider _currentMemoryIndexProvider;

        /// <summary>
        /// The memory environment provider
        /// </summary>
        private IMemoryEnvironmentProvider _memoryEnvironmentProvider;

        /// <summary>
        /// The real time provider
        /// </summary>
        private readonly IRealTimeProvider _realTimeProvider;

        /// <summary>
        /// The balance value changed command
        /// </summary>
        private DelegateCommand _balanceValueChangedCommand;

        /// <summary>
        /// The CROS bi cros mode adjustment
        /// </summary>
        private BinauralOptionAdjustmentCompositeViewModel _crosBiCrosModeAdjustment;

        /// <summary>
        /// The balance control adjustment
        /// </summary>
        private IAdjustment _balanceControlAdjustment;

        /// <summary>Initializes a new instance of the <see cref="CrosViewModel" /> class.</summary>
        /// <param name="context">The context.</param>
        /// <param name="currentMemoryIndexProvider">The current memory index provider.</param>
        /// <param name="memoryEnvironmentProvider">The memory environment provider.</param>
        /// <param name="realTimeProvider">The real time provider.</param>
        [ImportingConstructor]
        public CrosViewModel(IFittingViewModelContext context, ICurrentMemoryIndexProvider currentMemoryIndexProvider, IMemoryEnvironmentProvider memoryEnvironmentProvider, IRealTimeProvider realTimeProvider)
            : base(context)
        {
            // The command is built before the imported CrosDemoMode is set, so CanExecuteDemo
            // checks it for null rather than relying on it.
            DemoCommand = new DelegateCommand(ExecuteDemo, CanExecuteDemo);
            this._currentMemoryIndexProvider = currentMemoryIndexProvider;
            _memoryEnvironmentProvider = memoryEnvironmentProvider;
            this._realTimeProvider = realTimeProvider;
        }
        /// <summary> The demo mode Interface</summary>
        [Import]
        public ICrosDemoMode CrosDemoMode { get; set; }
        /// <summary>Gets the demo command.</summary>
        /// <value>The demo command.</value>
        public DelegateCommand DemoCommand { get; private set; }

        /// <summary>
        /// Executes the demo.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void ExecuteDemo(object parameter)
        {
            // A presented real-time view is closed first so the demonstration does not run
            // alongside it.
            if (this._realTimeProvider.Mediator_IsRealTimeViewPresented)
            {
                this._realTimeProvider.Mediator_IsRealTimeViewPresented = false;
            }
            // Throws if CrosDemoMode was never imported; the command is only enabled when
            // CanExecuteDemo saw it set.
            CrosDemoMode.EnterCrosDemoMode();
        }

        /// <summary> Determines whether this instance [can execute demo] the specified parameter.</summary>
        /// <param name="parameter">The parameter.</param> <returns> <c>true</c> if this instance [can execute demo] the specified parameter; otherwise, <c>false</c>.</returns>
        private bool CanExecuteDemo(object parameter)
        {
            // The demo is offered only for a fitting loaded from the database, for an instrument
            // without NFMI WiCROS support, and when the current memory is neither an
            // auto-streaming memory nor a tinnitus masker memory.
            var fittingInstrument = GetACurrentFittingInstrument();

            // Reads the memory at the provider's current index, which may differ from the
            // instrument's own current memory.
            var memoryAdj = fittingInstrument.Instrument.GetMemory(_currentMemoryIndexProvider.CurrentMemoryIndex);

            return !(fittingInstrument.Instrument.SupportsNFMIWiCros()) &&
                fittingInstrument.Source == FittingInstrumentSource.Database &&
                CrosDemoMode != null &&
                CrosDemoMode.OkToEnterDemoMode &&
                !memoryAdj.IsAutoStreamingMemory &&
                memoryAdj.MemoryEnvironment != MemoryEnvironment.TinnitusMask;
        }

        /// <summary>
        /// Demoes the mode_ demo mode changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void DemoMode_DemoModeChanged(object sender, EventArgs e)
        {
            // Can be raised while the command exists, but the check keeps a late event from
            // failing.
            if (this.DemoCommand != null)
            {
                this.DemoCommand.FireCanExecuteChanged();
            }
        }
        /// <summary>
        /// Gets or sets the balance options.
        /// </summary>
        /// <value>The balance options.</value>
        public List<SliderTickData> BalanceOptions { get; set; }

        /// <summary>
        /// Gets the name of the right instrument CROS.
        /// Gets the name of the CROS device
        /// </summary>
        /// <value>The name of the right instrument CROS.</value>
        public string RightInstrumentCrosName
        {
            get
            {
                return GetInstrumentCrosName(Side.Right);
            }
        }

        /// <summary>
        /// Gets the name of the left instrument CROS.
        /// Gets the name of the CROS device
        /// </summary>
        /// <value>The name of the left instrument CROS.</value>
        public string LeftInstrumentCrosName
        {
            get
            {
                return GetInstrumentCrosName(Side.Left);
            }
        }

        /// <summary>
        /// Gets a value indicating whether [BI CROS enabled].
        /// Gets a value indicating whether the Bicros tab should be enabled.  The Bicros tab is enabled when the user has selected the Bicros mode.
        /// </summary>
        /// <value><c>true</c> if [BI CROS enabled]; otherwise, <c>false</c>.</value>
        public bool BiCrosEnabled
        {
            get
            {
                // Position 2 of CrosBiCrosMode is the BiCROS choice; any other position disables
                // the BiCROS tab. Throws if the current side has no instrument or memory.
                return GetInstrument(CurrentSide).CurrentMemory.Adjustments["CrosBiCrosMode"].Position == 2;
            }

        }

        /// <summary>
        /// Gets the initial value.
        /// </summary>
        /// <value>The initial value.</value>
        public int InitialValue
        {
            get
            {
                var instrumentSide = GetInstrument(CurrentSide);
                // An NFMI receiver stores its own balance; the right side reads it as is, the left
                // side mirrored. With MaxPosition 10 and Position 3, the left side shows 7.
                if (instrumentSide?.Instrument?.IsNFMIReceiver() == true)
                {
                    var balanceAdj = GetInstrument(CurrentSide).Instrument.Adjustments["BalanceControl"];
                    return CurrentSide == Side.Right ? balanceAdj.Position : balanceAdj.MaxPosition - balanceAdj.Position;
                }

                // Otherwise the balance is read from the left fitting instrument and mirrored when
                // the transmitter is on the left, so the slider starts from the same physical end
                // either way.
                var balanceControl = _LeftFI.GetAdjustment("BalanceControl");
                return CrosTransmitterSide == Side.Right ? balanceControl.Position : balanceControl.MaxPosition - balanceControl.Position;
            }
        }

        /// <summary>
        /// Gets the name of the instrument cros.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns>System.String.</returns>
        private string GetInstrumentCrosName(Side side)
        {
            IAudiologyInstrument instrument = this.GetInstrument(side).Instrument;
            IAudiologyInstrument oppositeInstrument = this.GetInstrument(side.GetOppositeSide()).Instrument;
            // With neither instrument present no name is shown.
            if (instrument == null && oppositeInstrument == null)
            {
                return string.Empty;
            }
            else if (instrument == null && oppositeInstrument != null)
            {
                // With only the opposite instrument present, a name is shown only when that
                // instrument is BiCROS.
                return (oppositeInstrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.BiCros) ? UITranslator.GetString((InspireStringEnums.InspireStringKeys)1643173) : string.Empty;
            }

            return (instrument.CrosBiCrosDeviceType != Hia.Audiology.Definition.CrosBiCrosDeviceType.BiCros) ? UITranslator.GetString((InspireStringEnums.InspireStringKeys)1643173) : UITranslator.GetString((InspireStringEnums.InspireStringKeys)1643174);
        }

        /// <summary>
        /// Gets the balance value changed command.
        /// </summary>
        /// <value>The balance value changed command.</value>
        public DelegateCommand BalanceValueChangedCommand
        {
            get
            {
                return _balanceValueChangedCommand ?? (this._balanceValueChangedCommand = new DelegateCommand(this.BalanceValueChangedCommandExecute));
            }
        }

        /// <summary>
        /// Applies the selected balance position to both instruments.
        /// </summary>
        /// <param name="parameter">The selected tick data.</param>
        private void BalanceValueChangedCommandExecute(object parameter)
        {
            // Param holds the index that CreateTickDataFromAdjustment gave the tick, which is the
            // adjustment position even after the list is reversed.
            int position = (int)((SliderTickData)parameter).Param;
            // Both sides get the same position; a side with no fitting instrument or no
            // BalanceControl is skipped.
            IAdjustment leftBalanceControl = _LeftFI?.GetAdjustment("BalanceControl");
            IAdjustment rightBalanceControl = _RightFI?.GetAdjustment("BalanceControl");
            if (leftBalanceControl != null)
            {
                leftBalanceControl.Position = position;
            }

            if (rightBalanceControl != null)
            {
                rightBalanceControl.Position = position;
            }
        }

        /// <summary>
        /// Gets or sets the CROS bi cros mode adjustment.
        /// </summary>
        /// <value>The CROS bi cros mode adjustment.</value>
        public BinauralOptionAdjustmentCompositeViewModel CrosBiCrosModeAdjustment
        {
            get
            {
                return this._crosBiCrosModeAdjustment;
            }

            set
            {
                // Raising only on a real change avoids rebinding the view to the same composite.
                if (this._crosBiCrosModeAdjustment != value)
                {
                    this._crosBiCrosModeAdjustment = value;
                    this.RaisePropertyChanged(() => this.CrosBiCrosModeAdjustment);
                }
            }
        }

        /// <summary>
        /// Gets or sets the balance control adjustment.
        /// </summary>
        /// <value>The balance control adjustment.</value>
        public IAdjustment BalanceControlAdjustment
        {
            get
            {
                return _balanceControlAdjustment;
            }

            set
            {
                _balanceControlAdjustment = value;
                this.RaisePropertyChanged(() => this.BalanceControlAdjustment);
            }
        }

        /// <summary>
        /// Gets the CROS bi cros mode adjustment.
        /// </summary>
        /// <param name="side">The side.</param>
        /// <returns>IAdjustment.</returns>
        private IAdjustment GetCrosBiCrosModeAdjustment(Side side)
        {
            FittingInstrument instrument = GetInstrument(side);
            if (instrument != null && instrument.CurrentMemory != null)
            {
                // Null when the side has no instrument or no current memory, which
                // RefreshAdjustmentViewModel receives as is.
                return instrument.CurrentMemory.Adjustments["CrosBiCrosMode"];
            }

            return null;
        }

        /// <summary>
        /// Handles the PositionChangeAttempted event of the CrosBiCrosModeAdjustment control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        private void CrosBiCrosModeAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //Update the enabled states
            this.UpdateEnabledStates();
        }

        /// <summary>
        /// Handles the PositionChangeAttempted event of the BalanceControlAdjustment control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Hia.Audiology.Instrument.AdjustmentPositionChangeAttemptedEventArgs"/> instance containing the event data.</param>
        private void BalanceControlAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Rebuilding the ticks keeps the slider selection in step when the position changes
            // from outside the slider.
            UpdateTickData();
        }

        /// <summary>
        /// Updates the tick data.
        /// </summary>
        private void UpdateTickData()
        {
            FittingInstrument fi = GetACurrentFittingInstrument();

            // Fetched again so the ticks follow whichever instrument is current now.
            BalanceControlAdjustment = fi.GetAdjustment("BalanceControl");
            CreateTickDataFromAdjustment(BalanceControlAdjustment);
        }

        /// <summary> Method to execute when view is in an active state.</summary>
        protected override void SetActive()
        {
            base.SetActive();
            // Every handler attached here must be detached in SetInactive, or the inactive view
            // keeps reacting and stays referenced by the providers.
            this._currentMemoryIndexProvider.CurrentMemoryIndexChanged += this._currentMemoryIndexProvider_CurrentMemoryIndexChanged;
            _memoryEnvironmentProvider.CurrentMemoryEnvironmentChanged += _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            CrosDemoMode.DemoModeChanged += DemoMode_DemoModeChanged;

            // Listen for position changes on all CrosBiCrosModes so we can update the UI accordingly.
            var crosBiCrosModes = from memory in GetInstrument(CurrentSide).Instrument.Memories
                                  where memory != null
                                  let crosBiCrosMode = memory.Adjustments["CrosBiCrosMode"]
                                  where crosBiCrosMode != null
                                  select crosBiCrosMode;

            foreach (IAdjustment adj in crosBiCrosModes)
            {
                adj.PositionChangeAttempted += this.CrosBiCrosModeAdjustment_PositionChangeAttempted;
            }

            FittingInstrument fi = GetACurrentFittingInstrument();

            // Throws if the current instrument has no BalanceControl; SetInactive unhooks whatever
            // this property holds then.
            BalanceControlAdjustment = fi.GetAdjustment("BalanceControl");
            BalanceControlAdjustment.PositionChangeAttempted += BalanceControlAdjustment_PositionChangeAttempted;
            // Replaces BalanceControlAdjustment again with the same lookup before building ticks.
            UpdateTickData();
            // Memory or demo state may have changed while the view was inactive.
            DemoCommand.FireCanExecuteChanged();
            UpdateEnabledStates();
        }

        /// <summary> Method to execute when view is is an inactive state.</summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            // Unhooks whatever adjustment the property holds now; if UpdateTickData swapped it,
            // the first one stays subscribed.
            if (BalanceControlAdjustment != null)
            {
                BalanceControlAdjustment.PositionChangeAttempted -= BalanceControlAdjustment_PositionChangeAttempted;
            }

            // Stop listening for position changes on all CrosBiCrosModes.
            var crosBiCrosModes = from memory in GetInstrument(CurrentSide).Instrument.Memories
                                  where memory != null
                                  let crosBiCrosMode = memory.Adjustments["CrosBiCrosMode"]
                                  where crosBiCrosMode != null
                                  select crosBiCrosMode;

            foreach (IAdjustment adj in crosBiCrosModes)
            {
                adj.PositionChangeAttempted -= this.CrosBiCrosModeAdjustment_PositionChangeAttempted;
            }

            this._currentMemoryIndexProvider.CurrentMemoryIndexChanged -= this._currentMemoryIndexProvider_CurrentMemoryIndexChanged;
            _memoryEnvironmentProvider.CurrentMemoryEnvironmentChanged -= _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged;
            CrosDemoMode.DemoModeChanged -= DemoMode_DemoModeChanged;
        }

        /// <summary> handle the memory environnment changed</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void _memoryEnvironmentProvider_CurrentMemoryEnvironmentChanged(object sender, EventArgs e)
        {
            this.DemoCommand.FireCanExecuteChanged();
            this.UpdateEnabledStates();
        }

        /// <summary> handle the current memory changed</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        private void _currentMemoryIndexProvider_CurrentMemoryIndexChanged(object sender, EventArgs e)
        {
            this.DemoCommand.FireCanExecuteChanged();
            this.UpdateEnabledStates();
        }

        /// <summary>
        /// Updates the enabled states.
        /// </summary>
        private void UpdateEnabledStates()
        {
            this.RaisePropertyChanged(() => this.BiCrosEnabled);
        }

        /// <summary>
        /// Refresh Ui after the undo operation
        /// </summary>
        protected override void RefreshAdjustmentViewModels()
        {
            base.RefreshAdjustmentViewModels();
            // The mode composite is rebuilt after undo so it points at the adjustments now held by
            // the memory.
            this.CrosBiCrosModeAdjustment = this.RefreshAdjustmentViewModel(this.CrosBiCrosModeAdjustment, new OptionAdjustmentViewModelFactory(), this.GetCrosBiCrosModeAdjustment);
        }

        /// <summary>
        /// Creates the tick data from the supplied adjustment.
        /// </summary>
        /// <param name="adj">The adj.</param>
        private void CreateTickDataFromAdjustment(IAdjustment adj)
        {
            BalanceOptions = new List<SliderTickData>();
            int i = 0;
            foreach (string performanceString in adj.PerformanceStringList)
            {
                SliderTickData td = new SliderTickData();
                // The "0" label marks the home tick of the slider.
                if (performanceString == "0")
                {
                    td.Home = true;
                }
                td.Label = performanceString;
                // The index in PerformanceStringList is taken as the adjustment position.
                td.Param = i++;
                // The position is applied only when dragging is released, not on every tick
                // passed.
                td.SelectOnDragReleaseOnly = true;
                td.Selected = (adj.Position == ((int)td.Param));
                BalanceOptions.Add(td);
            }

            // For a right transmitter the ticks are reversed so the transmitter end sits on the
            // same side of the slider; each tick still carries its own position.
            if (this.CrosTransmitterSide == Side.Right)
            {
                BalanceOptions.Reverse();
            }

            // The list is replaced rather than changed in place, so the view needs this notice.
            this.RaisePropertyChanged(() => this.BalanceOptions);
        }
    }
    #endregion
}
