using System;
using System.Collections;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This interface defines the behavior of a group of recommendations.
    /// </summary>
    public interface IRecommendationsManager
    {
        #region Methods

        /// <summary>
        /// Gets all recommendations associated with the sender in the given memory.
        /// </summary>
        /// <param name="recommendationCategory">The memory for which the recommendation are needed</param>
        /// <returns>A collection of recommendations for the given memory.</returns>
        ArrayList GetRecommendations(RecommendationCategory recommendationCategory);

        /// <summary>
        /// This method applies the accepted recommendations for the given memory.
        /// </summary>
        /// <param name="recommendationCategory">The memory for which the recommendations are being checked</param>
        void ApplyRecommendations(RecommendationCategory recommendationCategory);

        /// <summary>
        /// True when the data log reset recommendation is checked.
        /// </summary>
        bool DataLogResetRecommendationIsChecked();
        /// <summary>
        /// Updates the recommendations after a data log reset.
        /// </summary>
        void UpdateRecommendationsForDataLogReset();

        #endregion Methods

        #region Events
        /// <summary>
        /// Raised when the set of recommendations changes.
        /// </summary>
        event EventHandler RecommendationsChanged;
        #endregion
    }
}
