/*
 * Builds the numbered tips for the device-guide "tips for success" page once, when the view model
 * is constructed, from the tips stored in the user's report preferences. Tips that are excluded or
 * blank are skipped, and the rest are numbered in a row starting at 1.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    [Export(typeof(DeviceGuideTipsForSuccessPageViewModel))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideTipsForSuccessPageViewModel : DeviceGuidePageViewModel
    {
        [ImportingConstructor]
        public DeviceGuideTipsForSuccessPageViewModel(IFittingViewModelContext context)
            : base(context)
        {
            TipsForSuccess = BuildTipsForSuccess();
        }

        /// <summary>
        /// Called from the constructor. Because it is virtual, a subclass override runs before that
        /// subclass's own constructor body.
        /// </summary>
        protected virtual IEnumerable<string> BuildTipsForSuccess()
        {
            var reportPreferences = new ReportTabUserPreferencesFacade();
            var tips = new List<string>();
            
            // The counter moves only when a tip is added, so gaps are not numbered. For example,
            // tips [included "A", excluded "B", included "C"] give "1.  A" and "2.  C".
            var numberOfTips = 1; // don't count the blank/disabled tips

            string defaultKeyPrefix = "Inspire_Main_Dialogs_UserPreferences_ReportsTabPage_DeviceGuideTip";

            for (int i = 0; i < reportPreferences.TipsForSuccess.Count(); i++)
            {
                var tip = reportPreferences.TipsForSuccess.ElementAt(i);
                {
                    if (tip.Include && !string.IsNullOrWhiteSpace(tip.Text))
                    {
                        // The key uses the tip's stored position and not its display number, so
                        // the third stored tip checks the prefix plus "3" even if the second was
                        // skipped.
                        string tipKey = defaultKeyPrefix + (i + 1);
                        // When the stored text equals the UI translation of that key, it is
                        // replaced by DeviceGuideTranslator's string for the same key. Text that
                        // differs from it is used as written.
                        var tipStr = tip.Text == UITranslator.GetString(tipKey) ? DeviceGuideTranslator.GetInspireString(tipKey) : tip.Text;

                        // The result is the number, a dot and two spaces, then the tip text, for
                        // example "2.  C".
                        tips.Add(string.Concat(numberOfTips, ".  ", tipStr));
                        numberOfTips++;
                    }
                }
            }

            return tips;
        }

        public IEnumerable<string> TipsForSuccess { get; private set; }
    }
}
