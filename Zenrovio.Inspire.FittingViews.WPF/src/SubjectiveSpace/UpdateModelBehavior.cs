namespace Zenrovio.Inspire.FittingViews.WPF.SubjectiveSpace
{
    /// <summary>
    /// Defines whether the model is updated
    /// </summary>
    public enum UpdateModelBehavior
    {
        /// <summary>
        /// DoNothing has value 0, so the default leaves the model unchanged.
        /// </summary>
        DoNothing,
        DoUpdate
    }
}
