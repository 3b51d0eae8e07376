namespace Zenrovio.Hia.Audiology.Instrument.NightHawk
{
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;

    using Zenrovio.Hia.Audiology.Instrument.Hydra;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Tesla100.Adjustments.Polyphonic;

    /// <summary>
    /// Nighthawk specific apple category logic
    /// </summary>
    public class NightHawkAppleCategoryLogic : AppleCategoryLogic
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NightHawkAppleCategoryLogic" /> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        public NightHawkAppleCategoryLogic(HIAInstrument instrument)
            : base(instrument)
        {
        }

        /// <summary>
        /// Updates the memories names based on the information contained in the passed instrument.
        /// All the naming is done in this function.
        /// </summary>
        /// <param name="instrument">The instrument containing the source memory information.</param>
        /// <returns>
        /// True if any memory names were changed, otherwise false.
        /// </returns>
        protected override bool UpdateMemoryNames(HIAInstrument instrument)
        {
            // Counts how many memories have received each name so far, so repeated names get
            // distinct suffixes; the count for a name is 1 on its first use, 2 on its second, and
            // so on.
            var memoryEnvironments = new Dictionary<string, int>();
            var anyMemoryChange = false;
            foreach (var memory in instrument.BaseMemories)
            {
                string newMemoryName;

                // Based off the environment of the memory and the indicator mappings we might be able to set the
                // memory name based on the indicator tone.
                if (this.TryGetEnvironmentName(instrument, memory.MemoryIndex, memory.MemoryEnvironment, out newMemoryName))
                {
                    if (!memoryEnvironments.ContainsKey(newMemoryName))
                    {
                        memoryEnvironments[newMemoryName] = 0;
                    }

                    // The count is raised before the suffix is requested, so the first memory with
                    // a given name passes 1 and a second memory with the same name passes 2.
                    memoryEnvironments[newMemoryName]++;

                    // Uses |= so one memory whose name is unchanged cannot reset a change already
                    // recorded for an earlier memory.
                    anyMemoryChange |=
                        base.SetMemoryName(
                            instrument,
                            memory.MemoryIndex,
                            newMemoryName,
                            base.GetMemorySuffix(memoryEnvironments[newMemoryName]));
                }
            }

            return anyMemoryChange;
        }

        /// <summary>
        /// Tries the get the name of the environment/memory.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        /// <param name="memoryIndex">Index of the memory.</param>
        /// <param name="memoryEnvironment">The memory environment.</param>
        /// <param name="environmentName">Name of the environment.</param>
        /// <returns>True if a custom name is required, else false.</returns>
        protected override bool TryGetEnvironmentName(
            HIAInstrument instrument,
            int memoryIndex,
            MemoryEnvironment memoryEnvironment,
            out string environmentName)
        {
            var memory = instrument.GetMemory(memoryIndex);
            var indicator = IndicatorIDExtensions.FromMemoryIndex(memoryIndex);
            // Adjustment names are 1-based while memory indexes are 0-based, so memory index 0
            // reads "Memory1IndicatorFrequency".
            var informativeMemoryIndicatorFrequency =
                instrument.Adjustments[string.Format(CultureInfo.InvariantCulture, "Memory{0}IndicatorFrequency", memory.MemoryIndex + 1)] as
                    InformativeMemoryIndicatorFrequencyBase;
            // The adjustment may be missing or of another type, in which case the as-cast yields
            // null and naming falls through to the base class.
            if (informativeMemoryIndicatorFrequency != null && 
                instrument.IndicatorMgr.Indicators.Keys.Contains(indicator))
            {
                // Only memories whose environment is not Mobile are named from their tone here.
                var nameNotSet = memory.MemoryEnvironment != MemoryEnvironment.Mobile;
                var playbackTypeFound = informativeMemoryIndicatorFrequency.CurrentPresentationType ==
                                        IndicatorPresentationType.Acoustic ||
                                        informativeMemoryIndicatorFrequency.CurrentPresentationType ==
                                        IndicatorPresentationType.AcousticAndTelecoil;
                // The indicator's Enable adjustment is cast to IPositionAdjustment, so it must
                // implement that interface; only position 1 lets the tone name the memory.
                var toneDeviceIsRight =
                    ((IPositionAdjustment)instrument.IndicatorMgr.Indicators[indicator].Enable).Position == 1;

                // Assign memory environment based on tone presentation
                if (nameNotSet && toneDeviceIsRight && playbackTypeFound)
                {
                    // Custom environments take the translated mobile name keyed by the
                    // environment's numeric value instead of the tone phrase.
                    if (memoryEnvironment.GetMemoryEnvironmentType() == MemoryEnvironmentType.Custom)
                    {
                        environmentName = AudiologyTranslator.GetString("Audiology_Instrument_Environment_" + (int)memoryEnvironment + "_MobileName");
                    }
                    else
                    {
                        // If the name can be assigned based on tone and playback, use the indicator.
                        environmentName = informativeMemoryIndicatorFrequency.TranslatedPhrase;
                    }

                    // Returning true here skips the base class lookup entirely for this memory.
                    return true;
                }
            }

            // If not, base class will handle it.
            return base.TryGetEnvironmentName(instrument, memoryIndex, memoryEnvironment, out environmentName);
        }
    }
}
