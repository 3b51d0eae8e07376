namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Defines the models used for the Latest News.
    /// </summary>
    public sealed class LatestNewsModel
    {
        /// <summary>
        /// Defines the constructor, which is set to private to prevent instantiation.
        /// </summary>
        private LatestNewsModel() { }
    }

    /// <summary>
    /// Defines the enum class for the Latest News.
    /// </summary>
    public enum LatestNewsViewType
    {
        /// <summary>
        /// The control standard type.
        /// </summary>
        Standard,
    }

    /// <summary>
    /// Defines the controller class for the Latest News.
    /// </summary>
    public class LatestNewsController : Controller<LatestNewsModel,
                                                   ILatestNewsView,
                                                   LatestNewsViewType,
                                                   AppController>
    {
        /// <summary>
        /// Defines the constructor.
        /// </summary>
        /// <param name="parent">The App Controller.</param>
        public LatestNewsController(AppController parent)
          : base(parent)
        {
        }

        #region Protected Methods

        /// <summary>
        /// Delegates the view creation to the factory.
        /// </summary>
        /// <param name="viewType">A value defining the type of view to create.</param>
        /// <returns>The new ILatestNewsView implementation.</returns>
        override protected ILatestNewsView CreateView(LatestNewsViewType viewType)
        {
            // Latest News defines only the Standard view type, so viewType goes unused and every
            // request gets the one view the factory builds. A new enum value has no effect until
            // this call passes it on. The view is created by the shared AppController.Instance
            // factory, and this controller is handed over so the view is linked to it.
            return (AppController.Instance.ViewFactory.CreateLatestNewsView(this));
        }
        #endregion
    }
}
