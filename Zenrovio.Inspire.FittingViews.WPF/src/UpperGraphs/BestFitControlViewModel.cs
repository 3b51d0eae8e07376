/*
 * Backs the best-fit and target-match buttons and their popup. It exposes lazily built commands,
 * label texts and memory-state flags for binding. While the view is active, it listens to each
 * supported side's instrument, best fitter, memories and the view-change source. Each of those
 * events only prompts the commands or flags to re-query their state; nothing is cached. Running a
 * fit command shows a busy cursor, records the click, hands the mode to the best-fit provider, and
 * then always restores the cursor and closes the popup.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.WPF;

using System.ComponentModel.Composition;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.FittingViews.WPF.UpperGraphs
{
    [Export]
    [PartCreationPolicy( CreationPolicy.NonShared )]
    public class BestFitControlViewModel : AdjustmentFittingViewModel
    {
        /// <summary>
        /// Source of view-switch notifications; it is subscribed only between SetActive and
        /// SetInactive, and it drives the popup command's availability.
        /// </summary>
        readonly IViewChanged _ViewChanged;
		/// <summary>
		/// Runs the actual fit for a mode and decides whether the active view offers the best-fit
		/// feature at all.
		/// </summary>
		readonly IBestFitProvider _BestFitProvider;

        [ImportingConstructor]
		public BestFitControlViewModel( IViewChanged viewChanged, IBestFitProvider bestFitProvider, IFittingViewModelContext context )
            : base( context )
        {
            _ViewChanged = viewChanged;
			_BestFitProvider = bestFitProvider;
        }

        #region IFittingViewModel Members

        /// <summary>
        /// Subscriptions cover every side in SupportedSide, not just CurrentSide, so a later side
        /// switch still gets updates. Every memory's EnabledChanged is hooked, so whichever memory
        /// becomes current is already covered. Label and tooltip texts are re-read from the
        /// translator on each activation.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();

            foreach ( Side side in SupportedSide.GetSingleSideIterator() )
            {
                FittingInstrument fi = GetInstrument( side );
                fi.FittingDataChanged += FittingInstrumentFittingDataChanged;
                fi.BestFitter.BestFitSingleAvailableChanged += OnBestFitSingleAvailableChanged;

                foreach ( var memory in fi.Instrument.Memories )
                    memory.EnabledChanged += memory_EnabledChanged;
            }

            _ViewChanged.ViewChanged += OnViewChanged;
            SetBestFitLabelAndToolTipText();
        }

        /// <summary>
        /// Must detach exactly the handlers SetActive attached. A leftover subscription would keep
        /// this view model reachable from the instruments and fire its handlers while the view is
        /// inactive.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            foreach ( Side side in SupportedSide.GetSingleSideIterator() )
            {
                FittingInstrument fi = GetInstrument( side );
                fi.FittingDataChanged -= FittingInstrumentFittingDataChanged;
                fi.BestFitter.BestFitSingleAvailableChanged -= OnBestFitSingleAvailableChanged;

                foreach ( var memory in fi.Instrument.Memories )
                    memory.EnabledChanged -= memory_EnabledChanged;
            }

            _ViewChanged.ViewChanged -= OnViewChanged;
        }

        #endregion

        /// <summary>
        /// The command checks and memory flags iterate CurrentSide, so a side switch must refresh
        /// them. IsDisplayed is re-announced even though its value did not change, so bindings
        /// re-read it.
        /// </summary>
        protected override void OnSideChanged( System.EventArgs e )
        {
            base.OnSideChanged( e );

            RaisePropertyChanged( () => IsDisplayed );
            UpdateAllButtonStates();
        }

        /// <summary>
        /// Only a model change or a switch of current memory can alter command availability or the
        /// memory flags; other fitting-data changes are ignored.
        /// </summary>
        void FittingInstrumentFittingDataChanged( object sender, FittingInstrument.FittingDataChangedEventArgs e )
        {
            if ( e.modelChanged || e.currentMemoryChanged )
            {
                UpdateAllButtonStates();
                RaisePropertyChanged( () => IsCurrentMemoryEnabled );
                RaisePropertyChanged( () => IsCurrentMemoryLoadedCustomMemory );
                RaisePropertyChanged( () => IsCurrentMemoryAvailableForBestFit );
            }
        }

        /// <summary>
        /// Only the command states depend on best-fit availability, so the memory flags are not
        /// re-announced here.
        /// </summary>
        void OnBestFitSingleAvailableChanged( object sender, System.EventArgs e )
        {
            UpdateAllButtonStates();
        }

        /// <summary>
        /// Any memory's enable toggle may be the current memory's, so both the command states and
        /// all three flags are refreshed.
        /// </summary>
        void memory_EnabledChanged( object sender, System.EventArgs e )
        {
            UpdateAllButtonStates();
            RaisePropertyChanged( () => IsCurrentMemoryEnabled );
            RaisePropertyChanged( () => IsCurrentMemoryLoadedCustomMemory );
            RaisePropertyChanged( () => IsCurrentMemoryAvailableForBestFit );
        }

        /// <summary>
        /// Only the popup command depends on the active view; the fit commands are left alone.
        /// </summary>
        void OnViewChanged( object sender, System.EventArgs e )
        {
            ShowBestFitPopupCommand.FireCanExecuteChanged();
        }

        /// <summary>
        /// Makes each fit button re-run its can-execute check. The show and close popup commands
        /// are not included here.
        /// </summary>
        void UpdateAllButtonStates()
        {
            BestFitSingleCommand.FireCanExecuteChanged();
            BestFitAllCommand.FireCanExecuteChanged();
            TargetFitSingleCommand.FireCanExecuteChanged();
            TargetFitAllCommand.FireCanExecuteChanged();
            TargetFitTinnitusCommand.FireCanExecuteChanged();
        }

        /// <summary>
        /// For example, enabled true and custom memory loaded false gives true; any loaded custom
        /// memory gives false even if enabled.
        /// </summary>
        public bool IsCurrentMemoryAvailableForBestFit => IsCurrentMemoryEnabled && !IsCurrentMemoryLoadedCustomMemory;

        /// <summary>
        /// True as soon as one side yielded by CurrentSide has an instrument whose current memory
        /// is enabled. A missing instrument or current memory counts as not enabled, so it gives
        /// false rather than throwing.
        /// </summary>
        public bool IsCurrentMemoryEnabled
        {
            get
            {
                bool enabled = false;
                foreach ( Side side in CurrentSide.GetSingleSideIterator() )
                {
                    FittingInstrument fi = GetInstrument( side );
                    if ( ( fi != null ) && ( fi.CurrentMemory != null ) && fi.CurrentMemory.Enabled )
                    {
                        enabled = true;
                        break;
                    }
                }

                return enabled;
            }
        }

        /// <summary>
        /// Same "any side" rule as IsCurrentMemoryEnabled: one side with a custom memory loaded
        /// with user settings is enough to return true.
        /// </summary>
        public bool IsCurrentMemoryLoadedCustomMemory
        {
            get
            {
                bool isLoaded = false;
                foreach ( Side side in CurrentSide.GetSingleSideIterator() )
                {
                    FittingInstrument fi = GetInstrument( side );
                    if ( ( fi != null ) && ( fi.CurrentMemory != null ) && fi.CurrentMemory.IsCustomMemoryLoadedWithUserSettings )
                    {
                        isLoaded = true;
                        break;
                    }
                }

                return isLoaded;
            }
        }

        /// <summary>
        /// Every side yielded must report single best fit available; one side without it returns
        /// false. If the iterator yields no sides, the result is true.
        /// </summary>
        bool CanBestFitSingle()
        {
            foreach ( Side side in CurrentSide.GetSingleSideIterator() )
            {
                if ( !GetInstrument( side ).BestFitter.BestFitSingleAvailable )
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Unlike CanBestFitSingle, one side offering tinnitus fit is enough. If no sides are
        /// yielded, the result is false.
        /// </summary>
        bool CanBestFitTinnitus()
        {
            foreach ( Side side in CurrentSide.GetSingleSideIterator() )
            {
                if ( GetInstrument( side ).BestFitter.BestFitTinnitusAvailable )
                    return true;
            }
            return false;
        }

        void SetBestFitLabelAndToolTipText()
        {
            BestFitSingleLabelText = UITranslator.GetString( InspireStringEnums.InspireStringKeys.FittingView_BestFitSingle );
            BestFitAllMemoriesLabelText = UITranslator.GetString( InspireStringEnums.InspireStringKeys.FittingView_BestFitAll );
            TargetMatchSingleLabelText = UITranslator.GetString( InspireStringEnums.InspireStringKeys.FittingView_TargetMatchSingle );
            TargetMatchAllMemoriesLabelText = UITranslator.GetString( InspireStringEnums.InspireStringKeys.FittingView_TargetMatchAll );

            BestFitSingleToolTip = UITranslator.GetString( InspireStringEnums.InspireStringKeys.FittingView_BestFitSingleToolTip );
            BestFitAllMemoriesToolTip = UITranslator.GetString( InspireStringEnums.InspireStringKeys.FittingView_BestFitAllToolTip );
            TargetMatchSingleToolTip = UITranslator.GetString( InspireStringEnums.InspireStringKeys.FittingView_TargetMatchSingleToolTip );
            TargetMatchAllMemoriesToolTip = UITranslator.GetString( InspireStringEnums.InspireStringKeys.FittingView_TargetMatchAllToolTip );
        }

        /// <summary>
        /// The equality check suppresses redundant notifications. The show and close commands and
        /// every fit command's finally block set this property.
        /// </summary>
        public bool ShowPopup
        {
            get { return _isPopupOpen; }
            set
            {
                if ( _isPopupOpen == value )
                    return;

                _isPopupOpen = value;
                RaisePropertyChanged( () => ShowPopup );
            }
        }

        /// <summary>
        /// Starts true through its field initializer. OnSideChanged raises this notification
        /// without changing the value.
        /// </summary>
        public bool IsDisplayed
        {
            get { return _IsDisplayed; }
            set
            {
                if ( _IsDisplayed == value )
                    return;

                _IsDisplayed = value;
                RaisePropertyChanged( () => IsDisplayed );
            }
        }

        /// <summary>
        /// Built on first read and then reused, so the instance bound in XAML is the one that
        /// UpdateAllButtonStates notifies.
        /// </summary>
        public DelegateCommand BestFitSingleCommand => _bestFitSingleCommand ??
                                                       ( _bestFitSingleCommand = CreateBestFitCommand( BestFitMode.BestFitSingle ) );

        public DelegateCommand BestFitAllCommand => _bestFitAllCommand ??
                                                    ( _bestFitAllCommand = CreateBestFitCommand( BestFitMode.BestFitAll ) );

        public DelegateCommand TargetFitSingleCommand => _targetFitSingleCommand ??
                                                         ( _targetFitSingleCommand = CreateBestFitCommand( BestFitMode.TargetFitSingle ) );

        public DelegateCommand TargetFitAllCommand => _targetFitAllCommand ??
                                                      ( _targetFitAllCommand = CreateBestFitCommand( BestFitMode.TargetFitAll ) );

        public DelegateCommand TargetFitTinnitusCommand => _targetFitTinnitusCommand ??
                                                           ( _targetFitTinnitusCommand = CreateBestFitCommand( BestFitMode.TargetFitTinnitus ) );

        /// <summary>
        /// Can-execute asks the provider on every query. OnViewChanged prompts the re-query when
        /// the view switches.
        /// </summary>
        public DelegateCommand ShowBestFitPopupCommand => _showBestFitPopup ??
                                                          ( _showBestFitPopup = new DelegateCommand( p => ShowPopup = true, p => _BestFitProvider.ActiveViewSupportsBestFitFeature() ) );

        /// <summary>
        /// Always executable; it only closes the popup.
        /// </summary>
        public DelegateCommand CloseBestFitPopupCommand => _closeBestFitPopup ??
                                                           ( _closeBestFitPopup = new DelegateCommand( p => ShowPopup = false, p => true ) );

        /// <summary>
        /// Builds one fit command whose execute and can-execute lambdas both capture the given
        /// mode. The finally block restores the cursor and closes the popup even if tracking or the
        /// fit throws; the exception itself still propagates to the caller.
        /// </summary>
        DelegateCommand CreateBestFitCommand( BestFitMode mode )
        {
            return new DelegateCommand( p =>
            {
                try
                {
                    // The busy cursor is set first so it covers both tracking and the fit. It is
                    // paired with RestoreFromCursor in the finally block.
                    ApplicationCursorManager.SetCursor( CursorType.Busy );
					// track the best fit button click
					TrackData.BestFitClicked( mode.ToString() );
					// The fit itself runs in the provider.
					_BestFitProvider.DoBestFit( mode );
                }
                finally
                {
                    // The popup closes after every attempt, whether it succeeded or failed.
                    ApplicationCursorManager.RestoreFromCursor( CursorType.Busy );

                    ShowPopup = false;
                }
            }, p =>
            {
                // The Single modes share one per-side check, and tinnitus uses its own any-side
                // check. The All modes apply the same test as IsCurrentMemoryAvailableForBestFit.
                // Any mode not listed falls through to false.
                switch ( mode )
                {
                    case BestFitMode.BestFitSingle:
                    case BestFitMode.TargetFitSingle:
                        return CanBestFitSingle();

                    case BestFitMode.TargetFitTinnitus:
                        return CanBestFitTinnitus();

                    case BestFitMode.BestFitAll:
                    case BestFitMode.TargetFitAll:
                        return IsCurrentMemoryEnabled && ( !IsCurrentMemoryLoadedCustomMemory );
                }
                return false;
            } );
        }

        //ToolTip
        public string BestFitSingleToolTip
        {
            get
            {
                return _bestFitSingleToolTip;
            }
            set
            {
                // String equality compares contents, so assigning the same translated text again
                // raises no notification; the same pattern repeats in each text property below.
                if ( _bestFitSingleToolTip == value ) return;
                _bestFitSingleToolTip = value;
                RaisePropertyChanged( () => BestFitSingleToolTip );
            }
        }


        public string BestFitAllMemoriesToolTip
        {
            get
            {
                return _bestFitAllMemoriesToolTip;
            }
            set
            {
                if ( _bestFitAllMemoriesToolTip == value ) return;
                _bestFitAllMemoriesToolTip = value;
                RaisePropertyChanged( () => BestFitAllMemoriesToolTip );
            }
        }

        public string TargetMatchSingleToolTip
        {
            get
            {
                return _targetMatchSingleToolTip;
            }
            set
            {
                if ( _targetMatchSingleToolTip == value ) return;
                _targetMatchSingleToolTip = value;
                RaisePropertyChanged( () => TargetMatchSingleToolTip );
            }
        }


        public string TargetMatchAllMemoriesToolTip
        {
            get
            {
                return _targetMatchAllMemoriesToolTip;
            }
            set
            {
                if ( _targetMatchAllMemoriesToolTip == value ) return;
                _targetMatchAllMemoriesToolTip = value;
                RaisePropertyChanged( () => TargetMatchAllMemoriesToolTip );
            }
        }

        //Button Text

        public string BestFitSingleLabelText
        {
            get
            {
                // Filled by SetBestFitLabelAndToolTipText on activation; it stays empty until
                // then.
                return _bestFitSingleLabelText;
            }
            set
            {
                if ( _bestFitSingleLabelText == value ) return;
                _bestFitSingleLabelText = value;
                RaisePropertyChanged( () => BestFitSingleLabelText );
            }
        }


        public string BestFitAllMemoriesLabelText
        {
            get
            {
                return _bestFitAllMemoriesLabelText;
            }
            set
            {
                if ( _bestFitAllMemoriesLabelText == value ) return;
                _bestFitAllMemoriesLabelText = value;
                RaisePropertyChanged( () => BestFitAllMemoriesLabelText );
            }
        }

        public string TargetMatchSingleLabelText
        {
            get
            {
                return _targetMatchSingleLabelText;
            }
            set
            {
                if ( _targetMatchSingleLabelText == value ) return;
                _targetMatchSingleLabelText = value;
                RaisePropertyChanged( () => TargetMatchSingleLabelText );
            }
        }


        public string TargetMatchAllMemoriesLabelText
        {
            get
            {
                return _targetMatchAllMemoriesLabelText;
            }
            set
            {
                if ( _targetMatchAllMemoriesLabelText == value ) return;
                _targetMatchAllMemoriesLabelText = value;
                RaisePropertyChanged( () => TargetMatchAllMemoriesLabelText );
            }
        }


        /// <summary>
        /// Backing field for ShowPopup; false means the popup starts closed.
        /// </summary>
        bool _isPopupOpen;
        /// <summary>
        /// Initialized to true so the control shows by default.
        /// </summary>
        bool _IsDisplayed = true;

        /// <summary>
        /// Null until the matching command property is first read.
        /// </summary>
        DelegateCommand _bestFitSingleCommand;
        DelegateCommand _bestFitAllCommand;
        DelegateCommand _targetFitSingleCommand;
        DelegateCommand _targetFitAllCommand;
        DelegateCommand _targetFitTinnitusCommand;
        DelegateCommand _showBestFitPopup;
        DelegateCommand _closeBestFitPopup;

        //Tooltip Strings
        string _bestFitSingleToolTip = string.Empty;
        /// <summary>
        /// Tooltip fields start as empty strings rather than null until the translator fills them
        /// on activation.
        /// </summary>
        string _bestFitAllMemoriesToolTip = string.Empty;
        string _targetMatchSingleToolTip = string.Empty;
        string _targetMatchAllMemoriesToolTip = string.Empty;

        //Button Strings
        string _bestFitSingleLabelText = string.Empty;
        /// <summary>
        /// Label fields likewise start empty until SetActive loads the translated texts.
        /// </summary>
        string _bestFitAllMemoriesLabelText = string.Empty;
        string _targetMatchSingleLabelText = string.Empty;
        string _targetMatchAllMemoriesLabelText = string.Empty;
    }
}
