using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Attack and release timing for wind noise, driven by one slider position that indexes two
    /// tapers.
    /// </summary>
    public class HIAWindNoiseAttackReleaseAdjustment : HIAAttackReleaseBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HIAWindNoiseAttackReleaseAdjustment"/> class.
        /// WindNoiseAttackRelease Adjustment will get created here.
        /// </summary>
        public HIAWindNoiseAttackReleaseAdjustment()
        {
            // m_name is using firmware naming to make it easier to follow down in the base class
            m_name = "WindNoiseAttackRelease";

            // Tool Tip Text
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIA_VOLUME_CONTROL_ERROR_TOLERANCE);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.UNDO_VC_ERROR_TOLERANCE);
            m_undoTextType = UndoTextType.GroupedFunctionalityName;

            // Every attack parameter gets the same attack taper value at a given position.
            m_attackParameters = new ParamIdentifier[2];
            m_attackParameters[0] = ParamIdentifier.VC_WIND_NOISE_ATTACK_COMP_LIMIT;
            m_attackParameters[1] = ParamIdentifier.VC_WIND_NOISE_ATTACK_TIME_CONSTANT;

            // Only the first release parameter is read back when syncing; both receive the same
            // release taper value.
            m_releaseParameters = new ParamIdentifier[2];
            m_releaseParameters[0] = ParamIdentifier.VC_WIND_NOISE_RELEASE_TIME_CONSTANT;
            m_releaseParameters[1] = ParamIdentifier.VC_WIND_NOISE_RELEASE_TIME_CONSTANT_MIN_PEAK;

            // Volume-control memory makes the base class write once rather than once per fitting
            // memory.
            m_memoryType = MemoryTypeID.M6_179_VOLUME_CONTROL_MEM;
        }
        #endregion

        #region OnParentSet()
        /// <summary>
        ///  This is used to perform any logic that needs to happen once InstrumentData.Parent has been set... can't access it in the constructors
        /// </summary>
        protected override void OnParentSet()
        {
            // Both tapers are indexed by the same position, so the attack taper needs at least as
            // many entries as the release taper.
            this.m_AttackTaper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("WindNoiseAttack");
            this.m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper("WindNoiseRelease");
        }
        #endregion
    }
}
