/*
 * Drives the accessories fitting screen for instruments that support slot-based accessories. It
 * builds a view model from a child composition container that is given a side provider fixed to
 * both sides plus the fitting controller, and it binds that view model to a panel created for the
 * lower part of the screen. While the screen is shown, the fitting is switched to binaural, and
 * the side that was active before is restored on hide. In a binaural fitting, it reports the
 * circuits as incompatible unless both instruments support the feature and share a product family
 * group.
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
    public class SlotBasedAccessoriesDirector : NonGraphFittingScreenDirector
    {
        private SlotBasedAccessoriesView _MainPanel;
        /// <summary>
        /// Captured in Show after the base call and used by Hide to switch the fitting back to the
        /// side the user had before entering this screen.
        /// </summary>
        private Side _sideThatWasActiveUponEnteringAccessories;

        public SlotBasedAccessoriesDirector(InspireFittingController controller)
            : base(controller)
        {

        }

        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.Title_Accessories);
        }

        protected override System.Windows.FrameworkElement CreateLowerContent()
        {
            _MainPanel = new SlotBasedAccessoriesView();

            // NaN is WPF's Auto size, so the panel sizes to its host rather than to a fixed width
            // or height.
            _MainPanel.Width = double.NaN;
            _MainPanel.Height = double.NaN;

            return _MainPanel;
        }

        protected override bool AreCircuitsIncompatible()
        {
            // Only a binaural fitting can be incompatible, so a single-sided fitting always
            // returns false. For example, if the left instrument supports slot-based accessories
            // and the right does not, isWirelessCapable is false and the method returns true. The
            // same happens if both support the feature but their product family groups differ.
            if (State.SupportedSide == Side.Both)
            {
                bool isWirelessCapable = State.LeftContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SlotBasedAccessories)
                    && State.RightContext.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SlotBasedAccessories);
                bool hasSamePFG = State.LeftContext.Instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == State.RightContext.Instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup;
                return (!isWirelessCapable || !hasSamePFG);
            }
            return false;
        }

        public override void Dispose()
        {
            if (_MainPanel != null)
            {
                // The panel's data context is the view model set in ActivateCurrentViewModel. It
                // is disposed here if it is disposable and then detached so the panel no longer
                // references it.
                if (_MainPanel.DataContext is IDisposable)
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
            // The current side is read only after base.Show, and the switch to Both comes after
            // that read, so the stored value is the side in effect before this screen forced
            // binaural.
            base.Show();
            _sideThatWasActiveUponEnteringAccessories = State.CurrentSide;
            SetSide(Side.Both);
        }

        public override void Hide()
        {
            // The side is restored before base.Hide so the side gesture runs while this screen is
            // still the active one.
            SetSide(_sideThatWasActiveUponEnteringAccessories);
            base.Hide();
        }

        private void SetSide(Side chosenSide)
        {
            // No gesture is raised when the side is already current or is not part of the
            // supported sides, so a one-sided fitting is never asked to go binaural.
            if (chosenSide != State.CurrentSide && State.SupportedSide.IsSideIncluded(chosenSide))
            {
                switch (chosenSide)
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

        private SlotBasedAccessoriesViewModel CurrentViewModel
        {
            get { return base.CurrentViewModel as SlotBasedAccessoriesViewModel; }
        }

        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            // The side provider is exported under the contract name InnerSideProvider with its
            // side pinned to Both and the CROS transmitter side copied from the fitting screen.
            // The controller is exported next, and only then is the view model resolved from this
            // container.
            AttributedModelServices.ComposeExportedValue<ICurrentSideProvider>(_Container, "InnerSideProvider", new DummySideProvider() { CurrentSide = Side.Both, CrosTransmitterSide = FittingScreenViewModel.CrosTransmitterSide });
            AttributedModelServices.ComposeExportedValue<InspireFittingController>(_Container, _Controller);
            return _Container.GetExportedValue<SlotBasedAccessoriesViewModel>();
        }

        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = true;
            }

            // This step needs _MainPanel to already exist from CreateLowerContent, and it assigns
            // the data context even when the cast view model is null.
            _MainPanel.DataContext = CurrentViewModel;
            base.ActivateCurrentViewModel();
        }

        protected override void DeActivateCurrentViewModel()
        {
            // Only clears IsActive. The panel keeps its data context until Dispose.
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = false;
            }
        }
    }
}
