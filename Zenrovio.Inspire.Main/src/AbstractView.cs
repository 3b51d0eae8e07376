/*
 * Base for views that pair a controller with a view-type value, both fixed at construction. The
 * model is not stored here but read through the controller on each access, and InspireView comes
 * from the InspireController singleton. Disposal only records a flag, which subclasses extend by
 * overriding Dispose and calling the base.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.Remoting;
using Zenrovio.Inspire.Main.Directors;

namespace Zenrovio.Inspire.Main
{
    public abstract class AbstractView<TModel, TController, TViewType> : IView<TModel, TController, TViewType> 
        where TModel : class
        where TController : Controller<TModel>
    {
        protected InspireView InspireView 
        { 
            get
            {
                return InspireController.Instance.View;
            }
        }

        protected AbstractView(TController controller, TViewType viewType)
        {
            _Controller = controller;
            _ViewType = viewType;
        }

        /// <summary>
        /// Joins the view-type's type name and the value's ToString with a dot under the invariant
        /// culture, so the text does not change with the user's locale; for example, a type named
        /// FittingViewType holding AutoFit gives "FittingViewType.AutoFit".
        /// </summary>
        public string GetViewDescription()
        {
            return string.Format(
                System.Globalization.CultureInfo.InvariantCulture,
                "{0}.{1}",
                typeof(TViewType).Name,
                _ViewType.ToString());
        }

        public abstract bool IsViewType(object type);

        #region IView<TModel,TController,TViewType> Members

        private readonly TController _Controller;
        public TController Controller
        {
            get
            {
                return _Controller;
            }
        }

        private readonly TViewType _ViewType;
        public TViewType ViewType
        {
            get
            {
                return _ViewType;
            }
        }

        /// <summary>
        /// Reads Controller.Model on every access rather than caching it, so the view always
        /// reflects whatever model the controller currently holds.
        /// </summary>
        public TModel Model
        {
            get
            {
                // auto check for disposed
                if (IsDisposed) { }

                return Controller.Model;
            }
        }

        /// <summary>
        /// Non-generic accessors let callers that only know the IView interface reach the
        /// controller and model.
        /// </summary>
        public Controller GetController()
        {
            return Controller;
        }

        public object GetModel()
        {
            return Model;
        }

        protected bool _Initialized;

        #endregion

        # region IDisposable Members

        private bool _IsDisposed;

        public bool IsDisposed
        {
            get
            {
                return _IsDisposed;
            }
        }

        /// <summary>
        /// Only sets the flag read by IsDisposed; overrides must call this base so that IsDisposed
        /// becomes true.
        /// </summary>
        public virtual void Dispose()
        {
            _IsDisposed = true;
        }

        #endregion
    }
}
