namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Windows.Media.Imaging;
	using Zenrovio.Inspire.Controls.General.WPF;
	using Zenrovio.Inspire.FittingViews.WPF.Reports.DeviceGuide.MemoryTable;
	using Zenrovio.Shared.Controls.WPF;

	/// <summary>
	/// Design-time view model for the main page of the device guide.
	/// </summary>
	public class DesignTimeDeviceGuideMainPageViewModel : PropertyChangedViewModel, IDeviceGuideMainPageViewModel
	{
		#region Private Fields

		private DeviceInfoViewModel _LeftDevice;
		private DeviceInfoViewModel _RightDevice;
		private ObservableCollection<DeviceGuideSubSectionViewModel> _LevelSections;
		private bool _SupportsTruLink;
		private GenericTableViewModel _memoryVM;
		private bool _SplitIndicators;

		#endregion Private Fields

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public DesignTimeDeviceGuideMainPageViewModel()
		{
			// Both sides are filled with the same sample device, so the designer shows a binaural
			// layout.
			LeftDevice = new DeviceInfoViewModel();
			LeftDevice.HasDevice = true;
			LeftDevice.DeviceName = "Z Series i110 Micro RIC 312";
			string file = "Z-Series_microRIC312.jpg";
			// The pack URI points at a resource compiled into this assembly; renaming or moving
			// the image file breaks the designer preview.
			LeftDevice.DeviceImage = new BitmapImage(new System.Uri(@"pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/Reports/DeviceGuide/Images/" + file, System.UriKind.Absolute));

			RightDevice = new DeviceInfoViewModel();
			RightDevice.HasDevice = true;
			RightDevice.DeviceName = "Z Series i110 Micro RIC 312";
			RightDevice.DeviceImage = new BitmapImage(new System.Uri(@"pack://application:,,,/Zenrovio.Inspire.FittingViews.WPF;component/Reports/DeviceGuide/Images/" + file, System.UriKind.Absolute));

			// Sample sections with hard-coded English text; the word in TextToBold must occur in
			// Text for the bold run to be found.
			LevelSections = new ObservableCollection<DeviceGuideSubSectionViewModel>();
			LevelSections.Add(new DeviceGuideSubSectionViewModel()
			{
				Section = LevelSectionType.Volume,
				Header = "Volume",
				Text = "Press and release the button on the left device to change the instrument volume",
				TextToBold = new List<string> { "left" }
			});

			LevelSections.Add(new DeviceGuideSubSectionViewModel()
			{
				Section = LevelSectionType.Tinnitus,
				Header = "Tinnitus",
				Text = "Press and hold the button on the left device to cycle through the levels of the tinnitus sound",
				TextToBold = new List<string> { "left" }
			});

			// Set through the property, whose setter raises no change notification; this is
			// harmless only because it is set in the constructor.
			SupportsTruLink = true;

			// A designer-only table instance, so the memory table area has sample content in the
			// designer.
			MemoryTableViewModel = new MemoryTableViewModelDesignerInstance();
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Data for the left device
		/// </summary>
		public DeviceInfoViewModel LeftDevice
		{
			get { return _LeftDevice; }
			set
			{
				_LeftDevice = value;
				base.RaisePropertyChanged(() => this.LeftDevice);
			}
		}

		/// <summary>
		/// Data for the right device
		/// </summary>
		public DeviceInfoViewModel RightDevice
		{
			get { return _RightDevice; }
			set
			{
				_RightDevice = value;
				base.RaisePropertyChanged(() => this.RightDevice);
			}
		}

		/// <summary>
		/// Gets/Sets the <see cref="DeviceGuideSubSectionViewModel"/>s
		/// that should be shown for level control
		/// </summary>
		public ObservableCollection<DeviceGuideSubSectionViewModel> LevelSections
		{
			get { return _LevelSections; }
			set
			{
				_LevelSections = value;
				base.RaisePropertyChanged(() => this.LevelSections);
			}
		}

		/// <summary>
		/// Gets whether TruLink should be shown
		/// </summary>
		public bool SupportsTruLink
		{
			get { return _SupportsTruLink; }
			// Unlike the other setters, this one raises no property change, so bound views will
			// not see later changes.
			set { _SupportsTruLink = value; }
		}

		/// <summary>
		/// Gets the text for the TruLink section
		/// </summary>
		public string TruLinkText
		{
			get 
			{
				return "For instructions on how to adjust your devices using the TruLink mobile phone application, please see your Halo operations manual.";
        }
		}

		/// <summary>
		/// Gets whether this is a sleep mode fitting
		/// </summary>
		public bool HasSleepMode
		{
			// Fixed to true so the designer renders every optional section of the page.
			get { return true; }
		}

		/// <summary>
		/// Gets whether this is a CROS fitting
		/// </summary>
		public bool IsCrosFitting
		{
			get { return true; }
		}

		/// <summary>
		/// Gets the memory change text
		/// </summary>
		public DualStyleTextBlockViewModel MemoryText
		{
			get
			{
				// A new instance is returned on each read, and the bold list is empty, so nothing
				// in this text is emphasised.
				return new DualStyleTextBlockViewModel("Press and release the button on the right device to change the memory. ", new List<string>());
			}
		}

		/// <summary>
		/// Gets/Sets the <see cref="GenericTableViewModel"/> for the
		/// UI-based tuning table
		/// </summary>
		public GenericTableViewModel MemoryTableViewModel
		{
			get { return _memoryVM; }
			set
			{
				_memoryVM = value;
				base.RaisePropertyChanged(() => this.MemoryTableViewModel);
			}
		}

		/// <summary>
		/// Gets whether there are memories the user can change between
		/// </summary>
		public bool HasMemoriesAndCanChangeThem
		{
			get { return true; }
		}

		/// <summary>
		/// Gets whether the device has indicators available
		/// </summary>
		public bool CanShowIndicators
		{
			get { return true; }
		}

		/// <summary>
		/// Gets/Sets the whether to split the indicators
		/// </summary>
		public bool SplitIndicators
		{
			get { return _SplitIndicators; }
			// SetProperty raises a change notification only when the value differs.
			set { this.SetProperty(ref _SplitIndicators, value); }
		}

		public string RemoteProgrammingToken
		{
			get
			{
				// Fixed sample value for the designer.
				return "XYZ12";
			}
		}

		public bool RemoteProgrammingTokenAvailable
		{
			get;
			set;
		}

		#endregion

	}
}
