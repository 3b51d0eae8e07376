/*
 * View model for one section of the reskinned navigation accordion. It holds the section's label,
 * header height and items, and exposes whether any non-spacer item shows, a warnings summary, and
 * a command back to product selection. Warnings come from an assigned IWarningProvider: each
 * WarningsChanged event starts a dispatcher timer, and the timer's tick fetches the current
 * fitting warnings and stops. The first wait is one second and later waits are 250 ms. HasItems is
 * re-announced whenever the collection or a force flag changes. Selecting the section runs an
 * optional callback under an hourglass cursor.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.GlobalViews.WPF.SimulateProducts.DetailView;
using Zenrovio.Shared.Controls.WPF;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;
using System.Windows.Threading;
using Zenrovio.Inspire.GlobalViews.WPF.Toast;
using CursorType = Zenrovio.Shared.Controls.WPF.CursorType;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    public class NavBarSectionViewModel : AccordionSectionViewModel
    {
        /// <summary>
        /// Read by SupportsBackToSimulate without a null check, so it must be non-null whenever
        /// that property is read.
        /// </summary>
        private ICommuncationsFittingProxy _fittingProxy = null;
        private IWarningProvider _warningProvider;
        /// <summary>
        /// When false, the WarningProvider setter ignores every assignment. The provider then stays
        /// null and Warnings stays the empty list set in the constructor.
        /// </summary>
        private bool _showWarnings = false;
        private InstrumentHALockCodeWatch lockCodeWatch;
        private bool _supportsBackToSimulate;

        /// <summary>
        /// Created by the first non-null WarningProvider assignment and reused for later providers.
        /// It is null until then.
        /// </summary>
        private DispatcherTimer _warningTimer = null;
        /// <summary>
        /// Set for each new provider so its first fetch waits one second. The first tick clears it
        /// and shortens later waits to 250 ms.
        /// </summary>
        private bool _isInitialFittingAlert = false;
        private bool isReorderderingSupported;

        public NavBarSectionViewModel(string sectionLabel, string automationId, NavBarMediator mediator, ICommuncationsFittingProxy fittingProxy, bool showWarnings, bool supportsBackToSimulate) : base(false, automationId)
        {
            _fittingProxy = fittingProxy;
            HeaderHeight = 43;
            SectionLabel = sectionLabel;
            // Assigned through the setter, which hooks collection changes so HasItems is re-raised
            // when items are added or removed.
            Items = new ObservableCollection<NavBarItem>();
            Mediator = mediator;
            _showWarnings = showWarnings;
            _supportsBackToSimulate = supportsBackToSimulate;

            BackToProductSelectionCommand = new DelegateCommand(ExecuteBackToProductSelection, CanExecuteBackToProductSelection);

            // No provider exists yet, so this takes the null branch. It sets an empty
            // WarningsViewModel, so Warnings is never null for bindings.
            _warningProvider_WarningsChanged(this, null);
            ((NavigationController)AppController.Instance).ViewChanged += Instance_ViewChanged;
            Items.CollectionChanged += Items_CollectionChanged;
        }

        private NavBarMediator mediator;
        public NavBarMediator Mediator
        {
            get { return mediator; }
            private set
            {
                SetProperty(ref mediator, value, () => Mediator);
            }
        }

        void Instance_ViewChanged(object sender, ViewChangedEventArgs e)
        {
            // SupportsBackToSimulate is computed rather than stored, so it is re-announced on each
            // view change for bindings to read again.
            RaisePropertyChanged(() => SupportsBackToSimulate);
        }

        void _warningProvider_WarningsChanged(object sender, EventArgs e)
        {
            if (_warningProvider != null)
            {
                // The event only starts the timer. The warnings themselves are fetched later, in
                // the tick handler.
                _warningTimer.Start();
            }
            else
            {
                Warnings = new WarningsViewModel(new List<IWarning>());
                RaisePropertyChanged(() => Warnings);
            }
        }

        public IWarningProvider WarningProvider
        {
            get { return _warningProvider; }
            set
            {
                if (_showWarnings)
                {
                    if (_warningProvider != null)
                    {
                        // Unhooking the old provider stops its events from starting the timer on
                        // behalf of the new one.
                        _warningProvider.WarningsChanged -= _warningProvider_WarningsChanged;
                    }
                    _warningProvider = value;
                    if (_warningProvider == null && _warningTimer != null)
                    {
                        // Stopping here keeps a pending tick from calling GetFittingWarnings on a
                        // null provider.
                        _warningTimer.Stop();
                    }
                    if (_warningProvider != null)
                    {
                        _warningProvider.WarningsChanged += _warningProvider_WarningsChanged;

                        if (_warningTimer == null)
                        {
                            _warningTimer = new DispatcherTimer();
                            _warningTimer.Tick += _warningTimer_Tick;
                        }
                        // A replacement provider gets the one-second first delay again, even if
                        // the timer had already moved to 250 ms.
                        _isInitialFittingAlert = true;
                        // The timer is not started here. It starts only on the provider's next
                        // WarningsChanged event.
                        _warningTimer.Interval = new TimeSpan(0, 0, 0, 1);
                    }
                }
            }
        }

        private void _warningTimer_Tick(object sender, EventArgs e)
        {
            // Builds a fresh WarningsViewModel from the provider's current list on every tick and
            // announces it.
            Warnings = new WarningsViewModel(_warningProvider.GetFittingWarnings());
            RaisePropertyChanged(() => Warnings);

            // Stopping makes the timer act as a one-shot delay that each WarningsChanged event
            // restarts.
            _warningTimer.Stop();
            if (_isInitialFittingAlert)
            {
                _isInitialFittingAlert = false;
                _warningTimer.Interval = new TimeSpan(0, 0, 0, 0, 250);
            }
        }

        public string SectionLabel { get; private set; }

        private ObservableCollection<NavBarItem> _items;
        public ObservableCollection<NavBarItem> Items
        {
            get
            {
                return _items;
            }
            set
            {
                // Moves the change subscription from the old collection to the new one, so only
                // the current collection drives HasItems.
                if (_items != null)
                {
                    _items.CollectionChanged -= Items_CollectionChanged;
                }

                _items = value;

                if (_items != null)
                {
                    _items.CollectionChanged += Items_CollectionChanged;
                }

                RaisePropertyChanged(() => HasItems);
            }
        }

        /// <summary>
        /// Optional callback used by OnSelected. Its result becomes the selection result.
        /// </summary>
        public Func<bool> OnSelectedAction { get; set; }

        public double HeaderHeight { get; private set; }

        public WarningsViewModel Warnings { get; private set; }

        public ICommand BackToProductSelectionCommand { get; private set; }

        /// <summary>
        /// True when we are in simulate (or Demo) mode and the current view supports navigate to selection view
        /// </summary>
        public bool SupportsBackToSimulate
        {
            // True only when the constructor allowed it and the fitting proxy reports a simulated
            // fitting.
            get { return _supportsBackToSimulate && _fittingProxy.AreWeInSimulatedFitting(); }
        }

        public bool IsReorderingSupported
        {
            get
            {
                return isReorderderingSupported;
            }
            set
            {
                SetProperty(ref isReorderderingSupported, value, ()=>IsReorderingSupported);
            }
        }

        private void ExecuteBackToProductSelection(object parameter)
        {
            // Saves the current CROS transmitter side in DetailViewModel's static property before
            // navigating.
            DetailViewModel.PreviousCrosTransmitterSide = AppController.Instance.GetCrosTransmitterSideIfInFitting();
            
            // Navigates through the mediator's navigation services rather than calling
            // AppController directly.
            Mediator.NavigateToServices.NavigateToSelection(SelectionViewType.SimulateProductsView);
        }

        private bool CanExecuteBackToProductSelection(object parameter)
        {
            return true;
        }

        public InstrumentHALockCodeWatch InstrumentHALockCodeWatch
        {
            get { return lockCodeWatch; }
            set { SetProperty(ref lockCodeWatch, value, () => InstrumentHALockCodeWatch); }
        }

        protected override bool OnSelected()
        {
            try
            {
                // The finally block restores the cursor even if the callback throws.
                ApplicationCursorManager.SetCursor(CursorType.Hourglass);
                if (OnSelectedAction != null)
                {
                    return OnSelectedAction();
                }
                // With no callback, selection always succeeds.
                return true;
            }
            finally
            {
                ApplicationCursorManager.RestoreFromCursor(CursorType.Hourglass);
            }
        }

        public bool HasItems
        {
            get
            {
                // ForceVisible is checked before ForceHidden, so it wins when both are set.
                // Otherwise at least one non-spacer item is needed; for example, a list holding
                // only spacers gives false.
                if (ForceVisible)
                {
                    return true;
                }
                if (ForceHidden)
                {
                    return false;
                }
                return Items.Where(i => !i.IsSpacer).Count() > 0;
            }
        }

        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => HasItems);
        }

        private bool _forceVisible = false;
        public bool ForceVisible
        {
            get
            {
                return _forceVisible;
            }
            set
            {
                _forceVisible = value;
                // Only HasItems is announced. No change notification is raised for ForceVisible
                // itself.
                RaisePropertyChanged(() => HasItems);
            }
        }

        private bool _forceHidden = false;
        public bool ForceHidden
        {
            get
            {
                return _forceHidden;
            }
            set
            {
                _forceHidden = value;
                // As with ForceVisible, only the HasItems notification is raised.
                RaisePropertyChanged(() => HasItems);
            }
        }

        #region Recent news agent

        private bool _hasRecentNews = false;

        public bool HasRecentNews
        {
            get
            {
                return _hasRecentNews;
            }
            set
            {
                _hasRecentNews = value;
                // Raised on every set, even when the value is unchanged.
                RaisePropertyChanged(() => HasRecentNews);
            }
        }
        #endregion
    }
}
