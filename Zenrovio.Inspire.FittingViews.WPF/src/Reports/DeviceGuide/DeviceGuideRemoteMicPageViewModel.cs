/*
 * Supplies the remote microphone page with an image-with-legend view model (six translated feature
 * lines and a title) and a memory table. The table starts as an empty placeholder. Each time the
 * page becomes active, it is rebuilt from the current instruments using three column factories
 * created once in the constructor. Activation also switches the injected wireless accessories view
 * model on before the rebuild, and deactivation switches it off before the base deactivation runs.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.Collections.Generic;
    using System.Linq;

    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories;
    using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;

    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.Translation;
    using System.ComponentModel.Composition;

    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.Framework.FittingLogicCore;

    /// <summary>
    /// Provides functionality for the remote mic page of the device guide
    /// </summary>
    /// <seealso cref="Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.DeviceGuidePageViewModel" />
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideRemoteMicPageViewModel : DeviceGuidePageViewModel
    {
        /// <summary>
        /// Injected accessories view model, shared with the stream column factory. This page
        /// toggles its IsActive along with its own activation.
        /// </summary>
        private readonly WirelessConfigurationAccessoriesViewModel _wirelessConfigurationAccessoriesViewModel;
        private readonly IEnumerable<MemoryTableColumnFactory> _memoryTableColumnFactories;
        private GenericTableViewModel _memoryTableViewModel;

        [ImportingConstructor]
        public DeviceGuideRemoteMicPageViewModel(IFittingViewModelContext context, WirelessConfigurationAccessoriesViewModel wirelessConfigurationAccessoriesViewModel) : base(context)
        {
            _wirelessConfigurationAccessoriesViewModel = wirelessConfigurationAccessoriesViewModel;
            // Created once and passed, in this order, to every table rebuild. The stream factory
            // receives the same accessories view model the page toggles.
            _memoryTableColumnFactories = new List<MemoryTableColumnFactory>
            {
                new DeviceGuideMemoryColumnFactory(),
                new DeviceGuideEnvironmentColumnFactory(),
                new DeviceGuideStreamColumnFactory(wirelessConfigurationAccessoriesViewModel)
            };

            this.ImageWithLegendViewModel = new AccessoryImageWithLegendControlViewModel
            {
                ImageType = AccessoryImageType.RemoteMic,
                LegendItems = new List<string>
                {
                    DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.RemoteMicFeatures1),
                    DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.RemoteMicFeatures2),
                    DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.RemoteMicFeatures3),
                    DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.RemoteMicFeatures4),
                    DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.RemoteMicFeatures5),
                    DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.RemoteMicFeatures6)
                },
                Title = DeviceGuidePageViewModel.DeviceGuideTranslator.GetString(InspireStringKeys.RemoteMic)
            };

            // Placeholder table with no instruments and no columns, so the property is not null
            // before the first activation.
            MemoryTableViewModel = new GenericTableViewModel(new GenericPair<FittingInstrument>(null, null), Enumerable.Empty<MemoryTableColumnFactory>());
        }

        protected override void SetActive()
        {
            // Base activation runs first, then the accessories model is switched on, and only then
            // is the table rebuilt.
            base.SetActive();
            _wirelessConfigurationAccessoriesViewModel.IsActive = true;
            RefreshMemoryTableViewModel();
        }
        
        /// <summary>
        /// Gets or sets the memory table view model.
        /// </summary>
        public GenericTableViewModel MemoryTableViewModel
        {
            get { return _memoryTableViewModel; }
            set
            {
                // Stores the table through the base helper, naming the property by expression for
                // change notification.
                SetProperty(ref _memoryTableViewModel, value, () => MemoryTableViewModel);                
            }
        }

        private void RefreshMemoryTableViewModel()
        {
            // Builds a new table object each time instead of updating the old one, so bound views
            // pick up the rebuild through this property's notification.
            MemoryTableViewModel = new GenericTableViewModel(this.Instruments, _memoryTableColumnFactories);
        }

        protected override void SetInactive()
        {
            // Reverses the activation order: the accessories model is switched off before the base
            // deactivation.
            _wirelessConfigurationAccessoriesViewModel.IsActive = false;
            base.SetInactive();
        }

        /// <summary>
        /// Gets or sets the image with legend view model.
        /// </summary>
        public AccessoryImageWithLegendControlViewModel ImageWithLegendViewModel { get; set; }
    }
}
