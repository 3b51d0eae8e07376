/*
 * Finds the firmware parameter that a tinnitus indicator-tone adjustment should use. The choice
 * depends on how the tinnitus level controller's reserve output compares with its step size. The
 * public method reads the step size and the reserve output from the instrument's tinnitus
 * user-control feature and sorts them into a ReserveOutputSize class. It then looks up the
 * adjustment name in a table of names to lists and picks the list entry that matches that class.
 * The table is rebuilt on each call and nothing is shared between calls, so calls do not depend on
 * each other or on their order.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Feature.TinnitusUserControl.Interfaces;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments
{
    /// <summary>
    /// Call the static method directly; the class holds no instance state.
    /// </summary>
    public class TinnitusCommonAdjustmentFunctions
    {
        /// <summary>
        /// Says how the controller's reserve output relates to one volume-control step, and serves
        /// as the second lookup key after the adjustment name.
        /// </summary>
        private enum ReserveOutputSize
        {
            /// <summary>
            /// Returned by the classifier for any step size other than 2 or 4; no table entry
            /// carries it.
            /// </summary>
            Invalid,
            /// <summary>
            /// Reserve output of exactly 0 dB for a recognized step size.
            /// </summary>
            Zero,
            /// <summary>
            /// Reserve output equal to exactly one step, for example 2 dB when the step is 2 dB.
            /// </summary>
            OneStepFromZero,
            /// <summary>
            /// Any other reserve output for a recognized step size, including values that are not
            /// multiples of the step.
            /// </summary>
            MoreThanOneStep,
            OneStepFromMax,
            Max
        }

        /// <summary>
        /// Pairs one reserve-output class with the firmware parameter to use for it; each
        /// adjustment's list in the lookup table is built from these.
        /// </summary>
        private struct ReserveOutputSizeAndFirmwareParameter
        {
            public ReserveOutputSize ReserveOutputSize { get; set; }
            /// <summary>
            /// Parameter handed back to the caller when this entry's class matches.
            /// </summary>
            public ParamIdentifier FirmwareParameter { get; set; }

            public ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize reserveOutputSize, ParamIdentifier paramIdentifier)
            {
                // Assigning default first fully initializes the struct, which the language
                // requires before the auto-property setters can be called from a struct
                // constructor.
                this = default(ReserveOutputSizeAndFirmwareParameter);
                ReserveOutputSize = reserveOutputSize;
                FirmwareParameter = paramIdentifier;
            }
        }

        /// <summary>
        /// Returns the firmware parameter for adjustment adjName on instrument ai. adjName must
        /// equal one of the table keys exactly, since string.Equals here is ordinal and
        /// case-sensitive. Example: a step size of 2 dB and a reserve of 0 dB give Zero, so
        /// "TinnitusMaxIndicatorTonesIndex" yields VOLUME_MAX_INDICATOR_TONES.
        /// </summary>
        public static ParamIdentifier GetFirmwareParameterBasedOnTinnitusIndexAndAdj(IAudiologyInstrument ai, string adjName)
        {
            // Sentinel -1 cast to the enum, returned unchanged when the instrument has no tinnitus
            // level controller.
            var firmwareParam = (ParamIdentifier)(-1);
            // The table is built before the controller check, so it is created even on calls that
            // end up returning the sentinel.
            var indexAndFirmwareParameterMap = GetIndexAndFirmwareParameterMapForTinnitusAdjustments();
            // GetFeature is called as a plain static method on the extension class, and its result
            // is used at once, so the instrument must expose the tinnitus user-control feature.
            var tinnitusLevelController = IAudiologyInstrumentFeatureExtension.GetFeature<ITinnitusUserControlFeature>(ai).GetLevelController();

            if (tinnitusLevelController != null)
            {
                // Both dB values are converted to int because the classifier matches exact
                // whole-number cases.
                var stepSize = System.Convert.ToInt32(tinnitusLevelController.LevelControlStepSizeIndB);
                var reserveOutput = System.Convert.ToInt32(tinnitusLevelController.LevelControlReserveOutputIndB);
                // The class found here decides which of the adjustment's five entries is chosen.
                var amountOfReserveOutput = GetTinnitusPositionByReserveOutput(reserveOutput, stepSize);

                // The first pass matches the adjustment name and the second finds the first entry
                // whose class equals the computed one. If no entry has that class, as happens with
                // Invalid, FirstOrDefault yields a default struct whose FirmwareParameter is the
                // zero value of ParamIdentifier, not the -1 sentinel.
                firmwareParam = indexAndFirmwareParameterMap.FirstOrDefault(kvp => adjName.Equals(kvp.Key)).Value.FirstOrDefault(vcParamMap => amountOfReserveOutput.Equals(vcParamMap.ReserveOutputSize)).FirmwareParameter;
            }

            // Either the sentinel from initialization or the parameter found by the lookup.
            return firmwareParam;
        }

        /// <summary>
        /// Builds a new table on every call: eight adjustment names, each mapped to five entries in
        /// enum order from Zero to Max. The caller searches the name keys with a linear
        /// FirstOrDefault scan rather than a keyed dictionary lookup.
        /// </summary>
        private static Dictionary<string, List<ReserveOutputSizeAndFirmwareParameter>> GetIndexAndFirmwareParameterMapForTinnitusAdjustments()
        {
            return new Dictionary<string, List<ReserveOutputSizeAndFirmwareParameter>>
            {
                {"TinnitusMaxIndicatorTonesLevel", new List<ReserveOutputSizeAndFirmwareParameter> {new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Zero, ParamIdentifier.AMPLITUDE_MAX_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromZero, ParamIdentifier.AMPLITUDE_MAX_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.MoreThanOneStep, ParamIdentifier.AMPLITUDE_MAX_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromMax, ParamIdentifier.AMPLITUDE_MAX_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Max, ParamIdentifier.AMPLITUDE_MAX_INDICATOR_TONES)}},

                {"TinnitusMaxIndicatorTonesIndex", new List<ReserveOutputSizeAndFirmwareParameter> {new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Zero, ParamIdentifier.VOLUME_MAX_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromZero, ParamIdentifier.VOLUME_MAX_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.MoreThanOneStep, ParamIdentifier.VOLUME_MAX_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromMax, ParamIdentifier.VOLUME_MAX_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Max, ParamIdentifier.VOLUME_MAX_INDICATOR_TONES)}},

                {"TinnitusHomeIndicatorTonesLevel", new List<ReserveOutputSizeAndFirmwareParameter> {new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Zero, ParamIdentifier.AMPLITUDE_HOME_INDICATOR_TONES),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromZero, ParamIdentifier.AMPLITUDE_HOME_INDICATOR_TONES),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.MoreThanOneStep, ParamIdentifier.AMPLITUDE_HOME_INDICATOR_TONES),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromMax, ParamIdentifier.AMPLITUDE_HOME_INDICATOR_TONES),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Max, ParamIdentifier.AMPLITUDE_HOME_INDICATOR_TONES)}},

                {"TinnitusHomeIndicatorTonesIndex", new List<ReserveOutputSizeAndFirmwareParameter> {new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Zero, ParamIdentifier.VOLUME_HOME_INDICATOR_TONES),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromZero, ParamIdentifier.VOLUME_HOME_INDICATOR_TONES),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.MoreThanOneStep, ParamIdentifier.VOLUME_HOME_INDICATOR_TONES),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromMax, ParamIdentifier.VOLUME_HOME_INDICATOR_TONES),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Max, ParamIdentifier.VOLUME_HOME_INDICATOR_TONES)}},

                {"TinnitusStepIndicatorTonesLevel", new List<ReserveOutputSizeAndFirmwareParameter> {new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Zero,ParamIdentifier.AMPLITUDE_STEP_TONES_DECREMENT),
                                                                                                      new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromZero, ParamIdentifier.AMPLITUDE_STEP_TONES_DECREMENT),
                                                                                                      new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.MoreThanOneStep, ParamIdentifier.AMPLITUDE_STEP_TONES_DECREMENT),
                                                                                                      new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromMax, ParamIdentifier.AMPLITUDE_STEP_TONES_DECREMENT),
                                                                                                      new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Max, ParamIdentifier.AMPLITUDE_STEP_TONES_DECREMENT)}},

                {"TinnitusStepIndicatorTonesIndex", new List<ReserveOutputSizeAndFirmwareParameter> {new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Zero,ParamIdentifier.VOLUME_STEP_TONES_DECREMENT),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromZero, ParamIdentifier.VOLUME_STEP_TONES_DECREMENT),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.MoreThanOneStep, ParamIdentifier.VOLUME_STEP_TONES_DECREMENT),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromMax, ParamIdentifier.VOLUME_STEP_TONES_DECREMENT),
                                                                                                     new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Max, ParamIdentifier.VOLUME_STEP_TONES_DECREMENT)}},

                {"TinnitusMinIndicatorTonesLevel", new List<ReserveOutputSizeAndFirmwareParameter> {new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Zero, ParamIdentifier.AMPLITUDE_MIN_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromZero, ParamIdentifier.AMPLITUDE_MIN_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.MoreThanOneStep, ParamIdentifier.AMPLITUDE_MIN_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromMax, ParamIdentifier.VOLUME_MIN_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Max,ParamIdentifier.AMPLITUDE_MIN_INDICATOR_TONES)}},

                {"TinnitusMinIndicatorTonesIndex", new List<ReserveOutputSizeAndFirmwareParameter> {new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Zero, ParamIdentifier.VOLUME_MIN_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromZero, ParamIdentifier.VOLUME_MIN_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.MoreThanOneStep, ParamIdentifier.VOLUME_MIN_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.OneStepFromMax, ParamIdentifier.VOLUME_MIN_INDICATOR_TONES),
                                                                                                    new ReserveOutputSizeAndFirmwareParameter(ReserveOutputSize.Max, ParamIdentifier.VOLUME_MIN_INDICATOR_TONES)}}
            };
        }

        /// <summary>
        /// Sorts the reserve output against the step size; only step sizes of 4 and 2 are
        /// recognized. Any reserve other than 0 or exactly one step, including negative values,
        /// falls into MoreThanOneStep.
        /// </summary>
        private static ReserveOutputSize GetTinnitusPositionByReserveOutput(int reserveOutput, int StepSize)
        {
            switch (StepSize)
            {
                case 4:
                    // For a step of 4: a reserve of 0 gives Zero, 4 gives OneStepFromZero, and 8
                    // or 3 gives MoreThanOneStep.
                    switch (reserveOutput)
                    {
                        case 0: return ReserveOutputSize.Zero;
                        case 4: return ReserveOutputSize.OneStepFromZero;
                        default: return ReserveOutputSize.MoreThanOneStep;
                    }
                case 2:
                    // For a step of 2: a reserve of 0 gives Zero, 2 gives OneStepFromZero, and 4
                    // or 6 gives MoreThanOneStep.
                    switch (reserveOutput)
                    {
                        case 0: return ReserveOutputSize.Zero;
                        case 2: return ReserveOutputSize.OneStepFromZero;
                        default: return ReserveOutputSize.MoreThanOneStep;
                    }
                // Any other step size, for example 3, gives Invalid whatever the reserve output,
                // and the later lookup then falls back to the default entry.
                default: return ReserveOutputSize.Invalid;
            }
        }
    }
}
