/*
 * Supplies the view model for the SurfLink Media device guide page: a fixed media image with
 * legend, a memory table and a streaming note. The constructor reads the audio streaming mode once
 * from one instrument's adjustment. It also builds three memory table column factories, one of
 * which shares the injected wireless accessories view model. Activation switches that accessories
 * view model on and then rebuilds the memory table; deactivation switches it off before the base
 * deactivation runs. MediaStreamingText picks its wording from the stored streaming mode.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq.Expressions;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.AccessoryImageWithLegend;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable;
using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable.ColumnFactories;
using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
    /// <summary>
    /// The Device Guide print page ViewModel for SurfLink Media.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeviceGuideSurfLinkMediaPageViewModel : DeviceGuidePageViewModel
    {
        /// <summary>
        /// The injected accessories view model is shared with the media stream column factory and
        /// is made active or inactive together with this page.
        /// </summary>
        private readonly WirelessConfigurationAccessoriesViewModel _wirelessConfigurationAccessoriesViewModel;
        private readonly IEnumerable<MemoryTableColumnFactory> _memoryTableColumnFactories;
        private GenericTableViewModel _memoryTableViewModel;
        /// <summary>
        /// Stays at the enum's default value when the instrument has no AudioStreamingMode
        /// adjustment.
        /// </summary>
        private readonly AudioStreamingMode _audioStreamingMode;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="context">The FittingViewModelContext.</param>
        /// <param name="wirelessConfigurationAccessoriesViewModel">The WirelessConfigurationAccessoriesViewModel.</param>
        [ImportingConstructor]
        public DeviceGuideSurfLinkMediaPageViewModel(IFittingViewModelContext context,
            WirelessConfigurationAccessoriesViewModel wirelessConfigurationAccessoriesViewModel) :
            base(context)
        {
            _wirelessConfigurationAccessoriesViewModel = wirelessConfigurationAccessoriesViewModel;
            // Column factories handed to every rebuilt memory table, in this order, through
            // GenericTableViewModel.
            _memoryTableColumnFactories = new List<MemoryTableColumnFactory>
            {
                new DeviceGuideMemoryColumnFactory(),
                new DeviceGuideEnvironmentColumnFactory(),
                new DeviceGuideMediaStreamColumnFactory(_wirelessConfigurationAccessoriesViewModel)
            };
            // The right instrument is read when only the right side is current, otherwise the left
            // one. The streaming mode is read only once, here, so later changes do not show until a
            // new instance is created.
            var instrument = context.CurrentSideProvider.CurrentSide == Side.Right
                ? context.RightInstrument
                : context.LeftInstrument;
            IAdjustment audioStreamingAdjustment = instrument.GetAdjustment("AudioStreamingMode");
            if (audioStreamingAdjustment != null)
            {
                // The adjustment is cast to IPositionAdjustment, so an adjustment of any other
                // kind throws InvalidCastException here. Its integer Position is taken directly as
                // an AudioStreamingMode value.
                _audioStreamingMode = (AudioStreamingMode)((IPositionAdjustment)audioStreamingAdjustment).Position;
            }
            ImageWithLegendViewModel = new AccessoryImageWithLegendControlViewModel
            {
                ImageType = AccessoryImageType.Media,
                LegendItems = new List<string>
                {
                    DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideMediaPhone),
                    DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideMediaTv),
                    DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideMediaRoom)
                },
                Title = DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideAudioMedia)
            };
        }

        /// <summary>
        /// The accessories view model is made active before the table is rebuilt, so the media
        /// stream column factory sees it active. Each activation creates a new table from the
        /// current Instruments.
        /// </summary>
        protected override void SetActive()
        {
            base.SetActive();
            _wirelessConfigurationAccessoriesViewModel.IsActive = true;
            RefreshMemoryTableViewModel();
        }


        /// <summary>
        /// Gets or sets the Memory Table view model.
        /// </summary>
        public GenericTableViewModel MemoryTableViewModel
        {
            get { return _memoryTableViewModel; }
            set { SetProperty(ref _memoryTableViewModel, value, () => MemoryTableViewModel); }
        }

        private void RefreshMemoryTableViewModel()
        {
            MemoryTableViewModel = new GenericTableViewModel(Instruments, _memoryTableColumnFactories);
        }

        /// <summary>
        /// Runs in reverse of SetActive: the accessories view model is switched off before the base
        /// deactivation runs.
        /// </summary>
        protected override void SetInactive()
        {
            _wirelessConfigurationAccessoriesViewModel.IsActive = false;
            base.SetInactive();
        }

        /// <summary>
        /// Gets or sets the Media image and legend view model.
        /// </summary>
        public AccessoryImageWithLegendControlViewModel ImageWithLegendViewModel { get; set; }

        /// <summary>
        /// Gets the text to be shown for the media streaming.
        /// </summary>
        public string MediaStreamingText
        {
            get
            {
                // Only the two streaming modes produce text; every other mode yields an empty
                // string. The mode is read only in the constructor, so this text stays the same
                // for the life of the instance.
                switch (_audioStreamingMode)
                {
                    case AudioStreamingMode.StreamAudio:
                        return DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideMediaStreamCauses2);
                    case AudioStreamingMode.StreamAudioAndTouchTone:
                        return DeviceGuideTranslator.GetString(InspireStringKeys.DeviceGuideMediaStreamCauses3);
                    default:
                        return string.Empty;
                }
            }
        }
    }
}
