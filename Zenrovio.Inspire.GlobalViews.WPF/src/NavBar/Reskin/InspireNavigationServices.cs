/*
 * Routes nav-bar navigation requests to AppController.Instance, and holds some of them back while
 * a save is running. TeleHear, Welcome, Selection and the cloud-session entry check
 * SaveProcess.IsSaving first. If a save is running, the navigation is stored in _postSaveAction
 * and true is returned at once. A chain of one-shot dispatcher timers then checks the save state
 * once a second and runs the stored action when saving ends or the retries run out. Only one
 * deferred action is held at a time. All other requests go straight to the controller.
 */
using System;
using System.Windows.Threading;

using Zenrovio.Inspire.Framework.MVC;

namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    public class InspireNavigationServices : INavigateToServices
    {
        /// <summary>
        /// Holds the single deferred navigation. While it is non-null a timer chain is already
        /// waiting, and the chain clears it after running it.
        /// </summary>
        private Action _postSaveAction = null;

        public InspireNavigationServices()
        {

        }

        private Boolean PerformNavigationActionAfterSavingCompletes(Action action)
        {
            // A second request while one is pending is not stored and false is returned. The
            // earlier stored navigation still runs.
            if(_postSaveAction != null)
            {
                return false;
            }

            this._postSaveAction = action;
            // Starts the polling with 12 retries at one-second spacing.
            this.CheckIfSavingHasCompleted(12);
            return true;
        }

        private void CheckIfSavingHasCompleted(int qtyRetries)
        {
            // Each check uses a new timer. DispatcherTimer raises Tick on the dispatcher of the
            // thread that created it, so the stored action runs on that thread.
            DispatcherTimer _Dispatcher = new DispatcherTimer();
            _Dispatcher.Interval = TimeSpan.FromSeconds(1);
            _Dispatcher.Tick += (o, e) => {
                DispatcherTimer dispatchTimer = o as DispatcherTimer;
                // Stopping first makes every timer fire once. Any further check comes from a new
                // timer made by the recursive call.
                dispatchTimer.Stop();
                // Trace from 12: checks pass 12, 11, …, 0, so there are at most 13 ticks, about 13
                // seconds. At 0 the action runs even if SaveProcess.IsSaving is still true.
                if(SaveProcess.IsSaving && qtyRetries > 0)
                {
                    this.CheckIfSavingHasCompleted(qtyRetries - 1);
                }
                else
                {
                    _postSaveAction();
                    // Clearing after the call lets a later request be deferred again.
                    _postSaveAction = null;
                }
            };
            _Dispatcher.Start();
        }

        public Boolean NavigateToCloudSession()
        {
            // While saving, true is returned immediately rather than the controller's result,
            // which is not known until the deferred call runs.
            if(SaveProcess.IsSaving)
            {
                this.PerformNavigationActionAfterSavingCompletes(() => AppController.Instance.NavigateToTeleHear());
                return true;
            }
            return AppController.Instance.NavigateToTeleHear();
        }

        public Boolean NavigateToTeleHear()
        {
            if (SaveProcess.IsSaving)
            {
                this.PerformNavigationActionAfterSavingCompletes(() => AppController.Instance.NavigateToTeleHear());
                return true;
            }
            return AppController.Instance.NavigateToTeleHear();
        }

        public Boolean NavigateToWelcome()
        {
            if (SaveProcess.IsSaving)
            {
                this.PerformNavigationActionAfterSavingCompletes(() => AppController.Instance.NavigateToWelcome());
                return true;
            }
            return AppController.Instance.NavigateToWelcome();
        }

        public Boolean NavigateToHearingLossSimulator()
        {
            return AppController.Instance.NavigateToHearingLossSimulator();
        }

        public Boolean NavigateToDefaultSelection()
        {
            return AppController.Instance.NavigateToDefaultSelection();
        }

        public Boolean NavigateToSelection(SelectionViewType viewType)
        {
            if(SaveProcess.IsSaving)
            {
                this.PerformNavigationActionAfterSavingCompletes(() => AppController.Instance.NavigateToSelection(viewType));
                return true;
            }

            return AppController.Instance.NavigateToSelection(viewType);
        }

        public Boolean NavigateToProductServices(ProductServicesViewType viewType)
        {
            return AppController.Instance.NavigateToProductServices(viewType);
        }

        public Boolean NavigateToFitting(FittingViewType type)
        {
            return AppController.Instance.NavigateToFitting(type);
        }

        public IView ActiveView
        {
            // The cast requires the shared controller to be a NavigationController. Any other type
            // throws InvalidCastException.
            get => ((NavigationController)AppController.Instance).ActiveView;
        }
    }
}
