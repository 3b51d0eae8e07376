/*
 * Drives the accessories fitting screen for wireless-configuration instruments. While the screen
 * is shown it switches the fitting to binaural and restores the earlier side on hide. Its view
 * model is resolved from a child composition container that exports a side provider fixed to both
 * sides, and is bound to a panel created for the lower part of the screen.
 */
using System;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
	public class WirelessConfigurationAccessoriesDirector : NonGraphFittingScreenDirector
	{
		private WirelessConfigurationAccessoriesView _MainPanel;
		/// <summary>
		/// Set in Show after the base call and read in Hide to return the fitting to the side in
		/// use before this screen.
		/// </summary>
		private Side _sideThatWasActiveUponEnteringAccessories;

		public WirelessConfigurationAccessoriesDirector(InspireFittingController controller)
			: base(controller)
		{

		}

		protected override string GetTitle()
		{
			return UITranslator.GetString( InspireStringEnums.InspireStringKeys.Title_Accessories );
		}

		protected override System.Windows.FrameworkElement CreateLowerContent()
		{
			_MainPanel = new WirelessConfigurationAccessoriesView();

			// NaN means Auto in WPF, so the panel takes its size from its host.
			_MainPanel.Width = double.NaN;
			_MainPanel.Height = double.NaN;

			return _MainPanel;
		}

		protected override bool AreCircuitsIncompatible()
		{
		    if( State.SupportedSide == Side.Both )
		    {
                // Because && binds tighter than ||, the pair is wireless-capable only if both
                // instruments support FMFamily, or both support MathJakt_REON_FMFamily. For
                // example, a left instrument with only FMFamily and a right one with only the
                // other feature gives false, so the method reports incompatible. Differing product
                // family groups also give incompatible, and a single-sided fitting never does.
                bool isWirelessCapable = State.LeftContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FMFamily) && State.RightContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FMFamily)
                    || State.LeftContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MathJakt_REON_FMFamily) && State.RightContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MathJakt_REON_FMFamily);
		        bool hasSamePFG = State.LeftContext.Instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == State.RightContext.Instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup;
                return ( !isWirelessCapable || !hasSamePFG  );
            }
            return false;
		}

		public override void Dispose()
		{
			if( _MainPanel != null )
			{
				// The view model set as the panel's data context is disposed when it can be, then
				// detached from the panel before the base cleanup.
				if( _MainPanel.DataContext is IDisposable )
				{
					((IDisposable)_MainPanel.DataContext).Dispose();
				}
				_MainPanel.DataContext = null;
				_MainPanel = null;
			}

			base.Dispose();
		}

		public override void Show()
		{
			base.Show();
			// The side is read after base.Show and before forcing Both, so it captures the side
			// the user was on.
			_sideThatWasActiveUponEnteringAccessories = State.CurrentSide;
			SetSide( Side.Both );
		}

		public override void Hide()
		{
			SetSide( _sideThatWasActiveUponEnteringAccessories );
			base.Hide();
		}

		private void SetSide( Side chosenSide )
		{
			// No gesture is sent when the side is already current or is not among the supported
			// sides.
			if( chosenSide != State.CurrentSide && State.SupportedSide.IsSideIncluded( chosenSide ) )
			{
				switch( chosenSide )
				{
					case Side.Both:
						{
							Controller.Gesture_SelectBinauralSideButtonClicked();
							break;
						}
					case Side.Left:
						{
							Controller.Gesture_SelectLeftSideButtonClicked();
							break;
						}
					case Side.Right:
						{
							Controller.Gesture_SelectRightSideButtonClicked();
							break;
						}
				}
			}
		}

		private WirelessConfigurationViewModel CurrentViewModel
		{
			get { return base.CurrentViewModel as WirelessConfigurationViewModel; }
		}

		protected override object CreateViewModel(IServiceProvider serviceProvider )
		{
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
		    // Only the side provider, pinned to Both with the fitting screen's CROS transmitter
		    // side, is exported here before the view model is resolved.
		    AttributedModelServices.ComposeExportedValue<ICurrentSideProvider>(_Container, "InnerSideProvider", new DummySideProvider(){CurrentSide = Side.Both, CrosTransmitterSide = FittingScreenViewModel.CrosTransmitterSide});
			return _Container.GetExportedValue<WirelessConfigurationViewModel>();
		}

		protected override void ActivateCurrentViewModel()
		{
			if( CurrentViewModel != null )
			{
				CurrentViewModel.IsActive = true;
			}

			// CreateLowerContent must have run first, since the panel is used without a null
			// check.
			_MainPanel.DataContext = CurrentViewModel;
			base.ActivateCurrentViewModel();
		}

		protected override void DeActivateCurrentViewModel()
		{
			// Only IsActive is cleared, and the panel keeps its data context until Dispose.
			if( CurrentViewModel != null )
			{
				CurrentViewModel.IsActive = false;
			}
		}
	}
}
