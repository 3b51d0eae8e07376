/*
 * Director for the fine-tuning tables panel. It builds a FineTuningTablesView as lower content,
 * resolves its view model from a child composition container, and drives the graph decorators.
 * Show turns on music and loud-sounds support for whichever graph view models exist, creates the
 * adjustment decorator once and decorates; Hide reverses the flags and undecorates. Activation
 * pushes the current view model into the view's DataContext. Dispose releases that view model, the
 * view reference and the container.
 */
#region

using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Printing;
using System.Windows;
using InspireStringEnums;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.FittingControllers;
using Zenrovio.Inspire.Main.FittingDecorators;

#endregion

namespace Zenrovio.Inspire.Main.Directors
{
    public class FineTuningTablesPanelDirector : FittingMainDirector
    {
        private FineTuningTablesView _MainPanel;
        private CompositionContainer _Container;
        private IDecorator _AdjustmentDecorator;

        internal FineTuningTablesView GetView()
        {
            return _MainPanel;
        }
        public FineTuningTablesPanelDirector(InspireFittingController controller)
            : base(controller) { }

        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringKeys.FINE_TUNING_TABLES_PANEL_TITLE);
        }

        protected override System.Windows.FrameworkElement CreateLowerContent()
        {
            _MainPanel = new FineTuningTablesView();
            return _MainPanel;
        }

        public override void Show()
        {
            // The cast requires the main graph decorator to be a WPFMainGraphDecorator, and either
            // side's graph view model may be null.
            if (((WPFMainGraphDecorator)_MainGraphDecorator).LeftGraphViewModel != null)
            {
                ((WPFMainGraphDecorator)_MainGraphDecorator).LeftGraphViewModel.SupportsMusicLoudSounds = true;
            }

            if (((WPFMainGraphDecorator)_MainGraphDecorator).RightGraphViewModel != null)
            {
                ((WPFMainGraphDecorator)_MainGraphDecorator).RightGraphViewModel.SupportsMusicLoudSounds = true;
            }

            // The adjustment decorator is created only on the first Show and reused afterwards.
            // The cast assumes the factory returns a FineTuningTablesAdjustmentDecorator.
            if (_AdjustmentDecorator == null)
            {
                _AdjustmentDecorator = _MainGraphDecorator.CreateFineTuningTablesPanelAdjustmentDecorator(this.VisualCuesMediatorManager);
                var fineTuningTablesAdjustmentDecorator = (FineTuningTablesAdjustmentDecorator)_AdjustmentDecorator;
                fineTuningTablesAdjustmentDecorator.MultiCurveVisualCuesMediatorManager = MulticurveVisualCuesMediatorManager;
            }

            // Decorate runs before base.Show, whereas Hide undecorates only after base.Hide.
            _AdjustmentDecorator.Decorate();
            base.Show();
        }

        public override void Hide()
        {
            if (((WPFMainGraphDecorator)_MainGraphDecorator).LeftGraphViewModel != null)
            {
                ((WPFMainGraphDecorator)_MainGraphDecorator).LeftGraphViewModel.SupportsMusicLoudSounds = false;
            }
            if (((WPFMainGraphDecorator)_MainGraphDecorator).RightGraphViewModel != null)
            {
                ((WPFMainGraphDecorator)_MainGraphDecorator).RightGraphViewModel.SupportsMusicLoudSounds = false;
            }

            base.Hide();
            // Relies on Show having run at least once, since _AdjustmentDecorator is only assigned
            // there.
            _AdjustmentDecorator.UnDecorate();
        }

        public override void Dispose()
        {
            if (_MainPanel != null)
            {
                // The view model is disposed only if it implements IDisposable, then detached so
                // the view keeps no reference to it.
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

        /// <summary>
        /// Hides the base property and yields null when the base view model is not a
        /// FineTuningTablesViewModel.
        /// </summary>
        private FineTuningTablesViewModel CurrentViewModel
        {
            get
            {
                return base.CurrentViewModel as FineTuningTablesViewModel;
            }
        }

        protected override object CreateViewModel(IServiceProvider serviceProvider)
        {
            // The music cues mediator is set before the view model is created.
            _MainGraphDecorator.SetMusicCuesMediator(MusicCuesMediator.Instance);

            // The container is kept so Dispose can release it. The 'as' cast passes null when the
            // provider is not a DataContextServiceProvider.
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            // The director is registered as IVisualCuesMediatorService before resolving, so the
            // service is available while the view model is composed.
            AttributedModelServices.ComposeExportedValue<IVisualCuesMediatorService>(_Container, this);

            return _Container.GetExportedValue<FineTuningTablesViewModel>();
        }

        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = true;
            }

            // Assigned even when CurrentViewModel is null, which clears the view's binding.
            // _MainPanel must already exist from CreateLowerContent.
            _MainPanel.DataContext = CurrentViewModel;
            base.ActivateCurrentViewModel();
        }

        protected override void DeActivateCurrentViewModel()
        {
            // Deactivation only clears IsActive, and the view keeps its DataContext.
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = false;
            }
        }

        protected override void CopySettingsFromOtherSideViewModel(object otherSideDataContext)
        {
            if (CurrentViewModel != null)
            {
                // Expects the other side's data context to be a FineTuningTablesViewModel; only
                // the CR row and MPO row visibility are copied.
                var otherSideContext = (FineTuningTablesViewModel)otherSideDataContext;
                CurrentViewModel.CRRowsVisible = otherSideContext.CRRowsVisible;
                CurrentViewModel.MPORowVisible = otherSideContext.MPORowVisible;
            }
        }

        protected override bool AreMemoriesIncompatible()
        {
            // Memories count as incompatible exactly when a binaural and dedicated music conflict
            // is reported.
            return BinauralAndDedicatedMusicConflictExists();
        }
    }
}
