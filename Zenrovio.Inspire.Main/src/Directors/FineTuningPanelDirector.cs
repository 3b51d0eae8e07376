/*
 * Provides the graph-based frequency fitting screens: a generic base that hosts a view of type T,
 * and the fine-tuning director built on it. The base wraps the main graph with an adjustment
 * decorator on Show and removes it on Hide. On activation it restores the frequency ranges the
 * controller saved for the current side, or selects all ranges. The fine-tuning director composes
 * its view model from a child container in which it exports itself as the visual cues service, and
 * supplies four graphical adjustment descriptions.
 */
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
using Zenrovio.Inspire.FittingViews.WPF.FrequencyRangeSelection;
using Zenrovio.Inspire.Main.GraphDecorators;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;

namespace Zenrovio.Inspire.Main.Directors
{

    public class FineTuningPanelDirector : FrequencyFittingPanelDirector<FineTuningView>
    {
        public FineTuningPanelDirector(InspireFittingController controller) : base(controller) { }
        protected override string GetTitle()
        {
            return UITranslator.GetString(InspireStringKeys.FineTune_Title);
        }

       
        protected override object CreateViewModel(System.IServiceProvider serviceProvider)
        {
            // Every call creates a new child container and stores it in _Container; exporting this
            // director as IVisualCuesMediatorService lets the composed view model resolve that
            // service to it.
            _Container = _Controller.CreateFittingChildContainer(serviceProvider as DataContextServiceProvider);
            AttributedModelServices.ComposeExportedValue<IVisualCuesMediatorService>(_Container, this);
            return _Container.GetExportedValue<FineTuningViewModel>();
        }
        /// <summary>
        /// These four descriptions go to the decorator factory only on the first Show, because the
        /// decorator is then cached.
        /// </summary>
        protected override IGraphicalAdjustmentInfo[] GetGraphicalAdjustmentInfos()
        {
            return new IGraphicalAdjustmentInfo[]
            {
                new FineTuningSoftAdjustmentInfo(),
                new FineTuningAverageAdjustmentInfo(),
                new FineTuningLoudAdjustmentInfo(),
                new ChannelMaxOutputAdjustmentInfo()
            };
        }
        /// <summary>
        /// A direct cast, so it throws if the base holds a view model of another type.
        /// </summary>
        private FineTuningViewModel CurrentViewModel
        {
            get
            {
                return (FineTuningViewModel)base.CurrentViewModel;
            }
        }

        public override void Show()
        {
            base.Show();
        }

        public override void Hide()
        {
            base.Hide();
            
        }

        /// <summary>
        /// The music cues mediator is reset here; base.Dispose then disposes the container
        /// kept in the base class.
        /// </summary>
        public override void Dispose()
        {
            MusicCuesMediator.Instance.Reset();
            base.Dispose();
        }

    }

    /// <summary>
    /// The new() constraint lets CreateLowerContent build the view itself; subclasses supply the
    /// adjustment descriptions and may set _Container, which Dispose releases.
    /// </summary>
    public abstract class FrequencyFittingPanelDirector<T> : FittingMainDirector where T : System.Windows.Controls.UserControl, new()
    {
        protected T _MainPanel;
        protected System.ComponentModel.Composition.Hosting.CompositionContainer _Container;
        /// <summary>
        /// Created on the first Show and reused afterwards; Hide relies on it existing, so Hide
        /// must follow a Show.
        /// </summary>
        private IDecorator _AdjustmentDecorator;

        protected abstract IGraphicalAdjustmentInfo[] GetGraphicalAdjustmentInfos();

        public FrequencyFittingPanelDirector(InspireFittingController controller) : base(controller) { }
        protected override System.Windows.FrameworkElement CreateLowerContent()
        {
            _MainPanel = new T();
            _MainPanel.Width = Double.NaN;
            _MainPanel.Height = Double.NaN;
            return _MainPanel;
        }

      
        public override void Show() 
        {           
            // The decorator is also cast to the WPF type, so the factory must return
            // WpfFrequencyFittingAdjustmentDecorator; the compression flag is re-evaluated on each
            // Show from the director's runtime type.
            if (_AdjustmentDecorator == null)
            {
                _AdjustmentDecorator = _MainGraphDecorator.CreateFrequencyFittingPanelAdjustmentDecorator(this.VisualCuesMediatorManager, GetGraphicalAdjustmentInfos());
            }                                   

            ((WpfFrequencyFittingAdjustmentDecorator)_AdjustmentDecorator).IsCompressionScreen = this is CompressionPanelDirector;
            // Decoration happens before base.Show, and Hide undoes it after base.Hide.
            this._AdjustmentDecorator.Decorate();
                
                base.Show();
          
        }

        public override void Hide() 
        { 
            base.Hide();
            this._AdjustmentDecorator.UnDecorate();
        }

        public override void Dispose()
        {
            if (_Container != null)
            {
                _Container.Dispose();
            }
            base.Dispose();
        }

        protected FrequencyRangeFittingViewModel CurrentViewModel
        {
            get
            {
                return base.CurrentViewModel as FrequencyRangeFittingViewModel;
            }
        }
        /// <summary>
        /// Saved ranges for the current monaural side are reapplied only when non-empty and each
        /// matches a model range by Max, Min and Center; otherwise the all-ranges entry is
        /// selected. Activation then continues in the base.
        /// </summary>
        protected override void ActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                IList<FrequencyRange> selectedRanges = Controller.RetrieveSelectedFrequencyRanges(GetCurrentMonauralSide());
                if (selectedRanges != null && selectedRanges.Count > 0
                    && AreFrequencyRangesCompatible(selectedRanges, CurrentViewModel.FrequencyRangeMapping.FrequencyRanges))
                {
                    CurrentViewModel.FrequencyRangeMapping.SelectFrequencyRanges(selectedRanges);
                }
                else
                {
                    CurrentViewModel.FrequencyRangeMapping.AllFrequencyRanges.IsSelected = true;
                }
                CurrentViewModel.IsActive = true;
            }
            _MainPanel.DataContext = CurrentViewModel;
            base.ActivateCurrentViewModel();
        }

        /// <summary>
        /// Anonymous types compare all three properties by value, and Intersect returns distinct
        /// items. So a subset listing range A twice against a model containing A gives count 1
        /// against 2, and the check fails.
        /// </summary>
        private bool AreFrequencyRangesCompatible(IEnumerable<FrequencyRange> rangeSubset,IEnumerable<FrequencyRange> allRanges)
        {
            int intersectionCount = allRanges.Select(range => new
            {
                max = range.Max,
                min = range.Min,
                center = range.Center
            }).Intersect(rangeSubset.Select(subRange => new
            {
                max = subRange.Max,
                min = subRange.Min,
                center = subRange.Center
            })).Count();
            return (intersectionCount == rangeSubset.Count());
        }
        
        /// <summary>
        /// Marks the view model inactive and keeps the panel bound to it.
        /// </summary>
        protected override void DeActivateCurrentViewModel()
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.IsActive = false;
            }
            _MainPanel.DataContext = CurrentViewModel;
        }
        /// <summary>
        /// Only the modeling grid's expanded state is carried over; the old view model must be a
        /// FrequencyRangeFittingViewModel.
        /// </summary>
        protected override void CopySettingsFromOtherSideViewModel(object oldViewModel)
        {
            if (CurrentViewModel != null)
            {
                CurrentViewModel.FrequencyRangeSelectionGridViewModel.IsModelingGridExpanded
                    = ((FrequencyRangeFittingViewModel)oldViewModel).FrequencyRangeSelectionGridViewModel.IsModelingGridExpanded;
            }
        }
    }
}
