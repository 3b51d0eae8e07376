/*
 * Configures the attack/release base for machine noise in the volume control memory. It names two
 * firmware parameters for attack and two for release, and looks up separate attack and release
 * tapers once the parent is set.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Attack and release speed (Normal, Slow, Fast) of the machine noise gain reduction, written like the wind noise time constants.
    /// </summary>
    public class HIAMachineNoiseAttackRelease : HIAAttackReleaseBase
    {
        public HIAMachineNoiseAttackRelease()
        {
            m_name = "MachineNoiseAttackRelease";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIA_VOLUME_CONTROL_ERROR_TOLERANCE);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.UNDO_VC_ERROR_TOLERANCE);
            m_undoTextType = UndoTextType.GroupedFunctionalityName;
            m_attackParameters = new ParamIdentifier[] { ParamIdentifier.VC_MACHINE_NOISE_ATTACK_COMP_LIMIT, ParamIdentifier.VC_MACHINE_NOISE_ATTACK_TIME_CONSTANT };
            m_releaseParameters = new ParamIdentifier[] { ParamIdentifier.VC_MACHINE_NOISE_RELEASE_TIME_CONSTANT, ParamIdentifier.VC_MACHINE_NOISE_RELEASE_TIME_CONSTANT_MIN_PEAK };
            m_memoryType = MemoryTypeID.M6_179_VOLUME_CONTROL_MEM;
        }

        protected override void OnParentSet()
        {
            m_AttackTaper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("MachineNoiseAttack");
            // The release taper is stored as the adjustment's own taper, while the attack taper is
            // kept apart in m_AttackTaper.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("MachineNoiseRelease");
        }
    }
}
