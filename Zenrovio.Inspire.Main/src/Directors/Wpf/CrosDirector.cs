/*
 * Runs the CROS / BiCROS fitting screen. CreateLowerContent builds the view, CreateViewModel
 * resolves the view model from a child composition container, and ActivateCurrentViewModel binds
 * that view model to the view. ActivateCurrentViewModel uses _mainPanel, so CreateLowerContent
 * must have run before it. The director owns the child container and disposes it in Dispose.
 */
#pragma warning disable CS1591, CS0419

namespace Zenrovio.Inspire.Main.Directors.Wpf {

    public class CrosDirector : FittingMainDirector {
        private Zenrovio.Inspire.FittingViews.WPF.Cros.CrosView _mainPanel;
        private System.ComponentModel.Composition.Hosting.CompositionContainer _container;
        /// <summary>
        /// The `as` cast gives null when there is no view model or it is of another type, so both
        /// activation methods check for null first.
        /// </summary>
        private Zenrovio.Inspire.FittingViews.WPF.Cros.CrosViewModel CurrentViewModel {
            get {
                return base.CurrentViewModel as Zenrovio.Inspire.FittingViews.WPF.Cros.CrosViewModel;
            }
        }
        public CrosDirector(InspireFittingController controller) : base(controller) {
        }
        protected override string GetTitle() {
            return "CROS / BiCROS";
        }
        protected override System.Windows.FrameworkElement CreateLowerContent() {
            _mainPanel = new Zenrovio.Inspire.FittingViews.WPF.Cros.CrosView();
            return _mainPanel;
        }
        protected override object CreateViewModel(System.IServiceProvider serviceProvider) {
            // The container is kept so Dispose can release it. A service provider that is not a
            // DataContextServiceProvider is passed on as null.
            _container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            return _container.GetExportedValue<Zenrovio.Inspire.FittingViews.WPF.Cros.CrosViewModel>();
        }
        protected override void ActivateCurrentViewModel() {
            if (CurrentViewModel != null) {
                CurrentViewModel.IsActive = true;
            }
            // This is set even when CurrentViewModel is null, which clears the view's binding.
            _mainPanel.DataContext = CurrentViewModel;
            base.ActivateCurrentViewModel();
        }
        protected override void DeActivateCurrentViewModel() {
            // Only the active flag is cleared here; the view keeps its DataContext.
            if (CurrentViewModel != null) {
                CurrentViewModel.IsActive = false;
            }
        }
        public override void Show() {
            base.Show();
        }
        public override void Hide() {
            base.Hide();
        }
        public override void Dispose() {
            // The container is null if CreateViewModel never ran.
            if (_container != null) {
                _container.Dispose();
            }
            base.Dispose();
        }
    }
}
