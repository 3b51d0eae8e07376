/*
 * Builds the per-side data behind the printed fitting report. RefreshFittingReportInstrument calls
 * GetFittingReportInstrument, which reads the instrument for the side in `_side` and fills a new
 * FittingReportInstrument with identity fields, audiogram grids, configuration rows, indicators,
 * accessories, user controls, adaptive and streaming feature lists and, on request, one channel
 * table per memory. Many values come from other view models supplied through MEF; SetActive and
 * SetInactive switch those view models on and off together with this one. Channel values come
 * either from each adjustment's own performance value or from model curves sampled at band or
 * channel frequencies. Most configuration rows come from Try methods that return false to leave a
 * row out, and rows choose how they are drawn through the TrueTemplateName, FalseTemplateName and
 * StringTemplateName values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Fitting.Reports;
using Zenrovio.Hia.Fitting.Reports.Schemas;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Controls.General.WPF.ViewModels;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.FittingLogicCore.AcousticPlumbing;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;
using Zenrovio.Inspire.FittingViews.WPF.AcousticOptions;
using Zenrovio.Inspire.FittingViews.WPF.AutoAcclimatization;
using Zenrovio.Inspire.FittingViews.WPF.DAISettings;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning;
using Zenrovio.Inspire.FittingViews.WPF.FineTuning.TablesView;
using Zenrovio.Inspire.FittingViews.WPF.FrequencyTranslation;
using Zenrovio.Inspire.FittingViews.WPF.Indicators;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories;
using Zenrovio.Inspire.FittingViews.WPF.UserControls;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.Accordion.ConfigurationSection;
using Zenrovio.Inspire.FittingViews.WPF.UserControls.ReportControl;
using Zenrovio.Inspire.FittingViews.WPF.WirelessConfiguration;
using Zenrovio.Shared.Controls.WPF;
using Zenrovio.Inspire.Framework.UserPreferencesLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport
{
    /// <summary>
    /// Exported as non-shared, so every MEF import of this view model gets a new instance with its
    /// own side value and its own list of dependent view models.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FittingReportViewModel : BinauralFittingViewModel
    {
        /// <summary>
        /// Supplies the accessory switch view models that GetAccessories reads, and is passed to
        /// the streaming accessory feature factory.
        /// </summary>
        private readonly WirelessConfigurationAccessoriesViewModel accessoriesViewModel;
        /// <summary>
        /// Source of the composite indicators; when it has none, GetIndicators falls back to
        /// reading tone adjustments directly from the instrument.
        /// </summary>
        private readonly IndicatorsViewModel indicatorsViewModel;
        /// <summary>
        /// Shared by the memory, spatial hearing, comfort class and directionality feature
        /// factories in both feature sections.
        /// </summary>
        private readonly AcousticAnalyzerViewModel acousticAnalyzerViewModel;
        /// <summary>
        /// Passed only to the DAI feature factory in the streaming section.
        /// </summary>
        private readonly DAISettingsViewModel daiSettingsViewModel;
        /// <summary>
        /// The side this report describes. It selects the instrument from Instruments, the side
        /// context in GetChannelData and the audiogram and adjustment data for that side.
        /// </summary>
        private readonly Side _side;
        /// <summary>
        /// Read in the volume range rows for reserve gain, step size and attenuation limit options.
        /// </summary>
        private readonly VolumeControlViewModel volumeControlViewModel;
        /// <summary>
        /// Passed only to the frequency lowering feature factory.
        /// </summary>
        private readonly FrequencyTranslationViewModel frequencyTranslationViewModel;
        /// <summary>
        /// Provides the experience manager option whose display text fills the manual
        /// experience-level row.
        /// </summary>
        private readonly AutoAcclimatizationViewModel autoAcclimatizationViewModel;
        /// <summary>
        /// Its model is returned unchanged as the report's user controls section.
        /// </summary>
        private readonly UserControlsReportControlViewModel userControlsReportControlViewModel;
        /// <summary>
        /// Provides the OCL Plus adjustment context read by TryGetOCLPlus.
        /// </summary>
        private readonly FineTuningViewModel fineTuningViewModel;
        /// <summary>
        /// Built in the constructor and extended by the SoundManagerViewModel setter. SetActive and
        /// SetInactive walk it in list order.
        /// </summary>
        private readonly IList<ViewModelBase> externalViewModels;
        /// <summary>
        /// These names serve three roles: keys into channel.Adjustments, ids of the
        /// single-compression rows, and ids returned by GetChannelAdjustmentElementId for the
        /// matching dual-compression rows, so both paths label a given row the same way.
        /// </summary>
        private const string ChannelSpecificValueNameAverage = "GAverage";
        private const string ChannelSpecificValueNameLoud = "GLoud";
        private const string ChannelSpecificValueNameMaxOutput = "MaxOutput";
        private const string ChannelSpecificValueNameSoft = "GSoft";
        /// <summary>
        /// Backing field for the imported Sound Manager view model. It stays null until MEF sets
        /// the property, and GetAdaptiveFeatures passes whatever it holds to the Sound Manager
        /// factories.
        /// </summary>
        private SoundManagerViewModel _soundManagerViewModel;

        /// <summary>
        /// MEF calls this constructor first and sets the imported property afterwards. Every view
        /// model argument that is stored in a field is also placed in the dependent list, which
        /// must exist before the property import runs.
        /// </summary>
        [ImportingConstructor]
        public FittingReportViewModel(IFittingViewModelContext context,
            WirelessConfigurationAccessoriesViewModel accessoriesViewModel,
            IndicatorsViewModel indicatorsViewModel,
            AcousticAnalyzerViewModel acousticAnalyzerViewModel,
            DAISettingsViewModel daiSettingsViewModel,
            Side side,
            ConfigurationPanelViewModel configurationPanelViewModel,
            VolumeControlViewModel volumeControlViewModel,
            FrequencyTranslationViewModel frequencyTranslationViewModel,
            AutoAcclimatizationViewModel autoAcclimatizationViewModel,
            UserControlsReportControlViewModel userControlsReportControlViewModel,
            FineTuningViewModel fineTuningViewModel)
            : base(context)
        {
            this.accessoriesViewModel = accessoriesViewModel;
            this.indicatorsViewModel = indicatorsViewModel;
            this.acousticAnalyzerViewModel = acousticAnalyzerViewModel;
            this.daiSettingsViewModel = daiSettingsViewModel;
            // The side is a plain value, not a view model, so it is stored but kept out of the
            // list built below.
            _side = side;
            this.volumeControlViewModel = volumeControlViewModel;
            this.frequencyTranslationViewModel = frequencyTranslationViewModel;
            this.autoAcclimatizationViewModel = autoAcclimatizationViewModel;
            this.userControlsReportControlViewModel = userControlsReportControlViewModel;
            this.fineTuningViewModel = fineTuningViewModel;
            // These view models follow this report's active state. See SetActive and SetInactive.
            externalViewModels = new List<ViewModelBase>
            {
                this.accessoriesViewModel,
                this.indicatorsViewModel,
                this.acousticAnalyzerViewModel,
                this.daiSettingsViewModel,
                this.volumeControlViewModel,
                this.frequencyTranslationViewModel,
                this.autoAcclimatizationViewModel,
                this.userControlsReportControlViewModel,
                this.fineTuningViewModel
            };
        }

        /// <summary>
        /// The MEF property import is set after the constructor runs. The setter therefore appends
        /// to the list the constructor already created, so Sound Manager is activated and
        /// deactivated with the others.
        /// </summary>
        [Import]
        private SoundManagerViewModel SoundManagerViewModel
        {
            // Returns null until MEF has set the import.
            get { return _soundManagerViewModel; }
            set
            {
                // Stored before the null test, so the getter reflects the imported value even when
                // it is null.
                _soundManagerViewModel = value;
                // Only a non-null import is appended, so this setter never puts a null entry in
                // the dependent list. Setting the property more than once appends each non-null
                // value again.
                if (_soundManagerViewModel != null)
                {
                    externalViewModels.Add(_soundManagerViewModel);
                }
            }
        }

        /// <summary>
        /// The base is activated first, then each dependent view model, so the report reads live
        /// data from them.
        /// </summary>
        protected override void SetActive()
        {
            // The base call runs before the loop, so the base class is active by the time the
            // first dependent view model is switched on.
            base.SetActive();

            // The order is the constructor's nine view models, then Sound Manager if it was
            // imported.
            foreach (ViewModelBase vm in externalViewModels)
            {
                vm.IsActive = true;
            }
        }

        /// <summary>
        /// Mirrors SetActive: the base is deactivated first, then each dependent view model in the
        /// same list order.
        /// </summary>
        protected override void SetInactive()
        {
            base.SetInactive();

            foreach (ViewModelBase vm in externalViewModels)
            {
                vm.IsActive = false;
            }
        }

        /// <summary>
        /// Channel tables are optional. Without them, ChannelSpecificValues and its text stay unset
        /// on the new instance.
        /// </summary>
        public void RefreshFittingReportInstrument(bool includeChannelSpecificValues)
        {
            // A new report instance replaces the property value each time. Anyone holding the
            // previous instance keeps its old values, and the flag decides whether the channel
            // tables are built at all.
            FittingReportInstrument = GetFittingReportInstrument(includeChannelSpecificValues);
        }

        /// <summary>
        /// Looked up from the base class's Instruments on every read, so it always reflects the
        /// instrument currently stored for `_side`.
        /// </summary>
        public FittingInstrument FittingInstrument
        {
            get { return Instruments.GetValue(_side); }
        }

        /// <summary>
        /// Holds null until first set. RefreshFittingReportInstrument is the only code here that
        /// assigns it.
        /// </summary>
        public FittingReportInstrument FittingReportInstrument { get; set; }

        /// <summary>
        /// These template names are assigned to LabelAndValue.TemplateName. The true and false
        /// names mark on and off states, and the string name marks a row whose Value text is meant
        /// to be shown, such as the T2 code.
        /// </summary>
        public static readonly string FalseTemplateName = "falseTemplate";

        public static readonly string TrueTemplateName = "trueTemplate";

        public static readonly string StringTemplateName = "stringTemplate";

        /// <summary>
        /// This dash, when used in the report, will be displayed for a blank value.
        /// </summary>
        public static readonly string DisabledText = "---";

        /// <summary>
        /// Reads the instrument once and calls one builder per report section. Each builder reads
        /// the instrument or the dependent view models on its own; only the two note flags at the
        /// end depend on sections already filled.
        /// </summary>
        private FittingReportInstrument GetFittingReportInstrument(bool includeChannelSpecificValues)
        {
            // Read once into a local so every section below works on the same instrument object,
            // even if the Instruments value changed during the build.
            FittingInstrument fi = FittingInstrument;
            IAudiologyInstrument instrument = fi.Instrument;
            // Model, serial number, image and firmware come from the instrument info view model
            // for this side.
            InstrumentInfoViewModel instrumentInfoViewModel = InstrumentInfoViewModel.GetInstrumentInfo(instrument, _side, true);

            // Each initializer line calls an independent builder. Audiograms must be filled here
            // because IsAudiogramNoteShown scans them after the initializer.
            FittingReportInstrument fittingReportInstrument = new FittingReportInstrument
            {
                Side = _side,
                SideName = FittingReportUtils.GetSideName(_side),
                Model = instrumentInfoViewModel.ProductFamilyAndStyle,
                SerialNumber = instrumentInfoViewModel.SerialNumber,
                InstrumentImage = instrumentInfoViewModel.InstrumentImage,
                Firmware = instrumentInfoViewModel.FirmwareVersionLabeled,
                Audiograms = GetAudiogramData(instrument),
                Configurations = GetConfigurationData(fi, volumeControlViewModel, autoAcclimatizationViewModel, fineTuningViewModel),
                Indicators = GetIndicators(instrument),
                Accessories = GetAccessories(instrument),
                UserControls = GetUserControls(userControlsReportControlViewModel),
                AdaptiveFeatures = GetAdaptiveFeatures(),
                StreamingFeatures = GetStreamingFeatures(),
                SupportsParisBluetoothAccessories = instrument.Has(AudiologyFeature.ModularStreaming)
            };

            // The display text describes only the channel tables, so it is set only alongside
            // them.
            if (includeChannelSpecificValues)
            {
                fittingReportInstrument.ChannelSpecificValues = GetChannelSpecificValues(instrument);
                fittingReportInstrument.ChannelSpecificValuesDisplayValuesText = GetDisplayValuesText(instrument);
            }

            // Must run after Audiograms is filled, since it scans those vectors.
            fittingReportInstrument.ShowAudiogramNote = IsAudiogramNoteShown(fittingReportInstrument);
            // This flag does not depend on the channel tables, so it is computed whether or not
            // they were requested.
            fittingReportInstrument.ShowNaturalEarNote = IsNaturalEarEnabledInAnyMemory(instrument);

            return fittingReportInstrument;
        }

        /// <summary>
        /// Passes the user controls view model's model straight through as the report section.
        /// </summary>
        private static UserControlsReportControlModel GetUserControls(UserControlsReportControlViewModel userControlsReportControlViewModel)
        {
            return userControlsReportControlViewModel.Model;
        }

        private static bool IsAudiogramNoteShown(FittingReportInstrument fittingReportInstrument)
        {
            // The audiogram note is shown when any non-header cell contains "*". Header cells hold
            // frequency labels and titles and are skipped so that they never trigger the note.
            return fittingReportInstrument.Audiograms.Any(
                vector => vector.Values.Any(
                    vectorItem => 
                        !vectorItem.IsHeader 
                        && vectorItem.Value != null
                        && vectorItem.Value.Contains("*")));
        }

        /// <summary>
        /// Any stops at the first memory whose NaturalEarEnabled adjustment sits at position 1. An
        /// instrument with no memories gives false.
        /// </summary>
        private static bool IsNaturalEarEnabledInAnyMemory(IAudiologyInstrument ai)
        {
            // A memory without a "NaturalEarEnabled" adjustment casts to null, and the
            // null-conditional makes the comparison false. Only position 1 counts as enabled.
            return ai.Memories.Any(mem => ((IPositionAdjustment)mem.Adjustments["NaturalEarEnabled"])?.Position == 1);
        }

        /// <summary>
        /// Produces the sentence printed with the channel tables. The translated template receives
        /// the view description as argument 0 and the input type as argument 1.
        /// </summary>
        private string GetDisplayValuesText(IAudiologyInstrument instrument)
        {
            string inputType;
            string displayValuesInfo;
            // FiveCC mode describes the instrument's own stimulus and view. Every other mode is
            // described as aided with OSPL input.
            if (instrument.Model.PrintMode == PrintMode.FiveCC)
            {
                // In FiveCC mode the stimulus comes from the instrument model, so the text can say
                // SPL or OSPL depending on the current setting.
                inputType = GetInputTypeString(instrument.Model.InputStimulus);
                displayValuesInfo = GetDisplayValuesTextOldStyle(instrument);
            }
            else
            {
                inputType = GetInputTypeString(InputStimulus.OSPL);
                // Print modes other than FiveCC use the aided description directly, without the
                // coupler and view checks made in GetDisplayValuesTextOldStyle.
                displayValuesInfo = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_AidedResponseDisplayValuesText);
            }

            // Formatted with the current culture because the result is display text only.
            string displayValuesText = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_AllValuesAreAtXInputStimulus), displayValuesInfo, inputType);
            return displayValuesText;
        }

        /// <summary>
        /// Picks the response description for FiveCC mode from three settings: the coupler first,
        /// then the view mode, and for non-aided views on other couplers the RECD type.
        /// </summary>
        private string GetDisplayValuesTextOldStyle(IAudiologyInstrument instrument)
        {
            // Starts empty. With the hearing-aid coupler and a view mode other than Aided or
            // Simulated, no case matches and the description stays blank.
            string realEarTypeString = string.Empty;

            // With the hearing-aid coupler, the view mode alone chooses between the aided and
            // simulated real-ear wording.
            if (instrument.Model.Coupler == Coupler.Hearing_Aid)
            {
                switch (instrument.Model.ViewMode)
                {
                    case ViewMode.Aided:
                        realEarTypeString = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_AidedResponseDisplayValuesText);
                        break;
                    case ViewMode.Simulated:
                        realEarTypeString = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_SimulatedRealEarResponseDisplayValuesText);
                        break;
                }
            }
            else
            {
                // For any other coupler, the Aided view uses the unaided-SPL string from the
                // audiology translator rather than the UI translator.
                if(instrument.Model.ViewMode == ViewMode.Aided)
                {
                    realEarTypeString = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_UnAidedSPLDisplayValuesText);
                }
                else
                {
                    // The RECD type is first mapped to a real-ear mode, and that mode decides
                    // between measured and estimated wording.
                    RealEarMode realEarMode = Corrections.GetRealEarMode(instrument.Model.CurrentRECDType);
                    // Measured RECD, by ear or coupler, reads as measured. Every other mode reads
                    // as estimated.
                    if (realEarMode == RealEarMode.Ear || realEarMode == RealEarMode.Coupler)
                    {
                        realEarTypeString = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_MeasuredRealEarResponseDisplayValuesText);
                    }
                    else
                    {
                        realEarTypeString = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_EstimatedRealEarResponseDisplayValuesText);
                    }
                }
            }

            return realEarTypeString;
        }

        /// <summary>
        /// Maps a stimulus to its translated label. Only SPL and OSPL have a label.
        /// </summary>
        private string GetInputTypeString(InputStimulus inputStimulus)
        {
            switch (inputStimulus)
            {
                case InputStimulus.SPL:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_InputStimulus_SPL);
                case InputStimulus.OSPL:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_InputStimulus_OSPL);
                // Unknown stimuli give an empty string, leaving the input type blank in the
                // formatted text.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// One ChannelData table per memory, in the order ai.Memories returns them. Disabled
        /// memories still get a table, holding only their title vector.
        /// </summary>
        private List<ChannelData> GetChannelSpecificValues(IAudiologyInstrument ai)
        {
            return ai.Memories.Select(memory => GetChannelData(memory, ai)).ToList();
        }

        /// <summary>
        /// If the adjustment is supported by the instrument, return it's performance value.
        /// If the adjustment is NOT supported by the instrument (e.g. Faraday), then just return the model curve.
        /// </summary>
        /// <param name="adjustment">The adjustment.</param>
        /// <param name="matchingModelCurve">If the adjustment is not supported by the instrument (e.g. Faraday), then just return the model curve.</param>
        /// <returns>the adjustment's performance value or the model curve value</returns>
        private static double GetSafeBandAdjustmentPerformanceValue(HIABandAdjustment adjustment, Curve matchingModelCurve)
        {
            // A null adjustment throws. This includes one that failed an as-cast in the row
            // builders, so a wrong adjustment type stops the report instead of printing a blank
            // cell.
            if (adjustment != null)
            {
                // Instruments with receiver- and vent-sensitive adjustments report the
                // adjustment's own performance value. Otherwise the value comes from the model
                // curve, so a curve is then required.
                if (adjustment.ParentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReceiverVentSensitiveAdjustments))
                {
                    return adjustment.PerformanceValue;
                }

                if (matchingModelCurve == null)
                {
                    // The curve is only checked on the model-curve path. Instruments that report
                    // the adjustment's own value accept a null curve.
                    throw new ArgumentNullException("matchingModelCurve", "matchingModelCurve could not be null!");
                }

                // The model curve is sampled at the band's frequency and rounded half away from
                // zero. For example, 12.5 becomes 13 and -12.5 becomes -13. This keeps printed
                // gains whole decibels.
                return System.Math.Round(matchingModelCurve.InterpolateToFrequency(adjustment.Frequency), 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                throw new ArgumentNullException("adjustment", "Adjustment could not be null!");
            }
        }

        /// <summary>
        /// If the adjustment is supported by the instrument, return it's performance value.
        /// If the adjustment is NOT supported by the instrument (e.g. Faraday), then just return the model curve.
        /// </summary>
        /// <param name="adjustment">The adjustment.</param>
        /// <param name="matchingModelCurve">If the adjustment is not supported by the instrument (e.g. Faraday), then just return the model curve.</param>
        /// <returns>the adjustment's performance value or the model curve value</returns>
        private static double GetSafeChannelAdjustmentPerformanceValue(HIAChannelAdjustmentBase adjustment, Curve matchingModelCurve)
        {
            // Same rules as the band version, but the instrument is reached through the channel,
            // its memory and then the instrument.
            if (adjustment != null)
            {
                if (adjustment.ParentChannel.ParentMemory.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReceiverVentSensitiveAdjustments))
                {
                    return adjustment.PerformanceValue;
                }

                if (matchingModelCurve == null)
                {
                    throw new ArgumentNullException("matchingModelCurve", "matchingModelCurve could not be null!");
                }

                // Channels use their model center frequency when sampling the curve, not a band
                // frequency.
                return System.Math.Round(matchingModelCurve.InterpolateToFrequency(adjustment.ParentChannel.ModelCenterFrequency), 0, MidpointRounding.AwayFromZero);
            }
            else
            {
                throw new ArgumentNullException("adjustment", "Adjustment could not be null!");
            }
        }

        /// <summary>
        /// Builds one memory's table. It works out the context and family flags, collects the rows
        /// through the static GetChannelSpecificValues, then GetMemoryTitleAndChannels adds the
        /// title and header vector in front of them.
        /// </summary>
        private ChannelData GetChannelData(IMemory memory, IAudiologyInstrument instrument)
        {
            MemoryInfoElement memoryInfo = new MemoryInfoElement
            {
                memoryName = GetChannelSpecificValuesMemoryName(memory)
            };

            // Decides whether a kneepoint row is appended after the other rows.
            bool supportsKneepoint = memory.SupportsKneepoint();
            // The explicit cast throws InvalidCastException if the session's fitting controller is
            // not a Controller of FittingModel.
            var controller = (Controller<FittingModel>)AppController.Instance.SessionController.FittingController;
            FittingModel fittingModel = controller.Model;
            // The null test comes first, so && never reads IsValidContext or the instrument of a
            // missing context. A valid context still fails when its instrument belongs to the
            // TeslaBased group.
            bool isRightSideContextValid = fittingModel.RightContext != null && fittingModel.RightContext.IsValidContext && fittingModel.RightContext.Instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup != ProductFamilyGroup.TeslaBased;
            bool isLeftSideContextValid = fittingModel.LeftContext != null && fittingModel.LeftContext.IsValidContext && fittingModel.LeftContext.Instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup != ProductFamilyGroup.TeslaBased;
            // Right instruments read the left context and left instruments the right. Tesla
            // contexts never count as valid.
            bool isTheOtherSideContextValid = instrument.Side == Side.Right ? isLeftSideContextValid : isRightSideContextValid;

            // Falls back to Aided when this side's context is missing or invalid.
            var viewMode = ViewMode.Aided;
            // The view mode is read for this view model's `_side`, while the other-side flag above
            // is chosen from instrument.Side.
            SideContext sideContext = controller.Model.GetSideContext(_side);
            if (sideContext != null && sideContext.IsValidContext)
            {
                viewMode = sideContext.FittingDataManager.ViewMode;
            }

            // These flags steer the row set. The TeslaBased or Faraday flag is passed as isRoxo
            // and skips the overall row, the Opal 2 flag suppresses the kneepoint row, and the
            // Hercules or Opal 1 flag switches the kneepoint source to the LowThreshold
            // adjustment.
            bool isTeslaOrFaraday = instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.TeslaBased || instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Faraday;
            bool isOpalTwo = instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Tatra1
                              && instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsOpalTwoProductFamily();
            bool isTatraTopazOrOpalOne = instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Hercules 
                         || (instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup == ProductFamilyGroup.Tatra1
                             && instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsOpalOneProductFamily());
                
            // The other-side flag is passed as useDefaults and the view mode as defaultViewMode.
            // Together they decide in GetModelCurves whether output or gain curves are used.
            List<ChannelsAdjustmentElement> channelSpecificValues = GetChannelSpecificValues(memory, instrument, supportsKneepoint, isTheOtherSideContextValid, viewMode, isTeslaOrFaraday, isOpalTwo, isTatraTopazOrOpalOne);
            // Stored as an array on the memory info, where GetMemoryTitleAndChannels reads each
            // row's name and cells.
            memoryInfo.channelsInfo = channelSpecificValues.ToArray();

            return GetMemoryTitleAndChannels(memoryInfo, instrument);
        }

        private string GetChannelSpecificValuesMemoryName(IMemory memory)
        {
            // Auto-streaming memories show only the environment name. Others are numbered from 1,
            // for example index 0 prints "1 - <environment>".
            return memory.IsAutoStreamingMemory ? memory.CurrentEnvironmentName : $"{memory.MemoryIndex + 1} - {memory.CurrentEnvironmentName}";
        }

        /// <summary>
        /// Creates the fine-tuning input-level models for the memory. In Manikin or FiveCC print
        /// mode it then refreshes them from newly built model curves, so the report shows values
        /// for those settings.
        /// </summary>
        private static IEnumerable<InputLevelModel> GetChannelInformationFromFineTuningViewModel(IAudiologyInstrument instrument, IMemory memory)
        {
            // Kept as one list, so the refresh calls below update the same models that the method
            // returns.
            IList<InputLevelModel> inputLevels = DualCompressionFittingViewModel.CreateInputLevelModelsForMemory(memory, memory.IsMusicMECOMemory()).AsList();
            // Manikin mode uses gain against the hearing-aid coupler with OSPL input, and output
            // against the acoustic manikin with SPL input. Other print modes that are neither
            // Manikin nor FiveCC keep the unrefreshed models.
            if (instrument.Model.PrintMode == PrintMode.Manikin)
            {
                Coupler currentCoupler;
                InputStimulus currentInputStimulus;
                MainstayModelCurves gainOver90Dbspl;
                MainstayModelCurves outputOver90Dbspl;
                // The coupler and stimulus locals are set for the gain curves and then overwritten
                // for the output curves, so each curve object is built with its own pair of
                // settings.
                currentCoupler = Coupler.Hearing_Aid;
                currentInputStimulus = InputStimulus.OSPL;
                gainOver90Dbspl = new ModelGainCurves(instrument, memory.MemoryIndex, currentInputStimulus, currentCoupler);
                currentCoupler = Coupler.Acoustic_Manikin;
                currentInputStimulus = InputStimulus.SPL;
                outputOver90Dbspl = new ModelOutputCurves(instrument, memory.MemoryIndex, currentInputStimulus, currentCoupler);

                // The refresh takes the gain curve first and the output curve second. The FiveCC
                // branch passes its own pair in the same positions.
                DualCompressionFittingViewModel.RefreshInputLevelModels(instrument, memory, inputLevels,
                                                                        gainOver90Dbspl, outputOver90Dbspl);
            }
            else if (instrument.Model.PrintMode == PrintMode.FiveCC)
            {
                // FiveCC uses the instrument model's current coupler and stimulus for both curves,
                // unlike the fixed pairs of the Manikin branch.
                Coupler currentCoupler = instrument.Model.Coupler;
                var currentInputStimulus = instrument.Model.InputStimulus;
                // In FiveCC mode, Aided view prints gain and any other view prints output, always
                // in the instrument's own coupler and stimulus.
                MainstayModelCurves outputCurve = instrument.Model.ViewMode == ViewMode.Aided
                                           ? new ModelGainCurves(instrument, memory.MemoryIndex, currentInputStimulus, currentCoupler) as MainstayModelCurves
                                           : new ModelOutputCurves(instrument, memory.MemoryIndex, currentInputStimulus, currentCoupler);
                // The second curve is always an output curve, even when the first is a gain curve
                // in Aided view.
                MainstayModelCurves mpoCurve = new ModelOutputCurves(instrument, memory.MemoryIndex, currentInputStimulus,
                    currentCoupler);

                DualCompressionFittingViewModel.RefreshInputLevelModels(instrument, memory, inputLevels, outputCurve, mpoCurve);
            }

            // Returned whether or not a refresh ran. Print modes that are neither Manikin nor
            // FiveCC return the models exactly as created.
            return inputLevels;
        }

        /// <summary>
        /// Builds the rows for one memory. It reads four input levels, prepares model curves, adds
        /// either dual- or single-compression rows, and then adds the kneepoint row when allowed.
        /// </summary>
        private static List<ChannelsAdjustmentElement> GetChannelSpecificValues(IMemory memory, IAudiologyInstrument instrument, bool supportsKneepoint, bool useDefaults, ViewMode defaultViewMode, bool isRoxo, bool isOpalTwo, bool isTopazOrOpalOne)
        {
            var channelInformation = new List<ChannelsAdjustmentElement>();
            // Disabled memories contribute no rows. Their table then holds only the title vector.
            if (!memory.Enabled)
            {
                return channelInformation;
            }

            // The levels are read per memory. Soft, average and loud fill the dB placeholders in
            // row names and, together with HeadRoom, key the curve dictionary.
            int softInputLevel = instrument.Model.GetInputLevelFromEnum(Zenrovio.Hia.Audiology.InputLevel.Soft, memory.MemoryIndex);
            int averageInputLevel = instrument.Model.GetInputLevelFromEnum(Zenrovio.Hia.Audiology.InputLevel.Average, memory.MemoryIndex);
            int loudInputLevel = instrument.Model.GetInputLevelFromEnum(Zenrovio.Hia.Audiology.InputLevel.Loud, memory.MemoryIndex);
            // The HeadRoom level is used for the maximum-output row and its curve.
            int maxInputLevel = instrument.Model.GetInputLevelFromEnum(Zenrovio.Hia.Audiology.InputLevel.HeadRoom, memory.MemoryIndex);

            // The four levels become the dictionary keys, so the row builders below look up curves
            // with the same level values.
            Dictionary<int, Curve> modelCurves = GetModelCurves(memory, instrument, useDefaults, defaultViewMode, softInputLevel, averageInputLevel, loudInputLevel, maxInputLevel);

            // Dual-compression instruments take their rows from the fine-tuning input-level models
            // instead of from per-channel adjustments.
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DualCompression))
            {
                channelInformation.AddRange(GetChannelsInfoForDualCompression(instrument, memory, softInputLevel, averageInputLevel, loudInputLevel, maxInputLevel));
            }
            else
            {
                // isRoxo here carries the TeslaBased-or-Faraday flag computed in GetChannelData.
                channelInformation.AddRange(GetChannelsInfoForSingleCompression(instrument, memory, isRoxo, softInputLevel, averageInputLevel, loudInputLevel, maxInputLevel, modelCurves));
            }

            // The kneepoint row is appended last and never for Opal 2.
            if (supportsKneepoint && !isOpalTwo)
            {
                ChannelsAdjustmentElement kneepointAdjustment = GetKneepointAdjustment(memory, isTopazOrOpalOne);
                channelInformation.Add(kneepointAdjustment);
            }

            return channelInformation;
        }

        /// <summary>
        /// Turns each fine-tuning input-level model into one row. Its cells copy the model cell's
        /// frequency and value as current-culture text, in the model's cell order.
        /// </summary>
        private static IEnumerable<ChannelsAdjustmentElement> GetChannelsInfoForDualCompression(IAudiologyInstrument instrument, IMemory memory, int softInputLevel, int averageInputLevel, int loudInputLevel, int maxInputLevel)
        {
            // The row id and name both come from the model's CurveInputLevel. The input levels
            // passed in only fill the name templates.
            return  GetChannelInformationFromFineTuningViewModel(instrument, memory).Select(
                            (inputLevel) =>
                            {
                                // These cells carry a Frequency, which GetTitleAndFrequencies
                                // parses from the first row to build the column headers for the
                                // frequency-labelled families.
                                IEnumerable<SimpleInfoCell> channelAdjustment = inputLevel.Cells.Select(cell => new SimpleInfoCell
                                {
                                    Frequency = cell.Frequency.ToString(CultureInfo.CurrentCulture),
                                    Value = cell.Value.ToString(CultureInfo.CurrentCulture)
                                });

                                var channelsInfoForLevel = new ChannelsAdjustmentElement
                                {
                                    id = GetChannelAdjustmentElementId(inputLevel),
                                    name = GetChannelAdjustmentElementName(inputLevel, softInputLevel, averageInputLevel, loudInputLevel, maxInputLevel),
                                    channelAdjustment = channelAdjustment.ToArray()
                                };

                                return channelsInfoForLevel;
                            }).AsList<ChannelsAdjustmentElement>();
        }

        private static IEnumerable<ChannelsAdjustmentElement> GetChannelsInfoForSingleCompression(IAudiologyInstrument instrument, IMemory memory, bool isRoxo, int softInputLevel, int averageInputLevel, int loudInputLevel, int maxInputLevel, IDictionary<int, Curve> modelCurves)
        {
            // The row order here is the order printed: loud, overall, soft, average, compression
            // ratio, then maximum output.
            var channelInformation = new List<ChannelsAdjustmentElement>()
            {
                GetLoudAdjustment(memory, loudInputLevel, modelCurves)
            };

            // Roxo instruments skip the overall band row.
            if (!isRoxo)
            {
                ChannelsAdjustmentElement overallAdjustment = GetOverallAdjustment(memory, averageInputLevel, modelCurves);
                channelInformation.Add(overallAdjustment);
            }

            // Soft gain is always added, after the loud and optional overall rows.
            ChannelsAdjustmentElement softAdjustment = GetSoftAdjustment(memory, softInputLevel, modelCurves);
            channelInformation.Add(softAdjustment);

            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DualCompression))
            {
                ChannelsAdjustmentElement averageAdjustment = GetAverageAdjustment(memory, averageInputLevel, modelCurves);
                channelInformation.Add(averageAdjustment);
            }

            // The compression ratio row reads each channel's ratio directly and does not need the
            // model curves.
            ChannelsAdjustmentElement crAdjustment = GetSingleCompressionRatioAdjustment(memory, instrument);
            channelInformation.Add(crAdjustment);

            // Maximum output is sampled from the HeadRoom curve and is always the last row of this
            // list.
            ChannelsAdjustmentElement mpoAdjustment = GetMaxOutputAdjustment(memory, modelCurves, maxInputLevel);
            channelInformation.Add(mpoAdjustment);
            return channelInformation;
        }

        /// <summary>
        /// Builds the printed row label from CurveInputLevel. For gain rows the level's dB value
        /// fills the translated template; for example, an average level of 65 puts 65 into the
        /// GAverage template.
        /// </summary>
        private static string GetChannelAdjustmentElementName(InputLevelModel inputLevel, int softInputLevel, int averageInputLevel, int loudInputLevel, int maxInputLevel)
        {
            switch (inputLevel.CurveInputLevel)
            {
                case CurveInputLevel.Medium:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_GAverage), averageInputLevel);

                case CurveInputLevel.Loud:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_GLoud), loudInputLevel);

                case CurveInputLevel.Mpo:
                    return GetMpoChannelSpecificValueLabel();

                case CurveInputLevel.Soft:
                    return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_GSoft), softInputLevel);

                case CurveInputLevel.None:
                    // Unknown input levels are compression-ratio rows, split into moderate and
                    // soft by the IsCr1 flag.
                    return IsModerateCompressionRatio(inputLevel) 
                               ? UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_ModerateCompressionRatio) 
                               : UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_SoftCompressionRatio);

                // Any other input level gives an empty row label.
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Shared by both compression paths, so the maximum-output row has the same label either
        /// way.
        /// </summary>
        private static string GetMpoChannelSpecificValueLabel()
        {
            return UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_MaximumOutput);
        }

        /// <summary>
        /// IsCr1 only counts when the level is None. A row with a named input level is never
        /// treated as a moderate ratio.
        /// </summary>
        private static bool IsModerateCompressionRatio(InputLevelModel inputLevel)
        {
            return inputLevel.CurveInputLevel == CurveInputLevel.None && inputLevel.IsCr1;
        }

        /// <summary>
        /// Maps CurveInputLevel to the row id. Gain and output rows reuse the constant names used
        /// by the single-compression rows, and the two compression-ratio kinds get their own fixed
        /// ids.
        /// </summary>
        private static string GetChannelAdjustmentElementId(InputLevelModel inputLevel)
        {
            switch (inputLevel.CurveInputLevel)
            {
                case CurveInputLevel.Medium:
                    return ChannelSpecificValueNameAverage;

                case CurveInputLevel.Loud:
                    return ChannelSpecificValueNameLoud;

                case CurveInputLevel.Mpo:
                    return ChannelSpecificValueNameMaxOutput;

                case CurveInputLevel.Soft:
                    return ChannelSpecificValueNameSoft;

                case CurveInputLevel.None:
                    return IsModerateCompressionRatio(inputLevel) ? "CompressionRatioModerate" : "CompressionRatioSoft";

                default:
                    return string.Empty;
            }
        }

        private static Dictionary<int, Curve> GetModelCurves(IMemory memory, IAudiologyInstrument instrument, bool useDefaults, ViewMode defaultViewMode, int softInputLevel, int averageInputLevel, int loudInputLevel, int maxInputLevel)
        {
            // The curves are keyed by input level in decibels. If two levels are equal, the
            // collection initializer throws on the duplicate key.
            var curves = new Dictionary<int, Curve>
            {
                {softInputLevel, instrument.Model.GetInputResolutionCurve()},
                {averageInputLevel, instrument.Model.GetInputResolutionCurve()},
                {loudInputLevel, instrument.Model.GetInputResolutionCurve()},
                {maxInputLevel, instrument.Model.GetInputResolutionCurve()}
            };

            // Model curves are only needed when performance values are not read from the
            // adjustments, matching GetSafe...PerformanceValue.
            if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReceiverVentSensitiveAdjustments))
            {
                // The HeadRoom curve always receives acoustic output, whatever the view mode,
                // because it backs the maximum-output row.
                instrument.Model.GetAcousticOutput(memory.MemoryIndex, ModelConsumerType.Fitting_Report, maxInputLevel, curves[maxInputLevel]);
                // Output curves are used only when the other side's context is valid and the view
                // mode is Simulated. Otherwise gain curves are used.
                if (useDefaults && defaultViewMode == ViewMode.Simulated)
                {
                    instrument.Model.GetAcousticOutput(memory.MemoryIndex, ModelConsumerType.Fitting_Report, softInputLevel, curves[softInputLevel]);
                    instrument.Model.GetAcousticOutput(memory.MemoryIndex, ModelConsumerType.Fitting_Report, averageInputLevel, curves[averageInputLevel]);
                    instrument.Model.GetAcousticOutput(memory.MemoryIndex, ModelConsumerType.Fitting_Report, loudInputLevel, curves[loudInputLevel]);
                }
                else
                {
                    instrument.Model.GetAcousticGain(memory.MemoryIndex, ModelConsumerType.Fitting_Report, softInputLevel, curves[softInputLevel]);
                    instrument.Model.GetAcousticGain(memory.MemoryIndex, ModelConsumerType.Fitting_Report, averageInputLevel, curves[averageInputLevel]);
                    instrument.Model.GetAcousticGain(memory.MemoryIndex, ModelConsumerType.Fitting_Report, loudInputLevel, curves[loudInputLevel]);
                }
            }

            return curves;
        }

        /// <summary>
        /// Overall band-gain row with one cell per band of the memory. Every cell is sampled from
        /// the average-level curve, or read from the band adjustment when the instrument supports
        /// that.
        /// </summary>
        private static ChannelsAdjustmentElement GetOverallAdjustment(IMemory memory, int averageInputLevel, IDictionary<int, Curve> modelCurves)
        {
            // ID and Frequency use the invariant culture, matching the invariant parse in
            // GetTitleAndFrequencies. Value uses the current culture because it is only displayed.
            IEnumerable<SimpleInfoCell> channelAdjustment = memory.Bands.Select((band) => new SimpleInfoCell
            {
                ID = band.DisplayFrequency.ToString(CultureInfo.InvariantCulture),
                Frequency = string.Format(CultureInfo.InvariantCulture, "{0}", band.DisplayFrequency),
                Value = string.Format(CultureInfo.CurrentCulture, "{0}", GetSafeBandAdjustmentPerformanceValue(band.Adjustment as HIABandAdjustment, modelCurves[averageInputLevel]))
            });

            // The id is the translated overall string, not one of the fixed constant names.
            return new ChannelsAdjustmentElement
            {
                id = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_MECO_Overall),
                name = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_GOverall), averageInputLevel),
                channelAdjustment = channelAdjustment.ToArray()
            };
        }

        /// <summary>
        /// Maximum-output row with one cell per channel. Each cell uses the MaxOutput adjustment's
        /// value or the HeadRoom curve sampled at the channel's model center frequency.
        /// </summary>
        private static ChannelsAdjustmentElement GetMaxOutputAdjustment(IMemory memory, IDictionary<int, Curve> modelCurves, int maxInputLevel)
        {
            IEnumerable<SimpleInfoCell> channelAdjustment = memory.Channels.Select((channel) => new SimpleInfoCell
            {
                ID = string.Format(CultureInfo.InvariantCulture, "{0}", channel.ChannelIndex),
                Value = string.Format(CultureInfo.CurrentCulture, "{0}", GetSafeChannelAdjustmentPerformanceValue(channel.Adjustments[ChannelSpecificValueNameMaxOutput] as HIAChannelAdjustmentBase, modelCurves[maxInputLevel])),
                Frequency = string.Format(CultureInfo.InvariantCulture, "{0}", channel.ModelCenterFrequency)
            });

            return new ChannelsAdjustmentElement
            {
                id = ChannelSpecificValueNameMaxOutput,
                name = GetMpoChannelSpecificValueLabel(),
                channelAdjustment = channelAdjustment.ToArray()
            };
        }

        /// <summary>
        /// Compression-ratio row with one cell per channel. The "n1" format gives one decimal
        /// place, so a ratio of 2 prints as 2.0 in a culture that uses a point.
        /// </summary>
        private static ChannelsAdjustmentElement GetSingleCompressionRatioAdjustment(IMemory memory, IAudiologyInstrument instrument)
        {
            IEnumerable<SimpleInfoCell> channelAdjustment = memory.Channels.Select((channel) => new SimpleInfoCell
            {
                ID = GetChannelId(channel),
                Value = channel.CompressionRatio.ToString("n1", CultureInfo.CurrentCulture),
                Frequency = string.Format(CultureInfo.InvariantCulture, "{0}", channel.ModelCenterFrequency)
            });

            return new ChannelsAdjustmentElement
            {
                id = "CR",
                name = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_SingleCompressionRatio),
                channelAdjustment = channelAdjustment.ToArray(),
            };
        }

        /// <summary>
        /// The channel index as invariant text. Used as the cell ID in the compression-ratio row.
        /// </summary>
        private static string GetChannelId(IChannel channel)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}", channel.ChannelIndex);
        }

        /// <summary>
        /// Kneepoint row with one cell per channel. Its cells carry only ID and Value, and because
        /// this row is always appended last it never supplies the column headers.
        /// </summary>
        private static ChannelsAdjustmentElement GetKneepointAdjustment(IMemory memory, bool isTopazOrOpalOne)
        {
            IEnumerable<SimpleInfoCell> channelAdjustment = memory.Channels.Select((channel) =>
            {
                var simpleInfoCell = new SimpleInfoCell
                {
                    ID = string.Format(CultureInfo.InvariantCulture, "{0}", channel.ChannelIndex)
                };

                if (isTopazOrOpalOne)
                {
                    // Topaz and Opal 1 print the raw low-threshold value. Others print the
                    // compression threshold performance number. Both are formatted "##0", so 45.6
                    // prints as 46.
                    simpleInfoCell.Value = channel.Adjustments["LowThreshold"].Value.ToString("##0", CultureInfo.CurrentCulture);
                }
                else
                {
                    // Families outside the Hercules and Opal 1 group use the channel's compression
                    // threshold performance number instead of the LowThreshold adjustment.
                    simpleInfoCell.Value = channel.CompressionThresholdPerformanceNumber.ToString("##0", CultureInfo.CurrentCulture);
                }

                return simpleInfoCell;
            });

            return new ChannelsAdjustmentElement
            {
                id = "Kneepoint",
                name = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_Kneepoint),
                channelAdjustment = channelAdjustment.ToArray()
            };
        }

        /// <summary>
        /// Loud-gain row with one cell per channel, from the GLoud adjustment or the loud-level
        /// curve at each channel's model center frequency. It is always the first row, so its cell
        /// count and frequencies set the table headers.
        /// </summary>
        private static ChannelsAdjustmentElement GetLoudAdjustment(IMemory memory, int loudInputLevel, IDictionary<int, Curve> modelCurves)
        {
            IEnumerable<SimpleInfoCell> channelAdjustment = memory.Channels.Select((channel) => new SimpleInfoCell
            {
                ID = string.Format(CultureInfo.InvariantCulture, "{0}", channel.ChannelIndex),
                Value = string.Format(CultureInfo.CurrentCulture, "{0}", GetSafeChannelAdjustmentPerformanceValue(channel.Adjustments[ChannelSpecificValueNameLoud] as HIAChannelAdjustmentBase, modelCurves[loudInputLevel])),
                Frequency = string.Format(CultureInfo.InvariantCulture, "{0}", channel.ModelCenterFrequency)
            });

            return new ChannelsAdjustmentElement
            {
                id = ChannelSpecificValueNameLoud,
                name = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_GLoud), loudInputLevel),
                channelAdjustment = channelAdjustment.ToArray()
            };
        }

        /// <summary>
        /// Same shape as the loud row, using the GAverage adjustment and the average-level curve.
        /// </summary>
        private static ChannelsAdjustmentElement GetAverageAdjustment(IMemory memory, int averageInputLevel, IDictionary<int, Curve> modelCurves)
        {
            IEnumerable<SimpleInfoCell> channelAdjustment = memory.Channels.Select((channel) => new SimpleInfoCell
            {
                ID = string.Format(CultureInfo.InvariantCulture, "{0}", channel.ChannelIndex),
                Value = string.Format(CultureInfo.CurrentCulture, "{0}", GetSafeChannelAdjustmentPerformanceValue(channel.Adjustments[ChannelSpecificValueNameAverage] as HIAChannelAdjustmentBase, modelCurves[averageInputLevel])),
                Frequency = string.Format(CultureInfo.InvariantCulture, "{0}", channel.ModelCenterFrequency)
            });

            return new ChannelsAdjustmentElement
            {
                id = ChannelSpecificValueNameAverage,
                name = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_GAverage), averageInputLevel),
                channelAdjustment = channelAdjustment.ToArray()
            };
        }

        /// <summary>
        /// Same shape as the loud row, using the GSoft adjustment and the soft-level curve.
        /// </summary>
        private static ChannelsAdjustmentElement GetSoftAdjustment(IMemory memory, int softInputLevel, IDictionary<int, Curve> modelCurves)
        {
            IEnumerable<SimpleInfoCell> channelAdjustment = memory.Channels.Select((channel) => new SimpleInfoCell
            {
                ID = string.Format(CultureInfo.InvariantCulture, "{0}", channel.ChannelIndex),
                Value = string.Format(CultureInfo.CurrentCulture, "{0}", GetSafeChannelAdjustmentPerformanceValue(channel.Adjustments[ChannelSpecificValueNameSoft] as HIAChannelAdjustmentBase, modelCurves[softInputLevel])),
                Frequency = string.Format(CultureInfo.InvariantCulture, "{0}", channel.ModelCenterFrequency)
            });

            return new ChannelsAdjustmentElement
            {
                id = ChannelSpecificValueNameSoft,
                name = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_GSoft), softInputLevel),
                channelAdjustment = channelAdjustment.ToArray()
            };
        }

        /// <summary>
        /// Turns the memory info into grid vectors. The header vector comes first, then one vector
        /// per row holding the row name followed by its cell values.
        /// </summary>
        private static ChannelData GetMemoryTitleAndChannels(MemoryInfoElement memoryInfo, IAudiologyInstrument instrument)
        {
            GridVector memoryTitleAndFrequencies = GetTitleAndFrequencies(memoryInfo, instrument);
            var channelData = new ChannelData();
            // The header vector is added before the empty check, so every table holds at least one
            // vector.
            channelData.Values.Add(memoryTitleAndFrequencies);

            // A memory without channel rows still yields a table holding only its title vector.
            if (memoryInfo.channelsInfo == null || !memoryInfo.channelsInfo.Any())
            {
                return channelData;
            }

            channelData.Values.AddRange(memoryInfo.channelsInfo.Select((channelInfo) =>
            {
                SimpleInfoCell[] channelAdjustments = channelInfo.channelAdjustment;
                if (channelAdjustments == null || !channelAdjustments.Any())
                {
                    // An element without cells becomes an empty vector, which keeps the row count
                    // in step with the elements.
                    return new GridVector();
                }

                // The row name becomes the first item, under the memory-name header cell, so the
                // values that follow line up with the channel or frequency headers.
                var channelAdjustmentVector = new GridVector() { Values = {new GridVectorItem() { Value = channelInfo.name }}};

                // Only each cell's Value is copied into the grid. IDs and frequencies are not
                // printed in the rows.
                channelAdjustmentVector.Values.AddRange(channelAdjustments.Select((cell) => new GridVectorItem() { Value = cell.Value }));

                return channelAdjustmentVector;
            }));
            return channelData;
        }

        /// <summary>
        /// Gets the channel titles for the memory and the frequencies for the adjacent channel adjustments.
        /// </summary>
        private static GridVector GetTitleAndFrequencies(MemoryInfoElement memoryInfo, IAudiologyInstrument instrument)
        {
            // Holds the memory name followed by one header per column of the first row.
            GridVector titleAndFrequencies = new GridVector();

            // The memory name sits above the column of row names.
            titleAndFrequencies.Values.Add(new GridVectorItem() { IsHeader = true, Value = memoryInfo.memoryName });

            if (memoryInfo.channelsInfo == null || !memoryInfo.channelsInfo.Any())
            {
                return titleAndFrequencies;
            }

            // The first row alone sets how many header columns are created and, for the
            // frequency-labelled families, which frequencies they show.
            var adjustments = memoryInfo.channelsInfo.First().channelAdjustment;

            // Families other than Opal and Topaz label columns "Channel 1..n". Those families
            // label them by frequency from the first element's cells.
            if(!instrument.IsOpal() && !instrument.IsTopazTwo() && !instrument.IsTopazOne())
            {
                // frequency is the channel number
                for (int i = 0; i < adjustments.Count(); i++)
                {
                    // Example: a first row with three cells produces channel headers 1, 2 and 3
                    // from the translated template.
                    titleAndFrequencies.Values.Add(new GridVectorItem() { IsHeader = true, Value = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_ChannelNumberX), (i + 1)) });
                }
            }
            else
            {
                titleAndFrequencies.Values.AddRange(adjustments.Select((cell) =>
                {
                    string frequencyString = string.Empty;
                    int frequencyNumber;
                    // A frequency that does not parse as an integer gives an empty header cell
                    // instead of throwing.
                    if (Int32.TryParse(cell.Frequency, NumberStyles.Any, CultureInfo.InvariantCulture, out frequencyNumber))
                    {
                        // Example: a cell frequency of "1500" parses to 1500 and is turned into
                        // ".5" after "1", giving 1.5 kHz text.
                        frequencyString = GetFrequencyStringFromId(frequencyNumber);
                    }

                    return new GridVectorItem() { IsHeader = true, Value = frequencyString };
                }));
            }


            return titleAndFrequencies;
        }

        /// <summary>
        /// Builds the streaming section in a fixed factory order. Factories returning null are
        /// dropped, and unlike the adaptive section the remaining features are not padded.
        /// </summary>
        private List<FittingReportFeature> GetStreamingFeatures()
        {
            FittingInstrument fi = FittingInstrument;
            return new List<FittingReportFeature>
                       {
                           new MemoryFeatureFactory(fi.Instrument, acousticAnalyzerViewModel, false).Create(),
                           new CrosFeatureFactory(fi.Instrument).Create(),
                           new FrequencyLoweringFeatureFactory(fi, frequencyTranslationViewModel).Create(),
                           new SpatialHearingFeatureFactory(fi.Side, acousticAnalyzerViewModel).Create(),
                           new TinnitusFeatureFactory(fi.Instrument).Create(),
                           new StreamingFeatureFactory(fi.Instrument, accessoriesViewModel).Create(),
                           new DaiFeatureFactory(fi.Instrument, daiSettingsViewModel).Create(),
                           new FeedbackCancellerFeatureFactory(fi.Instrument).Create()
                       }
                        .Where(x => x != null)
                        .ToList();
        }

        /// <summary>
        /// Builds the adaptive section: memories, Sound Manager or comfort classes, then
        /// directionality. After dropping nulls, every sub-feature's value list is padded to the
        /// same length.
        /// </summary>
        private List<FittingReportFeature> GetAdaptiveFeatures()
        {
            FittingInstrument fi = FittingInstrument;

            var features = new List<FittingReportFeature>
            {
                new MemoryFeatureFactory(fi.Instrument, acousticAnalyzerViewModel, true).Create()
            };

            // The null-conditional combined with == true treats a null instrument as lacking Sound
            // Manager support.
            bool isSoundManagerSupported = fi.Instrument?.Has(AudiologyFeature.SoundManager) == true;
            // With Sound Manager, the features come from its view model. Without it, comfort
            // classes come from the acoustic analyzer and may yield several entries.
            if (isSoundManagerSupported)
            {
                // Both factories receive the imported Sound Manager view model and this view
                // model's side.
                features.Add(new SoundManagerFeatureFactory(fi.Side, SoundManagerViewModel).Create());
                features.Add(new ComfortClassesFeatureFactory(fi.Side, SoundManagerViewModel).Create());
            }
            else
            {
                // CreateMany can add several comfort-class features, which is why AddRange is used
                // here.
                features.AddRange(new ComfortClassesFeatureFactory(fi.Side, acousticAnalyzerViewModel).CreateMany());
            }

            features.Add(new DirectionalityFeatureFactory(fi.Instrument, acousticAnalyzerViewModel).Create());
            // Factories may return null for unsupported features. They are dropped before padding,
            // which would otherwise dereference them.
            features = features.Where(x => x != null).ToList();
            PadFeatureLengths(features);
            return features;
        }

        /// <summary>
        /// Makes two passes over the features: the first finds the longest value list across all
        /// sub-features, and the second pads shorter lists in place.
        /// </summary>
        private void PadFeatureLengths(List<FittingReportFeature> features)
        {
            // Starts at zero, so an empty feature list or features without sub-features lead to no
            // padding at all.
            int count = 0;

            foreach (FittingReportFeature feature in features)
            {
                foreach (FittingReportSubFeature subFeature in feature.SubFeatures)
                {
                    // Finds the longest value list across all sub-features.
                    count = System.Math.Max(subFeature.Values.Count, count);
                }
            }

            foreach (FittingReportFeature feature in features)
            {
                foreach (FittingReportSubFeature subFeature in feature.SubFeatures)
                {
                    // Shorter sub-features are padded with the not-available string so that every
                    // row has the same column count. For example, lists of 3 and 5 become 5 and 5.
                    for (int i = subFeature.Values.Count; i < count; i++)
                    {
                        subFeature.Values.Add(new StringValue {Value = FittingReportFeatureFactory.NotAvailableStringValue});
                    }
                }
            }
        }

        /// <summary>
        /// True only when the global RF profile enables accessories, the instrument supports either
        /// accessories or mobile remote control, and it does not support fitting accessory slots.
        /// </summary>
        public bool IsWirelessAccessoriesSupported(IAudiologyInstrument instrument)
        {
            return RFProfileConfig.Default.AccessoriesEnabled
                && (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Accessories) || instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.MobileRemoteControl))
                && !instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FittingAccessorySlots);
        }

        /// <summary>
        /// Builds the accessory rows. Modular-streaming instruments list their paired accessories;
        /// other instruments get one row per accessory switch, marked with a true or false
        /// template.
        /// </summary>
        private List<LabelAndValue> GetAccessories(IAudiologyInstrument instrument)
        {
            // CROS transmitters get no accessory section at all. Null, as opposed to an empty
            // list, is returned here.
            if (instrument == null || instrument.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Transmitter)
            {
                return null;
            }

            // Unsupported instruments also give null rather than an empty list.
            if (!IsWirelessAccessoriesSupported(instrument))
            {
                return null;
            }

            // Instruments with modular streaming list their paired accessories instead of on/off
            // switches.
            if (instrument.Has(AudiologyFeature.ModularStreaming))
            {
                return GetSlotBasedAccessories(instrument.AccessoryPairingManager);
            }

            // The instrument's side selects the left or right adjustment in the Try helpers below.
            Side side = instrument.Side;

            // Keys are the display labels and values are composite view models of different kinds,
            // so each value is checked by type in the loop.
            var accessoryBooleanViewModels = new Dictionary<string, object>()
            {
                { UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_Accessories_RemoteControl), accessoriesViewModel.RemoteControlEnabledViewModel }
            };

            var supportsMobileRemoteControl = instrument.Definition.SupportsAudiologyFeature((AudiologyFeature.MobileRemoteControl));
            // Instruments that support mobile remote control only show the remote-control row. The
            // other accessory switches are added only when that feature is absent.
            if (!supportsMobileRemoteControl)
            {
                accessoryBooleanViewModels.Add(UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_Accessories_CPED), accessoriesViewModel.CPEDEnabledViewModel);
                accessoryBooleanViewModels.Add(UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_Accessories_LightningAdapter), accessoriesViewModel.LightningAdapterEnabledViewModel);
                accessoryBooleanViewModels.Add(UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_Accessories_AudioStreaming), accessoriesViewModel.AudioStreamingStartStopViewModel);
                accessoryBooleanViewModels.Add(UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_Accessories_RemoteMic), accessoriesViewModel.RemoteMicEnabledViewModel);
                accessoryBooleanViewModels.Add(UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_Accessories_MiniMobile), accessoriesViewModel.MiniMobileEnabledViewModel);
            }

            var accessories = new List<LabelAndValue>();

            foreach (KeyValuePair<string, object> accessoryBooleanViewModelKeyValuePair in accessoryBooleanViewModels)
            {
                string accessoryName = accessoryBooleanViewModelKeyValuePair.Key;

                // Each value is tried first as a boolean composite, then as an option composite. A
                // value of any other type adds no row.
                BinauralBooleanAdjustmentCompositeViewModel binauralBooleanAdjustmentCompositeViewModel = accessoryBooleanViewModelKeyValuePair.Value as BinauralBooleanAdjustmentCompositeViewModel;
                if (binauralBooleanAdjustmentCompositeViewModel != null)
                {
                    IBooleanAdjustmentViewModel booleanAdjustmentViewModel;
                    // The && stops before IsEnabled when no adjustment exists for the side.
                    if (TryGetBooleanAdjustmentViewModel(binauralBooleanAdjustmentCompositeViewModel, out booleanAdjustmentViewModel, side)
                        && booleanAdjustmentViewModel.IsEnabled)
                    {
                        // The row carries only a label and a template; unlike option rows, boolean
                        // rows set no Value text.
                        var labelAndValue = new LabelAndValue { Label = accessoryName };
                        if (booleanAdjustmentViewModel.IsSelected)
                        {
                            labelAndValue.TemplateName = TrueTemplateName;
                        }
                        else
                        {
                            labelAndValue.TemplateName = FalseTemplateName;
                        }

                        accessories.Add(labelAndValue);
                    }

                    // Boolean accessories are added only when the side's adjustment exists and is
                    // enabled. A disabled switch leaves no row.
                    continue;
                }

                var binauralOptionAdjustmentCompositeViewModel = accessoryBooleanViewModelKeyValuePair.Value as BinauralOptionAdjustmentCompositeViewModel;
                if (binauralOptionAdjustmentCompositeViewModel != null)
                {
                    // Option rows carry the translated tag string as their value, and the template
                    // decides how it is drawn.
                    var labelAndValue = new LabelAndValue { Label = accessoryName, Value = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_LabelAndValueTag) };
                    IOptionAdjustmentViewModel optionAdjustmentViewModel;
                    if (TryGetOptionAdjustmentViewModel(binauralOptionAdjustmentCompositeViewModel, out optionAdjustmentViewModel, side))
                    {
                        // An option accessory is always added. It gets the false template when
                        // disabled and the true template when active. An enabled but inactive
                        // option keeps no template.
                        if (!optionAdjustmentViewModel.IsEnabled)
                        {
                            labelAndValue.TemplateName = FalseTemplateName;
                        }
                        else if (optionAdjustmentViewModel.IsAdjustmentActive)
                        {
                            labelAndValue.TemplateName = TrueTemplateName;
                        }
                    }

                    accessories.Add(labelAndValue);
                }
            }

            return accessories;
        }

        /// <summary>
        /// One label-only row per paired accessory, in the order the slot-based accessories view
        /// model returns the translated names.
        /// </summary>
        private List<LabelAndValue> GetSlotBasedAccessories(IAccessoryPairingManager pairingManager)
        {
            List<LabelAndValue> currentlyPairedAccessories = new List<LabelAndValue>();
            IEnumerable<string> pairedAccessoryTranslations = SlotBasedAccessoriesViewModel.GetCurrentlyPairedAccessories(pairingManager);

            foreach (string pairedAccessory in pairedAccessoryTranslations)
            {
                currentlyPairedAccessories.Add(new LabelAndValue() { Label = pairedAccessory });
            }

            return currentlyPairedAccessories;
        }

        /// <summary>
        /// Builds the indicator rows, preferring the indicators view model's composite indicators.
        /// The final list always has an even count.
        /// </summary>
        private List<LabelAndValue> GetIndicators(IAudiologyInstrument instrument)
        {
            List<LabelAndValue> indicators = new List<LabelAndValue>();

            IEnumerable<CompositeIndicatorViewModel> compositeIndicators = indicatorsViewModel.CompositeIndicatorContainerViewModel.CompositeIndicators;
            if (compositeIndicators.Any())
            {
                indicators.AddRange(compositeIndicators.Select(indicator =>
                {
                    var fallManagementViewModel = indicator as FallManagementIndicatorViewModel;
                    if (fallManagementViewModel != null)
                    {
                        // Fall management indicators report whether the feature is currently
                        // enabled instead of reading a nullable adjustment.
                        return GetLabelAndValueForFallManagementIndicator(indicator.Label, fallManagementViewModel.IsFeatureCurrentlyEnabled);
                    }

                    // Indicators other than fall management are read through their enabled
                    // adjustment for this instrument's side.
                    return GetLabelAndValueForNullableBooleanViewModel(indicator.Label, indicator.EnabledAdjustmentWithIndeterminateState, instrument.Side);
                }));
            }
            else
            {
                // When no composite indicators exist, the report falls back to reading each tone's
                // adjustment on the instrument.
                indicators.AddRange(GetOldIndicators(instrument));
            }

            // Padding to make sure we have an even number of indicators (because of the way the div layout looks)
            if (indicators.Count % 2 != 0)
            {
                // The filler is an empty LabelAndValue. For example, five indicators become six.
                indicators.Add(new LabelAndValue());
            }

            return indicators;
        }

        /// <summary>
        /// Sets only the true template. When the feature is not currently enabled, the row keeps
        /// just the tag value and no template.
        /// </summary>
        private static LabelAndValue GetLabelAndValueForFallManagementIndicator(string label, bool isIndicatorCurrentlySupported)
        {
            var labelAndValue = new LabelAndValue { Label = label, Value = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_LabelAndValueTag) };

            if (isIndicatorCurrentlySupported)
            {
                labelAndValue.TemplateName = TrueTemplateName;
            }

            return labelAndValue;
        }

        /// <summary>
        /// Collects the fixed tone rows in print order, then appends the self-check group.
        /// </summary>
        private IEnumerable<LabelAndValue> GetOldIndicators(IAudiologyInstrument instrument)
        {
            // Memory-change and standby tones exist only on four-memory circuits.
            bool isFourMemory = instrument.Definition.SupportsCircuitFeature(CircuitFeatures.FourMemory);
            // Each helper returns null when its adjustment or required circuit feature is missing.
            var beepToneIndicators = new List<LabelAndValue>
            {
                GetIndicatorTonesMemoryChange(instrument, isFourMemory),
                GetIndicatorTonesVolumeControl(instrument),
                GetIndicatorTonesStandBy(instrument, isFourMemory),
                GetIndicatorTonesTelephone(instrument),
                GetIndicatorTonesLowBattery(instrument),
                GetIndicatorTonesShutdown(instrument)
            };
            beepToneIndicators.AddRange(GetIndicatorTonesSelfCheckAndReminderTopazOne(instrument));
            // Tones whose adjustment or circuit feature is missing return null and are filtered
            // out here.
            return beepToneIndicators.Where(x => x != null).ToList();
        }

        private static IEnumerable<LabelAndValue> GetIndicatorTonesSelfCheckAndReminderTopazOne(IAudiologyInstrument instrument)
        {
            var lavSelfCheck = GetIndicatorTonesInfo(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_SelfCheckTone), instrument, "SelfDiagEnable");
            // When self-check is unsupported, the results and reminder tones are skipped too, even
            // if their adjustments exist.
            if (lavSelfCheck == null)
            {
                return Enumerable.Empty<LabelAndValue>();
            }

            var labelAndValues = new List<LabelAndValue> {lavSelfCheck};

            // This row reads the same SelfDiagEnable adjustment as the self-check tone above, so
            // the two rows always show the same state.
            var lavTelephoneBeepTone = GetIndicatorTonesInfo(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_SelfCheckResultsTone),
                instrument, "SelfDiagEnable");
            labelAndValues.Add(lavTelephoneBeepTone);

            // Can be null when the reminder adjustment is missing. GetOldIndicators filters nulls
            // after adding this group, so no null row reaches the report.
            var lavReminderBeepTone = GetIndicatorTonesInfo(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_ReminderBeep),
                instrument, "ReminderBeepTonesEnabled");
            labelAndValues.Add(lavReminderBeepTone);

            return labelAndValues;
        }

        /// <summary>
        /// Shutdown tone row; null when the instrument lacks its enable adjustment.
        /// </summary>
        private static LabelAndValue GetIndicatorTonesShutdown(IAudiologyInstrument instrument)
        {
            return GetIndicatorTonesInfo(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_Shutdown), instrument, "ShutdownToneEnabled");
        }

        /// <summary>
        /// Low battery tone row; null when the instrument lacks its enable adjustment.
        /// </summary>
        private static LabelAndValue GetIndicatorTonesLowBattery(IAudiologyInstrument instrument)
        {
            return GetIndicatorTonesInfo(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_LowBattery), instrument, "LowBatteryBeepTonesEnabled");
        }

        private static LabelAndValue GetIndicatorTonesTelephone(IAudiologyInstrument instrument)
        {
            // Telephone tone requires telephone coil sensing.
            if (!instrument.Definition.SupportsCircuitFeature(CircuitFeatures.TelephoneCoilSensing))
            {
                return null;
            }

            return GetIndicatorTonesInfo(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_Telephone), instrument, "TelephoneBeepTonesEnabled");
        }

        private static LabelAndValue GetIndicatorTonesMemoryChange(IAudiologyInstrument instrument, bool isFourMemory)
        {
            if (!isFourMemory)
            {
                return null;
            }

            // The memory change, standby and volume control labels come from the instrument's
            // translated synonyms rather than fixed strings.
            return GetIndicatorTonesInfo(instrument.GetTranslatedSynonym(Synonyms.MemoryChangeTone), instrument, "MemoryChangeBeepTonesEnabled");
        }

        private static LabelAndValue GetIndicatorTonesStandBy(IAudiologyInstrument instrument, bool isFourMemory)
        {
            if (!isFourMemory)
            {
                return null;
            }

            return GetIndicatorTonesInfo(instrument.GetTranslatedSynonym(Synonyms.StandByTone), instrument, "StandbyBeepTonesEnabled");
        }

        /// <summary>
        /// Shared by every old-style tone. It looks up the named instrument adjustment and turns
        /// its position into the true or false template, or returns null when the adjustment is
        /// missing.
        /// </summary>
        private static LabelAndValue GetIndicatorTonesInfo(string type, IAudiologyInstrument instrument, string enabledAdjustmentName)
        {
            // The lookup result is tested for null below, so a missing adjustment name leads to no
            // row.
            IInstrumentAdjustment indicatorAdjustment = instrument.Adjustments[enabledAdjustmentName];
            if (indicatorAdjustment == null)
            {
                return null;
            }

            var labelAndValue = new LabelAndValue {Label = type, TemplateName = TrueTemplateName};
            // Position 0 is off. Any other position keeps the true template.
            if (indicatorAdjustment.Position == 0)
            {
                labelAndValue.TemplateName = FalseTemplateName;
            }

            return labelAndValue;
        }

        private static LabelAndValue GetIndicatorTonesVolumeControl(IAudiologyInstrument instrument)
        {
            return GetIndicatorTonesInfo(instrument.GetTranslatedSynonym(Synonyms.VolumeControlTone), instrument, "VolumeControlBeepTonesEnabled");
        }

        // The way to get the performance string has changed in Opal 1.0, so we need to account for
        // different ways of getting the performance string when they're locked on or off.
        internal static string GetSafePerformanceStringFromAdjustmentForProductFamily(IAudiologyInstrument instrument, IAdjustment parentAdj, IAdjustment adj)
        {
            // For Opal and Topaz 2, a parent switch at position 0 overrides the child, so the row
            // reads disabled even if the child adjustment exists.
            if (instrument.IsOpal() || instrument.IsTopazTwo())
            {
                // Setting parent off and parent not set should default to OFF
                if (adj == null || parentAdj.Position == 0)
                {
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_Disabled);
                }

                // With the parent switch not at position 0 and the child present, the child's own
                // performance string is shown.
                return adj.PerformanceString;
            }

            // Tesla and other products
            return adj == null ? AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_Disabled) : adj.PerformanceString;
        }

        /// <summary>
        /// For boolean adjustments that exist on the instrument  level only
        /// </summary>
        internal static string GetSafePerformanceStringFromAdjustment(IAdjustment adj)
        {
            // A missing adjustment prints the translated disabled text.
            return adj == null ? AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_Disabled) : adj.PerformanceString;
        }

        /// <summary>
        /// Builds a row with the tag value. A template is set only when the side's adjustment
        /// exists and is enabled, so a disabled or missing adjustment leaves the row with no
        /// template.
        /// </summary>
        private static LabelAndValue GetLabelAndValueForNullableBooleanViewModel(string label, BinauralNullableBooleanAdjustmentCompositeViewModel nullableBooleanViewModel, Side side = Side.Undefined)
        {
            var labelAndValue = new LabelAndValue { Label = label, Value = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_LabelAndValueTag) };

            INullableBooleanAdjustmentViewModel adjustmentViewModel;
            if (TryGetNullableBooleanAdjustmentViewModel(nullableBooleanViewModel, out adjustmentViewModel, side)
                && adjustmentViewModel.IsEnabled)
            {
                // An indeterminate (null) selection is shown as on, the same as true.
                if (!adjustmentViewModel.IsSelected.HasValue || adjustmentViewModel.IsSelected.Value)
                {
                    labelAndValue.TemplateName = TrueTemplateName;
                }
                else
                {
                    labelAndValue.TemplateName = FalseTemplateName;
                }
            }

            return labelAndValue;
        }

        /// <summary>
        /// Picks the adjustment for the side: Undefined reads the active adjustment, and Left and
        /// Right read their own.
        /// </summary>
        private static bool TryGetNullableBooleanAdjustmentViewModel(BinauralNullableBooleanAdjustmentCompositeViewModel nullableBooleanViewModel, out INullableBooleanAdjustmentViewModel adjustmentViewModel, Side side = Side.Undefined)
        {
            adjustmentViewModel = null;
            // Other side values leave the view model null, so the Try methods return false.
            switch (side)
            {
                case Side.Undefined:
                    adjustmentViewModel = nullableBooleanViewModel.ActiveAdjustment;
                    break;
                case Side.Left:
                    adjustmentViewModel = nullableBooleanViewModel.LeftAdjustment;
                    break;
                case Side.Right:
                    adjustmentViewModel = nullableBooleanViewModel.RightAdjustment;
                    break;
            }

            return adjustmentViewModel != null;
        }

        /// <summary>
        /// Same side dispatch as TryGetNullableBooleanAdjustmentViewModel, for plain boolean
        /// composites.
        /// </summary>
        private static bool TryGetBooleanAdjustmentViewModel(BinauralBooleanAdjustmentCompositeViewModel booleanViewModel, out IBooleanAdjustmentViewModel adjustmentViewModel, Side side = Side.Undefined)
        {
            adjustmentViewModel = null;
            switch (side)
            {
                case Side.Undefined:
                    adjustmentViewModel = booleanViewModel.ActiveAdjustment;
                    break;
                case Side.Left:
                    adjustmentViewModel = booleanViewModel.LeftAdjustment;
                    break;
                case Side.Right:
                    adjustmentViewModel = booleanViewModel.RightAdjustment;
                    break;
            }

            return adjustmentViewModel != null;
        }

        /// <summary>
        /// Same side dispatch for option composites.
        /// </summary>
        private static bool TryGetOptionAdjustmentViewModel(BinauralOptionAdjustmentCompositeViewModel booleanViewModel, out IOptionAdjustmentViewModel adjustmentViewModel, Side side = Side.Undefined)
        {
            adjustmentViewModel = null;
            switch (side)
            {
                case Side.Undefined:
                    adjustmentViewModel = booleanViewModel.ActiveAdjustment;
                    break;
                case Side.Left:
                    adjustmentViewModel = booleanViewModel.LeftAdjustment;
                    break;
                case Side.Right:
                    adjustmentViewModel = booleanViewModel.RightAdjustment;
                    break;
            }

            return adjustmentViewModel != null;
        }

        /// <summary>
        /// Fills the configuration table in a fixed order. Each Try method returns false to leave
        /// its row out, so the number and order of rows change with the instrument.
        /// </summary>
        private static List<LabelAndValue> GetConfigurationData(FittingInstrument fi, VolumeControlViewModel volumeControlViewModel, AutoAcclimatizationViewModel autoAcclimatizationViewModel, FineTuningViewModel fineTuningViewModel)
        {
            IAudiologyInstrument instrument = fi.Instrument;
            var configurationData = new List<LabelAndValue>();

            // Matrix and acoustics are tried first, ahead of the volume control rows.
            LabelAndValue matrix;
            if (TryGetMatrix(instrument, out matrix))
            {
                configurationData.Add(matrix);
            }

            LabelAndValue acousticConfiguration;
            if (TryGetAcousticConfiguration(fi, out acousticConfiguration))
            {
                configurationData.Add(acousticConfiguration);
            }

            LabelAndValue vcRangeAndStepSize;
            LabelAndValue vcSelfLearning;
            LabelAndValue experienceLevel;
            LabelAndValue experienceLevelAuto;
            LabelAndValue feedbackCanceller;
            LabelAndValue fittingFormula;
            LabelAndValue t2OnDemand;
            LabelAndValue powerOnDelay;
            LabelAndValue selfDiagnostics;
            LabelAndValue reminderTime;
            LabelAndValue oclFast;
            LabelAndValue crosBiCrosLabelAndValue;
            LabelAndValue oclPlusLabelAndValue;
            LabelAndValue fallManagementLabelAndValue;
            LabelAndValue autoSleepLabelAndValue;

            // Roxo reserve gain is checked only when the range row is absent, so the two rows
            // never both appear.
            if (TryGetVolumeRangeAndStepSize(instrument, volumeControlViewModel, out vcRangeAndStepSize))
            {
                configurationData.Add(vcRangeAndStepSize);
            }
            else
            {
                // don't add double entries for Roxo
                LabelAndValue roxoReserveGain;
                if (TryGetRoxoReserveGain(instrument, out roxoReserveGain))
                {
                    configurationData.Add(roxoReserveGain);
                }
            }

            if (TryGetVcSelfLearning(instrument, out vcSelfLearning))
            {
                configurationData.Add(vcSelfLearning);
            }

            // The manual and automatic experience-level rows are tried one after the other.
            if (TryGetExperienceLevel(instrument, autoAcclimatizationViewModel, out experienceLevel))
            {
                configurationData.Add(experienceLevel);
            }

            if (TryGetExperienceLevelAuto(instrument, out experienceLevelAuto))
            {
                configurationData.Add(experienceLevelAuto);
            }

            if (TryGetFeedbackCanceller(instrument, out feedbackCanceller))
            {
                configurationData.Add(feedbackCanceller);
            }

            if (TryGetFittingFormula(instrument, out fittingFormula))
            {
                configurationData.Add(fittingFormula);
            }

            if (TryGetT2OnDemand(instrument, out t2OnDemand))
            {
                configurationData.Add(t2OnDemand);
            }

            if (TryGetPowerOnDelay(instrument, out powerOnDelay))
            {
                configurationData.Add(powerOnDelay);
            }

            if (TryGetSelfDiagnostics(instrument, out selfDiagnostics))
            {
                configurationData.Add(selfDiagnostics);
            }

            if (TryGetReminderTime(instrument, out reminderTime))
            {
                configurationData.Add(reminderTime);
            }

            if (TryGetOclFast(instrument, out oclFast))
            {
                configurationData.Add(oclFast);
            }

            if (TryGetCrosBiCros(instrument, out crosBiCrosLabelAndValue))
            {
                configurationData.Add(crosBiCrosLabelAndValue);
            }

            // OCL Plus is read through the fine-tuning view model rather than straight from the
            // instrument.
            if (TryGetOCLPlus(instrument, fineTuningViewModel, out oclPlusLabelAndValue))
            {
                configurationData.Add(oclPlusLabelAndValue);
            }

            if (TryGetFallManagement(instrument, out fallManagementLabelAndValue))
            {
                configurationData.Add(fallManagementLabelAndValue);
            }

            if (TryGetAutoSleep(instrument, out autoSleepLabelAndValue))
            {
                configurationData.Add(autoSleepLabelAndValue);
            }

            return configurationData;
        }

        private static bool TryGetAutoSleep(IAudiologyInstrument instrument, out LabelAndValue autoSleep)
        {
            autoSleep = null;
            return false;
        }

        /// <summary>
        /// Applies only to instruments with the fall management feature.
        /// </summary>
        private static bool TryGetFallManagement(IAudiologyInstrument instrument, out LabelAndValue fallManagement)
        {
            fallManagement = null;
            if (!instrument.Has(AudiologyFeature.FallManagement))
            {
                return false;
            }

            // Sensitivity is only shown when detection is on (position 1). Otherwise the row reads
            // disabled.
            string fallManagementValue = instrument.Adjustments["FallDetectionEnabled"].Position == 1
                                              ? instrument.Adjustments["FallDetectionSensitivity"].PerformanceString
                                              : UITranslator.GetString(InspireStringKeys.InspireString_Disabled);

            fallManagement = new LabelAndValue
            {
                Label = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_FallManagement),
                Value = fallManagementValue
            };
            return true;
        }

        private static bool TryGetCrosBiCros(IAudiologyInstrument instrument, out LabelAndValue crosBiCros)
        {
            crosBiCros = null;
            string value = null;
            // The switch has no default, so every device type other than the two transmitters
            // leaves value null.
            switch (instrument.CrosBiCrosDeviceType)
            {
                case CrosBiCrosDeviceType.Transmitter:
                    value = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_CrosDevice);
                    break;

                case CrosBiCrosDeviceType.BiCrosTransmitter:
                    value = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_BiCrosDevice);
                    break;
            }

            // Only CROS and BiCROS transmitters get a row. Every other device type leaves the
            // value null.
            if (string.IsNullOrWhiteSpace(value))
            {
                return false;
            }

            crosBiCros = new LabelAndValue()
            {
                Label = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_CrosBiCros),
                Value = value
            };
            return true;
        }

        private static bool TryGetOCLPlus(IAudiologyInstrument instrument, FineTuningViewModel fineTuningViewModel, out LabelAndValue oclPlus)
        {
            oclPlus = null;

            // Missing, disabled or side-less OCL Plus contexts produce no row.
            BinauralBooleanAdjustmentCompositeViewModel model = fineTuningViewModel.OCLPlusAdjustmentContext;

            if (model == null)
            {
                return false;
            }

            if (!model.IsEnabled)
            {
                return false;
            }

            // GetAdjustment selects the adjustment for the instrument's own side. A null result,
            // for example an undefined side without an adjustment, drops the row.
            IBooleanAdjustmentViewModel boolModel = model.GetAdjustment(instrument.Side);

            if (boolModel == null)
            {
                return false;
            }

            // Only the selected state is shown, as translated On or Off text.
            string oclValue = boolModel.IsSelected
                              ? UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_On)
                              : UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_Off);

            oclPlus = new LabelAndValue
            {
                Label = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_OclPlus),
                Value = oclValue
            };
            return true;
        }

        private static bool TryGetOclFast(IAudiologyInstrument instrument, out LabelAndValue oclFast)
        {
            oclFast = null;
            // Instruments without a "FastOCL" adjustment get no row.
            var oclAdj = instrument.Adjustments["FastOCL"] as IInstrumentAdjustment;
            if (oclAdj == null)
            {
                return false;
            }

            oclFast = new LabelAndValue()
            {
                Label = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_OclFast),
                Value = oclAdj.PerformanceString,
            };
            return true;
        }

        /// <summary>
        /// Shows the self-check status for instruments with the self-diagnostics feature. A null
        /// instrument or missing feature drops the row.
        /// </summary>
        private static bool TryGetSelfDiagnostics(IAudiologyInstrument instrument, out LabelAndValue selfDiagnostics)
        {
            selfDiagnostics = null;
            if(instrument == null || !instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InstrumentSelfDiagnostics))
            {
                return false; 
            }

            selfDiagnostics = new LabelAndValue()
            {
                Label = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_MainStay_IndividualizedSelfCheck),
                Value = GetSelfCheckStatusText(GetSelfCheckStatus(instrument))
            };

            return true;
        }

        /// <summary>
        /// Maps each status to its translated text. Unavailable uses the "Off" wording.
        /// </summary>
        private static string GetSelfCheckStatusText(SelfCheckStatus status)
        {
            switch (status)
            {
                case SelfCheckStatus.AutomaticAndManualEnabled:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_MainStay_IndividualizedSelfCheck_AutomaticAndManual);

                case SelfCheckStatus.AutomaticOnly:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_MainStay_IndividualizedSelfCheck_Automatic);

                case SelfCheckStatus.NoBaselineExists:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_MainStay_IndividualizedSelfCheck_BaselineNotCaptured);

                case SelfCheckStatus.ManualOnly:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_MainStay_IndividualizedSelfCheck_Manual);

                case SelfCheckStatus.Unavailable:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_MainStay_IndividualizedSelfCheck_Off);

                case SelfCheckStatus.BaselineExistsButNoResults:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_MainStay_IndividualizedSelfCheck_ResultsPending);

                default:
                    // Any status without a translation throws instead of printing an empty row.
                    throw new ArgumentException("Invalid enum value", nameof(status));
            }
        }

        /// <summary>
        /// Checks in order: feature support, then whether a baseline was captured, then the
        /// completed state.
        /// </summary>
        private static SelfCheckStatus GetSelfCheckStatus(IAudiologyInstrument instrument)
        {
            if (instrument != null && instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.InstrumentSelfDiagnostics))
            {
                ISelfDiagnostics instrumentSelfDiagnostics = instrument.SelfDiagnostics;

                // Without a captured baseline, the status is BaselineNotCaptured whatever the
                // completed state is.
                if (instrumentSelfDiagnostics.BaselineCaptured)
                {
                    DiagnosticsCompletedState diagnosticsCompletedState = instrumentSelfDiagnostics.DiagnosticsCompletedState;
                    // A completed state that none of these cases list leaves the switch and falls
                    // through to Unavailable below.
                    switch (diagnosticsCompletedState)
                    {
                        case DiagnosticsCompletedState.BothAutomaticAndManual:
                            return SelfCheckStatus.AutomaticAndManualEnabled;
                        case DiagnosticsCompletedState.AutomaticOnly:
                            return SelfCheckStatus.AutomaticOnly;
                        case DiagnosticsCompletedState.ManualOnly:
                            return SelfCheckStatus.ManualOnly;
                        case DiagnosticsCompletedState.NeitherAutomaticNorManual:
                            return SelfCheckStatus.BaselineExistsButNoResults;
                    }
                }
                else
                {
                    return SelfCheckStatus.NoBaselineExists;
                }
            }

            return SelfCheckStatus.Unavailable;
        }

        /// <summary>
        /// Tries to get a value that indicates the FittingFormula used for this instrument/side.
        /// </summary>
        /// <param name="instrument">The instrument to get the formula from.</param>
        /// <returns>True if we can translate the FittingFormula enum, false otherwise.</returns>
        public static bool TryGetFittingFormula(IAudiologyInstrument instrument, out LabelAndValue fittingFormula)
        {
            // A null instrument or an MDA that is not IFittingMdaV1 gives no row.
            fittingFormula = null;
            if (instrument == null)
            {
                return false;
            }

            var fittingMDA = instrument.FittingMDA as IFittingMdaV1;
            if (fittingMDA == null)
            {
                return false;
            }

            // Formulas missing from this map make the method return false, so the report omits the
            // fitting-formula row instead of printing an unknown value.
            var enumToStringLocalizationKey = new Dictionary<FittingFormula, string>
                                                {
                                                    {FittingFormula.CAZFULL, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_CAZFULL)},
                                                    {FittingFormula.CAZSEMI, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_CAZSEMI)},
                                                    {FittingFormula.DSL5, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_DSL5)},
                                                    {FittingFormula.DSLMCHILD, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_DSLMCHILD)},
                                                    {FittingFormula.DSLMCHILD_64, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_DSL55CHILD)},
                                                    {FittingFormula.DSLMFF, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_DSLMFF)},
                                                    {FittingFormula.DSLSFULL, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_DSLSFULL)},
                                                    {FittingFormula.DSLSSEMI, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_DSLSSEMI)},
                                                    {FittingFormula.DSL_DELTA, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_DSLDELTA)},
                                                    {FittingFormula.DSL_EN, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_DSLEN)},
                                                    {FittingFormula.LIBERTAN, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_LIBERTAN)},
                                                    {FittingFormula.NAL_R, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_NAL)},
                                                    {FittingFormula.NALNonlinear, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_NALNL1)},
                                                    {FittingFormula.NAL_NL2, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_NALNL2)},
                                                    {FittingFormula.NAL_NR_50DB, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_NALNR50)},
                                                    {FittingFormula.NAL_NR_65DB, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_NALNR65)},
                                                    {FittingFormula.Undefined, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_Undefined)},
                                                    {FittingFormula.DSL_EN_MIN, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_DSL_EN_MIN)},
                                                    {FittingFormula.HISTORICAL_DSLMCHILD_64, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_DSLMCHILD64)},
                                                };

            string value;
            if (!enumToStringLocalizationKey.TryGetValue(fittingMDA.FittingFormula, out value))
            {
                return false;
            }

            var fittingMda = instrument.FittingMDA as IFittingMdaV1;
            if (fittingMda != null && fittingMda.FittingFormula == FittingFormula.DSL5)
            {
                // Example: a DSL5 fitting for an adult prints the DSL5 text, then " - ", then the
                // adult text.
                Client_Type clientType = GetUnintializedClientTypeForDSLv5(instrument);

                // Only DSL5 gets the client type appended, as "<formula> - <client type>".
                value = value + string.Format(CultureInfo.InvariantCulture, " - {0}", GetStringForClientType(clientType));
            }

            fittingFormula = new LabelAndValue
            {
                Label = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_FittingFormula),
                Value = value
            };
            return true;
        }

        /// <summary>
        /// None prints the unset text. Any unlisted type gives an empty suffix, leaving the text
        /// ending in " - ".
        /// </summary>
        private static string GetStringForClientType(Client_Type type)
        {
            switch (type)
            {
                case Client_Type.None:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_Unset);

                case Client_Type.Pediatric:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_Pediatric);

                case Client_Type.Adult:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_Adult);

                default:
                    return string.Empty;
            }
        }

        private static Client_Type GetUnintializedClientTypeForDSLv5(IAudiologyInstrument instrument)
        {
            // A null instrument or model gives None, which prints as the unset text.
            if (instrument == null || instrument.Model == null)
            {
                return Client_Type.None;
            }

            // An explicitly set client type always wins over the age-derived one.
            if (instrument.Model.CurrentClientType != Client_Type.None)
            {
                return instrument.Model.CurrentClientType;
            }
                
            // Age in years, using 365.25 days per year to absorb leap years. For example, 7305
            // days gives exactly 20.0 years, which counts as adult.
            double yearsOld = (DateTime.Now - instrument.Model.BirthDate).TotalDays / 365.25;

            // The adult cut-off is 20 years inclusive. Any younger age, including a birth date in
            // the future (negative age), gives Pediatric.
            if (yearsOld >= 20)
            {
                return Client_Type.Adult;
            }
            else
            {
                return Client_Type.Pediatric;
            }
        }

        /// <summary>
        /// Tries to get a value that indicates the AcousticPlumbing, ShellCode and Matrix used for this instrument/side.
        /// </summary>
        /// <param name="fi">The fitting instrument to get the acoustic configuration from.</param>
        /// <returns>True if we can find an Acoustic Plumbing, false otherwise.</returns>
        private static bool TryGetAcousticConfiguration(FittingInstrument fi, out LabelAndValue acousticConfiguration)
        {
            // A null fitting instrument or a UI configuration without acoustic options gives no
            // row, whatever the instrument type.
            acousticConfiguration = null;

            if (fi == null || !UIConfigurationManager.SupportsUIConfigurationFeature(UIConfigurationFeature.AcousticOptions))
            {
                return false;
            }

            string sAcousticConfiguration;
            // Tatra and newer instruments describe acoustics through the options and receiver
            // managers. Older ones are formatted here from vent and connector data.
            if (fi.Instrument.IsTatraOrNewer())
            {
                AcousticOptionsSideManager acousticOptionsSideManager = fi.AcousticOptionSideManager;
                ReceiverChangeSideManager receiverChangeSideManager = fi.ReceiverChangeSideManager;
                sAcousticConfiguration = LaunchAcousticOptionsViewModel.GetStatusText(acousticOptionsSideManager, receiverChangeSideManager, false, false);
            }
            else
            {
                sAcousticConfiguration = GetAcousticConfigurationForRoxo(fi.Instrument);
            }

            // An empty text from either branch drops the row.
            if (string.IsNullOrWhiteSpace(sAcousticConfiguration))
            {
                return false;
            }

            acousticConfiguration = new LabelAndValue
            {
                Label = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_Acoustics),
                Value = sAcousticConfiguration
            };
            return true;
        }

        private static string GetAcousticConfigurationForRoxo(IAudiologyInstrument instrument)
        {
            string sAcousticConfiguration = string.Empty;

            // For Roxo
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.LargeDiameterVents))
            {
                // All three formats below are built from this one vent option.
                IAcousticOption acouOption = instrument.Model.AcousticOptionWithVent;
                // Standard ITC shells prefix the matrix gain. eSlim formats as connector, then
                // tube size, then vent. Any other connector is shown as "connector: vent".
                if (acouOption.ConnectorType == Connector.Standard)
                {
                    if (instrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.ITC)
                    {
                        // Example: a matrix gain of 40 gives "40 " followed by the translated vent
                        // label, a colon and the vent text.
                        sAcousticConfiguration = string.Format(CultureInfo.CurrentCulture, "{0} {1}: {2}", instrument.Definition.AudiologyInstrumentConfig.Matrix.Gain, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_Vent), acouOption.Vent.GetCatString(false));
                    }
                    else
                    {
                        sAcousticConfiguration = acouOption.Vent.GetCatString(false);
                    }
                }
                else if (acouOption.ConnectorType == Connector.ESlim)
                {
                    sAcousticConfiguration = string.Format(CultureInfo.CurrentCulture, "{0} {2}: {1}", acouOption.ConnectorType.GetCatString(), acouOption.Vent.GetCatString(false), acouOption.TubeSizeString);

                }
                else
                {
                    sAcousticConfiguration = string.Format(CultureInfo.CurrentCulture, "{0}: {1}", acouOption.ConnectorType.GetCatString(), acouOption.Vent.GetCatString(false));
                }
            }
            // For Tesla
            else
            {
                // When the Tesla model has no plumbing item, the text stays empty and the row is
                // dropped.
                if (instrument.Model.AcousticPlumbingItem != null)
                {
                    sAcousticConfiguration = string.Format(CultureInfo.CurrentCulture, "{0} {1}", instrument.Model.AcousticPlumbingItem.CategoryName, instrument.Model.AcousticPlumbingItem.Name);
                }
            }

            return sAcousticConfiguration;
        }

        /// <summary>
        /// Requires an identity MDA of type IAudiologyIdentityMdaV1. The translated template
        /// receives peak output as argument 0 and gain as argument 1.
        /// </summary>
        private static bool TryGetMatrix(IAudiologyInstrument instrument, out LabelAndValue matrix)
        {
            matrix = null;
            if (instrument == null)
            {
                return false;
            }

            var identityMda = instrument.IdentityMDA as IAudiologyIdentityMdaV1;
            if (identityMda == null)
            {
                return false;
            }

            matrix = new LabelAndValue
            {
                Label = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_Matrix),
                Value = string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_MatrixValue), identityMda.MatrixPeakOutput, identityMda.MatrixGain)
            };
            return true;
        }

        /// <summary>
        /// Produces the manual experience-level row for adult fittings when auto acclimatization is
        /// off. The out value is never null, but callers only use it when the method returns true.
        /// </summary>
        private static bool TryGetExperienceLevel(IAudiologyInstrument instrument, AutoAcclimatizationViewModel autoAcclimatizationViewModel, out LabelAndValue experienceLevel)
        {
            experienceLevel = new LabelAndValue();

            var fittingMDA = instrument.FittingMDA as IFittingMdaV1;
            if (fittingMDA == null)
            {
                return false;
            }

            // Experience level rows apply to adults only.
            if (fittingMDA.PediatricGroup != PediatricGroup.Adult)
            {
                return false;
            }

            // Check if Auto Acclimatization Exist
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                IAutoAcclimatizationFeature autoAcclimatizationFeature = instrument.GetFeature<IAutoAcclimatizationFeature>();
                // When auto acclimatization is on, the manual row is suppressed and
                // TryGetExperienceLevelAuto reports the state instead. The two rows are mutually
                // exclusive.
                if (autoAcclimatizationFeature.IsAutoAcclimatizationOn)
                {
                    return false;
                }
            }

            // The label is set before the adjustment check. A false return below leaves it unused.
            experienceLevel.Label = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_ExperienceLevel_Manual);

            if (instrument.Adjustments["ExperienceManagerLevel"] == null)
            {
                return false;
            }

            var fittingModule = instrument.FittingMDA as IFittingMdaV1;
            if (fittingModule == null)
            {
                return false;
            }

            // An audiogram that is not valid for pure tone still produces the row, with the
            // disabled text as its value.
            if (!Audiogram.IsAudiogramValidForPuretone(fittingModule.GetAudiogramCopy(true), instrument.Side))
            {
                experienceLevel.Value = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_Disabled);
                return true;
            }

            // The value is the side's experience manager display text, or empty when that option
            // is missing; the row is still returned.
            experienceLevel.Value = GetExperienceLevelText(autoAcclimatizationViewModel, instrument.Side);
            return true;
        }


        /// <summary>
        /// Checks the same MDA and adult conditions as the manual row, but requires auto
        /// acclimatization to be supported and on.
        /// </summary>
        private static bool TryGetExperienceLevelAuto(IAudiologyInstrument instrument, out LabelAndValue experienceLevelAuto)
        {
            experienceLevelAuto = new LabelAndValue {Label = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_ExperienceLevel_Auto)};

            var fittingMda = instrument.FittingMDA as IFittingMdaV1;
            if (fittingMda == null)
            {
                return false;
            }

            if (fittingMda.PediatricGroup != PediatricGroup.Adult)
            {
                return false;
            }

            if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.AutoAcclimatization))
            {
                return false;
            }

            IAutoAcclimatizationFeature feature = instrument.GetFeature<IAutoAcclimatizationFeature>();
            if (!feature.IsAutoAcclimatizationOn)
            {
                return false;
            }

            experienceLevelAuto.Value = feature.TranslatedCurrentAutoAcclimatizationState;
            // A blank translated state drops the row.
            return !string.IsNullOrWhiteSpace(experienceLevelAuto.Value);
        }

        /// <summary>
        /// Returns empty text when the composite or the side's option is missing.
        /// TryGetExperienceLevel still reports success with that empty value.
        /// </summary>
        private static string GetExperienceLevelText(AutoAcclimatizationViewModel autoAcclimatizationViewModel, Side side)
        {
            BinauralOptionAdjustmentCompositeViewModel expManagerAdj = autoAcclimatizationViewModel.ExperienceManagerAdjustment;
            if (expManagerAdj == null)
            {
                return string.Empty;
            }

            IOptionAdjustmentViewModel expManagerOption = expManagerAdj.AdjustmentForSide(side);
            if (expManagerOption == null)
            {
                return string.Empty;
            }

            return expManagerOption.BinauralDisplayText;
        }

        /// <summary>
        /// Needs both the reminder-switch feature and a ReminderDateInterval adjustment. The value
        /// depends on the instrument's reminder date, not on the adjustment's position.
        /// </summary>
        private static bool TryGetReminderTime(IAudiologyInstrument instrument, out LabelAndValue reminderTime)
        {
            reminderTime = new LabelAndValue();

            if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.TelephoneLevelUseReminderSwitch))
            {
                return false;
            }

            var adj = instrument.Adjustments["ReminderDateInterval"] as IInstrumentAdjustment;
            if (adj == null)
            {
                return false;
            }

            reminderTime.Label = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_MyTuningToggle_ReminderTime);
            // MinValue and MaxValue dates mean no reminder is set, so the row shows the
            // reminder-off text instead of the interval.
            if (instrument.ReminderDateInterval.Date > DateTime.MinValue.Date && instrument.ReminderDateInterval.Date < DateTime.MaxValue.Date)
            {
                reminderTime.Value = adj.PerformanceString;
            }
            else
            {
                reminderTime.Value = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_FittingReport_MyTuningToggle_ReminderTimeOff);
            }

            return true;
        }

        /// <summary>
        /// Produced for every instrument that has a SelfLearningEnable adjustment, enabled or not.
        /// </summary>
        private static bool TryGetVcSelfLearning(IAudiologyInstrument instrument, out LabelAndValue vcSelfLearning)
        {
            vcSelfLearning = new LabelAndValue();

            var adj = instrument.Adjustments["SelfLearningEnable"] as IInstrumentAdjustment;
            if (adj == null)
            {
                return false;
            }

            vcSelfLearning.Label = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_VCSelfLearning);

            vcSelfLearning.Value = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_Disabled);
            // Position 1 means enabled. Every other position leaves the disabled text.
            if (adj.Position == 1)
            {
                vcSelfLearning.Value = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_Enabled);
            }

            return true;
        }

        /// <summary>
        /// Shows the PowerOn adjustment's performance string unchanged.
        /// </summary>
        private static bool TryGetPowerOnDelay(IAudiologyInstrument instrument, out LabelAndValue powerOnDelay)
        {
            powerOnDelay = new LabelAndValue();

            var adj = instrument.Adjustments["PowerOn"] as IInstrumentAdjustment;
            if (adj == null)
            {
                return false;
            }

            powerOnDelay.Label = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_PowerOnDelay);
            powerOnDelay.Value = adj.PerformanceString;
            return true;
        }

        /// <summary>
        /// The row is dropped for instruments without the feedback canceller feature.
        /// </summary>
        private static bool TryGetFeedbackCanceller(IAudiologyInstrument instrument, out LabelAndValue feedbackCanceller)
        {
            // Defaults to the false template. It becomes true only when every memory has feedback
            // cancellation always on; a mix of memories stays false.
            feedbackCanceller = new LabelAndValue {Label = instrument.GetTranslatedSynonym(Synonyms.FBC), Value = "false", TemplateName = FalseTemplateName};
            if (!instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.FeedbackCanceller))
            {
                return false;
            }

            // to determine if feedback canceller is on we check if each memory's FC state is always on
            List<IMemory> memories = instrument.GetAllMemories().ToList();
            // With no memories, All() would be vacuously true, so the row is dropped instead of
            // showing "on".
            if (!memories.Any())
            {
                return false;
            }

            if (memories.All((x) => x.FeedbackCancellationState == FeedbackCancellationState.AlwaysFeedbackCancellation))
            {
                feedbackCanceller.Value = "true";
                feedbackCanceller.TemplateName = TrueTemplateName;
            }

            return true;
        }

        private static bool TryGetT2OnDemand(IAudiologyInstrument instrument, out LabelAndValue t2OnDemand)
        {
            // The default value is the tag string. It is replaced by the T2 code only when the
            // string template is chosen.
            t2OnDemand = new LabelAndValue {Label = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_ConfigurationTable_T2OnDemand), Value = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_LabelAndValueTag)};

            var adj = instrument.Adjustments["DTMFRemoteProgrammingEnable"] as IInstrumentAdjustment;
            if (adj == null)
            {
                return false;
            }

            t2OnDemand.TemplateName = FalseTemplateName;
            // The code is shown only when the adjustment is enabled and at position 1. Otherwise
            // the row keeps the false template.
            if (adj.Enabled && adj.Position == 1)
            {
                t2OnDemand.TemplateName = StringTemplateName;
                t2OnDemand.Value = GetT2OnDemandDisplayString(instrument);
            }

            return true;
        }

        private static string GetT2OnDemandDisplayString(IAudiologyInstrument instrument)
        {
            // The T2 code is shown as "#" followed by the first key and then the second key. For
            // example, keys "1" and "2" give "#12".
            return "#" + instrument.Adjustments["DTMFRemoteProgrammingStartSessionFirstKey"].PerformanceString +
                   instrument.Adjustments["DTMFRemoteProgrammingStartSessionSecondKey"].PerformanceString;
        }

        /// <summary>
        /// Builds the reserve-gain row from the instrument's reserve gain value in the current
        /// culture.
        /// </summary>
        private static bool TryGetRoxoReserveGain(IAudiologyInstrument instrument, out LabelAndValue roxoReserveGain)
        {
            roxoReserveGain = new LabelAndValue { Label = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_ReserveGain), Value = instrument.InstrumentReserveGain.ToString(CultureInfo.CurrentCulture) };
            // The reserve-gain row is only for Roxo firmware without a physical volume control.
            // This keeps it from duplicating the range row.
            if (instrument.Definition.AudiologyInstrumentConfig.Firmware != Firmware.Roxo || instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.PhysicalVolumeControl)
            {
                return false;
            }

            if (!instrument.VolumeControlManager.IsAnyVolumeControlEnabled)
            {
                // With every volume control off, the value becomes the template tag string instead
                // of a gain number.
                roxoReserveGain.Value = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_LabelAndValueTag);
            }

            return true;
        }

        /// <summary>
        /// Joins the volume range text and the step size into one row, whose label and value are
        /// both joined with "; ".
        /// </summary>
        private static bool TryGetVolumeRangeAndStepSize(IAudiologyInstrument instrument, VolumeControlViewModel volumeControlViewModel, out LabelAndValue vcRangeAndStepSize)
        {
            vcRangeAndStepSize = new LabelAndValue();

            // Only Hercules or Opal instruments qualify, and never the Hydra or Jaguar families.
            // When this fails, the caller tries the Roxo reserve-gain row instead.
            if ((instrument.Definition.AudiologyInstrumentConfig.ProductFamilyGroup != ProductFamilyGroup.Hercules && !instrument.IsOpal())
                || instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsHydraProductFamily() || instrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsJaguarProductFamily())
            {
                return false;
            }

            var vcRangeLabel = new StringBuilder();
            var vcRangeValue = new StringBuilder();
            // The builders are passed by ref because SetVcRangeLabelAndValue may replace the label
            // builder with a new instance.
            SetVcRangeLabelAndValue(instrument, volumeControlViewModel, ref vcRangeLabel, ref vcRangeValue);
            // No range text means no row at all, even if a step size exists.
            if (string.IsNullOrWhiteSpace(vcRangeValue.ToString()))
            {
                return false;
            }

            string stepSize;
            // A step size without a range never reaches this point, because of the early return
            // above.
            if (TryGetStepSizeValue(instrument, volumeControlViewModel, out stepSize))
            {
                if (!string.IsNullOrWhiteSpace(vcRangeLabel.ToString()))
                {
                    // The separator is added only when a range label already exists, which avoids
                    // a leading "; ".
                    vcRangeLabel.Append("; ");
                    vcRangeValue.Append("; ");
                }

                vcRangeLabel.Append(AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_Inspire_FittingReport_StepSize));
                vcRangeValue.Append(stepSize);
            }

            vcRangeAndStepSize.Label = vcRangeLabel.ToString();
            vcRangeAndStepSize.Value = vcRangeValue.ToString();
            // Both label and value must be non-blank. A step size alone with an empty range label
            // still produces a row, labelled only with the step size.
            return !string.IsNullOrWhiteSpace(vcRangeAndStepSize.Label) && !string.IsNullOrWhiteSpace(vcRangeAndStepSize.Value);
        }

        /// <summary>
        /// Builds range text in place. It uses the analog range for analog rotary or T2 controls,
        /// or else reserve gain followed by attenuation. Nothing is written when no volume control
        /// is enabled.
        /// </summary>
        private static void SetVcRangeLabelAndValue(IAudiologyInstrument instrument, VolumeControlViewModel volumeControlViewModel, ref StringBuilder vcRangeLabel, ref StringBuilder vcRangeValue)
        {
            if (!instrument.VolumeControlManager.IsAnyVolumeControlEnabled)
            {
                return;
            }

            if (instrument.UserControlManager.IsAnalogRotaryVolumeControlEnabled || instrument.VolumeControlManager.IsT2Enabled)
            {
                // Analog rotary and T2 controls report only the analog range and return early, so
                // reserve gain and attenuation are never added for them.
                vcRangeLabel.Append(AudiologyTranslator.GetString(AudiologyStringKeys.Inspire_FittingReport_VCRangeOrReserveGain));
                vcRangeValue.Append(GetAnalogVcRange(instrument));
                return;
            }
            
            // Read for the instrument's side and passed to the attenuation step even when
            // disabled, since GetVolumeControlAttenuation checks IsEnabled itself.
            BinauralOptionAdjustmentCompositeViewModel reserveGainAdjustment = volumeControlViewModel.ReserveGainAdjustment;
            IOptionAdjustmentViewModel reserveGainViewModel = null;
            if (reserveGainAdjustment != null)
            {
                reserveGainViewModel = reserveGainAdjustment.AdjustmentForSide(instrument.Side);
                if (reserveGainViewModel != null && reserveGainViewModel.IsEnabled)
                {
                    vcRangeLabel.Append(AudiologyTranslator.GetString(AudiologyStringKeys.Inspire_VolumeControl_ReserveGain));
                    vcRangeValue.Append(reserveGainViewModel.BinauralDisplayText);
                }
            }

            // Null reserve gain reaches here when the composite or side option is missing, and the
            // attenuation then comes back empty on the reserve-gain-attenuation path.
            string attenuation = GetVolumeControlAttenuation(instrument, reserveGainViewModel, volumeControlViewModel);

            if (!string.IsNullOrWhiteSpace(attenuation))
            {
                if (string.IsNullOrWhiteSpace(vcRangeLabel.ToString()))
                {
                    vcRangeLabel.Append(UITranslator.GetString(InspireStringKeys.InspireString_VolumeControl_Attenuation));
                }
                else
                {
                    // When both reserve gain and attenuation are present, the label is replaced by
                    // the combined range/reserve-gain label. The values are joined with " / ".
                    vcRangeLabel = new StringBuilder(AudiologyTranslator.GetString(AudiologyStringKeys.Inspire_FittingReport_VCRangeOrReserveGain));
                }

                if (!string.IsNullOrWhiteSpace(vcRangeValue.ToString()))
                {
                    // Example: reserve gain text followed by attenuation text becomes "<reserve
                    // gain> / <attenuation>".
                    vcRangeValue.Append(" / ");
                }

                vcRangeValue.Append(attenuation);
            }
        }

        private static string GetAnalogVcRange(IAudiologyInstrument instrument)
        {
            var gainAdjustment = instrument.VolumeControlManager.GainAdjustment;
            if (instrument.VolumeControlManager == null)
            {
                return string.Empty;
            }

            // The range is the distance from the current gain up to the maximum taper point, then
            // down to the minimum one. For example, taper 30 at maximum, gain 20 and taper 5 at
            // minimum give "10dB / -15dB". The taper is indexed by the negated maximum and
            // minimum.
            return string.Format(CultureInfo.CurrentCulture, "{0}dB / -{1}dB",
                gainAdjustment.Taper[-(int)instrument.VolumeControlManager.CurrentMaximum] - gainAdjustment.Value,
                gainAdjustment.Value - gainAdjustment.Taper[-(int)instrument.VolumeControlManager.CurrentMinimum]);
        }

        /// <summary>
        /// Returns false for analog controls or a missing side option. In every other case it
        /// returns true with text, the dash when no volume control is enabled.
        /// </summary>
        private static bool TryGetStepSizeValue(IAudiologyInstrument instrument, VolumeControlViewModel volumeControlViewModel, out string stepSizeValue)
        {
            stepSizeValue = string.Empty;

            if (instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.Analog)
            {
                return false;
            }

            BinauralOptionAdjustmentCompositeViewModel stepSizeAdjustment = volumeControlViewModel.VCStepSizeAdjustment;
            if (stepSizeAdjustment == null)
            {
                return false;
            }

            IOptionAdjustmentViewModel stepSizeViewModel = stepSizeAdjustment.AdjustmentForSide(instrument.Side);

            if (stepSizeViewModel == null)
            {
                return false;
            }

            // Without any enabled volume control, the step size prints as the dash.
            if (!instrument.VolumeControlManager.IsAnyVolumeControlEnabled)
            {
                stepSizeValue = DisabledText;
            }
            else if (instrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.Analog)
            {
                stepSizeValue = UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_LabelAndValueTag);
            }
            else
            {
                stepSizeValue = stepSizeViewModel.BinauralDisplayText;
            }

            return true;
        }

        /// <summary>
        /// Instruments with reserve-gain attenuation derive it from the selected reserve-gain
        /// choice. Others read the side's attenuation limit option, giving empty text when it is
        /// missing or disabled.
        /// </summary>
        private static string GetVolumeControlAttenuation(IAudiologyInstrument instrument, IOptionAdjustmentViewModel reserveGainAdjustment, VolumeControlViewModel volumeControlViewModel)
        {
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.ReserveGainAttenuation))
            {
                if (reserveGainAdjustment == null || !reserveGainAdjustment.IsEnabled)
                {
                    return string.Empty;
                }

                // The taper is offset by 20 before formatting. For example, a selected taper of 26
                // gives 6 and a taper of 20 gives 0.
                return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FittingReport_AttenuationAppliedValue),
                    reserveGainAdjustment.SelectedChoice.Taper - 20);
            }

            // The volume control view model's attenuation limit is only used when the instrument
            // lacks reserve-gain attenuation.
            BinauralOptionAdjustmentCompositeViewModel attenuationLimitAdjustment = volumeControlViewModel.AttenuationLimitAdjustment;
            if (attenuationLimitAdjustment == null)
            {
                return string.Empty;
            }

            IOptionAdjustmentViewModel attenuationLimitOptionPositionAdjusment = attenuationLimitAdjustment.AdjustmentForSide(instrument.Side);
            if (attenuationLimitOptionPositionAdjusment == null || !attenuationLimitOptionPositionAdjusment.IsEnabled)
            {
                return string.Empty;
            }

            return attenuationLimitOptionPositionAdjusment.BinauralDisplayText;
        }

        /// <summary>
        /// Process Audiogram data and create the grid vectors.
        /// </summary>
        public static List<GridVector> GetAudiogramData(IAudiologyInstrument ai)
        {
            // Holds the air, bone and UCL sets, or null when none could be built.
            AudiogramInfoSet[] audiograms = CreateAudiogramInfoSet(ai);
            // CreateAudiogramInfoSet returns null, not an empty array, when nothing was collected.
            // Both cases give an empty list.
            if (audiograms == null || !audiograms.Any())
            {
                return new List<GridVector>();
            }

            var firstAudiogramInfoSet = audiograms.FirstOrDefault();
            if (firstAudiogramInfoSet == null)
            {
                return new List<GridVector>();
            }

            // Headers are built from the first set's frequency ids. For example, 250 becomes the
            // ".25" text placed into the hertz template.
            var frequencyVector =  firstAudiogramInfoSet.frequency.Select((frequency) => new GridVectorItem(){IsHeader = true, Value = GetFrequencyStringFromId(frequency.id)} ).ToList();

            // An empty leading cell sits above the title column, so the frequencies line up with
            // the values.
            frequencyVector.Insert(0, new GridVectorItem());

            var frequencies = new GridVector { Values = frequencyVector };

            // Each set becomes a row: its title as a header cell, then one value per frequency in
            // the same order as the headers.
            List<GridVector> audiogramVector = audiograms.Select((audiogramInfoSet) =>
            {
                var gridVectorList = new List<GridVectorItem> { new GridVectorItem { IsHeader = true, Value = audiogramInfoSet.valuesRepresentationName } };

                gridVectorList.AddRange(audiogramInfoSet.frequency.Select((frequency) => new GridVectorItem{ Value = frequency.value }));
               
                return new GridVector{ Values = gridVectorList };
            }).ToList();

            if (!audiogramVector.Any())
            {
                return new List<GridVector>();
            }

            // The frequency header vector comes first, then the rows in creation order: air
            // threshold, bone threshold, then UCL.
            var gridVectorListAll = new List<GridVector> { frequencies };
            gridVectorListAll.AddRange(audiogramVector);

            return gridVectorListAll;
        }

        /// <summary>
        /// Builds up to three rows from a copy of the audiogram for the instrument's side. Each row
        /// is titled with the threshold-source prefix and has one entry per frequency in the fixed
        /// list.
        /// </summary>
        private static AudiogramInfoSet[] CreateAudiogramInfoSet(IAudiologyInstrument instrument)
        {
            var audiogramThresholdSets = new List<AudiogramInfoSet>();
            if (instrument != null)
            {
                var fittingMda = instrument.FittingMDA as IFittingMdaV1;
                if (fittingMda != null)
                {
                    // All three curves use the same fixed frequency list, so their columns align
                    // with the header built from the first set.
                    IEnumerable<int> uncorrectedAudiogramFrequencies = new List<int>(Audiogram.FREQUENCIES);
                    // Works on a copy taken from the MDA, read with argument false;
                    // TryGetExperienceLevel reads its copy with true.
                    Audiogram audiogram = fittingMda.GetAudiogramCopy(false);
                    var audiogramInfoSet = new List<FrequencyElement>();

                    //////////////////////////////////////////////////////
                    // Uncorrected ATL

                    AudiogramInfoSet uncorrectedAudiograms = new AudiogramInfoSet();
                    // The air threshold curve for this side. Frequencies it lacks become "-"
                    // cells.
                    AudiogramCurve uncorrectedAudiogramATL = audiogram.GetATLCurve(instrument.Side);

                    foreach (int i in uncorrectedAudiogramFrequencies)
                    {
                        audiogramInfoSet.Add(CreateFrequencyElement(i, uncorrectedAudiogramATL));
                    }

                    // Null is used for an empty set, but a non-empty frequency list always fills
                    // it.
                    uncorrectedAudiograms.frequency = audiogramInfoSet.Count == 0 ? null : audiogramInfoSet.ToArray();
                    string audiogramTitle = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_AudiogramTitle_HEARLEVEL), AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_AudiogramTitle_ThresholdTemplate));
                    // The title reads "<prefix> <title>". GetAudiogramThresholdPrefix throws for
                    // an unknown source, which stops the whole audiogram section.
                    uncorrectedAudiograms.valuesRepresentationName = string.Format(CultureInfo.CurrentCulture, "{0} {1}", GetAudiogramThresholdPrefix(fittingMda.AudiogramThresholdSource), audiogramTitle);
                    audiogramThresholdSets.Add(uncorrectedAudiograms);

                    //////////////////////////////////////////////////////
                    // Uncorrected bone

                    audiogramInfoSet = new List<FrequencyElement>();
                    uncorrectedAudiograms = new AudiogramInfoSet();
                    AudiogramCurve uncorrectedAudiogramBoneCurve = audiogram.GetBoneThresholdCurve(instrument.Side);
                    foreach (int i in uncorrectedAudiogramFrequencies)
                    {
                        audiogramInfoSet.Add(CreateFrequencyElement(i, uncorrectedAudiogramBoneCurve));
                    }

                    uncorrectedAudiograms.frequency = audiogramInfoSet.Count == 0 ? null : audiogramInfoSet.ToArray();
                    string title = AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_AudiogramValueType_BoneObscure);
                    string uncorrectedBoneLevelTitle = string.Format(CultureInfo.CurrentCulture, title, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_AudiogramTitle_ThresholdTemplate));
                    // The bone title uses the translated bone template with the threshold template
                    // filled in as its argument.
                    uncorrectedAudiograms.valuesRepresentationName = string.Format(CultureInfo.CurrentCulture, "{0} {1}", GetAudiogramThresholdPrefix(fittingMda.AudiogramThresholdSource), uncorrectedBoneLevelTitle);
                    audiogramThresholdSets.Add(uncorrectedAudiograms);

                    //////////////////////////////////////////////////////
                    // Uncorrected UCL

                    audiogramInfoSet = new List<FrequencyElement>();
                    uncorrectedAudiograms = new AudiogramInfoSet();
                    AudiogramCurve uncorrectedUCLCurve = audiogram.GetUCLCurve(instrument.Side);
                    foreach (int i in uncorrectedAudiogramFrequencies)
                    {
                        audiogramInfoSet.Add(CreateFrequencyElement(i, uncorrectedUCLCurve));
                    }

                    uncorrectedAudiograms.frequency = audiogramInfoSet.Count == 0 ? null : audiogramInfoSet.ToArray();
                    // The UCL title reuses the audiogramTitle variable with the loudness
                    // discomfort template.
                    audiogramTitle = string.Format(CultureInfo.CurrentCulture, AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_AudiogramTitle_LOUDNESSDISCOMFORT), AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_AudiogramTitle_ThresholdTemplate));
                    uncorrectedAudiograms.valuesRepresentationName = string.Format(CultureInfo.CurrentCulture, "{0} {1}", GetAudiogramThresholdPrefix(fittingMda.AudiogramThresholdSource), audiogramTitle);
                    audiogramThresholdSets.Add(uncorrectedAudiograms);
                }
            }

            // A null instrument or an MDA that is not IFittingMdaV1 yields null, which
            // GetAudiogramData turns into an empty list.
            return audiogramThresholdSets.Count == 0 ? null : audiogramThresholdSets.ToArray();
        }

        private static FrequencyElement CreateFrequencyElement(int key, AudiogramCurve audiogramCurve)
        {
            // Sentinel for a frequency the curve has no point for. It lies outside the accepted
            // range of -10 to 130, so the cell prints "-" instead of a number.
            int audiogramValue = -32767;
            bool boneHasMask = false;

            if (audiogramCurve.ContainsKey(key))
            {
                // The int cast truncates toward zero, so a stored 42.7 becomes 42 before the range
                // check.
                audiogramValue = (int)audiogramCurve[key].Value;
                // Only the Bone_Masked point type counts as masked. Air and UCL points always use
                // the plain number format.
                boneHasMask = audiogramCurve[key].AudiogramPointType == AudiogramPointType.Bone_Masked;
            }

            var frequencyElement = new FrequencyElement { id = key };

            // Only thresholds from -10 to 130 inclusive are printed. Anything else, including the
            // missing-point sentinel, becomes "-". For example, 135 prints "-" and -10 prints
            // "-10".
            if (audiogramValue >= -10 && audiogramValue <= 130)
            {
                if (boneHasMask)
                {
                    // Masked bone points use the translated masked template. IsAudiogramNoteShown
                    // looks for "*" in these cells to decide whether the report shows the
                    // audiogram note.
                    frequencyElement.value = string.Format(CultureInfo.InvariantCulture, AudiologyTranslator.GetString(AudiologyStringKeys.Inspire_FittingReport_AudiogramValue_Masked), audiogramValue);
                }
                else
                {
                    // Unmasked values are printed with the current culture, for example 45 as
                    // "45".
                    frequencyElement.value = audiogramValue.ToString(CultureInfo.CurrentCulture);
                }
            }
            else
            {
                frequencyElement.value = "-";
            }

            return frequencyElement;
        }

        /// <summary>
        /// Maps the audiogram source to its translated prefix. Only the adapted, unadapted and
        /// average sources are accepted.
        /// </summary>
        private static string GetAudiogramThresholdPrefix(AudiogramSource source)
        {
            switch (source)
            {
                case AudiogramSource.PostAdaptation:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_AudiogramThresholdType_Adapted);
                case AudiogramSource.PreAdaptation:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_AudiogramThresholdType_Unadapted);
                case AudiogramSource.Atlas:
                    return AudiologyTranslator.GetString(AudiologyStringKeys.AudiologyString_AudiogramThresholdType_Average);
                default:
                    // An unknown audiogram source throws instead of printing an unlabelled
                    // threshold row.
                    throw new AudiologyException("Unexpected AudiogramSource from the mda");
            }
        }

        private static string GetFrequencyStringFromId(int id)
        {
            // Converts hertz to kilohertz and trims leading zeros. For example, 500 becomes 0.5,
            // then ".5". 250 becomes ".25" and 2000 becomes "2". The invariant culture keeps the
            // decimal point as "." before trimming.
            double frequencyValue = id / 1000.0; // Convert from Hz to KHz
            string formattedFrequencyHzString = frequencyValue.ToString(CultureInfo.InvariantCulture);
            // TrimStart only removes leading zeros, so trailing zeros such as those in "10" are
            // kept for 10000 Hz.
            formattedFrequencyHzString = formattedFrequencyHzString.TrimStart('0');

            // The trimmed kilohertz text fills the translated hertz template.
            return string.Format(CultureInfo.CurrentCulture, UITranslator.GetString(InspireStringKeys.InspireString_FrequencyHz), formattedFrequencyHzString);
        }
    }
}
