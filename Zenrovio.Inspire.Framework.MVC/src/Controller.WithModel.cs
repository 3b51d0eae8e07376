using System;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Represents the base implementation for a controller in the MVC design pattern. This implementation will typically work for controllers that contain a
    /// model while not containing any views.
    /// </summary>
    /// <typeparam name="TModel"></typeparam>
    public abstract class Controller<TModel> : Controller where TModel : class
    {
        #region Ctor

        /// <summary>
        /// Initializes a new Controller instance, and initializes its model instance.
        /// </summary>
        public Controller()
        {
            // Runs during base construction, before derived constructors have set their fields.
            this._model = this.CreateModel();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Creates a model instance for the controller.
        /// </summary>
        /// <returns></returns>
        protected TModel CreateModel()
        {
            // The true argument allows a non-public parameterless constructor; a model without one
            // makes construction throw.
            return (TModel)Activator.CreateInstance(typeof(TModel), true);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the controller's model instance.
        /// </summary>
        public TModel Model
        {
            get
            {
                return this._model;
            }
        }

        #endregion

        #region IDisposable Members

        public override void Dispose()
        {
            // Views and tracked objects are disposed before the model, so they may still use it
            // while disposing.
            base.Dispose();

            if (this._model != null)
            {
                if (typeof(IDisposable).IsAssignableFrom(this._model.GetType()))
                {
                    if (this._model as IDisposable != null)
                    {
                        ((IDisposable)this._model).Dispose();
                    }
                }

                // Model becomes null after disposal.
                this._model = null;
            }
        }

        #endregion

        #region Fields

        private TModel _model;

        #endregion
    }
}
