/*
 * Builds a single-side data log report for a fitted hearing instrument and exposes it as bindable
 * properties: text fields, two progress-bar models and three grids. BuildReport overrides the base
 * hook; it loads the data log into the shared _dataLog field and returns early if none is
 * available. It then fills device details, battery and wear-time strings, volume and stimulus
 * models, and finally the memory-usage, sound-class and input-level grids. Each grid is a
 * collection of GridVector rows: the first row holds header cells and each later row describes one
 * memory. The grid helpers add rows to collections that BuildReport creates just before calling
 * them, so that order must be kept.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF.ViewModels;
using Zenrovio.Inspire.FittingViews.WPF.DataLogging;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data;
using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.DataLog
{
    /// <summary>
    /// Data log report page
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DataLogReportMainPageViewModel : DataLogReportViewModelBase, IDataLogMainPageViewModel
    {
        /// <summary>
        /// Injected volume control view model; it decides whether T2 volume data is used and is
        /// passed into the volume data objects.
        /// </summary>
        private VolumeControlViewModel _volumeControlViewModel;
        /// <summary>
        /// Injected wireless accessories view model; its enabled-accessory flags decide whether
        /// air-streamed time is shown.
        /// </summary>
        private WirelessConfigurationAccessoriesViewModel _wirelessAccessoriesViewModel;

        /// <summary>
        /// Backing fields for the bindable report parts; BuildReport replaces each collection with
        /// a new instance, so views receive a new reference on every build.
        /// </summary>
        private DataLogReportDeviceInformationViewModel _deviceInfo;
        private ObservableCollection<GridVector> _perMemoryUsage;
        private ObservableCollection<GridVector> _timeSpentPerSoundClass;
        private ObservableCollection<GridVector> _averageInputLevels;

        /// <summary>
        /// Input-level bands are fetched once per instance; their count sets how many value cells
        /// the all-memories input-level row gets and the length of the percentage array.
        /// </summary>
        private DataLoggingSummaryViewModel.FirmwareInputLevelMapping[] _firmwareInputLevelMappings =
            DataLoggingSummaryViewModel.GetFirmwareInputLevelMappings();

        /// <summary>
        /// Data log report page constructor
        /// </summary>
        /// <param name="context"></param>
        /// <param name="side"></param>
        /// <param name="volumeControlViewModel"></param>
        /// <param name="wirelessConfigurationAccessoriesViewModel"></param>
        [ImportingConstructor]
        public DataLogReportMainPageViewModel(
            IFittingViewModelContext context,
            Side side,
            VolumeControlViewModel volumeControlViewModel,
            WirelessConfigurationAccessoriesViewModel wirelessConfigurationAccessoriesViewModel) : base(context, side)
        {
            // Kept for CreateVolumeControlData, which needs the T2 flag and hands the view model
            // to the volume data it builds.
            _volumeControlViewModel = volumeControlViewModel;
            // Read only by IsAverageTimeStreamingSupported.
            _wirelessAccessoriesViewModel = wirelessConfigurationAccessoriesViewModel;
        }
        /// <summary>
        /// Side
        /// </summary>
        public Side Side => _side;
        /// <summary>
        /// View model of user's hearing aid device
        /// </summary>
        public DataLogReportDeviceInformationViewModel DeviceInformation
        {
            // Filled once per BuildReport with a new DataLogReportDeviceInformationViewModel;
            // stays null if no data log was found.
            get { return _deviceInfo; }
            // Assigned through SetProperty like the other report-part setters in this class.
            set { SetProperty(ref _deviceInfo, value); }
        }

        /// <summary>
        /// Displayed data log
        /// </summary>
        public string FullDataLog { get; private set; }
        /// <summary>
        /// Display time for last 4 batteries
        /// </summary>
        public string Last4Batteries { get; private set; }
        /// <summary>
        /// How long has the device been worn
        /// </summary>
        public string TimeWorn { get; private set; }
        /// <summary>
        /// Time spent streaming
        /// </summary>
        public string TimeStreaming { get; private set; }
        /// <summary>
        /// Volume where the user has been using the volume dial
        /// </summary>
        public IProgressBarViewModel UserVolume { get; private set; }
        /// <summary>
        ///Gets stimulus where user had spent their time
        /// </summary>
        public IProgressBarViewModel TinnitusLevel { get; private set; }
        /// <summary>
        /// Adjustments made on device
        /// </summary>
        public ObservableCollection<GridVector> PerMemoryUsage
        {
            // Row 0 is the header row; later rows are memories that have a data log memory.
            get { return _perMemoryUsage; }
            // BuildReport assigns an empty collection here before CreatePerMemoryUsageVectors adds
            // rows to it.
            set { SetProperty(ref _perMemoryUsage, value); }
        }
        /// <summary>
        /// Time in environments
        /// </summary>
        public ObservableCollection<GridVector> TimeSpentPerSoundClass
        {
            // Header row lists only supported sound environments; each memory row follows the same
            // column order.
            get { return _timeSpentPerSoundClass; }
            // Set to a fresh collection before CreateTimeSpentInSoundClassVectors fills it.
            set { SetProperty(ref _timeSpentPerSoundClass, value); }
        }
        /// <summary>
        /// Flag indicating tinnitus is supported
        /// </summary>
        public bool TinnitusMeasurementExists
        {
            // False when CreateStimulusData returned null (feature absent or no all-memories data)
            // or when TinnitusLevel holds another IProgressBarViewModel type.
            get => (TinnitusLevel as UserStimulusData)?.IsTinnitusLevelControlDataLogEnabled ?? false;
        }
        /// <summary>
        /// Input levels where the user was measured
        /// </summary>
        public ObservableCollection<GridVector> AverageInputLevels
        {
            // Holds exactly two rows after a build: the band headers and one all-memories row.
            get { return _averageInputLevels; }
            // Set to a fresh collection before CreateAverageInputLevelVectors fills it.
            set { SetProperty(ref _averageInputLevels, value); }
        }
        /// <summary>
        /// Type of volume control used 
        /// </summary>
        public DataLogVolumeControlType CurrentVolumeControlType => (UserVolume as UserVolumeData)?.CurrentVolumeControlType ?? default(DataLogVolumeControlType);
        /// <summary>
        /// Flag indicating battery life is supported in
        /// </summary>
        public bool IsBatteryLifeApplicable
        {
            // Recomputed on every read from the product family of this side's instrument.
            get
            {
                // Reads the family from the instrument definition's config of this side.
                var family = GetAudiologyInstrument(Side).Definition.AudiologyInstrumentConfig.ProductFamily;
                // Battery life applies only to families that are neither 2.4 GHz wireless nor
                // rechargeable; either flag alone hides it.
                return !family.Is2_4GhzWirelessProductFamily() && !family.IsRechargeableProductFamily();
            }
        }
        /// <summary>
        /// Builds the report
        /// </summary>
        protected override void BuildReport()
        {
            // With no data log, every report property keeps its previous value, null on a first
            // build; all later steps need _dataLog.
            if (TryGetDataLog(_fittingInstrument, out _dataLog) == false)
            {
                // Nothing below runs, so the grids are not recreated either.
                return;
            }

            // The same instrument object feeds the device info, formula lookup and matrix value
            // below.
            IAudiologyInstrument audiologyInstrument = _fittingInstrument.Instrument;
            // Supplies model, serial number, image and firmware text for the device block.
            InstrumentInfoViewModel instrumentInfo = InstrumentInfoViewModel.GetInstrumentInfo(audiologyInstrument, _side, true);

            // The return value of TryGetFittingFormula is not checked; FittingFormula takes
            // whatever Value the out parameter holds.
            LabelAndValue formulaInfo = new LabelAndValue();
            // The out argument replaces the instance created on the previous line.
            FittingReportViewModel.TryGetFittingFormula(audiologyInstrument, out formulaInfo);

            // Side, side name, device details and the date range are grouped into one object, so
            // the device block is replaced as a whole.
            DeviceInformation = new DataLogReportDeviceInformationViewModel
            {
                Side = _side,
                SideName = FittingReportUtils.GetSideName(_side),
                Model = instrumentInfo.ProductFamilyAndStyle,
                SerialNumber = instrumentInfo.SerialNumber,
                InstrumentImage = instrumentInfo.InstrumentImage,
                Firmware = instrumentInfo.FirmwareVersion,
                FittingFormula = formulaInfo.Value,
                Matrix = audiologyInstrument.Definition.AudiologyInstrumentConfig.Matrix.ToString(),
                DataLogDates = GetDataLoggingDateString()
            };

            // Battery life over the full log (TimePerBatteryComplete); the null-conditional leaves
            // FullDataLog null when the formatter returns null.
            FullDataLog = DataLoggingSummaryViewModel.GetFormattedMeasurementForBatteryLife(
                _dataLog,
                _dataLog.TimePerBatteryComplete,
                true,
                InspireStringEnums.InspireStringKeys._fitting_DataLogReport_BatteryLifeN)?.Formatted;
            // Same formatting and string key, but for TimePerBatteryRecent, the recent batteries
            // shown as Last4Batteries.
            Last4Batteries = DataLoggingSummaryViewModel.GetFormattedMeasurementForBatteryLife(
                _dataLog,
                _dataLog.TimePerBatteryRecent,
                true,
                InspireStringEnums.InspireStringKeys._fitting_DataLogReport_BatteryLifeN)?.Formatted;

            // Average daily wear time in hours, formatted from the data log.
            TimeWorn = CreateSingleSideAverageDailyUsage()?.Formatted;
            // Null when the log is not IDataLogV4 or streaming time is not supported for the
            // instrument.
            TimeStreaming = CreateSingleSideAverageDailyStreamingUsage()?.Formatted;

            // Null when no all-memories data log memory exists; CurrentVolumeControlType then
            // falls back to the enum default.
            UserVolume = CreateVolumeControlData();
            // Null unless the instrument has CbcStimulusUsage and a V3 all-memories memory exists.
            TinnitusLevel = CreateStimulusData();

            // Each grid collection must exist before its builder runs, because the builders add
            // rows to it.
            PerMemoryUsage = new ObservableCollection<GridVector>();
            // Adds the header row and then one row per memory with usage percentages and any
            // directionality columns.
            CreatePerMemoryUsageVectors();

            TimeSpentPerSoundClass = new ObservableCollection<GridVector>();
            // Uses and sets the shared environment mappings before adding rows.
            CreateTimeSpentInSoundClassVectors();

            AverageInputLevels = new ObservableCollection<GridVector>();
            // Adds the band header row and the single all-memories row.
            CreateAverageInputLevelVectors();
        }

        /// <summary>
        /// Gets flag indicating there was enough data measured in the data memory
        /// </summary>
        /// <param name="side">given side</param>
        protected bool GetWasEnoughDataMeasuredInCurrentMemoryType(Side side)
        {
            // Returns true for every side; the side argument is not read.
            bool enoughDataMeasuredInCurrentMemoryType = true;

            // Handed to DirectionalitySettings as a delegate in CreatePerMemoryUsageVectors.
            return enoughDataMeasuredInCurrentMemoryType;
        }

        /// <summary>
        /// Gets a descriptive string indicating the dates
        /// </summary>
        private string GetDataLoggingDateString()
        {
            // Null _dataLog yields a null date string rather than an exception.
            if (null == _dataLog)
            {
                return null;
            }
            // After the log was cleared during this session, a fixed translated text replaces the
            // date range.
            if (_fittingInstrument.DataLogSideManager.DataLogClearedThisSession)
            {
                // No start or end date is formatted in this case.
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogSinceInit);
            }
            // Only the end date has two sources, so only it is declared without a value here.
            string endDate;
            // Dates are converted to local time before short-date formatting, so the shown day
            // follows the machine's time zone.
            String startDate = _dataLog.StartDate.ToLocalTime().ToShortDateString();
            // DateTime.MinValue as the end date means the log has no end yet, shown as the
            // translated present-date text.
            if (_dataLog.EndDate == DateTime.MinValue)
            {
                // Translated text takes the place of an end date.
                endDate = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogMessages_PresentDate);
            }
            else
            {
                // A real end date is converted and formatted the same way as the start date.
                endDate = _dataLog.EndDate.ToLocalTime().ToShortDateString();
            }

            // Invariant culture affects only the joining pattern; each date is already formatted
            // in the current culture, for example "3/1/2024 - present".
            return String.Format(CultureInfo.InvariantCulture, "{0} - {1}", startDate, endDate);
        }

        /// <summary>
        /// Wraps average daily usage hours in a FormattedMeasurement holding both the numeric value
        /// and its formatted text.
        /// </summary>
        private FormattedMeasurement CreateSingleSideAverageDailyUsage()
        {
            // TotalHours is passed twice: as the stored measurement and as the value to format; 7
            // h 30 min gives 7.5.
            return new FormattedMeasurement(
                _dataLog.AverageDailyUsageInHoursPerDay.TotalHours,
                DataLoggingSummaryViewModel.GetFormattedDataLogString(
                    _dataLog,
                    _dataLog.AverageDailyUsageInHoursPerDay.TotalHours,
                    1,
                    true));
        }

        /// <summary>
        /// Returns null in two cases, which BuildReport turns into a null TimeStreaming.
        /// </summary>
        private FormattedMeasurement CreateSingleSideAverageDailyStreamingUsage()
        {
            // Streaming time only exists on V4 data logs; the pattern match also binds the typed
            // variable used below.
            if (!(_dataLog is IDataLogV4 dataLogV4))
            {
                // Older log versions do not reach the support check.
                return null;
            }

            // Even with a V4 log, the instrument must pass the streaming support rules.
            if (!IsAverageTimeStreamingSupported(_fittingInstrument.Instrument))
            {
                // Unsupported instruments get no streaming text.
                return null;
            }

            // Formatting is delegated, using the V4 average daily streaming value.
            return DataLoggingSummaryViewModel.GetFormattedMeasurementForAverageDailyStreamingUsage(
                dataLogV4,
                dataLogV4.AverageDailyStreamingUsageInHoursPerDay,
                true);
        }

        /// <summary>
        /// Decides whether streaming time is meaningful for the instrument, from its features,
        /// firmware and enabled accessories.
        /// </summary>
        private bool IsAverageTimeStreamingSupported(IAudiologyInstrument instrument)
        {
            // No instrument means no support.
            if (null == instrument)
            {
                // Returns before any definition access.
                return false;
            }

            // RCMStreaming alone is enough; firmware and accessories are not checked for it.
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.RCMStreaming))
            {
                // Short-circuits before the air streaming rules.
                return true;
            }

            // AirStreaming requires firmware V3_7 or newer and at least one of four accessory
            // types enabled; for example, V3_7 with only the remote mic enabled qualifies.
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AirStreaming) 
                && instrument.Definition.AudiologyInstrumentConfig.Firmware.IsGreaterThanOrEqualTo(Firmware.V3_7)
                && (_wirelessAccessoriesViewModel.IsAudioStreamingEnabled
                    || _wirelessAccessoriesViewModel.IsCPEDEnabled
                    || _wirelessAccessoriesViewModel.IsRemoteMicEnabled
                    || _wirelessAccessoriesViewModel.IsMiniMobileEnabled))
            {
                // All three air streaming conditions were met.
                return true;
            }

            // Neither streaming path applies.
            return false;
        }

        /// <summary>
        /// Builds the tinnitus stimulus model from the all-memories data log memory.
        /// </summary>
        private UserStimulusData CreateStimulusData()
        {
            // The comparison with true treats a null fitting instrument or instrument as
            // unsupported.
            if (_fittingInstrument?.Instrument?.Has(AudiologyFeature.CbcStimulusUsage) == true)
            {
                // Needs the V3 memory form; null when none exists.
                var dataLogMemory = GetDataLogMemoryV3(_fittingInstrument, MemoryType.AllMemories);
                // With no V3 data there is no stimulus model at all.
                if (dataLogMemory != null)
                {
                    // The model is created for this fitting instrument and then loaded from the
                    // memory data.
                    var stim = new UserStimulusData(_fittingInstrument);
                    stim.Refresh(dataLogMemory);
                    // Returned as IProgressBarViewModel through TinnitusLevel.
                    return stim;
                }
            }

            // Null makes TinnitusMeasurementExists false.
            return null;
        }

        /// <summary>
        /// Picks the volume data model for the all-memories log and loads it.
        /// </summary>
        private UserVolumeData CreateVolumeControlData()
        {
            // All-memories data is the source for the whole-log volume view.
            var datamem = GetDataLogMemory(_fittingInstrument, MemoryType.AllMemories);
            // Without it, no volume model is built.
            if (datamem != null)
            {
                UserVolumeData volData;
                // The analog-with-T2 variant needs three conditions: T2 enabled, an analog rotary
                // volume control on the device, and no support for the named circuit feature.
                if (_volumeControlViewModel.IsT2Enabled && 
                    _fittingInstrument.Instrument.UserControlManager.DeviceHasAnalogRotaryVolumeControl &&
                    !_fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.BlackBerryCircuit))
                {
                    // Variant for T2 combined with an analog rotary dial.
                    volData = new AnalogWithT2UserVolumeData(_fittingInstrument, _volumeControlViewModel);
                }
                else
                {
                    // Default variant for every other device.
                    volData = new UserVolumeData(_fittingInstrument, _volumeControlViewModel);
                }
                // Refresh loads the data log values into whichever variant was chosen.
                volData.Refresh(datamem);
                // Stored in UserVolume; CurrentVolumeControlType reads from it.
                return volData;
            }

            // A null result makes CurrentVolumeControlType fall back to the enum default.
            return null;
        }

        /// <summary>
        /// Builds the memory usage grid: header row, then rows with environment name, average input
        /// level, usage percent and optional directionality columns.
        /// </summary>
        private void CreatePerMemoryUsageVectors()
        {
            // If any memory of this side has either directionality adjustment, three extra columns
            // are added to the header and to every row, so widths match.
            var hasPairedDirectionality = GetAudiologyInstrument(Side).Memories.Any(mem =>
                mem.Adjustments.ContainsKey("Directionality") ||
                mem.Adjustments.ContainsKey("DirectionalityPlus"));

            // Header cells are translated labels marked IsHeader.
            var memoryHeaderVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_Environment),
                IsHeader = true
            };
            var actionsHeaderVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_AdjustmentLabel1),
                IsHeader = true
            };
            var percentAdjustmentHeaderVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_AdjustmentLabel2),
                IsHeader = true
            };
            var omniHeaderVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_AdjustmentLabel3),
                IsHeader = true
            };
            var directionalHeaderVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_AdjustmentLabel4),
                IsHeader = true
            };
            var pairedDirectionalityHeaderVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_AdjustmentLabel5),
                IsHeader = true
            };
            // The base header has three columns; the directionality columns are appended only when
            // needed.
            var gridVector = new GridVector
            {
                Values = new System.Collections.Generic.List<GridVectorItem>
                {
                    memoryHeaderVectorItem,
                    actionsHeaderVectorItem,
                    percentAdjustmentHeaderVectorItem
                }
            };

            // Must use the same flag as the row loop so header and rows have the same column
            // count.
            if (hasPairedDirectionality)
            {
                gridVector.Values.Add(omniHeaderVectorItem);
                gridVector.Values.Add(directionalHeaderVectorItem);
                gridVector.Values.Add(pairedDirectionalityHeaderVectorItem);
            }

            // Header row goes in first so it stays at index 0.
            PerMemoryUsage.Add(gridVector);

            //correct rounding
            Dictionary<int, FormattedMeasurement> correctedDataLogDataOfMemories = new Dictionary<int, FormattedMeasurement>();

            // Despite its name, this holds the sum of rounded per-memory percentages, compared
            // with 100 below.
            int summaryPercentageAccumulatedError = 0;
            // First pass: round each memory's usage fraction to a whole percent, keyed by
            // MemoryIndex; Dictionary.Add throws if two base memories share an index.
            foreach (var currentIMemory in _fittingInstrument.Instrument.BaseMemories)
            {
                // Fractions are scaled by 100 and rounded away from zero; 0.125 gives 12.5, which
                // becomes 13.
                int wholeNumPercentage = Convert.ToInt32(Math.Round(_dataLog.MemoryPercentage[DataLogHelper.GetMemoryType(currentIMemory.MemoryIndex)] * 100, MidpointRounding.AwayFromZero));
                // Running total used to spot rounding drift.
                summaryPercentageAccumulatedError += wholeNumPercentage;

                // Rounded value stored per memory index for the display pass.
                correctedDataLogDataOfMemories.Add(currentIMemory.MemoryIndex, new FormattedMeasurement(wholeNumPercentage));
            }

            // Correction runs only when the total is off but not zero; for example 0.333, 0.333
            // and 0.334 round to 33 each and sum to 99.
            if (summaryPercentageAccumulatedError != 100 && summaryPercentageAccumulatedError != 0)
            {
                // Receives the accumulated total and adjusts the stored per-memory percentages.
                DataLoggingSummaryViewModel.CorrectPercentageRounding(correctedDataLogDataOfMemories, summaryPercentageAccumulatedError);
            }

            // Second pass builds the display rows; the percentages were already corrected over all
            // base memories.
            foreach (var memory in _fittingInstrument.Instrument.BaseMemories)
            {
                // Maps the instrument memory index to its data log memory type.
                MemoryType dataLoggingMemoryType = GetDataLogMemoryType(memory.MemoryIndex);
                var dataLogMemory = GetDataLogMemory(_fittingInstrument, dataLoggingMemoryType);
                // Memories without data log data get no row, though their percentage was counted
                // in the first pass.
                if (dataLogMemory == null)
                {
                    // Skipping keeps only memories with data in the grid.
                    continue;
                }
                // Controls whether the omni and directional cells show values or not-applicable
                // text.
                var enoughDataMeasured = GetWasEnoughDataMeasuredInMemory(dataLoggingMemoryType);

                // Row layout: name, average input level, percentage, then optional directionality
                // cells.
                var environmentVector = new GridVector();
                environmentVector.Values.Add(new GridVectorItem
                {
                    Value = GetEnvironmentName(memory),
                    IsHeader = true
                });
                // Average input level text, or not-applicable text when too little data was
                // measured.
                environmentVector.Values.Add(new GridVectorItem
                {
                    Value = FormatMeasurement(dataLogMemory.AverageInputLevel, dataLoggingMemoryType)
                });

                //environment percentage
                var gridVectorItem = new GridVectorItem();
                // The corrected-percentage dictionary is keyed by this index.
                int memoryExistsAt = memory.MemoryIndex;
                // A zero total means no usage was logged anywhere, so every percentage cell shows
                // not-applicable text.
                if (summaryPercentageAccumulatedError != 0)
                {
                    // A telephone memory whose rounded percent is 0 but whose raw fraction is
                    // above 0 (for example 0.004, which gives 0.4) shows the not-measured text
                    // instead of 0.
                    if (memory.MemoryEnvironment.IsTelephoneMemoryEnvironment()
                            && correctedDataLogDataOfMemories[memoryExistsAt].Measurement == 0 && _dataLog.MemoryPercentage[DataLogHelper.GetMemoryType(memoryExistsAt)] > 0)
                    {
                        // The translated text is followed by a percent sign, as the format string
                        // is the same.
                        gridVectorItem.Value = string.Format(CultureInfo.CurrentCulture, "{0}%", UITranslator.GetString( InspireStringEnums.InspireStringKeys._fitting_DataLogMemories_NotMeasured));
                    }
                    else
                    {
                        // Truncation drops any fraction left on the corrected value before the
                        // percent sign is added.
                        gridVectorItem.Value = string.Format(CultureInfo.CurrentCulture, "{0}%", Math.Truncate(correctedDataLogDataOfMemories[memoryExistsAt].Measurement));
                    }
                }
                else
                {
                    // Shown when the total was zero.
                    gridVectorItem.Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_NotApplicable);
                }
                environmentVector.Values.Add(gridVectorItem);

                // adjustments
                if (hasPairedDirectionality)
                {
                    // Both cells are set in either branch below before they are added.
                    GridVectorItem omniPercentageGridVectorItem;
                    GridVectorItem directionalPercentageGridVectorItem;

                    // Real omni and directional values are shown only when enough data was
                    // measured for this memory.
                    if (enoughDataMeasured)
                    {
                        // Raw directionality data for this memory from the data log.
                        var directionalitySettings = dataLogMemory.GetDirectionalitySettings(_fittingInstrument.Instrument, memory.MemoryIndex);
                        // The method group is passed as the check callback; it returns true for
                        // every side.
                        DirectionalitySettings settings = new DirectionalitySettings(Side, directionalitySettings.Omni, directionalitySettings.Directional, GetWasEnoughDataMeasuredInCurrentMemoryType);

                        omniPercentageGridVectorItem = new GridVectorItem
                        {
                            Value = settings.FormattedOmniPercent
                        };
                        directionalPercentageGridVectorItem = new GridVectorItem
                        {
                            Value = settings.FormattedDirectionalPercent
                        };
                    }
                    else
                    {
                        // Not enough data: both cells show not-applicable text.
                        omniPercentageGridVectorItem = new GridVectorItem
                        {
                            Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_NotApplicable)
                        };
                        directionalPercentageGridVectorItem = new GridVectorItem
                        {
                            Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_NotApplicable)
                        };
                    }

                    // Omni then directional, matching the header order.
                    environmentVector.Values.Add(omniPercentageGridVectorItem);
                    environmentVector.Values.Add(directionalPercentageGridVectorItem);

                    // The paired directionality column shows the memory's adjustment text when
                    // supported.
                    var pairedDirectionalityGridVectorItem = new GridVectorItem();
                    // Needs directional data log support and a non-null "Directionality"
                    // adjustment on this memory.
                    if (_fittingInstrument.DataLogSideManager.IsDirectionalDataLogSupported == true &&
                        _fittingInstrument.Instrument.GetMemory(memory.MemoryIndex).Adjustments["Directionality"] != null)
                    {
                        // Uses the adjustment's own PerformanceString as the cell text.
                        pairedDirectionalityGridVectorItem.Value = _fittingInstrument.Instrument.GetMemory(memory.MemoryIndex).Adjustments["Directionality"].PerformanceString;
                    }
                    else
                    {
                        //display not applicable too
                        pairedDirectionalityGridVectorItem.Value = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys._Shared_NotApplicable);
                    }

                    // Added last, matching the header's final column.
                    environmentVector.Values.Add(pairedDirectionalityGridVectorItem);
                }

                // The row is added only after all its cells are built.
                PerMemoryUsage.Add(environmentVector);
            }
        }

        /// <summary>
        /// Rounds an input level to whole dB and inserts it into the translated SPL format, or
        /// returns not-applicable text.
        /// </summary>
        private string FormatMeasurement(double measurement, MemoryType type)
        {
            // Too little data in this memory type gives not-applicable text instead of a number.
            if (!GetWasEnoughDataMeasuredInMemory(type))
            {
                return UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_NotApplicable);
            }

            // Convert.ToInt32 on a double rounds to the nearest integer with ties to even: 64.5
            // becomes 64, 65.5 becomes 66.
            return string.Format(
                CultureInfo.CurrentCulture,
                UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_DecibelsOfSPL),
                Convert.ToInt32(measurement));
        }

        /// <summary>
        /// Builds the sound-class grid: one column per supported environment and one row per memory
        /// with a data log.
        /// </summary>
        private void CreateTimeSpentInSoundClassVectors()
        {
            // Stores the mappings in a shared field, since both loops below and the per-memory
            // rows use it.
            _featureEnvironmentMappings =
                DataLoggingEnvironmentalDetectionViewModel.CreateFeatureEnvironmentMappings(_fittingInstrument);

            // Environments the instrument supports; used to filter columns in the header and in
            // each row.
            var supportedEnvironments = GetSupportedEnvironmentTypes(_fittingInstrument);

            var memoryHeaderVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_Environment),
                IsHeader = true
            };

            // A header row with the label column, followed by the supported environment names.
            GridVector gridVector = new GridVector();

            gridVector.Values.Add(memoryHeaderVectorItem);

            // Header filtering must match the row filtering below, or cells would fall under the
            // wrong column.
            foreach (var mapping in _featureEnvironmentMappings)
            {
                if (!supportedEnvironments.Contains(mapping.GetEnvironmentTypeToUse(_fittingInstrument)))
                {
                    continue;
                }

                // Environment display names come from each mapping for this instrument.
                gridVector.Values.Add(new GridVectorItem { Value = mapping.GetName(_fittingInstrument), IsHeader = true });
            }

            // Header row added first.
            TimeSpentPerSoundClass.Add(gridVector);
            
            // One row per base memory with data log data.
            foreach (var memory in _fittingInstrument.Instrument.BaseMemories)
            {
                MemoryType dataLoggingMemoryType = GetDataLogMemoryType(memory.MemoryIndex);
                var dataLogMemory = GetDataLogMemory(_fittingInstrument, dataLoggingMemoryType);
                // Memories without data get no row.
                if (dataLogMemory == null)
                {
                    continue;
                }

                GetWasEnoughDataMeasuredInMemory(dataLoggingMemoryType);
                var environmentVector = new GridVector();

                environmentVector.Values.Add(new GridVectorItem
                {
                    Value = GetEnvironmentName(memory),
                    IsHeader = true
                });

                // Percentages for this memory, limited to supported environments.
                var environmentPercentages = CreateEnvironmentPercentages(_fittingInstrument, dataLoggingMemoryType, supportedEnvironments);

                // Same iteration order and filter as the header, so each cell lines up with its
                // column.
                foreach (var mapping in _featureEnvironmentMappings)
                {
                    EnvironmentType environment = mapping.GetEnvironmentTypeToUse(_fittingInstrument);

                    if (!supportedEnvironments.Contains(environment))
                    {
                        continue;
                    }

                    // A value without a number becomes not-applicable text; 42 becomes "42%".
                    var percentage = environmentPercentages.GetPercentage(environment);
                    string percentageText = percentage.HasValue
                        ? string.Format(CultureInfo.CurrentCulture, "{0}%", percentage)
                        : UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_NotApplicable);

                    // With UnifiedSilence support, the special listening environment always shows
                    // not-applicable text, replacing any percentage.
                    if (environment == EnvironmentType.SpecialListeningEnvironment &&
                        _fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.UnifiedSilence))
                    {
                        percentageText = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_NotApplicable);
                    }

                    // Converts the log memory type back to a memory index for the per-mapping
                    // support check.
                    int memoryExistsAt = DataLogHelper.GetMemoryIndex(dataLoggingMemoryType);
                    // A mapping unsupported in this memory also shows not-applicable text.
                    if (!mapping.IsSupported(_fittingInstrument, memoryExistsAt))
                    {
                        percentageText = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_NotApplicable);
                    }

                    // Exactly one cell per supported mapping is added, keeping the row as wide as
                    // the header.
                    environmentVector.Values.Add(new GridVectorItem { Value = percentageText });
                }

                // Row added after all of its cells.
                TimeSpentPerSoundClass.Add(environmentVector);
            }
        }

        /// <summary>
        /// Builds the input-level grid: a fixed header of seven bands plus label, and one
        /// all-memories row.
        /// </summary>
        private void CreateAverageInputLevelVectors()
        {
            // First header cell labels the memory column; the next seven name the input ranges
            // from quiet to extremely noisy, then previous readings.
            var gridHeaderVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_Memory),
                IsHeader = true
            };
            var quietVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_QuietInputRange),
                IsHeader = true
            };
            var lightNoiseVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_LightNoiseRange),
                IsHeader = true
            };

            var moderateNoiseVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_ModerateNoiseRange),
                IsHeader = true
            };

            var noisyVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_NoisyRange),
                IsHeader = true
            };

            var veryNoisyVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_VeryNoisyRange),
                IsHeader = true
            };

            var extremelyNoisyVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_ExtremelyNoisyRange),
                IsHeader = true
            };

            var previousReadingsVectorItem = new GridVectorItem
            {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_PreviousReadings),
                IsHeader = true
            };

            // The header order must match the order of the band mappings used for the value cells.
            var gridVector = new GridVector
            {
                Values = new System.Collections.Generic.List<GridVectorItem>
                {
                    gridHeaderVectorItem,
                    quietVectorItem,
                    lightNoiseVectorItem,
                    moderateNoiseVectorItem,
                    noisyVectorItem,
                    veryNoisyVectorItem,
                    extremelyNoisyVectorItem,
                    previousReadingsVectorItem
                }
            };

            // Header row at index 0.
            AverageInputLevels.Add(gridVector);

            // Only the all-memories row is built; individual memories get no input-level rows.
            GridVector allMemoriesVector = new GridVector();
            allMemoriesVector.Values.Add(new GridVectorItem {
                Value = UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_AllMemories),
                IsHeader = true
            });

            // Both the enough-data check and the percentages use the all-memories type.
            MemoryType memoryType = MemoryType.AllMemories;
            // Too little data makes every cell show not-applicable text, even when percentages
            // exist.
            bool enoughDataMeasuredInMemory = GetWasEnoughDataMeasuredInMemory(memoryType);
            // Empty array when no data log memory exists.
            int[] firmwareInputLevelPercentages = CalculateInputLevelPercentages(memoryType);
            // One cell per band mapping, whatever length the percentage array has.
            for (int i = 0; i < _firmwareInputLevelMappings.Length; i++)
            {
                // A null result for index i shows not-applicable text.
                int? percentage = DataLogHelper.GetPercentValue(firmwareInputLevelPercentages, i);
                // A value needs both enough data and a percentage; 17 becomes "17%".
                var displayValue = enoughDataMeasuredInMemory && percentage.HasValue
                    ? string.Format(CultureInfo.CurrentCulture, "{0}%", percentage)
                    : UITranslator.GetString(InspireStringEnums.InspireStringKeys._fitting_DataLogReport_NotApplicable);

                allMemoriesVector.Values.Add(new GridVectorItem { Value = displayValue });
            }
            // Added after all band cells.
            AverageInputLevels.Add(allMemoriesVector);
        }

        /// <summary>
        /// Sums rounded firmware input-level fractions into each band and fixes rounding drift so
        /// the bands add up to 100.
        /// </summary>
        private int[] CalculateInputLevelPercentages(MemoryType memoryType)
        {
            IDataLogMemoryV1 memory = GetDataLogMemory(_fittingInstrument, memoryType);
            if (memory == null)
            {
                // An empty array tells the caller there is no data; the length does not match the
                // mappings.
                return new int[0];
            }

            // One slot per band mapping.
            int[] calculatedPercentages = new int[_firmwareInputLevelMappings.Length];
            int total = 0;

            for (int i = 0; i < _firmwareInputLevelMappings.Length; i++)
            {
                // Explicit reset before summing, though a new int array already holds zeros.
                calculatedPercentages[i] = 0;

                // A band can combine several firmware levels; each is rounded on its own and then
                // summed.
                foreach (FirmwareInputLevel level in _firmwareInputLevelMappings[i].CombinedLevels)
                {
                    // Fractions are scaled by 100 and rounded away from zero; 0.125 and 0.124 give
                    // 13 and 12, a band total of 25.
                    calculatedPercentages[i] += Convert.ToInt32(Math.Round(memory.FirmwareInputLevelPercentage[level] * 100, MidpointRounding.AwayFromZero));
                }

                // Total over all bands, compared with 100 below.
                total += calculatedPercentages[i];
            }

            // if summery Percentage was not 0 and accumulated error != 100- correct rounding data in list
            if (total != 100 && total != 0)
            {
                // Works on the array itself; for example bands of 33, 33 and 33 total 99 and get
                // adjusted. This helper is a different one from the per-memory correction above.
                DataLogHelper.CorrectPercentageRounding(calculatedPercentages);
            }

            // The caller reads values by band index through DataLogHelper.GetPercentValue.
            return calculatedPercentages;
        }
    }
}
