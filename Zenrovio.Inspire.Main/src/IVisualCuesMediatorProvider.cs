namespace Zenrovio.Inspire.Main
{
    /// <summary>
    /// Provides a VisualCuesMediator object
    /// </summary>
    public interface IVisualCuesMediatorProvider
    {
        /// <summary>
        /// Gets the visual cues mediator manager.
        /// </summary>
        VisualCuesMediatorManager VisualCuesMediatorManager { get; }
    }
}
