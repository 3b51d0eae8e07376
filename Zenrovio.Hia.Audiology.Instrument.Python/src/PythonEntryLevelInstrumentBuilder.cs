/*
 * Builds the Python entry-level instrument on top of the Panda entry-level builder, swapping in
 * PythonEntryLevelTaperLookup and appending fall-management adjustments and indicators after each
 * base step.
 */
namespace Zenrovio.Hia.Audiology.Instrument.Python
{
    using System.Reflection;

    using Zenrovio.Hia.Audiology.Definition;
    using Zenrovio.Hia.Audiology.Instrument.Panda;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;

    /// <summary>
    /// Entry level instrument builder class
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class PythonEntryLevelInstrumentBuilder : PandaEntryLevelInstrumentBuilder
    {
        /// <summary>
        /// Override to return a PythonEntryLevelTaperLookup.
        /// </summary>
        /// <returns>The taper lookup.</returns>
        public override HIATaperLookup GetTaperLookup()
        {
            // A fresh lookup is created on every call, so strings it caches stay with that
            // instance.
            return new PythonEntryLevelTaperLookup();
        }

        /// <inheritdoc />
        protected override void AddIndicatorManagers(HIAInstrument audInst)
        {
            // Base indicators go in first; the fall indicators are then added to the same manager.
            base.AddIndicatorManagers(audInst);
            FallManagementIndicatorHelper.AddFallIndicatorsToManager(audInst);
        }

        /// <inheritdoc />
        protected override void FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(AudiologyInstrumentConfig audiologyInstrumentConfig, HIAInstrument audInst)
        {
            // Base adjustments come first and the fall adjustments are appended, because
            // AddFallIndicatorsToManager adds indicators only for fall adjustments already
            // present.
            base.FillInstrumentSpecificInstrumentsWithAdjustmentsObjects(audiologyInstrumentConfig, audInst);
            FallManagementIndicatorHelper.CreateFallIndicatorAdjustments(audInst);
        }
    }
}
