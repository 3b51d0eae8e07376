/*
 * Supplies the data for the Nuance table microphone page of the device guide: a titled accessory
 * image with eleven translated legend entries, and a memory table whose columns come from memory,
 * environment and stream factories. It follows the same sequence as the Mini Mobile page view
 * model. The constructor stores the injected wireless accessories view model, builds the factory
 * list and legend, and sets an initial table. SetActive activates the base page and then the
 * accessories view model before rebuilding the table from the base class's Instruments.
 * SetInactive undoes those steps in reverse order. MEF creates a new instance for each import
 * because of the NonShared creation policy.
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
    /// View model class for the Nuance Mic page of the Device Guide.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideNuanceTableMicPageViewModel : DeviceGuidePageViewModel
    {
        /// <summary>
        /// Injected by MEF; shared with the stream column factory and switched on and off along
        /// with this page.
        /// </summary>
        private readonly WirelessConfigurationAccessoriesViewModel _wirelessConfigurationAccessoriesViewModel;
        /// <summary>
        /// Fixed at construction; each call to RefreshMemoryTableViewModel passes this same list to
        /// a new table.
        /// </summary>
        private readonly IEnumerable<MemoryTableColumnFactory> _memoryTableColumnFactories;
        /// <summary>
        /// Backing field for MemoryTableViewModel; it is non-null from the end of the constructor
        /// onward.
        /// </summary>
        private GenericTableViewModel _memoryTableViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceGuideNuanceTableMicPageViewModel"/> class.
        /// </summary>
        /// <param name="context">Fitting view model context object.</param>
        /// <param name="wirelessConfigurationAccessoriesViewModel">View model for the wireless configuration accessories.</param>
        [ImportingConstructor]
        public DeviceGuideNuanceTableMicPageViewModel(IFittingViewModelContext context,
                                                      WirelessConfigurationAccessoriesViewModel wirelessConfigurationAccessoriesViewModel) : base(context)
        {
            // Stored before the factory list is built, because the stream factory takes this field
            // as its argument.
            _wirelessConfigurationAccessoriesViewModel = wirelessConfigurationAccessoriesViewModel;
            // The stream factory and the activation methods refer to the same accessories
            // instance, so activating it in SetActive affects the object the stream factory was
            // given.
            _memoryTableColumnFactories = new List<MemoryTableColumnFactory> 
            {
                new DeviceGuideMemoryColumnFactory(),
                new DeviceGuideEnvironmentColumnFactory(),
                new DeviceGuideStreamColumnFactory(_wirelessConfigurationAccessoriesViewModel)
            };

            // All eleven legend strings and the title are translated once, here, and kept as plain
            // strings in the list.
            ImageWithLegendViewModel = new AccessoryImageWithLegendControlViewModel
            {
                ImageType = AccessoryImageType.NuanceTableMic,
                LegendItems = new List<string>
                {
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextNuanceTableMicSimpleDisplay),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextNuanceTableMicBatteryChargingCradle),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextDoublePlay1),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextDoublePlay2),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextNuanceTableMicMaxC),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextNuanceTableMicSlClipMicrophoneHolder),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextExternalMicrophone),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextTableMicrophone),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextSpeechStreaming),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextNuanceTableMicFMBoot),
                    DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageLegendTextNuanceTableMicLongRangeMicrophone)
                },
                Title = DeviceGuideTranslator.GetString(InspireStringEnums.InspireStringKeys.AccessoryImageTitleNuanceTableMic)
            };
            // Initial table from a pair of null instruments and no column factories, so bindings
            // have a value before the page is first activated; SetActive replaces it.
            MemoryTableViewModel = new GenericTableViewModel(new GenericPair<Framework.FittingLogicCore.FittingInstrument>(null, null), Enumerable.Empty<MemoryTableColumnFactory>());
        }

        /// <inheritdoc />
        protected override void SetActive()
        {
            // Order matters here: the base activation comes first, then the accessories view
            // model, and the table is rebuilt last.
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
            // Uses SetProperty with a property expression, so a replaced table is reported as a
            // change to MemoryTableViewModel.
            set => SetProperty(ref _memoryTableViewModel, value, () => MemoryTableViewModel);
        }

        private void RefreshMemoryTableViewModel()
        {
            // Each activation builds a fresh table from the current Instruments and the stored
            // factories rather than reusing the previous table.
            MemoryTableViewModel = new GenericTableViewModel(Instruments, _memoryTableColumnFactories);
        }

        /// <inheritdoc />
        protected override void SetInactive()
        {
            // Deactivates the accessories view model before the base deactivation, the reverse of
            // the order used in SetActive.
            _wirelessConfigurationAccessoriesViewModel.IsActive = false;
            base.SetInactive();
        }

        /// <summary>
        /// Gets or sets the view model for the Nuance table mic image with legend control.
        /// </summary>
        public AccessoryImageWithLegendControlViewModel ImageWithLegendViewModel { get; set; }
    }
}
