using System;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Represents a controller that does not have a user interface but should be parented by an AppController.
    /// </summary>
    /// <typeparam name="TModel">Must be a reference type as it may be null. Must implement IDisposable as controllers own their views and view for GC and resource management.</typeparam>
    /// <typeparam name="TParent">The parent for this controller. AppController can be used to function in its own right.</typeparam>
    public abstract class Controller<TModel, TParent> : Controller<TModel>
        where TModel : class
        where TParent : Controller
    {
        #region Ctor

        /// <summary>
        /// Initializes a new Controller instance with the specified parent.
        /// </summary>
        /// <param name="parent"></param>
        public Controller(TParent parent)
        {
            this._parent = parent;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the parent associated with the controller.
        /// </summary>
        public TParent Parent
        {
            get
            {
                return this._parent;
            }
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            base.Dispose();

            if (this._parent != null)
            {
                // The parent is only dereferenced, not disposed; it belongs to its own owner.
                this._parent = null;
            }
        }

        #endregion

        #region Fields

        private TParent _parent;

        #endregion
    }
}
