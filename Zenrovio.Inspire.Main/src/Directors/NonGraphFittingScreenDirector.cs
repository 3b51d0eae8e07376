using System;
using System.Linq;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.CommonControls;
using Zenrovio.Inspire.OfficeSystem;
using System.Windows;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;
using Zenrovio.Inspire.FittingViews.WPF;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Threading;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using WPF = System.Windows.Controls;

namespace Zenrovio.Inspire.Main.Directors
{
	/// <summary>
	/// A home base for all Windows Form only fitting screens, like Transmitter Analyzer, ANSI Noise Meter, and RETSPC, or future
	/// non-graph based fitting screens.
	/// </summary>
	public abstract class NonGraphFittingScreenDirector : FittingScreenDirector
	{
		protected CompositionContainer _Container;

		/// <summary>
		/// Initializes a new instance of the NonGraphFittingScreenDirector class
		/// </summary>
		/// <param name="controller"></param>
		public NonGraphFittingScreenDirector(InspireFittingController controller) : base(controller)
		{
		}

		#region Overrides

		protected override void InitializeDirector()
		{
			base.InitializeDirector();
			Initialized = true;
		}

		/// <summary>
		/// Used to force to circuit not supported view.
		/// </summary>
		protected override bool UseNonGraphCircuitIncompatibleView
		{
			get
			{
				return true;
			}
		}

		protected override FrameworkElement CreateLowerContent()
		{
			FrameworkElement element = base.CreateLowerContent();
			// Only a Windows Forms host gets wrapped; any other lower content from the base is
			// returned unchanged.
			WindowsFormsHost host = element as WindowsFormsHost;
			if (host != null)
			{
				// The child container is created once and reused on later calls, and it is
				// disposed with this director.
				if (_Container == null)
				{
					_Container = _Controller.CreateFittingChildContainer();
				}

				WinFormsNonGraphFittingPanelViewModel viewModel = _Container.GetExportedValue<WinFormsNonGraphFittingPanelViewModel>();
				WindowsFormsNonGraphFittingPanel panel = new WindowsFormsNonGraphFittingPanel();
				panel.DataContext = viewModel;
				// The hosted Windows Forms child moves into the new WPF panel, which takes the
				// host's place as the lower content.
				panel.WinFormsHostPanel = host.Child;
                element = panel;
			}

			return element;
		}

		public override void ShowCompletely()
		{
			base.ShowCompletely();
			// Hide the fitting canvas upper content area since we are not utilizing it.
			FittingScreenViewModel.IsUpperContentVisible = false;
		}

		public override void Show()
		{
			// Show can run before the base has initialized the director, so initialization is
			// forced here first.
			if (!Initialized)
				InitializeDirector();
			base.Show();
			// The upper content is hidden again after base.Show because these screens draw no
			// graph there.
			FittingScreenViewModel.IsUpperContentVisible = false;
		}

		#region Menu Item Management

		public override bool IsFeatureAvailable(FittingFeatures feature)
		{
			// Chart features are always reported unavailable, whatever the base says, because
			// these screens have no graph to show them on.
			FittingFeatures[] chartFeatures =
			{
				FittingFeatures.DisplayEnergyCurveChart,
				FittingFeatures.DisplayKneeDataChart,
				FittingFeatures.DisplayInterScaledChart,
				FittingFeatures.DisplayOutputChart
			};
			if (chartFeatures.Contains(feature))
				return false;
			return base.IsFeatureAvailable(feature);
		}

		#endregion

		#endregion

		public override void Dispose()
		{
			if (_Container != null)
			{
				_Container.Dispose();
			}
			base.Dispose();
		}
	}
}
