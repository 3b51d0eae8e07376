namespace Zenrovio.Inspire.FittingViews.WPF.UserControls
{
    /// <summary>
    /// defines the possible states a drop target can be in.
    /// </summary>
    public enum DropTargetState
    {
        /// <summary>
        /// Default is the first member and so has value 0, which means an unset field of this type
        /// reads as Default.
        /// </summary>
        Default,
        Allowed,
        NotAllowed
    }
}
