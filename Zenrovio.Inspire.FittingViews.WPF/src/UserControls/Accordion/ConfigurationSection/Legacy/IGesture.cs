namespace Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection.Legacy
{
    /// <summary>
    /// Defines what is required on legacy configuration section help objects
    /// </summary>
    public interface IGesture
    {
        /// <summary>
        /// Whether the given page has a gesture
        /// </summary>
        bool HasGesture { get; }

        /// <summary>
        /// The gesture associated with the given page
        /// </summary>
        string Gesture { get; }

        /// <summary>
        /// The function name of the gesture (the gesture name maps to the type of hearing device)
        /// </summary>
        string Name { get; }
    }
}
