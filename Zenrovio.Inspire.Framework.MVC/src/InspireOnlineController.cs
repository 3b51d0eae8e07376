/// <summary>
/// Defines the models used for the Inspire Online control.
/// </summary>
public sealed class InspireOnlineModel
{
    /// <summary>
    /// Defines the constructor, which is set to private to prevent instantiation.
    /// </summary>
    private InspireOnlineModel() { }
}

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// Defines the enum class for the Inspire Online control.
    /// </summary>
    public enum InspireOnlineViewType
    {
        /// <summary>
        /// The control standard type.
        /// </summary>
        Standard,
    }

    /// <summary>
    /// Defines the controller class for the Inspire Online control.
    /// </summary>
    public class InspireOnlineController : Controller<InspireOnlineModel,
                                                      IInspireOnlineView,
                                                      InspireOnlineViewType,
                                                      AppController>
    {
        /// <summary>
        /// Defines the constructor.
        /// </summary>
        /// <param name="parent">The parent AppController.</param>
        public InspireOnlineController(AppController parent)
          : base(parent)
        {
        }

        #region Protected Methods

        /// <summary>
        /// Delegates the view creation to the factory.
        /// </summary>
        /// <param name="viewType">A value defining the type of view to create.</param>
        /// <returns>The new IInspireOnlineView implementation.</returns>
        override protected IInspireOnlineView CreateView(InspireOnlineViewType viewType)
        {
            // The viewType argument is not read, because Standard is the only value the enum
            // defines. Adding a second view type means passing it on here, or every type will get
            // the same view. The factory is reached through the shared AppController.Instance
            // rather than the parent given to the constructor. Passing this lets the factory tie
            // the new view to this controller.
            return (AppController.Instance.ViewFactory.CreateInspireOnlineView(this));
        }
        #endregion
    }
}
