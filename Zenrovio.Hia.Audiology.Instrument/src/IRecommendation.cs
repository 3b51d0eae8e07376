namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// General set of properties for a recommendation
    /// </summary>
    public interface IRecommendation
    {
        #region Properties
        /// <summary>
        /// Text shown for the recommendation.
        /// </summary>
        string DisplayText { get; }
        /// <summary>
        /// Text used to describe undoing the recommendation.
        /// </summary>
        string UndoText { get; }
        /// <summary>
        /// True when the condition that triggers the recommendation holds.
        /// </summary>
        bool ConditionMet { get; }
        /// <summary>
        /// Checked recommendations are the ones ApplyRecommendations applies.
        /// </summary>
        bool Checked { get; set; }
        /// <summary>
        /// True for a counseling recommendation.
        /// </summary>
        bool Counseling { get; }
        /// <summary>
        /// The category is a flags value and may combine several categories.
        /// </summary>
        RecommendationCategory Category { get; }
        #endregion Properties
    }
}
