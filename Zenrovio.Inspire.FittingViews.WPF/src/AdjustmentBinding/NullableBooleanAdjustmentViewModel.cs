/*
 * View model for one side's three-state boolean adjustment, exposing IsSelected (false, true, or
 * null for positions other than 0 and 1), IsEnabled and IsPreviewed. It mirrors the adjustment by
 * recomputing enabled and selected state on position-change attempts, enabled or taper changes,
 * and parent memory environment changes; these refreshes bypass the mediator. User changes flow
 * the other way: the IsSelected setter sends the value through the mediator, which writes
 * positions, and the resulting state is read back. Preview state is shared through the mediator:
 * local changes are pushed to it, and its PreviewedSideChanged event pulls the value back without
 * pushing again.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Shared.Controls.WPF;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding
{
    public class NullableBooleanAdjustmentViewModel : INullableBooleanAdjustmentViewModel
    {
        #region Fields

        private readonly IAdjustment _BooleanAdjustment;
        private readonly IMemory _ParentMemory;
        /// <summary>
        /// Called with the adjustment and a side each time ToolTip or UnSidedToolTip is read.
        /// </summary>
        private readonly GetToolTip _GetToolTip;
        private NullableBooleanAdjustmentMediator _Mediator;
        private bool? _IsSelected;
        /// <summary>
        /// Starts true, so the first refresh raises IsEnabled only if the adjustment turns out
        /// disabled.
        /// </summary>
        private bool _IsEnabled = true;
        private ICommand _setIsSelectedCommand;
        private bool _IsPreviewed;

        #endregion

        /// <summary>
        /// Memory, adjustment and mediator must be non-null, since Initialize subscribes to all
        /// three.
        /// </summary>
        public NullableBooleanAdjustmentViewModel(IMemory memory, NullableBooleanAdjustmentMediator mediator, Side side, IAdjustment adjustment, string name, GetToolTip toolTip)
        {
            _ParentMemory = memory;
            _BooleanAdjustment = adjustment;
            Name = name;
            _GetToolTip = toolTip;
            Initialize(mediator, side);
        }

        void Initialize(NullableBooleanAdjustmentMediator mediator, Side side)
        {
            // Going through the property subscribes to PreviewedSideChanged.
            Mediator = mediator;
            _BooleanAdjustment.PositionChangeAttempted += Adjustment_PositionChangeAttempted;
            _BooleanAdjustment.Taper.EnabledStateChanged += Taper_EnabledStateChanged;
            _BooleanAdjustment.EnabledChanged += Adjustment_EnabledChanged;
            _ParentMemory.MemoryEnvironmentChanged += CurrentMemory_MemoryEnvironmentChanged;

            // _IsPreviewed is already false, so this neither calls the mediator nor raises an
            // event.
            IsPreviewed = false;
            Side = side;
            // Initial sync; since _IsSelected starts null, a position of 0 or 1 raises IsSelected
            // here.
            RefreshProperties();
        }

        private bool IsParentMemoryDisabled()
        {
            return AdjustmentBindingUtilities.IsParentMemoryDisabled(_BooleanAdjustment, _ParentMemory);
        }

        private void Taper_EnabledStateChanged(object sender, EventArgs e)
        {
            RefreshProperties();
        }

        private void Adjustment_EnabledChanged(object sender, EventArgs e)
        {
            RefreshProperties();
        }

        private void Adjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshProperties();

            // When the attempt left the position unchanged, the refresh finds nothing to report. A
            // refresh of every property (null name) is therefore queued, so bindings re-read the
            // model after the current work completes.
            if(e.NewPosition == e.OldPosition)
            {
                // CurrentDispatcher is the dispatcher of the thread raising the event.
                System.Windows.Threading.Dispatcher.CurrentDispatcher.BeginInvoke(
                    new Action(() => OnPropertyChanged(null)));
            }
        }

        private void CurrentMemory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            RefreshProperties();
        }

        private void RefreshProperties()
        {
            // Enabled only when the adjustment is enabled and the parent memory does not disable
            // it, e.g. ComfortToClarity in a manual memory.
            IsEnabled = _BooleanAdjustment.Enabled && !IsParentMemoryDisabled();
            bool? isSelected = null;
            // Positions other than 0 and 1, such as 2, leave null.
            switch (_BooleanAdjustment.Position)
            {
                case 0:
                    isSelected = false;
                    break;
                case 1:
                    isSelected = true;
                    break;
            }
            // No mediator, so reflecting the adjustment's state never writes back to it.
            SetSelectedWithoutMediator(isSelected);
        }

        public Side Side { get; set; }

        public NullableBooleanAdjustmentMediator Mediator
        {
            get
            {
                return _Mediator;
            }
            set
            {
                // Detaches from the old mediator before attaching to the new one; a null value
                // would fail when subscribing.
                if (_Mediator != null)
                {
                    _Mediator.PreviewedSideChanged -= BooleanAdjustmentMediator_PreviewedSideChanged;
                }

                _Mediator = value;
                _Mediator.PreviewedSideChanged += BooleanAdjustmentMediator_PreviewedSideChanged;
            }
        }

        void BooleanAdjustmentMediator_PreviewedSideChanged(object sender, EventArgs e)
        {
            // Passing false stops the value being sent back to the mediator, which would raise
            // this event again.
            if (Mediator != null)
            {
                var newIsPreviewed = Mediator.IsPreviewed(Side);
                SetIsPreviewed(newIsPreviewed, false);
            }

            // Mediator is used here without a null check. When binaural preview is off, bindings
            // are told to re-read the tooltip.
            if (!Mediator.IsPreviewed(Side.Binaural))
            {
                OnPropertyChanged("ToolTip");
            }
        }

        public bool IsAdjustmentActive
        {
            get
            {
                // Always true for a single side, so a binaural wrapper built from these always
                // reports active.
                return true;
            }
        }

        public bool IsEnabled
        {
            get
            {
                return _IsEnabled;
            }
            // Raises IsEnabled only on an actual change.
            internal set
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public bool? IsSelected
        {
            get
            {
                return _IsSelected;
            }
            set
            {
                // Re-selecting the current state writes nothing. The wait cursor is shown while
                // the mediator writes and is restored even if it throws.
                if (_IsSelected != value)
                {
                    try
                    {
                        ApplicationCursorManager.SetCursor(CursorType.Wait);
                        SetSelectedWithMediator(value, Mediator);
                    }
                    finally
                    {
                        ApplicationCursorManager.RestoreFromCursor(CursorType.Wait);
                    }
                }
            }
        }

        public ICommand SetIsSelectedCommand
        {
            get
            {
                if (_setIsSelectedCommand == null)
                {
                    // Created once on first use; the command parameter becomes the new IsSelected.
                    _setIsSelectedCommand = new DelegateCommand<bool?>(parameter => IsSelected = parameter);
                }

                return _setIsSelectedCommand;
            }
        }

        internal void SetSelectedWithoutMediator(bool? isSelected)
        {
            SetSelectedWithMediator(isSelected, null);
        }

        /// <summary>
        /// The value is stored first. If it changed and a mediator is given, the mediator writes it
        /// and the stored value is replaced by what the mediator reads back for this side. E.g. if
        /// a disabled taper position made the mediator skip this side, the old state returns;
        /// IsSelected is raised in that case too.
        /// </summary>
        private void SetSelectedWithMediator(bool? value, NullableBooleanAdjustmentMediator mediator)
        {
            var previousValue = _IsSelected;
            var valueChanged = previousValue != value;
            _IsSelected = value;
            if (valueChanged)
            {
                if (mediator != null)
                {
                    mediator.SetIsSelected(Side, _IsSelected);
                    _IsSelected = mediator.IsSelected(Side);
                }
                OnPropertyChanged("IsSelected");
            }
        }

        public bool IsPreviewed
        {
            get
            {
                return _IsPreviewed;
            }
            set
            {
                SetIsPreviewed(value, true);
            }
        }

        /// <summary>
        /// updateMediator is false when the value came from the mediator itself.
        /// </summary>
        private void SetIsPreviewed(bool value, bool updateMediator)
        {
            if (_IsPreviewed != value)
            {
                _IsPreviewed = value;
                if (updateMediator && Mediator != null)
                {
                    // Sends this side; the mediator may record it as Binaural instead.
                    Mediator.SetIsPreviewed(Side, IsPreviewed);
                }
                OnPropertyChanged("IsPreviewed");
            }
        }


        public string Name
        {
            get;
            set;
        }
        /// <summary>
        /// Sided tooltip from the delegate, re-evaluated on every read.
        /// </summary>
        public string ToolTip
        {
            get
            {
                return _GetToolTip(_BooleanAdjustment, Side);
            }
        }
        public string UnSidedToolTip
        {
            get
            {
                // Side.None asks the delegate for the tooltip without side information.
                return _GetToolTip(_BooleanAdjustment, Side.None);
            }
        }
        public int RealAdjustmentPosition
        {
            get
            {
                // Raw position, including values that IsSelected maps to null.
                return _BooleanAdjustment.Position;
            }
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #region IDisposable Members

        /// <summary>
        /// Detaches the adjustment, taper and memory handlers added in Initialize.
        /// </summary>
        public void Dispose()
        {
            _BooleanAdjustment.EnabledChanged -= Adjustment_EnabledChanged;
            _BooleanAdjustment.Taper.EnabledStateChanged -= Taper_EnabledStateChanged;
            _BooleanAdjustment.PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
            _ParentMemory.MemoryEnvironmentChanged -= CurrentMemory_MemoryEnvironmentChanged;
        }

        #endregion
    }
}
