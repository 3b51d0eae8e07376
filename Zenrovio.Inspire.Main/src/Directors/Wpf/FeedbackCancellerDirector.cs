/*
 * Runs the feedback canceller fitting screen. CreateViewModel creates a child container, registers
 * a services provider built around the controller as IFeedbackCancellationServicesProvider, and
 * resolves the view model. ActivateCurrentViewModel then binds that view model to the view created
 * in CreateLowerContent. When the screen is hidden and the left instrument is a CROS or BiCROS
 * type, binaural side selection is triggered. Patient counseling is reported unavailable on this
 * screen.
 */
#pragma warning disable CS1591, CS0419

namespace Zenrovio.Inspire.Main.Directors.Wpf {
    using Zenrovio.Inspire.Framework.GlobalResources;
    using Zenrovio.Inspire.Framework.MVC;
    using Zenrovio.Inspire.FittingViews.WPF;
    using Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller;
    using System;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.Windows;

    public class FeedbackCancellerDirector : NonGraphFittingScreenDirector {
        private CompositionContainer _container;
        private FeedbackCancellerView _mainView;

        public FeedbackCancellerDirector(InspireFittingController controller) : base(controller) {
        }
        protected override string GetTitle() {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.FbkCancel_Title);
        }
        protected override FrameworkElement CreateLowerContent() {
            _mainView = new FeedbackCancellerView();
            return _mainView;
        }
        protected override object CreateViewModel(IServiceProvider serviceProvider) {
            // The provider must be registered before GetExportedValue, so the view model's import
            // of IFeedbackCancellationServicesProvider can be satisfied. A service provider that
            // is not a DataContextServiceProvider is passed on as null.
            FeedbackCancellationServicesProvider provider = new FeedbackCancellationServicesProvider(Controller);
            _container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            AttributedModelServices.ComposeExportedValue<IFeedbackCancellationServicesProvider>(_container,provider);
            
            return _container.GetExportedValue<FeedbackCancellerViewModel>();
        }
        
        private FeedbackCancellerViewModel CurrentViewModel {
            get {
                return base.CurrentViewModel as FeedbackCancellerViewModel;
            }
        }

        protected override void ActivateCurrentViewModel() {
            if (this.CurrentViewModel != null) {
                this.CurrentViewModel.IsActive = true;
            }

            // This needs CreateLowerContent to have set _mainView. A null CurrentViewModel clears
            // the view's binding.
            this._mainView.DataContext = this.CurrentViewModel;

            base.ActivateCurrentViewModel();
        }

        protected override void DeActivateCurrentViewModel() {
            // Only the active flag is cleared here; the view keeps its DataContext.
            if (this.CurrentViewModel != null) {
                this.CurrentViewModel.IsActive = false;
            }
        }
        public override void Show() {
            base.Show();
        }
        public override void Hide() {
            // Only the left instrument is checked. When it is absent or is HearingAidOnly, the
            // side selection is left unchanged.
            if (Controller.FittingModel.LeftFittingInstrument.Instrument != null && Controller.FittingModel.LeftFittingInstrument.Instrument.CrosBiCrosDeviceType != Hia.Audiology.Definition.CrosBiCrosDeviceType.HearingAidOnly) {
                this.Controller.Gesture_SelectBinauralSideButtonClicked();
            }
            base.Hide();
        }
        public override void Dispose() {
            // The container is null if CreateViewModel never ran.
            if (this._container != null) {
                this._container.Dispose();
            }
            base.Dispose();
        }
        public override Boolean IsFeatureAvailable(FittingFeatures feature) {
            // Patient counseling is always unavailable on this screen, and every other feature is
            // decided by the base class.
            if (feature == FittingFeatures.PatientCounseling) {
                return false;
            }
            return base.IsFeatureAvailable(feature);
        }
    }
}
