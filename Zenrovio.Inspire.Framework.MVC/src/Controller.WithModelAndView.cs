using System;
using System.Collections.Generic;
using Zenrovio.Framework.Logging;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Represents the base implementation for a controller in the MVC design pattern. This implementation will typically work for controllers that contain views.
    /// </summary>
    /// <typeparam name="TModel"></typeparam>
    /// <typeparam name="TView"></typeparam>
    /// <typeparam name="TViewType"></typeparam>
    public abstract class Controller<TModel, TView, TViewType> : Controller<TModel>
        where TModel : class
        where TView : class, IView
    {
        #region Ctor

        /// <summary>
        /// Initializes a new Controller instance with a collection of views.
        /// </summary>
        public Controller()
            : base()
        {
            // Runs after the model has been created by the base constructor.
            this._views = new List<TView>();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets/sets the default view type for the controller.
        /// </summary>
        public static TViewType DefaultViewType
        {
            get
            {
                // Static per closed generic type, so every controller with the same type arguments
                // shares one default.
                return _defaultViewType;
            }
            set
            {
                _defaultViewType = value;
            }
        }

        /// <summary>
        /// Gets the current view, creating a view of the default view type if none has been set.
        /// </summary>
        public TView CurrentView
        {
            get
            {
                // The first read creates a view of the default type; after Dispose the list is
                // null, so this would throw.
                if(this._currentView == null)
                {
                    this.SetCurrentView(this.CreateViewWithLogging(Controller<TModel, TView, TViewType>.DefaultViewType));
                }

                return this._currentView;
            }
            protected set
            {
                this._currentView = value;
	        }
        }

        /// <summary>
        /// Gets a value indicating if the current view has been set.
        /// </summary>
        public bool HasCurrentView
        {
            get
            {
                return _currentView != null;
            }
        }

        /// <summary>
        /// Gets a collection of views that have been navigated to by the controller.
        /// </summary>
        public IEnumerable<TView> Views
        {
            get
            {
                foreach (TView view in this._views)
                {
                    // Iterates the live list, so navigating while enumerating can invalidate the
                    // enumeration.
                    yield return view;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Removes the view from the internal list of views and disposes the view.
        /// </summary>
        /// <param name="view"></param>
        protected void DisposeView(TView view)
        {
            this._views.Remove(view);
            // Does not clear _currentView, so the disposed view may still be returned as current.
            view.Dispose();
        }

        /// <summary>
        /// Internal method to set the current view.
        /// </summary>
        /// <param name="view"></param>
        private void SetCurrentView(TView view)
        {
            if (!this._views.Contains(view))
            {
                this._views.Add(view);
            }

            this._currentView = view;
        }

        /// <summary>
        /// Allows AppController to complete navigation to the initial view.
        /// </summary>
        public void InitializeNavigation()
        {

        }

        /// <summary>
        /// Indirectly performs navigation to the view instance passed in to the method.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public virtual bool NavigateToView(TViewType type)
        {
            TView newView = null;
            // Subclasses may redirect the requested type before lookup.
            type = GetFinalDestination(type);

            //If we're navigating to the active controller and the current view is of the destination type, no need to perform the NavigateToView call or perform any additional manipulation.
            if(AppController.Instance.ActiveController == this && _currentView != null && _currentView.IsViewType(type))
            {                
                return true;
            }

            // Reuses the first existing view of the type rather than creating a second.
            foreach (TView view in this._views)
            {
                if (view.IsViewType(type))
                {
                    newView = view;
                    break;
                }
            }

            if(newView == null || newView.IsViewType(FittingViewType.SoundPointTinnitus)) //hack to always re-create SPT, cannot reuse view in current UI endpoint design
            {
                // A null from CreateView cancels the navigation.
                newView = this.CreateViewWithLogging(type);
                
                if (newView == null)
                {
                    return false;
                }
            }

            if (base.NavigateToView(newView))
            {
                // The view becomes current only when the navigation is approved; a rejected new
                // view stays out of the list.
                this.SetCurrentView(newView);
                return true;
            }
            else
            {
                return false;
            }
        }

        private TView CreateViewWithLogging(TViewType type)
        {
            BasicLogManager.GetLogger(GetType()).Info(GetType().Name + " creating view " + type);

            var retItem = CreateView(type);

            BasicLogManager.GetLogger(GetType()).Info("View creation finished");

            return retItem;
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            if (this._views != null)
            {
                foreach (TView view in this._views)
                {
                    // Views are disposed before the model and tracked objects in the base classes.
                    view.Dispose();
                }
            }

            this._views = null;
            this._currentView = null;

            base.Dispose();
        }

        #endregion

        #region Abstract Members

        /// <summary>
        /// Abstract method used to provide an implementation that creates an instance of a view.
        /// </summary>
        /// <param name="viewType"></param>
        /// <returns></returns>
        protected abstract TView CreateView(TViewType viewType);

        #endregion

        #region Fields

        /// <summary>
        /// The current view.
        /// </summary>
        protected TView _currentView;

        private List<TView> _views;
        private static TViewType _defaultViewType;
        #endregion

        protected virtual TViewType GetFinalDestination(TViewType viewType)
        {
            return viewType;
        }
    }
}
