/*
 * Drives the tinnitus table screen. CreateViewModel hands the shared tinnitus cues mediator to the
 * graph decorator and opens a child composition container from the service provider. It then
 * registers this director in that container as the visual cues mediator service and resolves the
 * tables view model from it. Show switches the main graphs to the tinnitus set before the base
 * show, and Hide restores the standard graphs before the base hide. Dispose resets the shared cues
 * mediator and disposes the container when one was created.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using System.Windows.Controls;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus.TableView.Reskin;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingPanels;
using InspireStringEnums;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;

namespace Zenrovio.Inspire.Main.Directors.Wpf
{
    /// <summary>
    ///     The WPF Director for the Tinnitus Table Screen
    /// </summary>
    public class TinnitusTablePanelDirector : FittingMainDirector
    {
        /// <summary>
        /// Created in CreateViewModel and owned by this director, which disposes it in Dispose.
        /// </summary>
        private CompositionContainer _Container;
        private UserControl _MainPanel;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="controller">Inspire Controller</param>
        public TinnitusTablePanelDirector(InspireFittingController controller)
            : base(controller)
        {
        }

        /// <summary>
        ///     Title for the Tinnitus Screen
        /// </summary>
        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringKeys.TinnitusTableScreenTitle);
        }

        /// <summary>
        ///     Creates the Main panel.
        /// </summary>
        protected override FrameworkElement CreateLowerContent()
        {
            _MainPanel = new TinnitusTablesView();

            return _MainPanel;
        }

        /// <summary>
        ///     Creates the view model
        /// </summary>
        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
			_MainGraphDecorator.SetTinnitusCuesMediator(FittingViews.WPF.Tinnitus.TinnitusCuesMediator.Instance);
			// The as cast gives null when the provider is not a DataContextServiceProvider.
			_Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);

			// Registered before the view model is resolved, so imports of the visual cues mediator
			// service within this container are satisfied by this director.
			AttributedModelServices.ComposeExportedValue<FittingViews.WPF.IVisualCuesMediatorService>(_Container, this);

			return _Container.GetExportedValue<TinnitusTablesViewModel>();
        }

        /// <summary>
        ///     Returns the view model casted to its type
        /// </summary>
        private TinnitusTablesViewModel CurrentViewModel
        {
            get { return base.CurrentViewModel as TinnitusTablesViewModel; }
        }

        /// <summary>
        ///     Activates the view model and sets up data context on view
        /// </summary>
        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = true;
            }
            // Assigned even when the view model is null, which clears any earlier binding on the
            // panel.
            _MainPanel.DataContext = CurrentViewModel;

            base.ActivateCurrentViewModel();
        }

        /// <summary>
        ///     Deactivates the view model
        /// </summary>
        protected override void DeActivateCurrentViewModel()
        {
            // Leaves the panel's DataContext and the graph set untouched; Hide is what restores
            // the standard graphs.
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = false;
            }
        }

        /// <summary>
        ///     Overriding for graph handling.
        /// </summary>
        public override void Show()
        {
			// Relies on the decorator being a WPFMainGraphDecorator, since the as cast leaves null
			// for any other type.
			WPFMainGraphDecorator mainGraphDecorator = _MainGraphDecorator as WPFMainGraphDecorator;
			mainGraphDecorator.ShowGraphsBasedOnCurrentViewType(FittingGraphType.Tinnitus);          

            base.Show();

        }

        /// <summary>
        ///     Overriding to restore the compression graphs.
        /// </summary>
        public override void Hide()
        {
			// Restores the standard graphs before the base hide, reversing the switch made in
			// Show.
			WPFMainGraphDecorator mainGraphDecorator = _MainGraphDecorator as WPFMainGraphDecorator;
			mainGraphDecorator.ShowGraphsBasedOnCurrentViewType(FittingGraphType.Graph);
			

            base.Hide();

        }

        /// <summary>
        ///     IDirector Implementation.  Releases resources.
        /// </summary>
        public override void Dispose()
        {
			// The mediator is a shared instance, so it is reset on every Dispose, even if
			// CreateViewModel never ran.
			FittingViews.WPF.Tinnitus.TinnitusCuesMediator.Instance.Reset();
			if (_Container != null)
            {
                _Container.Dispose();
            }

            base.Dispose();
        }

        /// <summary>
        /// Turns off seven features on this screen, covering auto gain, the listening test, the
        /// graph and test buttons and the REM and transducer check wizards; all others fall through
        /// to the base director.
        /// </summary>
        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            switch (feature)
            {
                case FittingFeatures.AutoGain:
                case FittingFeatures.CustomListeningTest:
                case FittingFeatures.GraphButton:
                case FittingFeatures.LaunchREMProbeMicWizard:
                case FittingFeatures.LaunchREMWizard:
                case FittingFeatures.LaunchTransducerCheckWizard:
                case FittingFeatures.TestButton:
                    return false;
            }

            return base.IsFeatureAvailable(feature);
        }
    }
}
