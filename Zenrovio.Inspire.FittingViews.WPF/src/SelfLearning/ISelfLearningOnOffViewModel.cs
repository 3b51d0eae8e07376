namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    /// <summary>
    /// Represents behavior of the self-learning on/off view model
    /// </summary>
    public interface ISelfLearningOnOffViewModel
    {
        /// <summary>
        /// Whether the view is visible
        /// </summary>
        bool IsVisible { get; set; }
    }
}
