/*
 * Tracks whether the feedback alert was shown and later cleared, and reports that outcome as one
 * data tracking entry. Track is called with the current feedback state. Feedback appearing marks
 * the alert as displayed, and its later disappearance marks it as resolved.
 */
using System.Collections.Generic;

namespace Zenrovio.DataTracking.DataTrackingObjects
{
    public class FBCFeedbackAlertDataTracker
    {
        public FBCFeedbackAlertDataTracker()
        {
        }

        private bool Displayed { get; set; }
        private bool Resolved { get; set; }

        /// <summary>
        /// After a resolve, a new Track(true) sets Displayed and clears Resolved, so the state goes
        /// back to displayed but not resolved.
        /// </summary>
        public void Track(bool haveFeedback)
        {
            if (haveFeedback && !Displayed)
            {
                Displayed = true;
                Resolved = false;
            }

            if (!haveFeedback && Displayed && !Resolved)
            {
                Displayed = false;
                Resolved = true;
            }
        }

        /// <summary>
        /// The entry uses a fixed key with Dictionary.Add, so calling this twice on the same
        /// dictionary throws.
        /// </summary>
        public void AddToDataTrackingDictionary(Dictionary<string, string> dataTrackingDictionary)
        {
            if (!Displayed && !Resolved)
            {
                dataTrackingDictionary.Add("FBC - Nav Bar Alert State", "Feedback Alert Never Displayed");
            }
            else if (!Resolved)
            {
                dataTrackingDictionary.Add("FBC - Nav Bar Alert State", "Feedback Alert Displayed But Not Resolved");
            }
            else
            {
                dataTrackingDictionary.Add("FBC - Nav Bar Alert State", "Feedback Alert Displayed And Resolved");
            }
        }
    }
}
