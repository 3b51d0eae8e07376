/*
 * Binds one side's on/off adjustment in a memory to the UI through a BooleanAdjustmentMediator.
 * Construction subscribes to the adjustment's position, taper, enabled and memory-environment
 * events, and each of these runs RefreshProperties. That method recomputes IsEnabled and
 * IsSelected from the adjustment without involving the mediator. A user change through IsSelected
 * or SetIsSelectedCommand goes to the mediator, which may override the result. Preview state flows
 * both ways: setting IsPreviewed informs the mediator, and the mediator's PreviewedSideChanged
 * pulls the state back without echoing it.
 */
using System;
using System.ComponentModel;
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
    public class BooleanAdjustmentViewModel : IBooleanAdjustmentViewModel, INotifyPropertyChanged, IDisposable
    {
        #region Constructor/Destructor

        public BooleanAdjustmentViewModel(IMemory memory, BooleanAdjustmentMediator mediator, Side side, IAdjustment adjustment, string name, GetToolTip toolTip)
        {
            _ParentMemory = memory;
            _BooleanAdjustment = adjustment;
            Name = name;
            _GetToolTip = toolTip;

            // Mediator is set first because its setter subscribes to the mediator and needs a
            // non-null value.
            Initialize(mediator, side);
        }

        private void Initialize(BooleanAdjustmentMediator mediator, Side side)
        {
            Mediator = mediator;

            _BooleanAdjustment.PositionChangeAttempted += Adjustment_PositionChangeAttempted;
            _BooleanAdjustment.Taper.EnabledStateChanged += Taper_EnabledStateChanged;
            _BooleanAdjustment.EnabledChanged += Adjustment_EnabledChanged;
            _ParentMemory.MemoryEnvironmentChanged += CurrentMemory_MemoryEnvironmentChanged;

            // _IsPreviewed already starts false, so this raises nothing and does not reach the
            // mediator.
            IsPreviewed = false;
            Side = side;

            // Initialize Binding Properties
            RefreshProperties();
        }

        private bool IsParentMemoryDisabled()
        {
            return AdjustmentBindingUtilities.IsParentMemoryDisabled(_BooleanAdjustment, _ParentMemory);
        }

        void Taper_EnabledStateChanged(object sender, EventArgs e)
        {
            RefreshProperties();
        }

        private void Adjustment_EnabledChanged(object sender, EventArgs e)
        {
            RefreshProperties();
        }

        void Adjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            RefreshProperties();
            // An attempt that leaves the position unchanged queues a notification with a null
            // name, which WPF treats as "all properties". The queued update lets a control the
            // user just toggled re-read the actual state after the current work finishes.
            if (e.NewPosition == e.OldPosition)
            {
                Dispatcher.CurrentDispatcher.BeginInvoke(new Action(() => OnPropertyChanged(null)));
            }            
        }

        private void CurrentMemory_MemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            RefreshProperties();
        }

        private void RefreshProperties()
        {
            // Taper enabled states are indexed by the proxy's On position for a
            // FittingAdjustmentProxy, and by 1 for any other adjustment.
            var adjustmentPosition = (_BooleanAdjustment is FittingAdjustmentProxy) ? (_BooleanAdjustment as FittingAdjustmentProxy).On : 1;
            // Enabled requires all three conditions: the adjustment is enabled, the taper allows
            // that position, and the parent memory is not disabled.
            IsEnabled = (_BooleanAdjustment.Enabled && _BooleanAdjustment.Taper.EnabledStates[adjustmentPosition] && !(IsParentMemoryDisabled()));
            // Only position 1 counts as selected. The mediator is bypassed so a refresh does not
            // push the state back out.
            SetSelectedWithoutMediator(_BooleanAdjustment.Position == 1);
        }

        #endregion

        #region Distributed Binding / Control Support

        public Side Side { get; set; }

        public BooleanAdjustmentMediator Mediator
        {
            get { return _Mediator; }
            set
            {
                // The old mediator's handler is removed before the new one is attached, so only
                // one mediator drives this object.
                if (_Mediator != null)
                    _Mediator.PreviewedSideChanged -= BooleanAdjustmentMediator_PreviewedSideChanged;
                _Mediator = value;

                _Mediator.PreviewedSideChanged += BooleanAdjustmentMediator_PreviewedSideChanged;
            }
        }

        private void BooleanAdjustmentMediator_PreviewedSideChanged(object sender, EventArgs e)
        {
            if (Mediator != null)
            {
                // updateMediator is false so the mediator's own change is not sent back to it.
                var newIsPreviewedValue = Mediator.IsPreviewed(Side);
                SetIsPreviewed(newIsPreviewedValue, false);
            }

            // The ToolTip notification is raised when the mediator does not report Both as
            // previewed.
            if (!Mediator.IsPreviewed(Side.Both))
            {
                OnPropertyChanged("ToolTip");
            }
        }

        #endregion

        #region IBooleanAdjustmentViewModel Members

        public bool IsAdjustmentActive
        {
            get { return true; }
        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            internal set
            {
                if (_IsEnabled != value)
                {
                    _IsEnabled = value;
                    OnPropertyChanged("IsEnabled");
                }
            }
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected != value)
                {
                    // The wait cursor is restored in finally even if the mediator call throws.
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
                // Created on first use and reused; the bool parameter is passed straight to
                // IsSelected.
                if (_setIsSelectedCommand == null)
                    _setIsSelectedCommand = new DelegateCommand<bool>(parameter =>
                    {
                        IsSelected = parameter;
                    });
                return _setIsSelectedCommand;
            }
        }

        internal void SetSelectedWithoutMediator(bool isSelected)
        {
            SetSelectedWithMediator(isSelected, null);
        }

        /// <summary>
        /// After telling the mediator, the field is re-read from the mediator, which may override
        /// the requested value. "IsSelected" is raised either way. For example, a requested true
        /// that the mediator reports back as false leaves the field false, and the binding re-reads
        /// false.
        /// </summary>
        private void SetSelectedWithMediator(bool value, BooleanAdjustmentMediator mediator)
        {
            var selectedChange = _IsSelected != value;
            _IsSelected = value;
            if (selectedChange)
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
            get { return _IsPreviewed; }
            set { SetIsPreviewed(value, true); }
        }

        private void SetIsPreviewed(bool value, bool updateMediator)
        {
            if (_IsPreviewed != value)
            {
                _IsPreviewed = value;
                // Only user-initiated changes (updateMediator true) are pushed to the mediator.
                if (updateMediator && Mediator != null)
                {
                    Mediator.SetIsPreviewed(Side, IsPreviewed);
                }
                OnPropertyChanged("IsPreviewed");
            }
        }

        public string Name { get; set; }

        public string ToolTip
        {
            // The delegate is called on every read with this side; UnSidedToolTip passes Side.None
            // instead.
            get { return _GetToolTip(_BooleanAdjustment, Side); }
        }

        public string UnSidedToolTip
        {
            get { return _GetToolTip(_BooleanAdjustment, Side.None); }
        }

        /// <summary>
        /// Returns the adjustment's raw position, not the cached IsSelected.
        /// </summary>
        public int RealAdjustmentPosition
        {
            get { return _BooleanAdjustment.Position; }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Detaches the same four handlers that Initialize attached.
            _BooleanAdjustment.EnabledChanged -= Adjustment_EnabledChanged;
            _BooleanAdjustment.Taper.EnabledStateChanged -= Taper_EnabledStateChanged;
            _BooleanAdjustment.PositionChangeAttempted -= Adjustment_PositionChangeAttempted;
            _ParentMemory.MemoryEnvironmentChanged -= CurrentMemory_MemoryEnvironmentChanged;
        }

        #endregion

        #region Members

        private readonly IAdjustment _BooleanAdjustment;
        private readonly GetToolTip _GetToolTip;
        private readonly IMemory _ParentMemory;
        private BooleanAdjustmentMediator _Mediator;
        private bool _IsSelected;
        private ICommand _setIsSelectedCommand;
        private bool _IsPreviewed;
        /// <summary>
        /// Starts true, so the first refresh raises "IsEnabled" only when the computed value is
        /// false.
        /// </summary>
        private bool _IsEnabled = true;

        #endregion

    }
}
