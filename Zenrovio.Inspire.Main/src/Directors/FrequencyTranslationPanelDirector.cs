/*
 * Drives the frequency translation screen: it builds the lower view, resolves its view model from
 * a per-director MEF child container, and switches the shared main graph decorator to
 * frequency-alteration graphs while the screen is showing. Show and Hide are a pair. Show changes
 * the graph type and marks the graph settings unsupported before the base show. Hide restores the
 * normal graphs and their support after the base hide. View model activation relies on the view
 * created by CreateLowerContent and hands the view model the left and right graph view models.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Windows;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation;
using System.ComponentModel.Composition;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;

namespace Zenrovio.Inspire.Main.Directors
{
    public class FrequencyTranslationPanelDirector : FittingMainDirector
    {
        private FrequencyTranslationView _MainPanel;
        private CompositionContainer _Container;

        /// <summary>
        /// Returns the view built by CreateLowerContent; it is null before that runs and after
        /// Dispose.
        /// </summary>
        internal FrequencyTranslationView GetView()
        {
            return _MainPanel;
        }

        public FrequencyTranslationPanelDirector(InspireFittingController controller)
            : base(controller)
        {
        }

        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringEnums.InspireStringKeys.CaptionFrequencyTranslation);
        }

        public override bool IsFeatureAvailable(FittingFeatures feature)
        {
            switch (feature)
            {
                // The inspect-graph tool follows the toolbox switch, the listed features are
                // always off here, and all other features defer to the base director.
                case FittingFeatures.InspectGraphMin:       // ToolBox is available
                    return State.IsToolBoxEnabled;
                case FittingFeatures.AutoCenterGraph:       // fall through, not available
                case FittingFeatures.GlobalGain:
                case FittingFeatures.Requirement:
                case FittingFeatures.FineTuning:
                case FittingFeatures.IncrementalGain:
                case FittingFeatures.TargetPositioningLoud:
                case FittingFeatures.TargetPositioningSoft:
                case FittingFeatures.TargetCurvesVisibility:
                    return false;
                default:
                    return base.IsFeatureAvailable(feature);
            }
        }

        protected override FrameworkElement CreateLowerContent()
        {
            _MainPanel = new FrequencyTranslationView();
            // Clear the width and height set on the view so that sizing comes entirely from resizing the graph panel
            _MainPanel.ClearValue(FrameworkElement.WidthProperty);
            _MainPanel.ClearValue(FrameworkElement.HeightProperty);

            return _MainPanel;
        }

        public override void Show()
        {
            // Show frequency translation graphs; the current settings are not supported on this screen.
            ((WPFMainGraphDecorator)_MainGraphDecorator).ShowGraphsBasedOnCurrentViewType(FittingGraphType.FrequencyAlteration);

            // Either side's graph view model may be absent, so each side is checked separately.
            if (((WPFMainGraphDecorator)_MainGraphDecorator).LeftGraphViewModel != null)
            {
                ((WPFMainGraphDecorator)_MainGraphDecorator).LeftGraphViewModel.CurrentSettings.CurrentScreenSupportsCurrentSettings = false;
            }
            if (((WPFMainGraphDecorator)_MainGraphDecorator).RightGraphViewModel != null)
            {
                ((WPFMainGraphDecorator)_MainGraphDecorator).RightGraphViewModel.CurrentSettings.CurrentScreenSupportsCurrentSettings = false;
            }
            base.Show();
        }
        public override void Hide()
        {
            // The base hide runs first, then the graphs go back to the normal Graph type and both
            // sides' settings are marked supported again, undoing what Show did.
            base.Hide();

            ((WPFMainGraphDecorator)_MainGraphDecorator).ShowGraphsBasedOnCurrentViewType(FittingGraphType.Graph);

            if (((WPFMainGraphDecorator)_MainGraphDecorator).LeftGraphViewModel != null)
            {
                ((WPFMainGraphDecorator)_MainGraphDecorator).LeftGraphViewModel.CurrentSettings.CurrentScreenSupportsCurrentSettings = true;
            }
            if (((WPFMainGraphDecorator)_MainGraphDecorator).RightGraphViewModel != null)
            {
                ((WPFMainGraphDecorator)_MainGraphDecorator).RightGraphViewModel.CurrentSettings.CurrentScreenSupportsCurrentSettings = true;
            }
        }

        public override void Dispose()
        {
            if (_MainPanel != null)
            {
                // The view model is disposed only if it implements IDisposable, then detached from
                // the view before the panel reference is dropped.
                if (_MainPanel.DataContext is IDisposable)
                    ((IDisposable)_MainPanel.DataContext).Dispose();
                _MainPanel.DataContext = null;
                _MainPanel = null;
            }
            if (_Container != null)
            {
                // Disposing the child container releases the parts composed through it.
                _Container.Dispose();
            }

            base.Dispose();
        }

        #region data context handling

        private FrequencyTranslationViewModel CurrentViewModel
        {
            // Null when the base view model is not a FrequencyTranslationViewModel.
            get { return base.CurrentViewModel as FrequencyTranslationViewModel; }
        }

        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            //  Create a new container for the view model to help clean up any leftover
            //  references when we call Dispose on this director (all because the MEF
            //  architecture seems to create singleton objects in unexpected places).
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            return _Container.GetExportedValue<FrequencyTranslationViewModel>();
        }

        protected override void ActivateCurrentViewModel()
        {
            // This dereferences _MainPanel, so CreateLowerContent must have run before activation.
            if (CurrentViewModel != null) CurrentViewModel.IsActive = true;
            _MainPanel.DataContext = CurrentViewModel;
            base.ActivateCurrentViewModel();

            // Connect the graph view models to the ft view model
            if (_MainGraphDecorator is WPFMainGraphDecorator)
            {
                WPFMainGraphDecorator wpfDecorator = (WPFMainGraphDecorator)_MainGraphDecorator;
                if (CurrentViewModel != null)
                {
                    // Gives the view model direct access to both graph view models; either may be
                    // null when that side has no graph.
                    CurrentViewModel.FtLeftGraphViewModel = wpfDecorator.LeftGraphViewModel;
                    CurrentViewModel.FtRightGraphViewModel = wpfDecorator.RightGraphViewModel;
                }
            }
        }
        protected override void DeActivateCurrentViewModel()
        {
            // Only the active flag is cleared; the view keeps its DataContext until the next
            // activation or Dispose.
            if (CurrentViewModel != null) CurrentViewModel.IsActive = false;
        }
        protected override void CopySettingsFromOtherSideViewModel(object otherSideDataContext)
        {
            if (CurrentViewModel != null)
            {
                // Only SInputIsShowing is carried over. The other side's data context must be a
                // FrequencyTranslationViewModel, or the cast throws InvalidCastException.
                CurrentViewModel.SInputIsShowing = ((FrequencyTranslationViewModel)otherSideDataContext).SInputIsShowing;
            }
        }

        #endregion
    }
}
