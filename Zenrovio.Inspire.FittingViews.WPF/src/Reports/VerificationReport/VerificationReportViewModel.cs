/*
 * Builds the data for one side's verification report page and exposes it to bindings. The
 * constructor stores the injected view models and points the graph at a fixed report graph type.
 * Each activation then calls BuildReport, which replaces the device information, audiogram, legend
 * and adaptive-feature properties with fresh snapshots of the instrument selected by _side. Memory
 * strings and flags are not stored; they are computed from the current memory on every read.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Windows.Media;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Controls.General.WPF.ViewModels;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;
using Zenrovio.Inspire.FittingViews.WPF.AcousticOptions;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;
using Zenrovio.Inspire.FittingViews.WPF.RealTime;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport
{
	/// <summary>
	/// NonShared makes MEF create a new instance for every import, so each report keeps its own
	/// side and graph view model.
	/// </summary>
	[Export]
	[PartCreationPolicy(CreationPolicy.NonShared)]
	public class VerificationReportViewModel : BinauralFittingViewModel, IVerificationReportVM
	{
		/// <summary>
		/// Fixed at construction; every instrument lookup in this class uses it to pick one
		/// instrument of the binaural pair.
		/// </summary>
		private readonly Side _side;
		private readonly FittingGraphViewModel _graphVM;
		private readonly CaptureDisplayMenuReportViewModel _capturesVM;
		private readonly DisplayMenuViewModel _legendVM;
		private readonly AcousticAnalyzerViewModel _acousticAnalyzerViewModel;
		private FittingAudiogram _audiogram;
		private IVerificationReportDeviceInformationVM _deviceInfo;
		private IVerificationReportAudiogramVM _audiogramInfo;
		private ObservableCollection<AdaptiveFeature> _adaptiveFeatures;
		private ObservableCollection<VerificationReportLegendItem> _legendItems;

		[ImportingConstructor]
		public VerificationReportViewModel(IFittingViewModelContext context, Side side, FittingGraphViewModel fittingGraphVM, CaptureDisplayMenuReportViewModel capturesVM, DisplayMenuViewModel legendVM, AcousticAnalyzerViewModel acousticAnalyzerViewModel)
			: base(context)
		{
			_side = side;

			_graphVM = fittingGraphVM;

			//Reset CurrentGraphType to 0 because Adjustment Screen Graph Type could have been coming over
			_graphVM.CurrentGraphTypeProvider = new VerificationReportGraphFittingTypeProvider();
			_graphVM.RealTimeData.ShowLastSixCaptures = true;
			_capturesVM = capturesVM;
			_legendVM = legendVM;
			_acousticAnalyzerViewModel = acousticAnalyzerViewModel;
		}

		/// <summary>
		/// MEF fills imported properties after the constructor runs, so they are read only later
		/// from BuildReport, and each use checks them for null first.
		/// </summary>
		[Import]
		private LaunchAcousticOptionsViewModel AcousticOptionsToolTipProvider { get; set; }

		[Import]
		private SoundManagerViewModel SoundManagerViewModel { get; set; }

		/// <summary>
		/// Base activation runs first, then the report is rebuilt so it reflects the instrument's
		/// state at each activation.
		/// </summary>
		protected override void SetActive()
		{
			base.SetActive();

			BuildReport();
		}

		public FittingInstrument FittingInstrument { get { return Instruments.GetValue(_side); } }

		protected override void SetInactive()
		{
			base.SetInactive();
		}

		/// <summary>
		/// Each step assigns a new object to a bound property, and every one of those setters goes
		/// through SetProperty, so the view updates after each assignment.
		/// </summary>
		public void BuildReport()
		{
			var instrument = FittingInstrument.Instrument;
			var instInfo = InstrumentInfoViewModel.GetInstrumentInfo(instrument, _side, true);

			var formula = new LabelAndValue();
			FittingReportViewModel.TryGetFittingFormula(instrument, out formula);

			DeviceInfo = new VerificationReportDeviceInformationViewModel
			{
				Side = _side,
				SideName = FittingReportUtils.GetSideName(_side),
				Model = instInfo.ProductFamilyAndStyle,
				SerialNumber = instInfo.SerialNumber,
				InstrumentImage = instInfo.InstrumentImage,
				Firmware = instInfo.FirmwareVersion,
				FittingFormula = formula.Value,
				Matrix = instrument.Definition.AudiologyInstrumentConfig.Matrix.ToString(),
				AcousticOptions = GetAcousticOptionsString()
			};

			BuildAudiogram();

			// The injected analyzer is the default; SoundManagerViewModel replaces it only when
			// the instrument has the SoundManager feature and the import was supplied.
			var acousticAnalyzer = _acousticAnalyzerViewModel;
			if (instrument.Has(AudiologyFeature.SoundManager) && SoundManagerViewModel != null)
			{
				acousticAnalyzer = SoundManagerViewModel;
			}

			// IsFrequencyTranslationEnabled decides whether the factory appends its two extra fill
			// entries.
			VerificationReportLegendItemsFactory factory = new VerificationReportLegendItemsFactory(_legendVM, IsFrequencyTranslationEnabled);
			LegendItems = new ObservableCollection<VerificationReportLegendItem>(factory.GetItems());

			VerificationReportAdaptiveFeaturesFactory adaptiveFea = new VerificationReportAdaptiveFeaturesFactory(_side, FittingInstrument.CurrentMemoryIndex, instrument, acousticAnalyzer);
			// The sorted list is copied into a new collection, and the padding step below adds one
			// blank feature for an odd count, so 5 entries become 6.
			AdaptiveFeatures = new ObservableCollection<AdaptiveFeature>(adaptiveFea.GetSortedList());

			//make sure the adaptive features has a multiple of 2 entires for formating
			if (AdaptiveFeatures.Count % 2 != 0)
				AdaptiveFeatures.Add(new AdaptiveFeature(string.Empty, string.Empty));
		}

		/// <summary>
		/// Passes null when Audiogram is unset, through the null-conditional access; called from
		/// BuildReport and from the Audiogram setter.
		/// </summary>
		private void BuildAudiogram()
		{
			AudiogramInfo = new VerificationReportAudiogramViewModel(_side, Audiogram?.Audiogram, FittingInstrument.Instrument);
		}

		/// <summary>
		/// Priority is the acoustic-options provider when present and supported, then the Zephyr
		/// plumbing category and item names joined by a space, else an empty string. The provider's
		/// LeftText serves every side other than Right.
		/// </summary>
		private string GetAcousticOptionsString()
		{
			if (AcousticOptionsToolTipProvider != null && AcousticOptionsToolTipProvider.AcousticOptionsSupported)
			{
				return (_side != Side.Right) ? AcousticOptionsToolTipProvider.Status.LeftText : AcousticOptionsToolTipProvider.Status.RightText;
			}
			else if (FittingInstrument.Instrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.Zephyr)
			{
				return string.Format(CultureInfo.InvariantCulture, "{0} {1}", FittingInstrument.AcousticPlumbingSideManager.SelectedAcousticPlumbingCategory.Name, FittingInstrument.AcousticPlumbingSideManager.SelectedAcousticPlumbingItem.Name);
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// True only when the instrument exists, its current memory exists and holds the
		/// FrequencyTranslationEnabled adjustment at position 1, and that memory's environment type
		/// is not Input; position 1 on an Input memory gives false.
		/// </summary>
		private bool IsFrequencyTranslationEnabled
		{
			get
			{
				if (FittingInstrument.Instrument != null)
				{
					IMemory memory = FittingInstrument.Instrument.GetMemory(FittingInstrument.CurrentMemoryIndex);
					if (memory != null && memory.Adjustments.ContainsKey("FrequencyTranslationEnabled"))
					{
						if (memory.Adjustments["FrequencyTranslationEnabled"].Position == 1 && memory.MemoryEnvironmentType != MemoryEnvironmentType.Input)
						{
							return true;
						}
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Setting this rebuilds AudiogramInfo at once, which raises the change for the view; the
		/// Audiogram property itself raises none.
		/// </summary>
		public FittingAudiogram Audiogram
		{
			get { return _audiogram; }
			set
			{
				_audiogram = value;
				BuildAudiogram();
			}
		}

		public IVerificationReportDeviceInformationVM DeviceInfo
		{
			get { return _deviceInfo; }
			set { SetProperty(ref _deviceInfo, value); }
		}

		public IVerificationReportAudiogramVM AudiogramInfo
		{
			get { return _audiogramInfo; }
			set { SetProperty(ref _audiogramInfo, value); }
		}

		public FittingGraphViewModel GraphVM
		{
			get { return _graphVM; }
		}

		public IReportCapturesViewModel CapturesVM
		{
			get { return _capturesVM; }
		}

		public ObservableCollection<AdaptiveFeature> AdaptiveFeatures
		{
			get { return _adaptiveFeatures; }
			set { SetProperty(ref _adaptiveFeatures, value); }
		}

		public ObservableCollection<VerificationReportLegendItem> LegendItems
		{
			get { return _legendItems; }
			set { SetProperty(ref _legendItems, value); }
		}

		/// <summary>
		/// An auto-streaming memory shows the instrument's translated synonym. Otherwise the memory
		/// number is 1-based, so CurrentMemoryIndex 0 fills the translated label with 1, followed
		/// by ": " and the environment name.
		/// </summary>
		public string MemoryEnvironmentString
		{
			get
			{
				if (FittingInstrument.CurrentMemory.IsAutoStreamingMemory)
				{
					return FittingInstrument.Instrument.GetTranslatedSynonym(Synonyms.AutoStreaming);
				}
				else
				{
					return string.Format(
							CultureInfo.InvariantCulture,
							"{0}: {1}",
							string.Format(CultureInfo.InvariantCulture, UITranslator.GetString(InspireStringKeys.Label_EnvironmentMemoryNumber), FittingInstrument.CurrentMemoryIndex + 1),
							FittingInstrument.CurrentMemory.CurrentEnvironmentName
					);
				}
			}
		}

		public string MemorySettingsString
		{
			get
			{
				return FittingInstrument.CurrentMemory.CurrentSettings.ToString(CultureInfo.InvariantCulture);
			}
		}

		/// <summary>
		/// False whenever CurrentMemory.IsMusicMECOMemory() returns true.
		/// </summary>
		public bool ShouldShowMemorySettingsString
		{
			get { return !FittingInstrument.CurrentMemory.IsMusicMECOMemory(); }
		}

		public bool HasCaptures
		{
			get { return CapturesVM.HasCaptures; }
		}
	}

	/// <summary>
	/// Always reports VerificationReportPage1, whatever graph type was shown before; the report
	/// view model installs it in its constructor.
	/// </summary>
	public class VerificationReportGraphFittingTypeProvider : ICurrentGraphTypeProvider
	{
		FittingGraphType ICurrentGraphTypeProvider.GetCurrentlyDisplayedGraphType()
		{
			return FittingGraphType.VerificationReportPage1;
		}
	}
}
