using System;
using Zenrovio.Inspire;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.FittingViews;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.UserPreferences;
using Zenrovio.Inspire.FittingViews.WPF.Memories;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// Director for the memories tab. The view model lives in a child container that this director
    /// owns and disposes.
    /// </summary>
    public class MemoriesPanelDirector : FittingMainDirector
    {
        private System.Windows.Controls.UserControl _MainPanel;
        private System.ComponentModel.Composition.Hosting.CompositionContainer _Container;

        //********************************************************************/
        public MemoriesPanelDirector(InspireFittingController controller)
            : base(controller)
        {
        }

        //********************************************************************/
        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.APP_MEMORIES_TAB);
        }

        //********************************************************************/
        protected override bool AreCircuitsIncompatible()
        {
            //'BinauralAndCircuitsAreIncompatible' is overridden and does the same check as this one
            //so the circuits check becomes redundant in the 'change of filters' event handler.
            //However, the circuits check also handles the 'clearing of the warning status' logic if we return false, which the binaural check does not.
            return false;
        }

        //********************************************************************/
        protected override System.Windows.FrameworkElement CreateLowerContent()
        {
            _MainPanel = new MemoriesView();
            // The local Width and Height are cleared so the panel sizes to its host instead of any
            // fixed size set on the view.
            _MainPanel.ClearValue(System.Windows.Controls.UserControl.WidthProperty);
            _MainPanel.ClearValue(System.Windows.Controls.UserControl.HeightProperty);

            return _MainPanel;
        }

        //********************************************************************/
        public override void Dispose()
        {
            // Dispose of the view's view model
            if (_MainPanel != null)
            {
                // The view model is disposed through the DataContext, because the base's
                // CurrentViewModel may already be gone.
                if (_MainPanel.DataContext is IDisposable)
                    ((IDisposable)_MainPanel.DataContext).Dispose();

                // DataContext is cleared after disposal so bindings let go of the disposed view
                // model.
                _MainPanel.DataContext = null;
                _MainPanel = null;
            }

            if (_Container != null)
                _Container.Dispose();


            base.Dispose();
        }

        //********************************************************************/
        public override void Show()
        {
            base.Show();
        }

        //********************************************************************/
        public override void Hide()
        {
            base.Hide();
        }

        //********************************************************************/
        // Gets the current view model
        private MemoriesViewModel CurrentViewModel
        {
            get { return base.CurrentViewModel as MemoriesViewModel; }
        }

        //********************************************************************/
        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            // The child container takes the DataContext service provider, and any other provider
            // type passes as null.
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            return _Container.GetExportedValue<MemoriesViewModel>();
        }

        //********************************************************************/
        protected override void ActivateCurrentViewModel()
        {
            //Flag the view model that it is active
            if (CurrentViewModel != null)
                CurrentViewModel.IsActive = true;

            //Assign the viewmodel to the view
            _MainPanel.DataContext = CurrentViewModel;

            //Perform the shared view model activation tasks
            base.ActivateCurrentViewModel();
        }

        //********************************************************************/
        protected override void DeActivateCurrentViewModel()
        {
            //Flag the view model that it is not active
            if (CurrentViewModel != null)
                CurrentViewModel.IsActive = false;
        }
    }
}
