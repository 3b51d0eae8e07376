/*
 * Builds the sound-class list of a fitting view model from what the fitted instruments support.
 * CreateSoundClassList first disposes and drops any existing list. It then checks a fixed sequence
 * of adjustment class types with IsFeatureAvailable, and for each available one appends a
 * SoundClassViewModel with its class, time and ear-to-ear types, display text and zeroed activity
 * percentages. IsFeatureAvailable returns true when at least one single side of the supported side
 * has an instrument and a current memory whose adjustments hold that class's adjustment name. The
 * order of the finished list follows the order of the checks, and the list is assigned to the view
 * model only at the end.
 */
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.FittingViews.WPF.AdjustmentBinding;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.FittingViews.WPF.CommonViewModels
{
    /// <summary>
    /// A collection of non-public extension methods that are useful for all ViewModels.
    /// </summary>
    internal static class ViewModelExtensions
    {
        /// <summary>
        /// Create a list of SoundClassViewModels based on Current Capabilities
        /// </summary>
        /// <typeparam name="TViewModel"></typeparam>
        /// <param name="vm"></param>
        /// <param name="wtsp"></param>
        public static void CreateSoundClassList<TViewModel>(this TViewModel vm, IWinningTranslatedSynonymProvider wtsp) where TViewModel : SupportedSideAdjustmentFittingViewModel, ISoundClassProvider
        {
            // Each old entry is disposed before it is replaced. SoundClasses is then null until
            // the new list is assigned at the end of this method.
            if (vm.SoundClasses != null)
            {
                // See if need to delete managed resource
                foreach (SoundClassViewModel soundClassViewModel in vm.SoundClasses)
                {
                    soundClassViewModel.Dispose();
                }

                vm.SoundClasses = null;
            }

            // This flag repeats the monaural noise reduction check. Its only use is to choose the
            // display text of the Machine entry.
            bool summiType = IsFeatureAvailable(vm, AdjustmentClassType.MonauralNoiseReduction);

            // The list is filled locally and assigned once, so bindings see a single replacement
            // and not one change per item added.
            SoundClassList soundClassList = new SoundClassList();

            if (IsFeatureAvailable(vm, AdjustmentClassType.MonauralNoiseReduction))
            {
                // Entries are appended in the order checked here: monaural NR, binaural NR, SMNR,
                // Quiet, transient NR, Wind, Machine, Music.
                soundClassList.Add(new SoundClassViewModel(vm)
                {
                    ClassType = AdjustmentClassType.MonauralNoiseReduction,
                    TimeType = AdjustmentClassType.None,
                    SoundClassText = UITranslator.GetString(InspireStringEnums.InspireStringKeys
                        .DSP_MONAURAL_NOISE_REDUCTION_TEXT),
                    RightActivityPercent = 0d,
                    LeftActivityPercent = 0d
                });
            }

            if (IsFeatureAvailable(vm, AdjustmentClassType.BinauralNoiseReduction))
            {
                soundClassList.Add(new SoundClassViewModel(vm)
                {
                    ClassType = AdjustmentClassType.BinauralNoiseReduction,
                    TimeType = AdjustmentClassType.None,
                    SoundClassText = UITranslator.GetString(InspireStringEnums.InspireStringKeys
                        .DSP_BINAURAL_NOISE_REDUCTION_TEXT),
                    RightActivityPercent = 0d,
                    LeftActivityPercent = 0d
                });
            }

            // The SMNR text comes from the synonym provider rather than from UITranslator, so it
            // follows whichever synonym for noise that provider returns.
            if (IsFeatureAvailable(vm, AdjustmentClassType.SMNR))
            {
                soundClassList.Add(new SoundClassViewModel(vm)
                {
                    ClassType = AdjustmentClassType.SMNR,
                    TimeType = AdjustmentClassType.None,
                    SoundClassText = wtsp.GetWinningTranslatedSynonym(Synonyms.NOISE),
                    RightActivityPercent = 0d,
                    LeftActivityPercent = 0d
                });
            }

            // Only Quiet, Wind and Machine carry a time class type; every other entry uses None.
            if (IsFeatureAvailable(vm, AdjustmentClassType.Quiet))
            {
                soundClassList.Add(new SoundClassViewModel(vm)
                {
                    ClassType = AdjustmentClassType.Quiet,
                    TimeType = AdjustmentClassType.QuietTime,
                    SoundClassText =
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.QUIET_MEMORY_ADJUSTMENT_NAME),
                    RightActivityPercent = 0d,
                    LeftActivityPercent = 0d
                });
            }

            if (IsFeatureAvailable(vm, AdjustmentClassType.TransientNoiseReduction))
            {
                soundClassList.Add(new SoundClassViewModel(vm)
                {
                    ClassType = AdjustmentClassType.TransientNoiseReduction,
                    TimeType = AdjustmentClassType.None,
                    SoundClassText =
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys
                          .DSP_TRANSIENT_NOISE_REDUCTION_TEXT),
                    RightActivityPercent = 0d,
                    LeftActivityPercent = 0d
                });
            }

            if (IsFeatureAvailable(vm, AdjustmentClassType.Wind))
            {
                // Wind, Machine and Music are the only entries that also set an ear-to-ear class
                // type.
                soundClassList.Add(new SoundClassViewModel(vm)
                {
                    ClassType = AdjustmentClassType.Wind,
                    TimeType = AdjustmentClassType.WindTime,
                    SoundClassText =
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys.WIND_MEMORY_ADJUSTMENT_NAME),
                    RightActivityPercent = 0d,
                    LeftActivityPercent = 0d,
                    EarToEarType = AdjustmentClassType.WindE2E
                });
            }

            if (IsFeatureAvailable(vm, AdjustmentClassType.Machine))
            {
                // When monaural noise reduction is available, Machine shows the directional noise
                // text; otherwise it shows the machine memory name.
                soundClassList.Add(new SoundClassViewModel(vm)
                {
                    ClassType = AdjustmentClassType.Machine,
                    TimeType = AdjustmentClassType.MachineTime,
                    SoundClassText = summiType
                        ? UITranslator.GetString(InspireStringEnums.InspireStringKeys.DIRECTIONAL_NOISE)
                        : UITranslator.GetString(InspireStringEnums.InspireStringKeys
                            .MACHINE_MEMORY_ADJUSTMENT_NAME),
                    RightActivityPercent = 0d,
                    LeftActivityPercent = 0d,
                    EarToEarType = AdjustmentClassType.MachineE2E,
                });
            }

            if (IsFeatureAvailable(vm, AdjustmentClassType.Music))
            {
                // Music is the only entry created with EnabledInCloud false and
                // ShowInformationIcon true.
                soundClassList.Add(new SoundClassViewModel(vm)
                {
                    ClassType = AdjustmentClassType.Music,
                    TimeType = AdjustmentClassType.None,
                    SoundClassText =
                        UITranslator.GetString(InspireStringEnums.InspireStringKeys
                            .MUSIC_MEMORY_ADJUSTMENT_NAME),
                    RightActivityPercent = 0d,
                    LeftActivityPercent = 0d,
                    EarToEarType = AdjustmentClassType.MusicE2E,
                    EnabledInCloud = false,
                    ShowInformationIcon = true
                });
            }

            // The list is assigned even when no feature matched, so the view model then holds an
            // empty list, not null.
            vm.SoundClasses = soundClassList;
        }

        /// <summary>
        /// Any() returns true as soon as one single side qualifies. If the supported side yields no
        /// sides at all, the result is false.
        /// </summary>
        private static bool IsFeatureAvailable(BinauralFittingViewModel vm, AdjustmentClassType classType) => 
            vm.SupportedSide.GetSingleSideIterator().Any(side =>
            {
                var fittingInstrument = vm.GetInstrument(side);
                // A side with no instrument, no device behind it or no current memory cannot
                // supply the feature.
                if (fittingInstrument?.Instrument == null || fittingInstrument.CurrentMemory == null)
                    return false;

                // Solara's can return TNR, but we don't want to show it in the UI.
                if (classType == AdjustmentClassType.TransientNoiseReduction && fittingInstrument.Instrument.Has(Hia.Audiology.Definition.AudiologyFeature.SolaraNoNoiseReduction))
                    return false;

                // The class type is turned into an adjustment name for the memory's parent
                // instrument, and that name is looked up in the current memory's adjustments.
                return fittingInstrument.CurrentMemory.Adjustments.ContainsKey(classType.ToAdjustmentName(fittingInstrument.CurrentMemory.ParentInstrument));
            });
    }
}
