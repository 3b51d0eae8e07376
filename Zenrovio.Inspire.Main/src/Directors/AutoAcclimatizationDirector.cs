/*
 * Builds the auto acclimatization screen for the fitting window. CreateLowerContent makes the WPF
 * view. CreateViewModel resolves the view model from a child MEF container that the controller
 * creates. On activation the model is flagged active and set as the view's DataContext. On
 * deactivation it is only flagged inactive. Dispose releases the view model, the view reference
 * and the container, then the base. Feature queries defer to the base, except uncomfortable
 * loudness, which is reported as unavailable.
 */
#region

using System;
using System.ComponentModel.Composition.Hosting;
using System.Printing;
using System.Windows;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.AutoAcclimatization;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.CommonControls;
using Zenrovio.Inspire.Main.FittingDecorators;

#endregion

namespace Zenrovio.Inspire.Main.Directors
{
    public class AutoAcclimatizationDirector : FittingMainDirector
    {
        /// <summary>
        /// Created by CreateLowerContent and set to null by Dispose, so GetView returns null before
        /// the view is created and after disposal.
        /// </summary>
        private AutoAcclimatizationView _MainPanel;

        /// <summary>
        /// Holds the child container from the latest CreateViewModel call so that Dispose can
        /// release it.
        /// </summary>
        private CompositionContainer _Container;

        internal AutoAcclimatizationView GetView()
        {
            return _MainPanel;
        }
        public AutoAcclimatizationDirector(InspireFittingController controller)
            : base(controller) { }

        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringKeys.AUTO_ACCLIMATIZATION_CONTROLS_TITLE);
        }

        protected override System.Windows.FrameworkElement CreateLowerContent()
        {
            _MainPanel = new AutoAcclimatizationView();
            // Clearing any fixed size lets the host container size the view.
            _MainPanel.ClearValue(FrameworkElement.WidthProperty);
            _MainPanel.ClearValue(FrameworkElement.HeightProperty);

            return _MainPanel;
        }


        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
        }

        public override void Dispose()
        {
            if (_MainPanel != null)
            {
                // The view model is disposed here with the view; the MEF container that created it
                // is disposed afterwards.
                if (_MainPanel.DataContext is IDisposable)
                    (_MainPanel.DataContext as IDisposable).Dispose();

                _MainPanel.DataContext = null;
                _MainPanel = null;
            }

            if (_Container != null)
            {
                _Container.Dispose();
            }
            base.Dispose();
        }

        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            // Uncomfortable loudness is always turned off for this screen, whatever the base
            // director reports.
            if (feature == FittingFeatures.AutoAcclimatization_UncomfortableLoudness)
            {
                return false;
            }

            return base.IsFeatureAvailable(feature);
        }

        /// <summary>
        /// Casts the base view model and yields null if there is none or it is another type; both
        /// activation methods check for null before using it.
        /// </summary>
        private AutoAcclimatizationViewModel CurrentViewModel
        {
            get
            {
                return base.CurrentViewModel as AutoAcclimatizationViewModel;
            }
        }

        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            // Each call replaces _Container without disposing the previous one; Dispose releases
            // only the latest.
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);

            // The as-cast passes null to the controller when serviceProvider is not a
            // DataContextServiceProvider. The view model is then taken from the new child
            // container.
            return _Container.GetExportedValue<AutoAcclimatizationViewModel>();
        }

        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = true;
            }

            // _MainPanel must already exist, so CreateLowerContent has to run before activation.
            _MainPanel.DataContext = CurrentViewModel;
            base.ActivateCurrentViewModel();
        }

        /// <summary>
        /// Only the IsActive flag is cleared here; the view keeps its DataContext and the base
        /// method is not called.
        /// </summary>
        protected override void DeActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = false;
            }
        }
    }
}
