namespace Zenrovio.Hia.Fitting.ProductSelection.Options
{
    /// <summary>
    /// indicates the type of relationship between an option and option property
    /// </summary>
    internal enum OptionRelationshipType
    {
        /// <summary>
        /// requires the option to be removed if this is chosen
        /// </summary>
        IncompatibleWith = 1,

        /// <summary>
        /// requires this to be chosen if this option is selected
        /// </summary>
        RequiredFor,

        /// <summary>
        /// defaults to this is no other options are selected that require it
        /// </summary>
        DefaultsTo,

        /// <summary>
        /// auto selects this when the current option is selected
        /// </summary>
        AutoPicks,

        /// <summary>
        /// auto removes this option when the current option is selected
        /// </summary>
        AutoRemoves,

        /// <summary>
        /// When current option is being removed, pick this option
        /// </summary>
        BeingRemovedPicks,

        /// <summary>
        /// When current option is being removed, remove this option
        /// </summary>
        BeingRemovedRemoves,

        /// <summary>
        /// incompatible with in a new remake situation.
        /// </summary>
        IncompatibleNewRemake,

        /// <summary>
        /// required for in a new remake situation
        /// </summary>
        RequiredNewRemake,
    }
}
