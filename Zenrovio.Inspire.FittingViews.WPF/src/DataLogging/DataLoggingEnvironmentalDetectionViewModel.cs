/*
 * Shows how much time each hearing-instrument side spent in each detected sound environment for
 * the current memory, as a selectable feature list and a pie chart, with per-channel gain
 * adaptation for the selected feature. A fixed table of FeatureEnvironmentMapping entries is
 * filtered by what the instrument supports, and EnvironmentPercentages turns data-log fractions
 * into whole percentages that sum to 100. SelectedFeature is the shared state: its setter
 * refreshes the current setting, the gain adaptation, the message and the pie selection. The
 * constructor builds the features, then the pie chart view model, then the channel list, since
 * each step reads the previous one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Xaml;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.FittingViews.WPF.DataLogging
{
    /// <summary>
    /// Because of the NonShared policy each import gets a new view model; the importing constructor
    /// receives the host view model that supplies sides, memory and instruments.
    /// </summary>
    [Export(typeof(DataLoggingEnvironmentalDetectionViewModel)), PartCreationPolicy(CreationPolicy.NonShared)]
    public class DataLoggingEnvironmentalDetectionViewModel : DataLoggingViewModelBase
    {
        #region ClassData

        /// <summary>
        /// Binds one environment type to a display name and to the adjustment names that show
        /// whether the instrument has the feature; exactly one of the string key and the synonym is
        /// set, depending on which constructor is used.
        /// </summary>
        public class FeatureEnvironmentMapping
        {
            /// <summary>
            /// Candidate names in order of preference; null marks an entry that is always supported
            /// and never reports a current setting.
            /// </summary>
            private readonly string[] _adjustmentNames;
            private readonly InspireStringEnums.InspireStringKeys? _stringKey;
            private readonly Synonyms? _nameSynonym;
            private readonly EnvironmentType _environmentType;

            public FeatureEnvironmentMapping(string[] adjustmentNames, InspireStringEnums.InspireStringKeys stringKey, EnvironmentType envType)
            {
                _adjustmentNames = adjustmentNames;
                _stringKey = stringKey;
                _nameSynonym = null;
                _environmentType = envType;
            }

            public FeatureEnvironmentMapping(string[] adjustmentNames, Synonyms nameSynonym, EnvironmentType envType)
            {
                _adjustmentNames = adjustmentNames;
                _stringKey = null;
                _nameSynonym = nameSynonym;
                _environmentType = envType;
            }

            public bool IsSupported(FittingInstrument fittingInstrument, int currentMemoryIndex)
            {
                // A null name list counts as supported, so the speech-in-quiet entry, which is
                // built with null, is always listed.
                return _adjustmentNames == null || FindAdjustment(fittingInstrument, currentMemoryIndex) != null;
            }

            /// <summary>
            /// Returns the adjustment for the first name in the array that the memory contains; for
            /// the quiet entry, QuietGainReduction wins over Expansion when both exist. Null when
            /// the instrument is missing or the memory index is not visible.
            /// </summary>
            private IMemoryAdjustment FindAdjustment(FittingInstrument fittingInstrument, int currentMemoryIndex)
            {
                if (_adjustmentNames == null)
                {
                    return null;
                }

                IAudiologyInstrument instrument = fittingInstrument.Instrument;
                // The == true test turns a null instrument into false instead of throwing.
                if (instrument?.Memories.ContainsVisibleMemoryIndex(currentMemoryIndex) == true)
                {
                    return _adjustmentNames.Where(adjustmentName => instrument.GetMemory(currentMemoryIndex).Adjustments.ContainsKey(adjustmentName)).Select(adjustmentName => instrument.GetMemory(currentMemoryIndex).Adjustments[adjustmentName]).FirstOrDefault();
                }

                return null;
            }

            /// <summary>
            /// Null when no adjustment is found, so entries without adjustment names never report a
            /// setting.
            /// </summary>
            public string GetCurrentSetting(FittingInstrument fittingInstrument, int currentMemoryIndex)
            {
                IMemoryAdjustment adjustment = FindAdjustment(fittingInstrument, currentMemoryIndex);
                if (adjustment != null)
                {
                    return adjustment.PerformanceString;
                }

                return null;
            }

            /// <summary>
            /// Static counterpart that checks one named adjustment instead of this entry's
            /// candidate list.
            /// </summary>
            public static bool IsSupported(FittingInstrument fittingInstrument, int currentMemoryIndex, string adjustmentName)
            {
                return FindAdjustment(fittingInstrument, currentMemoryIndex, adjustmentName) != null;
            }

            private static IMemoryAdjustment FindAdjustment(FittingInstrument fittingInstrument, int currentMemoryIndex, string adjustmentName)
            {
                IAudiologyInstrument instrument = fittingInstrument.Instrument;
                if (instrument?.Memories.ContainsVisibleMemoryIndex(currentMemoryIndex) == true && instrument.GetMemory(currentMemoryIndex).Adjustments.ContainsKey(adjustmentName))
                {
                    return instrument.GetMemory(currentMemoryIndex).Adjustments[adjustmentName];
                }

                return null;
            }

            /// <summary>
            /// A translated string key takes precedence; a synonym needs an instrument to translate
            /// it, so with no instrument the name is empty.
            /// </summary>
            public string GetName(FittingInstrument fittingInstrument)
            {

                string name = string.Empty;
                if (_stringKey != null)
                {
                    name = UITranslator.GetString(_stringKey.Value);
                }
                else if (_nameSynonym != null && fittingInstrument?.Instrument != null)
                {
                    name = fittingInstrument.Instrument.GetTranslatedSynonym(_nameSynonym.Value);
                }

                return name;
            }

            /// <summary>
            /// Resolves the catch-all type: an All entry becomes SpeechInQuiet when the instrument
            /// supports SpeechInNoise or Noise and stays All otherwise; every other type is
            /// returned unchanged. The All branch reads the instrument definition without a null
            /// check, so an instrument must be present.
            /// </summary>
            public EnvironmentType GetEnvironmentTypeToUse(FittingInstrument fittingInstrument)
            {
                if (_environmentType == EnvironmentType.All)
                {
                    if (fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.SpeechInNoise) ||
                        fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Noise))
                    {
                        return EnvironmentType.SpeechInQuiet;
                    }
                }

                return _environmentType;
            }
        }

        /// <summary>
        /// Holds one side's environment percentages as whole numbers, corrected so the types marked
        /// for inclusion add up to exactly 100.
        /// </summary>
        private class EnvironmentPercentages
        {
            /// <summary>
            /// Keys are exactly the environment types passed in the inclusion mapping; a missing
            /// key means the type was not requested or the data-log memory was null.
            /// </summary>
            private readonly Dictionary<EnvironmentType, int> _Percentages =
                new Dictionary<EnvironmentType, int>();

            public EnvironmentPercentages(IDataLogMemoryV1 dataLogMemory,
                IDictionary<EnvironmentType, bool> typesWithSumInclusionMapping)
            {
                // With no data-log memory the dictionary stays empty and every lookup returns
                // null.
                if (dataLogMemory == null)
                {
                    return;
                }

                int totalPercent = 0;

                foreach (KeyValuePair<EnvironmentType, bool> environmentTypeAndSumInclusionPair in
                    typesWithSumInclusionMapping)
                {
                    EnvironmentType environmentType = environmentTypeAndSumInclusionPair.Key;
                    // The logged value is treated as a fraction and scaled by 100; e.g. 0.125
                    // becomes 12.5 and rounds away from zero to 13.
                    double percentage = dataLogMemory.EnvironmentPercentage[environmentType];
                    _Percentages.Add(environmentType, Convert.ToInt32(Math.Round(percentage * 100, MidpointRounding.AwayFromZero)));
                    
                    // Only include the percentage in the total if the dictionary says we should
                    if (environmentTypeAndSumInclusionPair.Value)
                    {
                        totalPercent += _Percentages[environmentType];
                    }
                }

                // If they're all equal to 0 or they all equal 100 or add up to 100, don't correct any rounding
                if (totalPercent != 100 && totalPercent != 0)
                {
                    // Example: included values 33, 33 and 33 sum to 99, so the correction adds 1
                    // to one of them.
                    CorrectPercentageRounding(_Percentages, typesWithSumInclusionMapping);
                }
            }

            public int? GetPercentage(EnvironmentType environmentType)
            {
                if (_Percentages.ContainsKey(environmentType))
                {
                    return _Percentages[environmentType];
                }

                return null;
            }

            // Corrects rounding error for one of the percentages
            private static void CorrectPercentageRounding(IDictionary<EnvironmentType, int> percentages,
                IDictionary<EnvironmentType, bool> typesWithSumInclusionMapping)
            {

                // The first included entry with the largest value in enumeration order is chosen,
                // since only a strictly greater value replaces it; with 33, 33, 33 the first 33
                // becomes 34, and with 51 and 50 summing to 101 the 51 becomes 50. Excluded types
                // are neither counted nor adjusted.
                EnvironmentType? maxType = null; // indicates if a max value has been found
                int maxValue = 0; // keep track of "max value" for comparing
                int total = 0; // keep track of total 

                foreach (KeyValuePair<EnvironmentType, int> pair in percentages)
                {
                    // If the environment does not get added to the total, do not include accumulation to total or inclusion in maximum
                    if (!typesWithSumInclusionMapping[pair.Key])
                    {
                        continue;
                    }
                    if (pair.Value > maxValue)
                    {
                        maxValue = pair.Value;
                        maxType = pair.Key;
                    }
                    total += pair.Value;
                }

                // maxType stays null only when no included value is positive, which the caller
                // rules out by skipping a zero total.
                if (maxType != null)
                {
                    // add the difference from 100 to the max value found earlier
                    percentages[maxType.Value] = percentages[maxType.Value] + (100 - total);
                }
            }
        }

        /// <summary>
        /// SelectedFeature is set inside feature creation while CurrentSetting, FeaturesViewModel
        /// and GainAdaptationPerChannel are still null, which the setter's null checks and early
        /// returns allow; the mappings that need SelectedFeature are created only afterward.
        /// </summary>
        [ImportingConstructor]
        public DataLoggingEnvironmentalDetectionViewModel(DataLoggingHostViewModel hostViewModel) : base(hostViewModel)
        {
            // Aligns the memory type with the host's current memory index before any percentages
            // are read, since support checks and percentages use CurrentMemoryType.
            HostViewModel.CurrentMemoryType = HostViewModel.CurrentMemoryTypeFromCurrentIndex;
            _percentMeasurementFormatter = new PercentMeasurementFormatter(GetWasEnoughDataMeasuredInCurrentMemoryType);
            // Becomes the largest channel count in memory 0 across the supported sides, e.g. 12
            // and 16 channels give 16; it fixes the length of every per-channel list.
            _maxChannelCount = 0;
            var sideHelper = new SideHelper(HostViewModel.SupportedSide);
            foreach (Side side in sideHelper.SingleSideIterator)
            {
                FittingInstrument instrument = GetInstrument(side);
                if (instrument.Instrument != null)
                {
                    _maxChannelCount = Math.Max(_maxChannelCount, instrument.Instrument.GetMemory(0).Channels.Count);
                }
            }

            CreateAndAddDataLoggingFeatures(string.Empty);

            UpdateFeaturesViewModelMappings();

            // Needs FeaturesViewModel, because the initial feature is read back from the pie
            // chart's selected mapping.
            CreateAndAddGainAdaptationPerChannel();

            CurrentSetting = new DataLoggingMeasuredObjectMapping<string>(GetCurrentSetting(Side.Left),
                GetCurrentSetting(Side.Right));

            CombinedAverageInputLevel = new DataLoggingMeasuredValueMapping(GetSingleSideAverageInputLevel(Side.Left), GetSingleSideAverageInputLevel(Side.Right), new LevelMeasurementFormatter(GetWasEnoughDataMeasuredInCurrentMemoryType));

            CurrentDirectionalitySettings = new DataLoggingMeasuredObjectMapping<DirectionalitySettings>(GetDirectionalitySettings(Side.Left), GetDirectionalitySettings(Side.Right));

            // Read from the current side's instrument, which must be present at this point.
            DirectionalSystemName = GetInstrument(HostViewModel.CurrentSide).Instrument.GetTranslatedSynonym(Synonyms.AdaptiveDirectionality);
            VoiceIQLabel = HostViewModel.WinningTranslatedSynonymProvider.GetWinningTranslatedSynonym(Synonyms.VoiceIQ);

            RefreshTimeSpentInWind();

            // Pushes the current side to every side-aware mapping created above and rebuilds the
            // features if the two sides differ.
            RefreshMappingsWithCurrentSide();
        }

        #endregion

        #region Properties

        public DataLoggingMeasuredObjectMapping<DirectionalitySettings> CurrentDirectionalitySettings { get; private set; }

        /// <summary>
        /// Null when the side's data log has no directional data or there is no data-log memory;
        /// otherwise wraps that side's omni and directional values for the current memory.
        /// </summary>
        private DirectionalitySettings GetDirectionalitySettings(Side side)
        {
            FittingInstrument fittingInstrument = GetInstrument(side); 

            if (!fittingInstrument.DataLogSideManager.IsDirectionalDataLogSupported)
            {
                return null;
            }
            IDataLogMemoryV1 dataLogMemory = GetDataLogMemory(fittingInstrument);
            if (dataLogMemory == null)
            {
                return null;
            }

            DataLogDirectionalitySettings settings = dataLogMemory.GetDirectionalitySettings(fittingInstrument.Instrument, HostViewModel.CurrentMemoryIndex);
            return new DirectionalitySettings(side, settings.Omni, settings.Directional, GetWasEnoughDataMeasuredInCurrentMemoryType);
        }

        /// <summary>
        /// Shared by feature percentages and pie pieces; it is given the check for whether enough
        /// data was logged in the current memory type.
        /// </summary>
        private readonly PercentMeasurementFormatter _percentMeasurementFormatter;

        /// <summary>
        /// Builds the fixed table in display order; an entry's position is the index used for pie
        /// pieces and feature percentages, so reordering changes which name and percentage each pie
        /// index gets. The noise and speech-in-noise names depend on the instrument's features.
        /// </summary>
        internal static List<FeatureEnvironmentMapping> CreateFeatureEnvironmentMappings(FittingInstrument fittingInstrument)
        {
            var featureEnvironmentMappings = new List<FeatureEnvironmentMapping>();

            featureEnvironmentMappings.Add(new FeatureEnvironmentMapping(new[] { "QuietGainReduction", "Expansion" }, InspireStringEnums.InspireStringKeys.QuietChannel, EnvironmentType.Quiet));
            featureEnvironmentMappings.Add(new FeatureEnvironmentMapping(null, Synonyms.SpeechInQuiet, EnvironmentType.All));
            featureEnvironmentMappings.Add(new FeatureEnvironmentMapping(new[] { GetNoiseAdjustmentName(fittingInstrument) }, InspireStringEnums.InspireStringKeys.NoiseChannel, EnvironmentType.Noise));
            featureEnvironmentMappings.Add(new FeatureEnvironmentMapping(GetSpeechInNoiseAdjustmentNames(fittingInstrument), Synonyms.SpeechInNoise, EnvironmentType.SpeechOnly));
            featureEnvironmentMappings.Add(new FeatureEnvironmentMapping(new[] { "MachineNoiseGainReduction" }, Synonyms.MachineManagement, EnvironmentType.MachineNoise));
            featureEnvironmentMappings.Add(new FeatureEnvironmentMapping(new[] { "MusicAdaptation" }, InspireStringEnums.InspireStringKeys.MusicChannel, EnvironmentType.Music));
            featureEnvironmentMappings.Add(new FeatureEnvironmentMapping(new[] { "WindNoiseGainReduction" }, InspireStringEnums.InspireStringKeys.WindChannel, EnvironmentType.WindNoiseOnly));
            featureEnvironmentMappings.Add(new FeatureEnvironmentMapping(new[] { "BinauralNoiseReductionEnabled" }, InspireStringEnums.InspireStringKeys.DataLoggingCountersBinauralNoiseReduction, EnvironmentType.BinauralNoiseReduction));
            return featureEnvironmentMappings;
        }

        /// <summary>
        /// Picks the noise adjustment by feature precedence: AccessoryNoiseReduction first, then
        /// MonauralNoiseManagement, then NoiseOnlyGainReduction; with includeNoiseOnlyGainReduction
        /// false the last fallback is SingleMicNoiseReduction. A null instrument or definition
        /// falls through to the fallbacks.
        /// </summary>
        internal static string GetNoiseAdjustmentName(FittingInstrument fittingInstrument, bool includeNoiseOnlyGainReduction = true)
        {
            AudiologyInstrumentDefinition definition = fittingInstrument?.Instrument?.Definition;
            if (definition?.SupportsAudiologyFeature(AudiologyFeature.AccessoryNoiseReduction) == true)
            {
                return "SingleMicNoiseReduction";
            }
            if (definition?.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseManagement) == true)
            {
                return "MonauralNoiseReduction";
            }
            if (includeNoiseOnlyGainReduction)
            {
                return "NoiseOnlyGainReduction";
            }

            return "SingleMicNoiseReduction";
        }

        /// <summary>
        /// Same precedence as the noise name; without either feature, speech in noise is looked up
        /// under NoiseManagement first and OtherSpeechGainReduction second.
        /// </summary>
        internal static string[] GetSpeechInNoiseAdjustmentNames(FittingInstrument fittingInstrument)
        {
            AudiologyInstrumentDefinition definition = fittingInstrument?.Instrument?.Definition;
            if (definition?.SupportsAudiologyFeature(AudiologyFeature.AccessoryNoiseReduction) == true)
            {
                return new[] {"SingleMicNoiseReduction"};
            }
            if (definition?.SupportsAudiologyFeature(AudiologyFeature.MonauralNoiseManagement) == true)
            {
                return new[] { "MonauralNoiseReduction" };
            }
            return new[] { "NoiseManagement", "OtherSpeechGainReduction" };
        }

        /// <summary>
        /// Rebuilds the feature list for the current side and re-selects the feature named
        /// featureToSelect, or the first one if none matches, so an empty name always falls back.
        /// Handlers on the old features are removed first so discarded features no longer drive
        /// selection.
        /// </summary>
        private void CreateAndAddDataLoggingFeatures(string featureToSelect)
        {
            if (DataLoggingFeatures != null)
            {
                foreach (DataLoggingFeature feature in DataLoggingFeatures)
                {
                    feature.PropertyChanged -= Feature_PropertyChanged;
                }
            }

            DataLoggingFeatures = new List<DataLoggingFeature>();

            var currentSide = new SideHelper(HostViewModel.CurrentSide);
            // When both sides are included, the right instrument decides the table and the support
            // checks.
            var fittingInstrument = currentSide.IsSideIncluded(Side.Right) ? GetInstrument(Side.Right) : GetInstrument(Side.Left);
            _featureEnvironmentMappings = CreateFeatureEnvironmentMappings(fittingInstrument);

            // Both sides' percentages are computed regardless of the current side, so each feature
            // carries left and right values.
            EnvironmentPercentages primaryEnvironmentPercentages = CreateEnvironmentPercentages(Side.Left);
            EnvironmentPercentages secondaryEnvironmentPercentages = CreateEnvironmentPercentages(Side.Right);

            for (int i = 0; i < _featureEnvironmentMappings.Count(); i++)
            {
                FeatureEnvironmentMapping featureEnvironmentMapping = _featureEnvironmentMappings[i];
                EnvironmentType environmentType = featureEnvironmentMapping.GetEnvironmentTypeToUse(fittingInstrument);
                // Speech-only is left out on instruments with StereoWindManagement; the pie chart
                // applies the same rule.
                if (environmentType == EnvironmentType.SpeechOnly &&
                    fittingInstrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.StereoWindManagement))
                {
                    continue;
                }

                // The table index i is stored as both external and internal index, which is how
                // features are later matched to pie mappings.
                if (featureEnvironmentMapping.IsSupported(fittingInstrument, DataLogHelper.GetMemoryIndex(HostViewModel.CurrentMemoryType)))
                {
                    DataLoggingFeature feature = new DataLoggingFeature(
                        environmentType: environmentType,
                        name: featureEnvironmentMapping.GetName(fittingInstrument),
                        percent: new IndexedDataLoggingMeasuredValueMapping(
                            externalIndex: i,
                            internalIndex: i,
                            leftMeasurement: primaryEnvironmentPercentages.GetPercentage(environmentType),
                            rightMeasurement: secondaryEnvironmentPercentages.GetPercentage(environmentType),
                            formatter: _percentMeasurementFormatter),
                        isVisible: true,
                        isEnabled: true,
                        isSelected: false
                        );
                    DataLoggingFeatures.Add(feature);
                }
            }

            // The list is never empty here: the speech-in-quiet entry has no adjustment names,
            // resolves to SpeechInQuiet or All, and so always passes the checks above.
            DataLoggingFeature defaultFeature = DataLoggingFeatures.FirstOrDefault(feature => feature.Name == featureToSelect) ?? DataLoggingFeatures[0];
            
            defaultFeature.IsSelected = true;
            SelectedFeature = defaultFeature;

            // Handlers are attached only after the default is selected, so that selection does not
            // run Feature_PropertyChanged.
            foreach (DataLoggingFeature feature in DataLoggingFeatures)
            {
                feature.PropertyChanged += Feature_PropertyChanged;
            }

        }

        /// <summary>
        /// Builds a fresh two-column view model (percentages and name) for the wind row on each
        /// read; null unless wind is shown separately and a wind feature with a percentage exists.
        /// Values exist only for sides included in the current side.
        /// </summary>
        public BinauralValuesControlViewModel TimeSpentInWindFeature
        {
            get
            {
                if (!IsTimeSpentInWindSeparateFeature)
                {
                    return null;
                }
                DataLoggingFeature windFeature = DataLoggingFeatures.FirstOrDefault(feature => feature.EnvironmentType == EnvironmentType.WindNoiseOnly);
                if (windFeature == null || windFeature.Percent == null)
                {
                    return null;
                }
                var currentSide = new SideHelper(HostViewModel.CurrentSide);
                return new BinauralValuesControlViewModel()
                {
                    AlwaysShowSideIndicators = true,
                    RowName = "WindRow",
                    Items =
                    {

                        new BinauralValuesControlItem
                        {
                            ColumnName = "WindValues",
                            TemplateName = "PercentageTemplateWind",
                            RightValue = windFeature.Percent.RightFormattedMeasurement,
                            LeftValue = windFeature.Percent.LeftFormattedMeasurement,
                            RightValueExists = currentSide.IsSideIncluded(Side.Right),
                            LeftValueExists = currentSide.IsSideIncluded(Side.Left)
                        },
                        new BinauralValuesControlItem
                        {
                            ColumnName = "WindName",
                            TemplateName = "MemoryNameTemplateWind",
                            RightValue = windFeature.Name,
                            LeftValue = windFeature.Name,
                            RightValueExists = currentSide.IsSideIncluded(Side.Right),
                            LeftValueExists = currentSide.IsSideIncluded(Side.Left)
                        }
                    }
                };
            }
        }

        /// <summary>
        /// True when every included side's instrument passes IsKievProductOrHigher; a side with no
        /// instrument makes it false. If no side were included, All over an empty sequence would
        /// give true.
        /// </summary>
        public bool IsTimeSpentInWindSeparateFeature 
        {
            get
            {
                var currentSide = new SideHelper(HostViewModel.CurrentSide);
                return new[] {Side.Right, Side.Left}
                    .Where(currentSide.IsSideIncluded).All(side => IsKievProductOrHigher(GetInstrument(side)));
            }
        }

        /// <summary>
        /// Reflects whether the wind feature is the selected one; setting true selects it, while
        /// setting false leaves the selection as it is and only re-raises the change so bindings
        /// read the getter again.
        /// </summary>
        public bool IsTimeSpentInWindSelected
        {
            get
            {
                if (!IsTimeSpentInWindSeparateFeature)
                {
                    return false;
                }
                DataLoggingFeature windFeature = GetWindFeature();
                if (windFeature == null || SelectedFeature == null)
                {
                    return false;
                }
                return windFeature == SelectedFeature;
            }
            set
            {
                // Reading the getter here skips the work when nothing would change.
                if (!IsTimeSpentInWindSeparateFeature || IsTimeSpentInWindSelected == value)
                {
                    return;
                }
                if (value)
                {
                    SelectedFeature = GetWindFeature();
                }
                RaisePropertyChanged(() => IsTimeSpentInWindSelected);
            }
        }

        private DataLoggingFeature GetWindFeature()
        {
            return DataLoggingFeatures.FirstOrDefault(feature => feature.EnvironmentType == EnvironmentType.WindNoiseOnly);
        }

        private DelegateCommand _SelectTimeInWindCommand;

        public DelegateCommand SelectTimeInWindCommand
        {
            // Created on first use; the command ignores its parameter.
            get { return _SelectTimeInWindCommand ?? (_SelectTimeInWindCommand = new DelegateCommand((_) => { IsTimeSpentInWindSelected = true; })); }
        }

        /// <summary>
        /// Both wind properties are computed on read, so raising these changes is how bindings pick
        /// up new values.
        /// </summary>
        private void RefreshTimeSpentInWind()
        {
            RaisePropertyChanged(() => IsTimeSpentInWindSeparateFeature);
            RaisePropertyChanged(() => TimeSpentInWindFeature);
        }

        private bool IsKievProductOrHigher(FittingInstrument instrument)
        {
            if (instrument != null && instrument.Instrument != null)
            {
                return instrument.Instrument.Definition.AudiologyInstrumentConfig.ProductFamily
                    .IsKoalaOrNewerProductFamily();
            }
            return false;
        }

        /// <summary>
        /// The pie chart view model is created once, with this class's measurement and name
        /// callbacks; later calls only reload its mappings for both instruments and the current
        /// side.
        /// </summary>
        private void UpdateFeaturesViewModelMappings()
        {
            if (FeaturesViewModel == null)
            {
                // The popup entries are built only at creation, from the features present at that
                // moment.
                Dictionary<string, Func<string>> infoPopupDictionary =
                    GetInfoPopupDictionary();
                string infoButtonMessage = UITranslator.GetString(InspireStringEnums.InspireStringKeys.ApproximatePercentages);
                FeaturesViewModel = new BinauralPieChartsViewModel(GetPieChartMeasurements,
                    GetPiePieceNameFromIndex, null, infoButtonMessage, infoPopupDictionary);
                FeaturesViewModel.SelectedMappingChanged += FeaturesViewModelOnSelectedMappingChanged;
            }

            FeaturesViewModel.UpdateMappings(GetInstrument(Side.Left), GetInstrument(Side.Right), HostViewModel.CurrentSide);
        }

        private Dictionary<string, Func<string>> GetInfoPopupDictionary()
        {
            var infoPopupDictionary = new Dictionary<string, Func<string>>();

            // When binaural noise reduction is listed, its share is shown in a popup on the
            // speech-in-noise feature, keyed by that feature's display name.
            if (DataLoggingFeatures.Any(f => f.EnvironmentType == EnvironmentType.BinauralNoiseReduction))
            {
                DataLoggingFeature BNRFeature = DataLoggingFeatures.FirstOrDefault(f => f.EnvironmentType == EnvironmentType.SpeechOnly);

                if (BNRFeature != null)
                {
                    infoPopupDictionary.Add(BNRFeature.Name, GetBNRPercentage);
                }
            }

            return infoPopupDictionary;
        }

        private IndexedDataLoggingMeasuredValueMapping GetMappingFromEnvironmentType(EnvironmentType environmentType)
        {
            var dataLoggingFeature = DataLoggingFeatures.FirstOrDefault(f => f.EnvironmentType == environmentType);
            return dataLoggingFeature == null ? null : GetMappingFromDataLoggingFeature(dataLoggingFeature);
        }

        /// <summary>
        /// Shows the larger side's formatted value followed by the name, e.g. right 40 and left 25
        /// give the right text; equal values or a null on either side give the left text, since a
        /// lifted comparison with null is false.
        /// </summary>
        private string GetBNRPercentage()
        {
            DataLoggingFeature BNRFeature = DataLoggingFeatures.FirstOrDefault(feature => feature.EnvironmentType == EnvironmentType.BinauralNoiseReduction);
            if (BNRFeature != null)
            {
                string value = BNRFeature.Percent.RightMeasurement > BNRFeature.Percent.LeftMeasurement
                    ? BNRFeature.Percent.RightFormattedMeasurement
                    : BNRFeature.Percent.LeftFormattedMeasurement;


                return string.Format(CultureInfo.CurrentCulture, "{0} {1}", value, BNRFeature.Name);
            }

            return string.Empty;
        }

        /// <summary>
        /// Keeps SelectedFeature in step when the user picks a pie piece.
        /// </summary>
        private void FeaturesViewModelOnSelectedMappingChanged(object sender, EventArgs eventArgs)
        {
            SelectedFeature = GetDataLoggingFeatureFromSelectedMapping();
        }

        /// <summary>
        /// With no pie selection and wind shown separately, the wind feature is returned; otherwise
        /// the selected piece is mapped back to a feature, falling back to the first feature.
        /// </summary>
        private DataLoggingFeature GetDataLoggingFeatureFromSelectedMapping()
        {
            IndexedDataLoggingMeasuredValueMapping selectedMapping = FeaturesViewModel.SelectedMapping;
            if (selectedMapping == null)
            {
                if (IsTimeSpentInWindSeparateFeature)
                {
                    return DataLoggingFeatures.FirstOrDefault(x => x.EnvironmentType == EnvironmentType.WindNoiseOnly);
                }
            }
            DataLoggingFeature feature = GetDataLoggingFeatureFromSelectedMapping(selectedMapping);
            if (feature == null)
            {
                feature = DataLoggingFeatures.FirstOrDefault();
            }

            return feature;
        }

        private DataLoggingFeature GetDataLoggingFeatureFromSelectedMapping(IndexedDataLoggingMeasuredValueMapping selectedMapping)
        {
            if (DataLoggingFeatures == null || selectedMapping == null)
            {
                return null;
            }
            // ExternalIndex is the index into the mapping list, which each feature also keeps as
            // the external index of its percentage; null is returned when no feature has it.
            return DataLoggingFeatures.FirstOrDefault(x => x.Percent.ExternalIndex == selectedMapping.ExternalIndex);
        }

        private IndexedDataLoggingMeasuredValueMapping GetMappingFromDataLoggingFeature(DataLoggingFeature feature)
        {
            if (DataLoggingFeatures == null || FeaturesViewModel == null || FeaturesViewModel.Mappings == null)
            {
                return null;
            }
            int featureIndex = DataLoggingFeatures.Contains(feature) ? feature.Percent.ExternalIndex : -1;
            // The mapping-list index of the feature is matched against ExternalIndex, so a feature
            // that is not a pie piece gives null.
            return FeaturesViewModel.Mappings.FirstOrDefault(x => x.ExternalIndex == featureIndex);
        }

        /// <summary>
        /// index is a position in the mapping table, the same key GetPieChartMeasurements uses; any
        /// side name other than Right or Left is treated as binaural.
        /// </summary>
        private string GetPiePieceNameFromIndex(int index, string sideName)
        {
            Side side = Side.Binaural;
            if (sideName == "Right")
            {
                side = Side.Right;
            }
            else if (sideName == "Left")
            {
                side = Side.Left;
            }

            return _featureEnvironmentMappings.ElementAt(index).GetName(GetInstrument(side));
        }

        /// <summary>
        /// Keys are table positions, so they may have gaps, e.g. an instrument without
        /// MusicAdaptation has no key 5. Binaural noise reduction is never a pie piece, wind is
        /// dropped when shown separately, and supported types without a logged value count as 0.
        /// </summary>
        private IDictionary<int, FormattedMeasurement> GetPieChartMeasurements(FittingInstrument instrument)
        {
            var pieChartMeasurementsMapping = new Dictionary<int, FormattedMeasurement>();

            if (instrument == null || instrument.Instrument == null)
            {
                return pieChartMeasurementsMapping;
            }

            EnvironmentPercentages environmentPercentages = CreateEnvironmentPercentages(instrument.Side);

            for (int i = 0; i < _featureEnvironmentMappings.Count(); i++)
            {
                FeatureEnvironmentMapping featureEnvironmentMapping = _featureEnvironmentMappings[i];

                EnvironmentType environmentType = featureEnvironmentMapping.GetEnvironmentTypeToUse(instrument);

                if ((environmentType == EnvironmentType.SpeechOnly &&
                    instrument.Instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.StereoWindManagement)) ||
                    (environmentType == EnvironmentType.WindNoiseOnly && IsTimeSpentInWindSeparateFeature) ||
                    (environmentType == EnvironmentType.BinauralNoiseReduction))
                {
                    continue;
                }
                if (featureEnvironmentMapping.IsSupported(instrument, DataLogHelper.GetMemoryIndex(HostViewModel.CurrentMemoryType)))
                {
                    int percentageValue = environmentPercentages.GetPercentage(environmentType) ?? 0;
                    pieChartMeasurementsMapping.Add(i, new FormattedMeasurement(percentageValue, _percentMeasurementFormatter.FormatMeasurement(instrument.Side, percentageValue)));
                }
            }

            return pieChartMeasurementsMapping;
        }

        private EnvironmentPercentages CreateEnvironmentPercentages(Side side)
        {
            FittingInstrument fittingInstrument = GetInstrument(side);
            return CreateEnvironmentPercentages(fittingInstrument);
        }

        /// <summary>
        /// Marks which types count toward the 100 total: binaural noise reduction never does, wind
        /// not when shown separately, and others only when supported in the current memory.
        /// Unsupported types still get a percentage but are left out of the correction. With no
        /// instrument nothing is requested, so every percentage is null.
        /// </summary>
        private EnvironmentPercentages CreateEnvironmentPercentages(FittingInstrument fittingInstrument)
        {
            var typeSupportMapping = new Dictionary<EnvironmentType, bool>();
            if (fittingInstrument.Instrument != null)
            {
                foreach (FeatureEnvironmentMapping featureEnvironmentMapping in _featureEnvironmentMappings)
                {
                    EnvironmentType envType = featureEnvironmentMapping.GetEnvironmentTypeToUse(fittingInstrument);
                    bool includeInSum = true;
                    // BNR percent is always independent of wind, thus is excluded from sum
                    if (envType == EnvironmentType.BinauralNoiseReduction)
                    {
                        includeInSum = false;
                    }
                    // Wind is separate and excluded from the sum when IsTimeSpentInWindSeparateFeature is true
                    else if (envType == EnvironmentType.WindNoiseOnly && IsTimeSpentInWindSeparateFeature) 
                    {
                        includeInSum = false;
                    }
                    else
                    {
                        includeInSum = featureEnvironmentMapping.IsSupported(fittingInstrument, DataLogHelper.GetMemoryIndex(HostViewModel.CurrentMemoryType));
                    }
                    // Add throws if two table entries resolve to the same environment type, so
                    // each type must appear once in the table.
                    typeSupportMapping.Add(envType, includeInSum);
                }
            }
            return new EnvironmentPercentages(GetDataLogMemory(fittingInstrument), typeSupportMapping);
        }

        /// <summary>
        /// Uses the first table entry whose resolved type matches the selected feature, so
        /// SelectedFeature must already be set; entries without adjustment names yield null.
        /// </summary>
        private string GetCurrentSetting(Side side)
        {
            FittingInstrument fittingInstrument = GetInstrument(side);
            if (fittingInstrument.Instrument != null)
            {
                return _featureEnvironmentMappings.Where(
                        mapping => mapping.GetEnvironmentTypeToUse(fittingInstrument) == SelectedFeature.EnvironmentType)
                    .Select(mapping => mapping.GetCurrentSetting(fittingInstrument, DataLogHelper.GetMemoryIndex(HostViewModel.CurrentMemoryType))).FirstOrDefault();
            }

            return null;
        }

        /// <summary>
        /// Makes selection exclusive: when a feature becomes selected, the others are cleared with
        /// this handler detached, so clearing them does not re-enter it.
        /// </summary>
        private void Feature_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsSelected" && ((DataLoggingFeature)sender).IsSelected)
            {
                SelectedFeature = (DataLoggingFeature)sender;

                foreach (DataLoggingFeature feature in DataLoggingFeatures)
                {
                    if (!feature.Equals(sender))
                    {
                        feature.PropertyChanged -= Feature_PropertyChanged;
                        feature.IsSelected = false;
                        feature.PropertyChanged += Feature_PropertyChanged;
                    }
                }
            }

        }

        /// <summary>
        /// A change updates the current setting, the channel gains when supported, the message and
        /// the pie selection, then closes the gain popup. The value must not be null, since
        /// SupportsGainAdaptation is read on it.
        /// </summary>
        public DataLoggingFeature SelectedFeature
        {
            get { return _SelectedFeature; }
            set
            {
                if (_SelectedFeature == value)
                {
                    return;
                }

                _SelectedFeature = value;

                RaisePropertyChanged(() => SelectedFeature);
                RaisePropertyChanged(() => IsTimeSpentInWindSelected);

                if (CurrentSetting != null)
                {
                    CurrentSetting.RefreshMeasurements(GetCurrentSetting(Side.Left), GetCurrentSetting(Side.Right));
                }

                if (_SelectedFeature.SupportsGainAdaptation)
                {
                    RefreshGainAdaptationPerChannel();
                }

                RefreshNoGainAdaptationMessage();

                IndexedDataLoggingMeasuredValueMapping mapping = GetMappingFromDataLoggingFeature(value);
                if (FeaturesViewModel != null)
                {
                    // Deselection is enabled only around this assignment, because the mapping is
                    // null for features without a pie piece, such as separate wind or binaural
                    // noise reduction.
                    FeaturesViewModel.AllowPieChartDeselection = true;
                    FeaturesViewModel.SelectedMapping = mapping;
                    FeaturesViewModel.AllowPieChartDeselection = false;
                }

                ShowGainAdaptationPopup = false;
            }
        }

        private string _NoGainAdaptationMessage;

        public string NoGainAdaptationMessage
        {
            get { return _NoGainAdaptationMessage; }
            private set
            {
                if (_NoGainAdaptationMessage != value)
                {
                    _NoGainAdaptationMessage = value;
                    RaisePropertyChanged(() => NoGainAdaptationMessage);
                }

            }
        }

        public bool ShowGainAdaptationPopup
        {
            get { return showGainAdaptationPopup; }
            set
            {

                if (showGainAdaptationPopup == value)
                {
                    return;
                }
                showGainAdaptationPopup = value;
                RaisePropertyChanged(() => ShowGainAdaptationPopup);
            }
        }

        private bool showGainAdaptationPopup = false;

        private DelegateCommand showGainAdaptationCommand;

        public DelegateCommand ShowGainAdaptationCommand
        {
            get { return showGainAdaptationCommand ?? (showGainAdaptationCommand = new DelegateCommand((_) => { ShowGainAdaptationPopup = true; })); }
        }

        /// <summary>
        /// Among the current side's instruments, takes the memory-0 channel list with the most
        /// channels; with one side it is that side's list, which can be shorter than
        /// _maxChannelCount.
        /// </summary>
        private Channels GetUsableChannels()
        {
            Channels usableChannels = null;
            var sideHelper = new SideHelper(HostViewModel.CurrentSide);
            foreach (Side side in sideHelper.SingleSideIterator)
            {
                FittingInstrument instrument = GetInstrument(side);
                if (usableChannels == null || usableChannels.Count < instrument.Instrument.GetMemory(0).Channels.Count)
                {
                    usableChannels = instrument.Instrument.GetMemory(0).Channels;
                }
            }

            return usableChannels;
        }

        private readonly int _maxChannelCount;

        public List<DataLoggingGainAdaptation> GainAdaptationPerChannel { get; private set; }

        /// <summary>
        /// Allocates one entry per channel up to _maxChannelCount; channels past the usable list
        /// get frequency 0. If no feature comes back, the list stays empty.
        /// </summary>
        private void CreateAndAddGainAdaptationPerChannel()
        {
            GainAdaptationPerChannel = new List<DataLoggingGainAdaptation>(_maxChannelCount);

            DataLoggingFeature currentFeature = GetDataLoggingFeatureFromSelectedMapping();
            if (currentFeature == null)
            {
                return;
            }
            GainAdaptation primaryValues = GetChannelData(Side.Left, currentFeature);
            GainAdaptation secondaryValues = GetChannelData(Side.Right, currentFeature);
            Channels usableChannels = GetUsableChannels();

            for (int channelIndex = 0; channelIndex < _maxChannelCount; channelIndex++)
            {
                // Channel labels start at 1; the scale spans the lower of both minimums and the
                // higher of both maximums.
                GainAdaptationPerChannel.Add(new DataLoggingGainAdaptation((channelIndex + 1).ToString(CultureInfo.InvariantCulture),
                    (channelIndex < usableChannels.Count ? usableChannels[channelIndex].ModelCenterFrequency: 0),
                    primaryValues.ChannelValues[channelIndex], 
                    secondaryValues.ChannelValues[channelIndex],
                    Math.Min(primaryValues.Minimum, secondaryValues.Minimum),
                    Math.Max(primaryValues.Maximum, secondaryValues.Maximum)));
            }
        }

        /// <summary>
        /// Updates the existing entries in place rather than rebuilding them, so the list must
        /// already hold _maxChannelCount entries from creation.
        /// </summary>
        private void RefreshGainAdaptationPerChannel()
        {
            if (GainAdaptationPerChannel == null)
            {
                return;
            }

            var primaryValues = GetChannelData(Side.Left, SelectedFeature);
            var secondaryValues = GetChannelData(Side.Right, SelectedFeature);
            Channels usableChannels = GetUsableChannels();

            for (int channelIndex = 0; channelIndex < _maxChannelCount; channelIndex++)
            {
                DataLoggingGainAdaptation channelData = GainAdaptationPerChannel[channelIndex];

                channelData.RefreshMeasurements(primaryValues.ChannelValues[channelIndex],
                    secondaryValues.ChannelValues[channelIndex]);

                // Frequencies are replaced only for channels the usable list covers; other entries
                // keep their earlier frequency.
                if (channelIndex < usableChannels.Count)
                {
                    channelData.Frequency = usableChannels[channelIndex].ModelCenterFrequency;
                }

                channelData.Minimum = Math.Min(primaryValues.Minimum, secondaryValues.Minimum);
                channelData.Maximum = Math.Min(primaryValues.Maximum, secondaryValues.Maximum);
                channelData.RefreshBindings();
            }
        }

        /// <summary>
        /// Per-side channel data: Minimum and Maximum bound the scale, and ChannelValues holds one
        /// rounded value per channel, null where the side has no such channel.
        /// </summary>
        class GainAdaptation
        {
            public GainAdaptation(int channelCount)
            {
                Minimum = 0;
                Maximum = 0;
                ChannelValues = new int?[channelCount];
            }
            public int Minimum { get; set; }
            public int Maximum { get; set; }

            public int?[] ChannelValues { get; private set; }
        }

        /// <summary>
        /// Returns an all-null result with a 0 to 0 range when the feature has no gain adaptation
        /// or the side has no data-log memory. Otherwise the environment type picks the scale
        /// minimum and the per-channel values, and the maximum is 0.
        /// </summary>
        private GainAdaptation GetChannelData(Side side, DataLoggingFeature feature)
        {
            var result = new GainAdaptation(_maxChannelCount);
            if (!feature.SupportsGainAdaptation)
            {
                return result;
            }

            var fittingInstrument = GetInstrument(side);
            var dataLogMemory = GetDataLogMemory(fittingInstrument);
            if (dataLogMemory == null)
            {
                return result;
            }

            // The data log is read as IDataLogV1, which supplies the per-environment limits used
            // as the scale minimum.
            var dataLog = (IDataLogV1)fittingInstrument.DataLogSideManager.DataLog;
            double[] perChannelPercentReductions;
            switch (feature.EnvironmentType)
            {
                case EnvironmentType.MachineNoise:
                    result.Minimum = dataLog.MaxEnvironmentGainAdaptationData.MachineNoise;
                    perChannelPercentReductions = dataLogMemory.MachineNoiseGainReductionPerChannel;
                    break;
                case EnvironmentType.WindNoiseOnly:
                    // Wind has a separate limit for instruments with the PDI circuit feature.
                    result.Minimum = fittingInstrument.Instrument.Definition.SupportsCircuitFeature(CircuitFeatures.PDI)
                        ? dataLog.MaxEnvironmentGainAdaptationData.WindNoisePdiSupported
                        : dataLog.MaxEnvironmentGainAdaptationData.WindNoise;
                    perChannelPercentReductions = dataLogMemory.WindNoiseGainReductionPerChannel;
                    break;
                case EnvironmentType.SpeechOnly:
                    result.Minimum = dataLog.MaxEnvironmentGainAdaptationData.NoiseManagement;
                    perChannelPercentReductions = dataLogMemory.NoiseManagementGainReductionPerChannel;
                    break;
                case EnvironmentType.Noise:
                    result.Minimum = dataLog.MaxEnvironmentGainAdaptationData.NoiseOnly;
                    perChannelPercentReductions = dataLogMemory.NoiseOnlyGainReductionPerChannel;
                    break;
                case EnvironmentType.Quiet:
                    result.Minimum = dataLog.MaxEnvironmentGainAdaptationData.Quiet;
                    perChannelPercentReductions = dataLogMemory.QuietGainReductionPerChannel;
                    break;
                default:
                    // Only these five types carry gain adaptation data; a feature of any other
                    // type that reports gain adaptation throws here.
                    throw new ArgumentException("Unsupported Environment Type: " + feature.EnvironmentType);
            }
            result.Maximum = 0;

            // When the feature logged 0% on this side, every present channel shows 0 instead of
            // the logged reduction.
            int? measurementAdjustmentOverride = feature.IsZeroPercent(side) ? (int?)result.Maximum : null; 

            for (int channelIndex = 0; channelIndex < _maxChannelCount; channelIndex++)
            {
                if (channelIndex < perChannelPercentReductions.Length)
                {
                    // Rounded away from zero, e.g. 2.5 gives 3 and -2.5 gives -3; channels past
                    // the logged array stay null.
                    result.ChannelValues[channelIndex] = measurementAdjustmentOverride ??
                                                         Convert.ToInt32(Math.Round(perChannelPercentReductions[channelIndex], MidpointRounding.AwayFromZero));
                }
                else
                {
                    result.ChannelValues[channelIndex] = null;
                }
            }

            return result;
        }

        #endregion

        #region Methods
        /// <summary>
        /// Every object whose display depends on the current side: the features, the pie mappings,
        /// and the three measured mappings.
        /// </summary>
        private IEnumerable<ISideSwitchingSupport> SideSwitchingCollection
        {
            get
            {
                foreach (DataLoggingFeature feature in DataLoggingFeatures)
                {
                    yield return feature;
                }

                foreach (IndexedDataLoggingMeasuredValueMapping percentReduction in FeaturesViewModel.Mappings)
                {
                    yield return percentReduction;
                }

                yield return CombinedAverageInputLevel;

                yield return CurrentSetting;

                yield return CurrentDirectionalitySettings;
            }
        }

        /// <summary>
        /// Memory-dependent values are refreshed before the side is applied, so side switching
        /// works on current data.
        /// </summary>
        public override void Refresh()
        {
            base.Refresh();
            RefreshMappingsWithCurrentMemory();
            RefreshMappingsWithCurrentSide();
            RefreshGainAdaptationPerChannel();
            RefreshNoGainAdaptationMessage();
            RefreshTimeSpentInWind();
        }

        /// <summary>
        /// The feature list is rebuilt only when the host reports differences between the sides,
        /// keeping the selection by name; then the pie mappings are reloaded and the current side
        /// is pushed to every side-aware object and channel entry.
        /// </summary>
        private void RefreshMappingsWithCurrentSide()
        {
            Side currentSide = HostViewModel.CurrentSide;
            if (HostViewModel.GetDataLoggingSideDifferences(HostViewModel.SupportedSide) != 0)
            {
                CreateAndAddDataLoggingFeatures(SelectedFeature.Name);
                RaisePropertyChanged(() => DataLoggingFeatures);
                RaisePropertyChanged(() => SelectableDataLoggingFeatures);
            }

            UpdateFeaturesViewModelMappings();

            foreach (ISideSwitchingSupport feature in SideSwitchingCollection)
            {
                feature.CurrentSide = currentSide;
            }

            foreach (DataLoggingGainAdaptation percentReduction in GainAdaptationPerChannel)
            {
                percentReduction.CurrentSide = currentSide;
                percentReduction.RefreshBindings();
            }

            RefreshTimeSpentInWind();
            RefreshNoGainAdaptationMessage();
        }

        /// <summary>
        /// Recomputes both sides' percentages and moves them into the existing features, then
        /// reloads the pie, the current setting, the channel gains and the directionality for the
        /// new memory.
        /// </summary>
        private void RefreshMappingsWithCurrentMemory()
        {
            CombinedAverageInputLevel.RefreshMeasurements(GetSingleSideAverageInputLevel(Side.Left), GetSingleSideAverageInputLevel(Side.Right));
            EnvironmentPercentages primaryEnvironmentPercentages = CreateEnvironmentPercentages(Side.Left);
            EnvironmentPercentages secondaryEnvironmentPercentages = CreateEnvironmentPercentages(Side.Right);

            foreach (DataLoggingFeature feature in DataLoggingFeatures)
            {
                feature.Percent.RefreshMeasurements(primaryEnvironmentPercentages.GetPercentage(feature.EnvironmentType), secondaryEnvironmentPercentages.GetPercentage(feature.EnvironmentType));
            }
            UpdateFeaturesViewModelMappings();
            if (CurrentSetting != null)
            {
                CurrentSetting.RefreshMeasurements(GetCurrentSetting(Side.Left), GetCurrentSetting(Side.Right));
            }

            if (_SelectedFeature.SupportsGainAdaptation)
            {
                RefreshGainAdaptationPerChannel();
            }

            if (CurrentDirectionalitySettings != null)
            {
                CurrentDirectionalitySettings.RefreshMeasurements(GetDirectionalitySettings(Side.Left), GetDirectionalitySettings(Side.Right));
            }
            RefreshTimeSpentInWind();
            RefreshNoGainAdaptationMessage();
        }

        /// <summary>
        /// Null when the selected feature has gain adaptation. Music gets a not-applicable text;
        /// other features get a percent-not-applicable text, extended once for each of
        /// SingleMicNoiseReduction and MonauralNoiseReduction set above position 0 on any included
        /// instrument, named by the first instrument's synonym.
        /// </summary>
        private void RefreshNoGainAdaptationMessage() 
        {
            if (!SelectedFeature.SupportsGainAdaptation)
            {
                string noGainAdaptationMessage;
                if (SelectedFeature.EnvironmentType == EnvironmentType.Music)
                {
                    noGainAdaptationMessage = string.Format(
                        CultureInfo.CurrentCulture,
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLoggingNotApplicable),
                        SelectedFeature.Name);
                }
                else
                {
                    noGainAdaptationMessage = string.Format(
                            CultureInfo.CurrentCulture,
                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLoggingPercentNotApplicable),
                            SelectedFeature.Name);

                    // Only instruments actually present on the current side are checked.
                    var instruments =
                        new SideHelper(HostViewModel.CurrentSide).SingleSideIterator.Select(GetInstrument)
                            .Select(fi => fi?.Instrument)
                            .Where(ai => ai != null)
                            .ToList();

                    if (instruments.Select(ai => ai.GetMemory(HostViewModel.CurrentMemoryIndex).Adjustments["SingleMicNoiseReduction"])
                            .Any(adjustment => adjustment != null && adjustment.Position > 0) &&
                        instruments.Any())
                    {
                        noGainAdaptationMessage += ". " + string.Format(
                            CultureInfo.CurrentCulture,
                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLoggingNoiseManagementDisabled),
                            instruments.First().GetTranslatedSynonym(Synonyms.NoiseManagement));

                    }

                    if (instruments.Select(ai => ai.GetMemory(HostViewModel.CurrentMemoryIndex).Adjustments["MonauralNoiseReduction"])
                            .Any(adjustment => adjustment != null && adjustment.Position > 0) &&
                        instruments.Any())
                    {
                        noGainAdaptationMessage += ". " + string.Format(
                            CultureInfo.CurrentCulture,
                            UITranslator.GetString(InspireStringEnums.InspireStringKeys.DataLoggingNoiseManagementDisabled),
                            instruments.First().GetTranslatedSynonym(Synonyms.MonauralNoiseReductionLabel));
                    }

                }
                NoGainAdaptationMessage = noGainAdaptationMessage;
            }
            else
            {
                NoGainAdaptationMessage = null;
            }
        }

        /// <summary>
        /// A side change touches only side-dependent state; OnMemoryTypeChanged below handles
        /// memory data.
        /// </summary>
        protected override void OnSideChanged()
        {
            base.OnSideChanged();
            RefreshMappingsWithCurrentSide();
        }

        protected override void OnMemoryTypeChanged()
        {
            base.OnMemoryTypeChanged();
            RefreshMappingsWithCurrentMemory();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Only the four numbered memories get tabs.
        /// </summary>
        private readonly List<MemoryType> _SupportedMemoryTabs = new List<MemoryType>
        {
            MemoryType.Memory1,
            MemoryType.Memory2,
            MemoryType.Memory3,
            MemoryType.Memory4
        };

        protected override List<MemoryType> SupportedMemoryTabs
        {
            get { return _SupportedMemoryTabs; }
        }

        public BinauralPieChartsViewModel FeaturesViewModel { get; private set; }

        public List<DataLoggingFeature> DataLoggingFeatures { get; private set; }

        /// <summary>
        /// The feature list without binaural noise reduction, rebuilt on each read; its change is
        /// raised together with DataLoggingFeatures when the list is rebuilt.
        /// </summary>
        public List<DataLoggingFeature> SelectableDataLoggingFeatures
        {
            get
            {
                return DataLoggingFeatures.Where(x => x.EnvironmentType != EnvironmentType.BinauralNoiseReduction).ToList();
            }
        }

        public string DirectionalSystemName { get; private set; }

        public DataLoggingMeasuredObjectMapping<string> CurrentSetting { get; set; }

        public DataLoggingMeasuredValueMapping CombinedAverageInputLevel { get; protected set; }

        private DataLoggingFeature _SelectedFeature;

        /// <summary>
        /// Table built by CreateFeatureEnvironmentMappings for the current side's instrument; its
        /// positions are the pie indices and the features' external indices.
        /// </summary>
        private List<FeatureEnvironmentMapping> _featureEnvironmentMappings = new List<FeatureEnvironmentMapping>();

        public string VoiceIQLabel { get; set; }

        #endregion

    }
}
