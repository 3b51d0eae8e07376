/*
 * Turns a stream of percent-complete updates for left and right into a progress value and a
 * localized status line. UpdateProgress stores the percent, then picks the status: the
 * digital-settings text when progress is zero on the left, "configuring - side" when the status
 * still shows the initial text or the side differs from _Side, and the retrieving-session text at
 * 100 in every case. It is exported as a non-shared MEF part, so each import gets its own
 * instance.
 */
using System.ComponentModel.Composition;
using System.Windows;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.SwapFit
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ProgressViewModel : BinauralFittingViewModel
    {
    
        /// <summary>
        /// Side named in the last "configuring" status, compared on each update to notice a switch.
        /// </summary>
        private Side _Side = Side.Left;
        [ImportingConstructor]
        public ProgressViewModel(IFittingViewModelContext context)
            : base(context) 
        {
            ProgressBarStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DIGITAL_SETTINGS);
        }

        public void UpdateProgress(int percentComplete, Side side)
        {
            CurrentProgress = percentComplete;
            // CurrentProgress is an auto-property with no notification, so the change is raised
            // here by hand.
            RaisePropertyChanged( () => CurrentProgress );

            // Runs after CurrentProgress is updated, so it tests the new value; for example, (0,
            // Left) gives digital settings, then (10, Left) gives "Configuring - Left" because the
            // status still holds the initial text, and (50, Right) gives "Configuring - Right".
            if (ShouldResetProgressStatusToZero(side))
            {
                ProgressBarStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.DIGITAL_SETTINGS);
            }
            else if (AreStartingProgressOrSwitchingSides(side))
            {
                _Side = side;
                ProgressBarStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.CONFIGURING) + " - " + (side == Side.Right ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.RIGHT) : UITranslator.GetString(InspireStringEnums.InspireStringKeys.LEFT));
            }

            // Checked last, so at 100 it replaces whatever either branch above set.
            if(percentComplete == 100)
            {
                ProgressBarStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.RETRIEVING_SESSION);
            }
        }

        private bool AreStartingProgressOrSwitchingSides(Side side)
        {
            // Compares against a freshly translated string, so it depends on the translator
            // returning the same text for the same key.
            return ProgressBarStatus == UITranslator.GetString(InspireStringEnums.InspireStringKeys.DIGITAL_SETTINGS)
                         || !(_Side == side);
        }

        private bool ShouldResetProgressStatusToZero(Side side)
        {
            return CurrentProgress == 0 && side == Side.Left;
        }

        public int CurrentProgress { get; set; }

        private string _progressBarStatus;
        public string ProgressBarStatus
        {
            get { return _progressBarStatus; }
            set
            {
                _progressBarStatus = value;
                RaisePropertyChanged(() => ProgressBarStatus);
            }
        }
    }
}
