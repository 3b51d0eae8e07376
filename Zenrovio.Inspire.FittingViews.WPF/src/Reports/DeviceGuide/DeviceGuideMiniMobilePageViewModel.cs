/*
 * Supplies the data for the Mini Mobile accessory page of the device guide: a titled accessory
 * image with translated legend entries, and a memory table built from memory, environment and
 * stream column factories. The constructor fixes the factories and the image legend, and gives the
 * table an initial value. Each time the page becomes active, SetActive switches on the shared
 * wireless accessories view model and rebuilds the table from the base class's current
 * Instruments. SetInactive switches the accessories view model off again, in the reverse order.
 */
namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable;
    using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories;
    using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;

    /// <summary>
    /// A view model for <see cref="DeviceGuideMiniMobilePage"/>.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideMiniMobilePageViewModel : DeviceGuidePageViewModel
    {
        /// <summary>
        /// Supplied by MEF through the importing constructor; it is handed to the stream column
        /// factory and toggled with this page's activation.
        /// </summary>
        private readonly WirelessConfigurationAccessoriesViewModel _wirelessConfigurationAccessoriesViewModel;
        /// <summary>
        /// Built once in the constructor and reused by every table rebuild, so the same factory
        /// instances serve each activation.
        /// </summary>
        private readonly IEnumerable<MemoryTableColumnFactory> _memoryTableColumnFactories;
        private GenericTableViewModel _memoryTableViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuideMiniMobilePageViewModel"/> class.
        /// </summary>
        /// <param name="context">Fitting view model context object.</param>
        /// <param name="wirelessConfigurationAccessoriesViewModel">View model for the wireless configuration accessories.</param>
        [ImportingConstructor]
        public DeviceGuideMiniMobilePageViewModel(IFittingViewModelContext context,
                                                  WirelessConfigurationAccessoriesViewModel wirelessConfigurationAccessoriesViewModel) : base(context)
        {
            _wirelessConfigurationAccessoriesViewModel = wirelessConfigurationAccessoriesViewModel;
            // The stream factory gets the same accessories instance that SetActive and SetInactive
            // toggle, so both work on one object.
            _memoryTableColumnFactories = new List<MemoryTableColumnFactory>
            {
                new DeviceGuideMemoryColumnFactory(),
                new DeviceGuideEnvironmentColumnFactory(),
                new DeviceGuideStreamColumnFactory(_wirelessConfigurationAccessoriesViewModel)
            };

            // Title and legend strings are looked up through DeviceGuideTranslator once, here, so
            // the stored list keeps the text as translated when the page was constructed.
            ImageWithLegendViewModel = new AccessoryImageWithLegendControlViewModel
            {
                ImageType = AccessoryImageType.MiniMobile,
                LegendItems = new List<string>
                {
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextSimpleDisplay),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextSpeechStreamingPhoneCalls),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextLongRangeMicrophone),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextNearRangeMicrophone),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextBatteryChargingCradle),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextFMBoot)
                },
                Title = DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageTitleMiniMobile)
            };
            // Gives the property a non-null value before the first activation, built from a pair
            // of null instruments and no column factories; every SetActive replaces it.
            MemoryTableViewModel = new GenericTableViewModel(new GenericPair<Framework.FittingLogicCore.FittingInstrument>(null, null), Enumerable.Empty<MemoryTableColumnFactory>());
        }

        /// <inheritdoc />
        protected override void SetActive()
        {
            // Base activation runs first, then the accessories view model is marked active, and
            // only after both is the table rebuilt from Instruments.
            base.SetActive();
            _wirelessConfigurationAccessoriesViewModel.IsActive = true;
            RefreshMemoryTableViewModel();
        }

        /// <summary>
        /// Gets or sets the memory table view model.
        /// </summary>
        public GenericTableViewModel MemoryTableViewModel
        {
            get => _memoryTableViewModel;
            // Set through SetProperty with a property expression, so each rebuilt table is
            // reported under the name MemoryTableViewModel.
            set => SetProperty(ref _memoryTableViewModel, value, () => MemoryTableViewModel);
        }

        private void RefreshMemoryTableViewModel()
        {
            // Creates a new table instead of updating the old one, pairing the base class's
            // current Instruments with the three stored factories.
            MemoryTableViewModel = new GenericTableViewModel(Instruments, _memoryTableColumnFactories);
        }

        /// <inheritdoc />
        protected override void SetInactive()
        {
            // Mirrors SetActive in reverse: the accessories view model is deactivated before the
            // base deactivation runs.
            _wirelessConfigurationAccessoriesViewModel.IsActive = false;
            base.SetInactive();
        }

        /// <summary>
        /// Gets or sets the view model for the Mini-mobile image with legend control.
        /// </summary>
        public AccessoryImageWithLegendControlViewModel ImageWithLegendViewModel { get; set; }
    }
}
