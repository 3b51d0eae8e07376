/*
 * Holds the code-behind for an indicator-scheme radio-button user control, whose constructor only
 * loads its XAML. It also holds IndicatorToneSummary, a value type grouping an indicator's file
 * key with its pre- and post-alert cue file keys and active flags. Two summaries are equal when
 * all five members match, and the hash and the == and != operators follow the same rule.
 */
using System.Windows.Controls;

namespace Zenrovio.Inspire.FittingViews.WPF.Indicators
{
    public partial class IndicatorSchemeOptionRadioButtonUserControl
    {
        public IndicatorSchemeOptionRadioButtonUserControl()
        {
            InitializeComponent();
        }
    }

    public struct IndicatorToneSummary
    {
        public IndicatorToneSummary(string indicatorFileKey, string preAlertCueFileKey, string postAlertCueFileKey,
            bool preAlertCueActive, bool postAlertCueActive)
        {
            IndicatorFileKey = indicatorFileKey;
            PreAlertCueFileKey = preAlertCueFileKey;
            PostAlertCueFileKey = postAlertCueFileKey;
            PreAlertCueActive = preAlertCueActive;
            PostAlertCueActive = postAlertCueActive;
        }

        public string IndicatorFileKey { get; set; }
        public string PreAlertCueFileKey { get; set; }
        public string PostAlertCueFileKey { get; set; }
        public bool PreAlertCueActive { get; set; }
        public bool PostAlertCueActive { get; set; }

        /// <summary>
        /// Needs a boxed IndicatorToneSummary; null or any other type gives false. Strings compare
        /// by value with ==, so two null keys count as equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || obj.GetType() != GetType()) return false;

            var its = (IndicatorToneSummary) obj;

            return its.IndicatorFileKey == IndicatorFileKey &&
                   its.PreAlertCueFileKey == PreAlertCueFileKey &&
                   its.PostAlertCueFileKey == PostAlertCueFileKey &&
                   its.PreAlertCueActive == PreAlertCueActive &&
                   its.PostAlertCueActive == PostAlertCueActive;
        }

        /// <summary>
        /// Folds the five members in order: it multiplies the running value by 397 and XORs in the
        /// next hash, with a null string counting as 0. Starting from 0, the first step yields just
        /// the IndicatorFileKey hash. unchecked lets the multiplication wrap on overflow instead of
        /// throwing.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var result = 0;
                result = (result*397) ^ (IndicatorFileKey != null ? IndicatorFileKey.GetHashCode() : 0);
                result = (result*397) ^ (PreAlertCueFileKey != null ? PreAlertCueFileKey.GetHashCode() : 0);
                result = (result*397) ^ (PostAlertCueFileKey != null ? PostAlertCueFileKey.GetHashCode() : 0);
                result = (result*397) ^ PreAlertCueActive.GetHashCode();
                result = (result*397) ^ PostAlertCueActive.GetHashCode();
                return result;
            }
        }

        /// <summary>
        /// Both operators delegate to Equals, so they share its rule.
        /// </summary>
        public static bool operator ==(IndicatorToneSummary its1, IndicatorToneSummary its2)
        {
            return its1.Equals( its2 );
        }

        public static bool operator !=(IndicatorToneSummary its1, IndicatorToneSummary its2)
        {
            return !its1.Equals(its2);
        }
    }
}
