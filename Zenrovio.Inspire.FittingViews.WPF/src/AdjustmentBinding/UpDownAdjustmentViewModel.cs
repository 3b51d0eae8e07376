/*
 * Drives up/down buttons over one or more adjustments. The constructor creates one increment and
 * one decrement command per adjustment, groups each set in a CompositeCommand inside a
 * PreviewableCommand, and gives each composite a factory that opens a transaction. Tooltips
 * combine a verb, chosen by ToolTipTextType and the flip flag, with a base text from a provider or
 * a fixed string, and then add the instrument side. Both commands are disabled externally while
 * the parent memory is in EFitMode. Dispose unsubscribes from the memory and disposes the
 * commands. As an adjustment sequence, it opens an undo transaction with empty text and closes it
 * with the tooltip that matches this side's change.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Input;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.Controls.General.WPF;
    using Zenrovio.Inspire.Framework.FittingLogicCore;
    using Zenrovio.Inspire.Framework.GlobalResources;

    using InspireStringEnums;

    public class UpDownAdjustmentViewModel : IUpDownAdjustmentViewModel, IDisposable, IAdjustmentSequence, INotifyPropertyChanged
    {
        private FittingInstrument _FittingInstrument;

        private IMemory _ParentMemory;

        /// <summary>
        /// The provider is called again on each tooltip read, so the text follows its current
        /// result; when it is set, it takes precedence over _tooltipBase.
        /// </summary>
        private Func<string> _tooltipBaseProvider;

        private string _tooltipBase;

        /// <summary>
        /// Backing value of FlipIncreaseDecreaseToolTipText; the setter rebuilds the tooltips when
        /// it changes.
        /// </summary>
        private Boolean _flipIncreaseDecreaseToolTipText;

        /// <summary>
        /// Fixed base text; no provider is set.
        /// </summary>
        public UpDownAdjustmentViewModel(FittingInstrument fi, string tooltipBase, IMemory parentMemory, IEnumerable<IUpDownAdjustment> selectedAdjustments, IPositionMediator positionMediator = null)
            : this(fi, tooltipBase, null, parentMemory, selectedAdjustments, positionMediator)
        {
        }

        /// <summary>
        /// Provider-based base text; no fixed text is set.
        /// </summary>
        public UpDownAdjustmentViewModel(FittingInstrument fi, Func<string> tooltipBaseProvider, IMemory parentMemory, IEnumerable<IUpDownAdjustment> selectedAdjustments, IPositionMediator positionMediator = null)
            : this(fi, null, tooltipBaseProvider, parentMemory, selectedAdjustments, positionMediator)
        {
        }

        public UpDownAdjustmentViewModel(FittingInstrument fi, string tooltipBase, Func<string> tooltipBaseProvider, IMemory parentMemory, IEnumerable<IUpDownAdjustment> selectedAdjustments, IPositionMediator positionMediator = null)
        {
            _FittingInstrument = fi;
            _ParentMemory = parentMemory;
            _tooltipBaseProvider = tooltipBaseProvider;
            _tooltipBase = tooltipBase;

            List<ICommand> incrementCommands = new List<ICommand>();
            List<ICommand> decrementCommands = new List<ICommand>();
            // Each adjustment gets its own pair of commands. An empty sequence produces composites
            // with no child commands.
            foreach (IUpDownAdjustment adjustment in selectedAdjustments)
            {
                incrementCommands.Add(new AdjustmentIncrementCommand(adjustment, positionMediator));
                decrementCommands.Add(new AdjustmentDecrementCommand(adjustment, positionMediator));
            }
            // The transaction factory reads the command's ToolTip when it runs, so the undo text
            // matches the tooltip shown at that moment.
            this.IncrementCommand = new PreviewableCommand { BasicCommand = new CompositeCommand(incrementCommands, CreateBinauralIncrementTransaction) };
            this.DecrementCommand = new PreviewableCommand { BasicCommand = new CompositeCommand(decrementCommands, CreateBinauralDecrementTransaction) };
            // Tooltips built here use whatever ToolTipTextType holds during construction. Its
            // setter does not refresh them, so a caller that sets it afterwards must call
            // UpdateTooltips.
            this.UpdateTooltips();
            _ParentMemory.MemoryEnvironmentChanged += CurrentMemory_MemoryEnvironmentChanged;
            // The environment event only fires on changes, so the current environment is applied
            // once here.
            DisableIfMemoryIsDisabled(_ParentMemory.MemoryEnvironment);
        }

        /// <summary>
        /// Called by the constructor and whenever the flip flag changes; both tooltips use this
        /// instrument's side.
        /// </summary>
        public void UpdateTooltips()
        {
            this.IncrementCommand.ToolTip = this.GetIncrementTooltip(_FittingInstrument.Side);
            this.DecrementCommand.ToolTip = this.GetDecrementTooltip(_FittingInstrument.Side);
        }

        public String GetIncrementTooltip(Side side)
        {
            // If a string provider is supplied, and returns an empty string, we want to return an empty string for the tooltip.
            // This simplifies the checking in setup code for disabled high/low adjustments when all voiced analysis and placement is off.
            // If the provider returns null, however, we fall back to the base tooltip, which may be supplied in the constructor or another overload.
            if (_tooltipBaseProvider != null && _tooltipBaseProvider() == string.Empty)
            {
                return string.Empty;
            }

            // Otherwise the verb and base text are given their side-specific form.
            return AdjustmentBindingUtilities.GetToolTipText(IncrementToolTipWithoutSide, side);
        }

        public String GetDecrementTooltip(Side side)
        {
            // If a string provider is supplied, and returns an empty string, we want to return an empty string for the tooltip.
            // This simplifies the checking in setup code for disabled high/low adjustments when all voiced analysis and placement is off.
            // If the provider returns null, however, we fall back to the base tooltip, which may be supplied in the constructor or another overload.
            if (_tooltipBaseProvider != null && _tooltipBaseProvider() == string.Empty)
            {
                return string.Empty;
            }

            // Otherwise the verb and base text are given their side-specific form.
            return AdjustmentBindingUtilities.GetToolTipText(DecrementToolTipWithoutSide, side);
        }

        private IDisposable CreateBinauralIncrementTransaction(bool suppressGraphUpdates)
        {
            return CreateBinauralTransaction(suppressGraphUpdates, (String)IncrementCommand.ToolTip);
        }

        private IDisposable CreateBinauralDecrementTransaction(bool suppressGraphUpdates)
        {
            return CreateBinauralTransaction(suppressGraphUpdates, (String)DecrementCommand.ToolTip);
        }

        /// <summary>
        /// With graph updates suppressed, the instrument's event transaction is used; otherwise an
        /// UndoTransaction is opened on the global undo manager for this side.
        /// </summary>
        private IDisposable CreateBinauralTransaction(bool suppressGraphUpdates, String undoText)
        {
            if (suppressGraphUpdates)
            {
                return _FittingInstrument.CreateEventTransaction(undoText);
            }
            else
            {
                return new UndoTransaction(undoText, _FittingInstrument.Side);
            }
        }

        /// <summary>
        /// Disposing the command objects releases the child commands where they support it, since
        /// AttemptDispose is called on each composite.
        /// </summary>
        public void Dispose()
        {
            _ParentMemory.MemoryEnvironmentChanged -= CurrentMemory_MemoryEnvironmentChanged;
            this.IncrementCommand.BasicCommand.AttemptDispose();
            this.DecrementCommand.BasicCommand.AttemptDispose();
        }

        private void CurrentMemory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            DisableIfMemoryIsDisabled(newEnvironment);
        }

        private void DisableIfMemoryIsDisabled(MemoryEnvironment newEnvironment)
        {
            // Only EFitMode disables the commands; any other environment enables them again.
            bool disabled = newEnvironment == MemoryEnvironment.EFitMode;
            // BasicCommand is always a CompositeCommand, set in the constructor, so this cast
            // yields a value.
            var compositeIncrementCommand = this.IncrementCommand.BasicCommand as CompositeCommand;
            compositeIncrementCommand.DisabledExternally = disabled;
            var compositeDecrementCommand = this.DecrementCommand.BasicCommand as CompositeCommand;
            compositeDecrementCommand.DisabledExternally = disabled;
        }

        public PreviewableCommand IncrementCommand { get; private set; }

        public PreviewableCommand DecrementCommand { get; private set; }

        /// <summary>
        /// The view model is its own sequence handler.
        /// </summary>
        public IAdjustmentSequence AdjustmentSequence
        {
            get { return this; }
        }

        public String IncrementToolTipWithoutSide
        {
            get
            {
                // If a string provider is supplied, and returns null, we want to return null for the tooltip.
                if (_tooltipBaseProvider != null && _tooltipBaseProvider() == null)
                {
                    return null;
                }

                // The provider is called again here, so the text reflects its latest result.
                string toolTipBase = _tooltipBaseProvider != null ? _tooltipBaseProvider() : _tooltipBase;
                // For example, with IncreaseDecrease, the flag unset and the base text "Gain",
                // this gives the translated increase verb followed by a space and "Gain".
                return string.Format(CultureInfo.CurrentCulture, "{0} {1}", UITranslator.GetString(GetIncrementVerbForTooltip()), toolTipBase);
            }
        }

        public String DecrementToolTipWithoutSide
        {
            get
            {
                // If a string provider is supplied, and returns null, we want to return null for the tooltip.
                if (_tooltipBaseProvider != null && _tooltipBaseProvider() == null)
                {
                    return null;
                }

                string toolTipBase = _tooltipBaseProvider != null ? _tooltipBaseProvider() : _tooltipBase;
                return string.Format(CultureInfo.CurrentCulture, "{0} {1}", UITranslator.GetString(GetDecrementVerbForTooltip()), toolTipBase);
            }
        }

        /// <summary>
        /// The flip flag swaps each verb pair, so a decrement reads as an increase or an enable.
        /// Blank, or any unlisted type, yields the not-applicable string.
        /// </summary>
        private InspireStringKeys GetDecrementVerbForTooltip()
        {
            switch (ToolTipTextType)
            {
                case ToolTipTextType.IncreaseDecrease:
                    return (FlipIncreaseDecreaseToolTipText == false) ?
                        InspireStringKeys.GenericVerbDecrease : InspireStringKeys.GenericVerbIncrease;
                case ToolTipTextType.EnableDisable:
                    return (FlipIncreaseDecreaseToolTipText == false) ?
                        InspireStringKeys.GenericVerbDisable : InspireStringKeys.GenericVerbEnable;
                case ToolTipTextType.Blank:
                default:
                    return InspireStringKeys.GenericTooltipNotApplicable;
            }
        }

        /// <summary>
        /// Mirrors GetDecrementVerbForTooltip, with the pairs in the opposite order.
        /// </summary>
        private InspireStringKeys GetIncrementVerbForTooltip()
        {
            switch (ToolTipTextType)
            {
                case ToolTipTextType.IncreaseDecrease:
                    return (FlipIncreaseDecreaseToolTipText == false) ?
                        InspireStringKeys.GenericVerbIncrease : InspireStringKeys.GenericVerbDecrease;
                case ToolTipTextType.EnableDisable:
                    return (FlipIncreaseDecreaseToolTipText == false) ?
                        InspireStringKeys.GenericVerbEnable : InspireStringKeys.GenericVerbDisable;
                case ToolTipTextType.Blank:
                default:
                    return InspireStringKeys.GenericTooltipNotApplicable;
            }
        }

        public bool FlipIncreaseDecreaseToolTipText
        {
            get
            {
                return this._flipIncreaseDecreaseToolTipText;
            }
            set
            {
                // Tooltips are rebuilt only when the value actually changes.
                if (this._flipIncreaseDecreaseToolTipText != value)
                {
                    this._flipIncreaseDecreaseToolTipText = value;
                    UpdateTooltips();
                }
            }
        }

        /// <summary>
        /// Changing this does not rebuild the tooltips; call UpdateTooltips afterwards.
        /// </summary>
        public ToolTipTextType ToolTipTextType { get; set; }

        #region IAdjustmentSequence

        /// <summary>
        /// The transaction starts with empty text because the direction is only known at the end.
        /// EndAdjustmentSequence does not use the returned marker; it closes the transaction by
        /// side.
        /// </summary>
        public object BeginAdjustmentSequence()
        {
            GlobalFittingData.Instance.UndoMgr.UndoTransactionBegin(String.Empty, this._FittingInstrument.Side);
            return new UndoTransactionMarker();
        }

        public void EndAdjustmentSequence(object transaction, AdjustmentChange rightChange, AdjustmentChange leftChange)
        {
            // The undo text is picked when the sequence ends, from the tooltip for the change
            // made.
            GlobalFittingData.Instance.UndoMgr.UndoTransactionEnd(this._FittingInstrument.Side, GetUndoText(rightChange, leftChange));
        }

        private String GetUndoText(AdjustmentChange rightChange, AdjustmentChange leftChange)
        {
            // Only the change for this instrument's side matters. For example, a left instrument
            // with leftChange Decrease uses the decrement tooltip, whatever rightChange is.
            AdjustmentChange change = _FittingInstrument.Side == Side.Right ? rightChange : leftChange;
            switch (change)
            {
                case AdjustmentChange.Increase:
                    return (string)IncrementCommand.ToolTip;
                case AdjustmentChange.Decrease:
                    return (string)DecrementCommand.ToolTip;
                default:
                    // Any change other than Increase or Decrease throws, so callers must pass a
                    // real direction for this side.
                    throw new Exception(String.Format(CultureInfo.InvariantCulture, "GetUndoText needs valid side. Side: {0} - {1}", _FittingInstrument.Side, change));
            }
        }

        #endregion

        #region INotifyPropertyChanged

        [SuppressMessage("Microsoft.Design", "CA1003:UseGenericEventHandlerInstances", Justification = "Standard event for the framework.")]
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
