using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments;

namespace Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer
{
    /// <summary>
    /// View model for soundEnhancement classes
    /// </summary>
    public class SoundEnhancementClassViewModel : ComfortClassViewModel
    {
        #region Properties

        /// <summary>
        /// Gets whether this is a Binaural-only feature.
        /// </summary>
        public virtual bool IsBinauralOnlyFeature => false;
        /// <summary>
        /// Hidden by default. Subclasses such as the BNR view model turn the icon on when the
        /// instruments cannot use the feature.
        /// </summary>
        private bool showInformationIcon = false;

        /// <summary>
        /// Gets whether the information icon should be displayed.
        /// </summary>
        public virtual bool ShowInformationIcon
        {
            get
            {
                return showInformationIcon;
            }
            set
            {
                // Notification is raised only on a real change, so repeated refreshes with the
                // same state do not re-trigger bindings.
                if (showInformationIcon != value)
                {
                    showInformationIcon = value;
                    RaisePropertyChanged("ShowInformationIcon");
                }
            }
        }

        /// <summary>
        /// Starts as an empty string rather than null, so bindings never receive null before a
        /// subclass sets the text.
        /// </summary>
        string informationIconText = string.Empty;

        /// <summary>
        /// Gets the text for the information icon.
        /// </summary>
        public virtual string InformationPopupText
        {
            get
            {
                return informationIconText;
            }
            set
            {
                if (informationIconText != value)
                {
                    informationIconText = value;
                    RaisePropertyChanged("InformationPopupText");
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">The aggregation of various objects shared in the Fitting ViewModels.</param>
        public SoundEnhancementClassViewModel(IFittingViewModelContext context)
            : base(context)
        {
        }

        #endregion
    }
}
