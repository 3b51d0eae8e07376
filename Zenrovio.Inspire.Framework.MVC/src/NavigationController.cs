using System;
using Zenrovio.Framework.Logging;
using System.Globalization;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Represents the base for a navigation controller class.
    /// </summary>
    public abstract class NavigationController : Controller
    {
        #region Ctor

        /// <summary>
        /// At runtime, creates a new NavigationController instance for the application.
        /// </summary>
        protected NavigationController()
        {
            _activeView = new NullView();
            // The newest instance replaces any previous one; there is one navigation controller
            // per process.
            _instance = this;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the controller's single instance.
        /// </summary>
        public static NavigationController Instance
        {
            get
            {
                if (NavigationController._instance == null)
                {
                    string msg = "NavigationController.Instance is null, yet we're still trying to do stuff.  Something is seriously wrong.";
                    // Logs with a stack trace but still returns null, so callers fail afterwards.
                    BasicLogManager.GetLogger(typeof(NavigationController)).Info(msg + new System.Diagnostics.StackTrace(true));
                }
                return _instance;
            }
        }

        /// <summary>
        /// Gets the view most recently navigated to.
        /// </summary>
        public IView ActiveView
        {
            get
            {
                return this._activeView;
            }
        }

        /// <summary>
        /// Gets the controller hiearchy's lowest child in navigation view. Virtual.
        /// </summary>
        public virtual Controller ActiveController
        {
            get
            {
                // Asks the active view for its owning controller; the start-up NullView answers
                // before the first navigation.
                return this.ActiveView.GetController();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Indirectly performs navigation to the view instance passed in to the method. Virtual.
        /// </summary>
        /// <param name="view"></param>
        /// <returns></returns>
        public override bool NavigateToView(IView view)
        {
            bool returnValue = true;
            IView oldView = this._activeView;

            //No need to navigate when we're already there. Nothing has changed. No notification of view change should be sent.
            //Otherwise, we'll wind up with flickering presentations.
            if (oldView == view)
            {
                // Same reference, so no events are raised; this avoids flicker.
                return true;
            }
            BasicLogManager.GetLogger(GetType()).Info(string.Format(CultureInfo.InvariantCulture, "Performing navigation from {0} to {1}", ActiveView.GetViewDescription(), view.GetViewDescription()));
            try
            {
                if (ViewChanging != null)
                {
                    ViewChanging(this, new ViewChangedEventArgs(oldView, view));
                }

                returnValue = this.OnViewChanging(oldView, view);
            }
            catch(CancelException)
            {
                // CancelException from a handler is treated as a veto, not as an error.
                returnValue = false;
            }
            catch (Exception)
            {
                returnValue = false;
                throw;
            }

            if (returnValue == true)
            {
                // Set before ViewChanged so handlers already see the new active view.
                this._activeView = view;

                try
                {
                    this._navigationInProgress = true;
                    BasicLogManager.GetLogger(GetType()).Info("Navigation Started");
                    this.OnViewChanged(oldView, view);
                    BasicLogManager.GetLogger(GetType()).Info("Navigation Complete");
                }
                catch (Exception)
                {
                    if (oldView != null)
                    {
                        // Restores the previous view when a ViewChanged handler throws, then
                        // rethrows.
                        this._activeView = oldView;
                    }

                    throw;
                }
                finally
                {
                    this._navigationInProgress = false;
                }
            }

            return returnValue;
        }


        /// <summary>
        /// Raises the ViewChanged event. Virtual.
        /// The OnViewChanged method is called after the OnViewChanging has completed with a return value of true.
        /// </summary>
        protected virtual void OnViewChanged(IView oldView, IView newView)
        {
            if(ViewChanged != null)
            {
                ViewChanged(this, new ViewChangedEventArgs(oldView, newView));
            }
        }
        #endregion

        #region Events

        /// <summary>
        /// Raised by the navigation controller when navigation from one view has completed and prior to the new view becoming visible.
        /// </summary>
        public event EventHandler<ViewChangedEventArgs> ViewChanging;
        /// <summary>
        /// Raised by the navigation controller when navigation has completed and the new view is about to be visible.
        /// </summary>
        public event EventHandler<ViewChangedEventArgs> ViewChanged;

        #endregion

        #region Abstract Methods

        protected abstract bool OnViewChanging(IView oldtView, IView newView);

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            BasicLogManager.GetLogger(GetType()).Info("Disposing NavigationController.Instance (i.e AppController.Instance)");
            base.Dispose();
            // Cleared after disposal; Instance then logs and returns null.
            _instance = null;
        }

        #endregion

        #region Fields

        private IView _activeView;
        private static NavigationController _instance = null;
        private bool _navigationInProgress;

        #endregion

    }
}
