/*
 * Backs the small tinnitus indicator on a fitting graph: it exposes the tinnitus memory controller
 * of the current memory for the imported side, theme images for the on and off states, and a
 * command that opens the tinnitus fitting view. While active it follows stimulus enable changes
 * and switches of the current memory, raising a change for all properties each time so bindings
 * reread everything. SetActive has to run before SetInactive or a memory change is handled,
 * because it fills the feature and controller fields they use.
 */
using System;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Feature.Tinnitus.Interfaces;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.Tinnitus;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.MVC;
using System.Windows.Input;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.FeatureSupport;
using Zenrovio.DataTracking;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TinnitusIndicatorViewModel : BinauralFittingViewModel, IGraphIndicator
    {
        private ITinnitusMemoryController _tinnitusMemoryController;
        private ITinnitusFeature _tinnitusFeature;

        public FittingGraphViewModel FittingGraphViewModel { get; internal set; }

        [ImportingConstructor]
        public TinnitusIndicatorViewModel(IFittingViewModelContext vmContext)
            : base(vmContext)
        {
            // The command ignores its parameter and simply runs PerformNavigation.
            this.NavigateCommand = new DelegateCommand(o => this.PerformNavigation());
        }

        [Import]
        public Side Side { get; set; }

        private FittingInstrument FittingInstrument
        {
            get { return GetInstrument(this.Side); }
        }

        protected override void SetActive()
        {
            base.SetActive();

            if (!IAudiologyInstrumentFeatureSupportPropertyExtensions.SupportsTinnitusFeature(this.FittingInstrument.Instrument))
            {
                return;
            }

            _tinnitusFeature = this.FittingInstrument.Instrument.GetFeature<ITinnitusFeature>();
            _tinnitusMemoryController = _tinnitusFeature.GetMemoryController(FittingInstrument.CurrentMemoryIndex);

            _tinnitusMemoryController.StimulusEnabledChanged += _tinnitusMemoryController_StimulusEnabledChanged;
            this.FittingInstrument.FittingDataChanged += FittingInstrument_FittingDataChanged;
            // A null property name tells WPF bindings that every property changed, so
            // TinnitusMemoryController and the images are reread.
            this.OnPropertyChanged(null);
        }

        protected override void SetInactive()
        {
            base.SetInactive();

            if (!IAudiologyInstrumentFeatureSupportPropertyExtensions.SupportsTinnitusFeature(this.FittingInstrument.Instrument))
            {
                return;
            }

            this.FittingInstrument.FittingDataChanged -= FittingInstrument_FittingDataChanged;
            _tinnitusMemoryController.StimulusEnabledChanged -= _tinnitusMemoryController_StimulusEnabledChanged;

        }

        public ITinnitusMemoryController TinnitusMemoryController
        {
            get { return _tinnitusMemoryController; }
        }

        public static object EnabledImageSource
        {
            // Each read converts the theme image again; the as-cast yields null when the theme
            // image is not a System.Drawing.Bitmap.
            get { return SystemDrawingBitmapToBitmapSourceConverter.ConvertToBitmapSource(ThemeManager.Instance.GetThemeImage(ThemeImage.TinnitusCueOnSmall) as System.Drawing.Bitmap); }
        }

        public static object DisabledImageSource
        {
            get { return SystemDrawingBitmapToBitmapSourceConverter.ConvertToBitmapSource(ThemeManager.Instance.GetThemeImage(ThemeImage.TinnitusCueOffSmall) as System.Drawing.Bitmap); }
        }

        void FittingInstrument_FittingDataChanged(object sender, FittingInstrument.FittingDataChangedEventArgs e)
        {
            // Only a change of the current memory matters here: the handler moves from the old
            // memory's controller to the new one's, so stimulus enable events come from the memory
            // being shown.
            if (e.currentMemoryChanged)
            {
                _tinnitusMemoryController.StimulusEnabledChanged -= _tinnitusMemoryController_StimulusEnabledChanged;
                _tinnitusMemoryController = _tinnitusFeature.GetMemoryController(FittingInstrument.CurrentMemoryIndex);
                _tinnitusMemoryController.StimulusEnabledChanged += _tinnitusMemoryController_StimulusEnabledChanged;

                this.OnPropertyChanged(null);
            }
        }

        void _tinnitusMemoryController_StimulusEnabledChanged(object sender, EventArgs e)
        {
            this.OnPropertyChanged(null);
        }

        public ICommand NavigateCommand { get; set; }

        private void PerformNavigation()
        {
            // Navigation happens first, then the click is recorded for tracking.
            AppController.Instance.NavigateToFitting(FittingViewType.Tinnitus);

            TrackData.TrackTinnitusGraphLinkClicked();
        }
    }
}
