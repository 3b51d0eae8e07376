/*
 * Builds the Leech variant of the Indri/Inchworm high-end instrument. It keeps the parent's wind
 * noise and switching-threshold choices, swaps in LeechHighEndTaperLookup, and returns null from
 * five adjustment factories, so this builder supplies no machine noise, wind noise attack/release
 * or E2E adjustment instances.
 */
using Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using System.Reflection;

namespace Zenrovio.Hia.Audiology.Instrument.IndriInchworm
{
    /// <summary>
    /// Leech/Indri/Inchworm high-end instrument builder.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = false)]
    public class LeechHighEndInstrumentBuilder : IndriInchwormHighEndInstrumentBuilder
    {
        /// <inheritdoc/>
        public override HIATaperLookup GetTaperLookup()
        {
            // The Leech lookup keeps the parent's tapers and changes only the performance strings.
            return new LeechHighEndTaperLookup();
        }

        /// <inheritdoc/>
        protected override HIAMachineNoiseGainReductionAdjustment CreateHIAMachineNoiseGainReductionAdjustment(IAudiologyInstrument ai)
        {
            // The low-end builder returns null here only for Bayonet_HcRie definitions, but this
            // override returns null for every instrument.
            return null;
        }

        /// <inheritdoc/>
        protected override OpalE2EWindNoiseManagementEnabledAdjustment CreateE2EWindNoiseManagementEnabledAdjustment(IAudiologyInstrument ai)
        {
            // The three E2E factories below follow the same pattern.
            return null;
        }

        /// <inheritdoc/>
        protected override OpalE2EDynamicDirectionalityEnabledAdjustment CreateOpalE2EDynamicDirectionalityEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <inheritdoc/>
        protected override HIAWindNoiseAttackReleaseAdjustment CreateHIAWindNoiseAttackReleaseAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }

        /// <inheritdoc/>
        protected override OpalE2EMachineNoiseEnabledAdjustment CreateE2EMachineNoiseEnabledAdjustment(IAudiologyInstrument ai)
        {
            return null;
        }
    }
}
