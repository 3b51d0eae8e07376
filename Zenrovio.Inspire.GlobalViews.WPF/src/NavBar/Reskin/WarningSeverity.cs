namespace Zenrovio.Inspire.GlobalViews.WPF.NavBar.Reskin
{
    public enum WarningSeverity
    {
        /// <summary>
        /// The default state.
        /// </summary>
        InformationOnly,
        /// <summary>
        /// The warning is intended to be very abstract and not indicate a singular setting resulting in this warning. Therefore, the warning's requirement is to simply
        /// begin the recommend change text with the text "Recommend to change".
        /// </summary>
        RecommendToChange,
    }
}
