using System;
using System.Windows;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.ReadySetHear;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    /// This director runs the ReadySetHear fitting screen with no graph and an empty title, and
    /// turns off the instrument compatibility checks.
    /// </summary>
    public class ReadySetHearDirector : NonGraphFittingScreenDirector
    {
        private ReadySetHearView _mainView;

        public ReadySetHearDirector(InspireFittingController fittingController) : base(fittingController)
        {
        }

        protected override string GetTitle()
        {
            return String.Empty;
        }

        protected override FrameworkElement CreateLowerContent()
        {
            // NaN width and height mean auto size, so the view fills the space the host gives it.
            this._mainView = new ReadySetHearView
            {
                Width = Double.NaN,
                Height = Double.NaN
            };

            return this._mainView;
        }

        private ReadySetHearViewModel CurrentViewModel { get {
            return base.CurrentViewModel as ReadySetHearViewModel;
        }
        }

        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            // Each view model comes from its own fitting child container, which is kept in
            // _Container.
            this._Container = this._Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            return this._Container.GetExportedValue<ReadySetHearViewModel>();
        }

        protected override void ActivateCurrentViewModel()
        {
            // The view model is marked active before it is bound. _mainView must already exist,
            // which means CreateLowerContent has run.
            if(this.CurrentViewModel != null)
            {
                this.CurrentViewModel.IsActive = true;
            }
            this._mainView.DataContext = this.CurrentViewModel;
        }

        protected override void DeActivateCurrentViewModel()
        {
            // The view model is marked inactive and unbound before the base deactivation runs.
            if(this.CurrentViewModel != null)
            {
                this.CurrentViewModel.IsActive = false;
            }
            this._mainView.DataContext = null;
            base.DeActivateCurrentViewModel();
        }

        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            return base.IsFeatureAvailable(feature);
        }


        /// <summary>
        /// Override to override current behavior to set to false. From this director we do not care what type of instrument, only binaural or not binaural per instrument.
        /// </summary>
        /// <returns></returns>
        protected override bool AreCircuitsIncompatible()
        {
            // Always false: this screen only cares whether each instrument is binaural, not its
            // circuit type.
            return false;
        }

        /// <summary>
        /// Override to override current behavior to set to false-  From this director we do not care what type of instrument, only binaural or not binaural per instrument.
        /// </summary>
        /// <returns></returns>
        protected override bool BinauralAndCircuitsAreIncompatible()
        {
            // Always false, for the same reason: the binaural and circuit combination is never
            // blocked here.
            return false;
        }
    }
}
