using System.Windows;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
	/// <summary>
	/// Placeholder screen for features the instrument does not support; it shows a translated
	/// message under the given title.
	/// </summary>
	public class UnsupportedFeatureDirector : NonGraphFittingScreenDirector
	{
	    private readonly string _Title;

        /// <summary>
        /// Instantiates the director
        /// </summary>
        /// <param name="fittingController">The fitting controller.</param>
        /// <param name="title">The title of the feature.</param>
        public UnsupportedFeatureDirector(InspireFittingController fittingController, string title) : base(fittingController)
		{
		    _Title = title;
		}

		/// <summary>
		/// Gets the title for the feature.
		/// </summary>
		/// <returns></returns>
		protected override string GetTitle()
		{
			return _Title;
		}

		/// <summary>
		/// Create and return the panels to use when putting info into the lower part of the fitting screen.
		/// </summary>
		/// <returns></returns>
		protected override FrameworkElement CreateLowerContent()
		{
		    return CreateFullScreenTextBlock(UITranslator.GetString(InspireStringEnums.InspireStringKeys.FittingCommon_FeatureNotSupported));
		}

        /// <summary>
        /// Always false, so callers can tell this screen is a placeholder.
        /// </summary>
        public override bool IsScreenSupported
        {
            get
            {
                return false;
            }
        }
    }

    /// <summary>
    /// Data logging screen for unsupported instruments; it shows an empty content panel.
    /// </summary>
    public class DataLogUnsupportedFeatureDirector : DataLoggingDirector
    {
        public DataLogUnsupportedFeatureDirector(InspireFittingController fittingController) : base(fittingController)
		{
		}

        protected override System.Windows.Controls.ContentControl CreateContentPanel()
        {
            // Sets the flag on the host view model while the panel is created, so the host knows
            // before the view is shown.
            HostViewModel.IsScreenSupported = false;
            return new System.Windows.Controls.ContentControl();
        }

        public override bool IsScreenSupported
        {
            get
            {
                return false;
            }
        }
    }
}
