/*
 * Collects, for one side and one memory of a hearing instrument, the report rows that name each
 * adaptive feature with its displayed setting. The constructor does all the collecting at once.
 * Sound classes from the acoustic analyzer view model go into a dictionary keyed by class type,
 * while the legacy gain-reduction adjustments, directionality and feedback cancellation each fill
 * a nullable field. GetSortedList then reads those fields and dictionary entries in a fixed order,
 * so the collecting steps never decide placement. Sound-class values come from one helper that
 * turns a class's adjustments into a list of strings indexed by the memory key.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General.WPF;
using Zenrovio.Inspire.FittingViews.WPF.AcousticAnalyzer;
using Zenrovio.Inspire.FittingViews.WPF.CommonViewModels;
using Zenrovio.Inspire.FittingViews.WPF.FeedbackCanceller;
using Zenrovio.Inspire.FittingViews.WPF.Reports.FittingReport.Data.FeatureFactories;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.Reports.VerificationReport {
    /// <summary>
    /// This factory will determine which adaptive features
    /// are enabled on the instrument and create a list of the features
    /// </summary>
    public class VerificationReportAdaptiveFeaturesFactory {
        /// <summary>
        /// Each of these stays null unless its Create method finds the matching adjustment or
        /// class, and GetSortedList skips null ones, so a missing feature simply produces no row.
        /// </summary>
        private AdaptiveFeature? _fbcFeature;
        private AdaptiveFeature? _directionalityFeature;
        private AdaptiveFeature? _otherSoundsFeature;
        private AdaptiveFeature? _speechInNoiseFeature;
        private AdaptiveFeature? _noiseFeature;

        /// <summary>
        /// Keyed by class type and filled only by CreateSoundClasses. Dictionary.Add throws
        /// ArgumentException on a repeated key, so two classes of the same type across the
        /// enhancement, comfort and music sources would make the constructor fail.
        /// </summary>
        private Dictionary<AdjustmentClassType, AdaptiveFeature> _features = new Dictionary<AdjustmentClassType, AdaptiveFeature>();

        private readonly Side _side;
        private readonly int _memoryKey;
        private readonly AcousticAnalyzerViewModel _acousticAnalyzerViewModel;
        private readonly IAudiologyInstrument _ai;

        /// <summary>
        /// Creates a new instance of <see cref="VerificationReportAdaptiveFeaturesFactory"/>
        /// </summary>
        /// <param name="side">The side for the features</param>
        /// <param name="memoryIndex">The memory index for the features</param>
        /// <param name="ai">The <see cref="IAudiologyInstrument"/> for the memory we're using.</param>
        /// <param name="acousticAnalyzerViewModel">The <see cref="AcousticAnalyzerViewModel"/> for the features we're getting.</param>
        public VerificationReportAdaptiveFeaturesFactory(Side side, int memoryIndex, IAudiologyInstrument ai, AcousticAnalyzerViewModel acousticAnalyzerViewModel) {
            _side = side;
            // Index 5 is mapped to 4 and every other index is used unchanged. The resulting key
            // indexes the instrument's Memories, every sub-feature value list and the roll-off
            // adjustments, so it must be in range for all of them.
            _memoryKey = memoryIndex == 5 ? 4 : memoryIndex;
            _acousticAnalyzerViewModel = acousticAnalyzerViewModel;
            _ai = ai;
            // All feature gathering happens here, once; later changes to the instrument or view
            // model are not seen by GetSortedList.
            BuildAdaptiveFeaturesList();
        }
        /// <summary>
        /// Builds the list of features
        /// </summary>
        private void BuildAdaptiveFeaturesList() {
            // The four steps write disjoint state, so their order does not change the result;
            // display order is decided only in GetSortedList.
            CreateSoundClasses();
            CreateLegacySoundClasses();
            CreateDirectionality();
            CreateFBCStatus();
        }

        /// <summary>
        /// Gets the sorted list of features for display
        /// </summary>
        /// <returns>The sorted list of features for display</returns>
        public List<AdaptiveFeature> GetSortedList() {
            // A new list is built on each call in a fixed order: feedback canceller,
            // directionality, the dictionary classes in the sequence below, then the other-sounds,
            // speech-in-noise and noise rows. Dictionary entries whose class type is not listed
            // here are never returned.
            List<AdaptiveFeature> adaptiveFeaturesList = new List<AdaptiveFeature>();
            if (_fbcFeature.HasValue) {
                adaptiveFeaturesList.Add(_fbcFeature.Value);
            }
            if (_directionalityFeature.HasValue) {
                adaptiveFeaturesList.Add(_directionalityFeature.Value);
            }
            if (_features.ContainsKey(AdjustmentClassType.SMNR)) {
                adaptiveFeaturesList.Add(_features[AdjustmentClassType.SMNR]);
            }
            if (_features.ContainsKey(AdjustmentClassType.BinauralNoiseReduction)) {
                adaptiveFeaturesList.Add(_features[AdjustmentClassType.BinauralNoiseReduction]);
            }
            if (_features.ContainsKey(AdjustmentClassType.MonauralNoiseReduction)) {
                adaptiveFeaturesList.Add(_features[AdjustmentClassType.MonauralNoiseReduction]);
            }
            if (_features.ContainsKey(AdjustmentClassType.Quiet)) {
                adaptiveFeaturesList.Add(_features[AdjustmentClassType.Quiet]);
            }
            if (_features.ContainsKey(AdjustmentClassType.TransientNoiseReduction)) {
                adaptiveFeaturesList.Add(_features[AdjustmentClassType.TransientNoiseReduction]);
            }
            if (_features.ContainsKey(AdjustmentClassType.Wind)) {
                adaptiveFeaturesList.Add(_features[AdjustmentClassType.Wind]);
            }
            if (_features.ContainsKey(AdjustmentClassType.Machine)) {
                adaptiveFeaturesList.Add(_features[AdjustmentClassType.Machine]);
            }
            if (_features.ContainsKey(AdjustmentClassType.Music)) {
                adaptiveFeaturesList.Add(_features[AdjustmentClassType.Music]);
            }
            if (_otherSoundsFeature.HasValue) {
                adaptiveFeaturesList.Add(_otherSoundsFeature.Value);
            }
            if (_speechInNoiseFeature.HasValue) {
                adaptiveFeaturesList.Add(_speechInNoiseFeature.Value);
            }
            if (_noiseFeature.HasValue) {
                adaptiveFeaturesList.Add(_noiseFeature.Value);
            }
            return adaptiveFeaturesList;
        }
        /// <summary>
        /// Checks all the sound classes and adds them if they are enabled
        /// </summary>
        private void CreateSoundClasses() {
            // The as cast yields null when the view model is not a SoundManagerViewModel, so sound
            // enhancement classes are read only from that subtype.
            var soundManagerVM = _acousticAnalyzerViewModel as SoundManagerViewModel;
            if (soundManagerVM != null) {
                foreach (SoundEnhancementClassViewModel soundEnhancementClassViewModel in soundManagerVM.SoundEnhancementClasses) {
                    // The helper returns one string per class adjustment, plus a trailing true,
                    // false or not-available string for ear-to-ear classes. Indexing with
                    // _memoryKey picks one entry and throws if the list is too short; for example,
                    // memoryIndex 5 gives key 4, so the fifth string is used.
                    List<string> valueStrings = GetSubFeatureValuesForComfortClass(soundEnhancementClassViewModel, _side);
                    _features.Add(soundEnhancementClassViewModel.ClassType, new AdaptiveFeature(soundEnhancementClassViewModel.SoundClassText, valueStrings[_memoryKey]));
                }
            }

            foreach (ComfortClassViewModel comfortClass in _acousticAnalyzerViewModel.ComfortClasses) {
                List<string> valueStrings = GetSubFeatureValuesForComfortClass(comfortClass, _side);
                _features.Add(comfortClass.ClassType, new AdaptiveFeature(comfortClass.SoundClassText, valueStrings[_memoryKey]));
            }
            // The music class is optional and is added only when present, under its own ClassType
            // key.
            var music = _acousticAnalyzerViewModel.MusicClass;
            if (music != null) {
                List<string> valueStrings = GetSubFeatureValuesForComfortClass(music, _side);
                _features.Add(music.ClassType, new AdaptiveFeature(music.SoundClassText, valueStrings[_memoryKey]));
            }
        }
        /// <summary>
        /// Checks all the legacy sound classes for SNR, Monaural NR and NOR and adds them if they are enabled
        /// </summary>
        private void CreateLegacySoundClasses() {
            // Adjustments that are absent come back as null and are handled below, each one
            // independently deciding which legacy rows appear.
            IMemoryAdjustment speechGain = _ai.Memories[_memoryKey].Adjustments["OtherSpeechGainReduction"];
            IMemoryAdjustment noiseGain = _ai.Memories[_memoryKey].Adjustments["NoiseOnlyGainReduction"];
            IMemoryAdjustment noiseManagement = _ai.Memories[_memoryKey].Adjustments["NoiseManagement"];
            // When OtherSpeechGainReduction is present, the speech-in-noise row is set. It is
            // labelled with the speech-and-noise header when NoiseOnlyGainReduction also exists,
            // and with the hearing-loss string otherwise. NoiseManagement is consulted only when
            // OtherSpeechGainReduction is absent, so the other-sounds row and the speech-in-noise
            // row never both appear.
            if (speechGain != null) {
                if (noiseGain != null) {
                    _speechInNoiseFeature = new AdaptiveFeature(UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_HEADER_OTHERS_SPEECH_NOISE), speechGain.PerformanceString);
                }
                else {
                    _speechInNoiseFeature = new AdaptiveFeature(UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_HEARINGLOSS), speechGain.PerformanceString);
                }
            }
            else if (noiseManagement != null) {
                _otherSoundsFeature = new AdaptiveFeature(UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_HEARINGLOSS), noiseManagement.PerformanceString);
            }
            // The noise row depends only on NoiseOnlyGainReduction, so with both gain adjustments
            // present the report gets a speech-in-noise row and a noise row.
            if (noiseGain != null) {
                _noiseFeature = new AdaptiveFeature(UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_LOUD_NOISE), noiseGain.PerformanceString);
            }
        }

        /// <summary>
        /// Checks Directionality and adds it if it is enabled
        /// </summary>
        private void CreateDirectionality() {
            DirectionalityComfortClassViewModel comfortClass = _acousticAnalyzerViewModel.DirectionalityClass;
            if (comfortClass != null) {
                // Takes the class's value for this memory; as with the other classes, this throws
                // if the list has no entry at _memoryKey.
                string valueString = GetSubFeatureValuesForComfortClass(comfortClass, _side)[_memoryKey];
                // Get the correct rolloff adjustment.
                IOptionAdjustmentViewModel adj = comfortClass.RollOffAdjustments.ElementAt(_memoryKey)?.AdjustmentForSide(_side);
                // ElementAt throws when there is no roll-off entry at _memoryKey. A null entry, or
                // no adjustment for the side, leaves adj null and the value unchanged. Otherwise
                // the chosen roll-off name is appended, so Adaptive becomes Adaptive (name).
                if (adj != null) {
                    valueString = $"{valueString} ({adj.SelectedChoice.Name})";
                }
                _directionalityFeature = new AdaptiveFeature(comfortClass.SoundClassText, valueString);
            }
        }
        /// <summary>
        /// Checks FBC and adds it if it is enabled
        /// </summary>
        private void CreateFBCStatus() {
            // Skip CROS devices.
            if (_ai.CrosBiCrosDeviceType == CrosBiCrosDeviceType.Cros) {
                // CROS devices never get a feedback canceller row.
                return;
            }

            IMemory memory = _ai.Memories[_memoryKey];
            // A null adjustment from the feedback canceller lookup means no row is added.
            IAdjustment adjust = FeedbackCancellerViewModel.GetFeedbackCancellationAdjustment(memory);

            if (adjust != null) {
                string fbcString = adjust.PerformanceString;

                // Only the InitializationSucceeded state adds the translated initialized suffix in
                // parentheses; any other state shows the performance string alone.
                if (memory.FeedbackCancellationState == FeedbackCancellationState.InitializationSucceeded) {
                    fbcString = $"{fbcString} ({UITranslator.GetString(InspireStringEnums.InspireStringKeys.STR_SC_INITIALIZED)})";
                }
                // The row label is the instrument's own translated synonym for the feedback
                // canceller, not a fixed string key.
                _fbcFeature = new AdaptiveFeature(_ai.GetTranslatedSynonym(Synonyms.FeedbackCancellerName), fbcString);
            }
        }

        /// <summary>
        /// A Sub Feature is any adjustment specific to a sound class.  this constructs
        /// a list of the strings.
        /// </summary>
        /// <returns>The list of Sub Features.</returns>
        private List<string> GetSubFeatureValuesForComfortClass(ComfortClassViewModel comfortClass, Side side) {
            // Produces one string per comfort class adjustment, in the adjustments' order, each
            // being the cell's text for the given side; callers index this list by memory key.
            List<string> subFeatureValues = comfortClass.ComfortClassAdjustments.Select(adj => adj.CellViewModel.GetText(side)).ToList();
            // Ear-to-ear support appends exactly one more string after the adjustment strings.
            if (comfortClass.IsEarToEarSupported) {
                string valueString = FittingReportFeatureFactory.NotAvailableStringValue;
                IBooleanAdjustmentViewModel earToEarAdj = comfortClass.EarToEarAdjustment.GetAdjustment(side);
                // A missing or disabled ear-to-ear adjustment keeps the not-available value. An
                // enabled one gives the true value when selected and the false value otherwise.
                if (earToEarAdj != null && earToEarAdj.IsEnabled) {
                    valueString = FittingReportFeatureFactory.FalseStringValue;
                    if (earToEarAdj.IsSelected) {
                        valueString = FittingReportFeatureFactory.TrueStringValue;
                    }
                }
                subFeatureValues.Add(valueString);
            }
            return subFeatureValues;
        }
    }
}
