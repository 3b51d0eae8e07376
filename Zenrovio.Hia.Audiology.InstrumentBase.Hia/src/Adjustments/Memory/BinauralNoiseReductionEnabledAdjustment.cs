/*
 * Keeps a memory's binaural noise reduction switch in step with firmware, the memory environment,
 * the other side's instrument and related adjustments. OnParentSet must run first, because it
 * caches the instrument, firmware memory ID and taper that the sync, best-fit and
 * performance-string code all use. Sync reads NR_Broadband_AutoManualSelect as a 0 or 1 value and
 * maps it through the taper. External position changes also push other adjustments. Environment
 * changes arrive through a MemoryEnvironmentChanged handler that ProcessMemoriesSynchronized
 * attaches. Whether the switch is usable combines three checks: an allowed environment, a
 * compatible other side, and monaural noise reduction above zero.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using System.Linq;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    public class BinauralNoiseReductionEnabledAdjustment : HIAMemoryAdjustmentBase, IBinauralNoiseReductionAdjustment, IMemorySyncronizeAdjustment, IMemoryEnvironmentDependentAdjustment, IBestFitHandlingAdjustment, IRefreshEnabledState, ICrosBiCrosAdjustment
    {
        #region Fields
        /// <summary>
        /// Position that GetBestFitPosition returns when best fit turns the feature on; 0 means
        /// off.
        /// </summary>
        private const int NR_Mode_Auto = 1;
        /// <summary>
        /// Guards the event subscription, so repeated ProcessMemoriesSynchronized calls attach the
        /// handler once and DesynchronizeMemories detaches only what was attached.
        /// </summary>
        private bool _memoryChangeEventHandlerInitialized;
        /// <summary>
        /// Placeholder until OnParentSet maps the memory index to its firmware memory; parameter
        /// reads use this value.
        /// </summary>
        private MemoryTypeID _memoryTypeID = (MemoryTypeID)(-1);
        private HIAInstrument _hiaInstrument;
        #endregion

        #region Constructors

        public BinauralNoiseReductionEnabledAdjustment(IAudiologyInstrument ai)
        {
            this.m_name = AdjustmentID.BinauralNoiseReductionEnabled;

            string perBundleName = AudiologyTranslator.GetString(AudiologyStringKeys.BNREnabledZZZ);
            this.m_undoText = perBundleName;
            this.m_ToolTipTextBase = perBundleName;

            this.m_undoTextType = UndoTextType.Enumerated;
        }

        #endregion

        #region Public Properties

        public override AdjustmentType AdjustmentType
        {
            get
            {
                return AdjustmentType.SwitchSelector;
            }
        }

        /// <summary>
        /// Builds a new array on each call, listing RemoteMic as the only supported device type.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes
        {
            get {
                return new CrosBiCrosDeviceType[] { CrosBiCrosDeviceType.RemoteMic };
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Applies the best-fit position for the memory's target environment without the external
        /// side effects. It then recomputes the enabled state, since the environment and monaural
        /// noise reduction also gate it.
        /// </summary>
        public void SetToBestFitSetting(PediatricGroup pediatricGroup)
        {
            var position = GetBestFitPosition(pediatricGroup, m_parentMemory.TargetMemoryEnvironment);
            this.SetPositionInternally(position);
            RefreshEnabledState();
        }

        public void ProcessMemoriesSynchronized()
        {
            if (ParentMemory != null && !_memoryChangeEventHandlerInitialized)
            {
                ParentMemory.MemoryEnvironmentChanged += ParentMemoryMemoryEnvironmentChanged;
                _memoryChangeEventHandlerInitialized = true;
            }
        }

        public void DesynchronizeMemories()
        {
            if (ParentMemory != null && _memoryChangeEventHandlerInitialized)
            {
                ParentMemory.MemoryEnvironmentChanged -= ParentMemoryMemoryEnvironmentChanged;
                _memoryChangeEventHandlerInitialized = false;
            }
        }

        /// <summary>
        /// Best fit turns BNR on only for adults whose environment is Normal or LoudNoiseMode and
        /// whose FrequencyTranslationEnabled position is 0 or missing, because a null position
        /// compares as false. Example: adult, LoudNoiseMode, translation at 1 gives 0; translation
        /// at 0 gives 1.
        /// </summary>
        public int GetBestFitPosition(PediatricGroup pediatricGroup, MemoryEnvironment memoryEnvironment)
        {
            if (pediatricGroup == PediatricGroup.Adult)
            {
                var isBandSharpeningEnabled = ((IPositionAdjustment)m_parentMemory.Adjustments[AdjustmentNames.FrequencyTranslationEnabled])?.Position > 0;
                var bnrForBestFitEnvironment = DoesEnvironmentTurnOnBNRForBestFit(memoryEnvironment);

                if (!isBandSharpeningEnabled && bnrForBestFitEnvironment)
                {
                    return NR_Mode_Auto;
                }
            }
            return 0;
        }

        /// <summary>
        /// Records on a V6 fitting MDA that BNR was changed in this session, after which
        /// OnSyncPositionWithParameters stops overriding the firmware value with best fit. Nothing
        /// happens when the MDA is not V6 or a parent is missing.
        /// </summary>
        public void SetPositionChangedInAFittingSession()
        {
            var target = ParentMemory?.ParentInstrument?.FittingMDA as IFittingMdaV6;
            if (target != null)
            {
                target.HasBinauralNoiseReductionBeenModifiedInAFittingSession = true;
            }
        }
        #endregion

        #region Protected Methods

        /// <summary>
        /// Must run before sync or environment handling, which dereference the instrument, firmware
        /// memory ID and taper cached here.
        /// </summary>
        protected override void OnParentSet()
        {
            _hiaInstrument = (HIAInstrument)m_parentInstrument;
            _memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(m_parentMemory.MemoryIndex);

            m_taper = _hiaInstrument.TaperLookup.GetAdjustmentTaper("BNREnabled");

            m_ToolTipList = _hiaInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
        }

        /// <summary>
        /// External changes update this adjustment first, then push FrequencyTranslationEnabled off
        /// and dynamic directionality on. Internal changes skip that second step, so syncs do not
        /// ripple into other adjustments.
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            var oldValue = Value;
            var oldPosition = Position;

            // Any firmware value other than 1 counts as off.
            var enabled = (_hiaInstrument.GetParamValue(_memoryTypeID, ParamIdentifier.NR_Broadband_AutoManualSelect) == 1) ? 1 : 0;
            var fittingMda = (IFittingMdaV6)m_parentInstrument.FittingMDA;
            // Until BNR is changed in a fitting session, a firmware value of 1 is dropped to 0
            // wherever the adult best fit for this memory's environment is off. Example: firmware
            // 1 in a telephone environment gives 0; in Normal with translation off it stays 1.
            if (!fittingMda.HasBinauralNoiseReductionBeenModifiedInAFittingSession)
            {
                var fittingMdaV1 = ((IFittingMdaV1)fittingMda);
                var noVariableBNRPosition = GetBestFitPosition(PediatricGroup.Adult, fittingMdaV1.GetMemoryEnvironment(ParentMemory.MemoryIndex));
                if (enabled == 1 && noVariableBNRPosition == 0)
                {
                    enabled = 0;
                }
            }

            int newPosition = Taper.FindNearestPositionForValue(enabled);

            // If the position is unchanged, an untrusted sync whose old Value differs from the
            // firmware value reruns the internal side effects. If the position changed, a trusted
            // sync moves it without writing parameters.
            if (oldPosition == newPosition)
            {
                if (!trusted && oldValue != enabled)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }
            // Enabled state and performance string are refreshed on every path, including when
            // nothing moved.
            RefreshEnabledState();
            CalculateAndSetPerformanceString(Position);
        }
        #endregion

        #region private methods

        /// <summary>
        /// The performance list uses only the environment and other-side checks. A switch disabled
        /// only because monaural noise reduction is at 0 therefore keeps its normal text. The
        /// return value is the final enabled state.
        /// </summary>
        public bool SetEnabledStateForMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            var allowed = IsAnAllowedMemoryEnvironment(memoryEnvironment) && OtherSideIsCompatible();
            RefreshPerformanceStringList(allowed);
            var enabled = allowed && MNRPositionAllowsBNREnabled();
            SetEnabled(enabled);
            return enabled;
        }

        public void RefreshEnabledState()
        {
            SetEnabledStateForMemoryEnvironment(m_parentMemory.TargetMemoryEnvironment);
        }

        public bool IsAnAllowedMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            // Telephone, music MECO, RIC, T-input and EAR calibration environments block BNR; all
            // others allow it.
            if (memoryEnvironment.IsAnyTypeOfTelephone() ||
                memoryEnvironment.IsMusicMECOEnvironment() ||
                memoryEnvironment == MemoryEnvironment.RICMode ||
                memoryEnvironment == MemoryEnvironment.TInput ||
                memoryEnvironment == MemoryEnvironment.EARCalMode)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns true when BNR ends up off. During target match the position is left alone and
        /// only reported. Otherwise the best fit for the fitting's pediatric group and the given
        /// environment is written to Position.
        /// </summary>
        public bool TurnOffBasedOnMemoryEnvironment(MemoryEnvironment memoryEnvironment, bool isTargetMatchInProgress)
        {
            if (isTargetMatchInProgress)
            {
                return Position == 0;
            }

            var fittingMda = (IFittingMdaV6)ParentMemory.ParentInstrument.FittingMDA;
            var pediatricGroup = fittingMda.PediatricGroup;
            var newPosition = GetBestFitPosition(pediatricGroup, memoryEnvironment);
            var affectedPosition = newPosition == NR_Mode_Auto;
            if (affectedPosition)
            {
                Position = 1;
                return false;
            }
            else
            {
                Position = 0;
                return true;
            }
        }

        private static bool DoesEnvironmentTurnOnBNRForBestFit(MemoryEnvironment memoryEnvironment)
        {
            return memoryEnvironment == MemoryEnvironment.Normal || memoryEnvironment == MemoryEnvironment.LoudNoiseMode;
        }

        /// <summary>
        /// Both sides must report the same product family tier, and the other side must support
        /// EstablishedEAC. With no other-side instrument, supportsE is false, so the result is
        /// false.
        /// </summary>
        private bool OtherSideIsCompatible()
        {
            var other = this.m_parentInstrument.GetOtherSideInstrument();
            bool otherSideIsSameAsThisSideExceptESupport =
                m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier() == other?.Definition.AudiologyInstrumentConfig.ProductFamily.Tier();

            var supportsE = other?.Definition.SupportsAudiologyFeature(AudiologyFeature.EstablishedEAC) == true;

            var allClear = otherSideIsSameAsThisSideExceptESupport && supportsE;
            return allClear;
        }

        private bool MNRPositionAllowsBNREnabled()
        {
            // A missing memory or MonauralNoiseReduction adjustment makes the lifted comparison
            // false, which disables BNR.
            return m_parentMemory?.Adjustments[AdjustmentNames.MonauralNoiseReduction]?.Position > 0;
        }

        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Lets monaural noise reduction resync its mode with this change before the
            // performance string and shared environment flags are updated.
            if (m_parentMemory.Adjustments[AdjustmentNames.MonauralNoiseReduction] is IMonauralNoiseReductionAdjustment mnra)
            {
                mnra.SyncNoiseReductionModeWithExternalChanges();
            }

            CalculateAndSetPerformanceString(e.NewPosition);

            CommonAdjustmentFunctions.SetCommonEnvironmentFlags(_hiaInstrument, ParentMemory.MemoryIndex);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Holds the FrequencyTranslationEnabled adjustment. Turning BNR on forces it to 0,
            // which matches GetBestFitPosition keeping BNR off while translation is on.
            var monauralNoiseReductionAdjustmentBaseBits = m_parentMemory.Adjustments[AdjustmentNames.FrequencyTranslationEnabled];
            if (e.NewPosition == 1 && monauralNoiseReductionAdjustmentBaseBits != null && ((IPositionAdjustment)monauralNoiseReductionAdjustmentBaseBits).Position > 0)
            {
                ((IPositionAdjustment)monauralNoiseReductionAdjustmentBaseBits).Position = 0;
            }

            // Dynamic directionality on this side, and on the other-side instrument if there is
            // one, is turned on with BNR. Its enabled state is refreshed either way. Turning BNR
            // off leaves those positions unchanged.
            var noiseReductionAdjustments = new IInstrumentAdjustment[2];
            noiseReductionAdjustments[0] = m_parentInstrument.Adjustments[AdjustmentNames.E2EDynamicDirectionalityEnabled];
            noiseReductionAdjustments[1] = m_parentInstrument.GetOtherSideInstrument()?.Adjustments[AdjustmentNames.E2EDynamicDirectionalityEnabled];

            foreach (var noiseReductionAdjustment in noiseReductionAdjustments)
            {
                if (noiseReductionAdjustment != null)
                {
                    if (e.NewPosition == 1 && ((IPositionAdjustment)noiseReductionAdjustment).Position == 0)
                    {
                        ((IPositionAdjustment)noiseReductionAdjustment).Position = 1;
                    }

                    var refresher = noiseReductionAdjustment as IRefreshEnabledState;
                    refresher.RefreshEnabledState();
                }
            }


        }

        /// <summary>
        /// Does nothing while the aid is in ProgrammingInstructions state. Otherwise a blocked
        /// environment leaves only taper position 0 selectable (a Count of 2 gives true, false). A
        /// blocked environment or an incompatible other side forces position 0. The not-applicable
        /// text also appears when the E2E pair address is invalid.
        /// </summary>
        private void ParentMemoryMemoryEnvironmentChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            if (memory.ParentInstrument.IdentityMDA is AudiologyIdentityMdaV1 identityMdaV1 &&
                identityMdaV1.AidState == AidStateEnum.ProgrammingInstructions)
            {
                return;
            }

            bool isAllowed = IsAnAllowedMemoryEnvironment(newEnvironment);
            if (isAllowed)
            {
                Taper.EnabledStates = Enumerable.Repeat(true, Taper.Count).ToArray();
            }
            else
            {
                var enabled = Enumerable.Repeat(false, Taper.Count).ToArray();
                enabled[0] = true;
                Taper.EnabledStates = enabled;
            }
            var otherSideCompatible = OtherSideIsCompatible();
            var enableClear = isAllowed && MNRPositionAllowsBNREnabled() && otherSideCompatible;
            RefreshPerformanceStringList(isAllowed && otherSideCompatible && m_parentInstrument.IsE2EPairAddressValid());
            if (!isAllowed || !otherSideCompatible)
            {
                SetPositionInternally(0);
            }
            SetEnabled(enableClear);
            // Position may have just been reset to 0, so the string is read after that reset.
            SetPerformanceString(m_performanceStringList[Position]);
        }

        /// <summary>
        /// Fills the performance list once on first use, using the not-applicable label when the
        /// E2E pair address is invalid; later calls only index it by position.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                RefreshPerformanceStringList(m_parentInstrument.IsE2EPairAddressValid());
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Rebuilds the list from the taper on each call. Only entry 0 (off) is relabelled when not
        /// allowed, and then the string for the stored position is shown.
        /// </summary>
        private void RefreshPerformanceStringList(bool isAllowed)
        {
            string[] performanceList = _hiaInstrument.TaperLookup.FillPerformanceStringList(Name, Taper).ToArray();
            if (!isAllowed)
            {
                performanceList[0] = AudiologyTranslator.GetString(AudiologyStringKeys.NoiseReductionNotApplicable);
            }
            m_performanceStringList = performanceList;
            m_performanceListFilled = true;
            SetPerformanceString(m_performanceStringList[m_position]);
        }

        #endregion
    }
}
