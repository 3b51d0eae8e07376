using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.Memory
{
    /// <summary>
    /// Transient noise reduction for one memory. Position 0 is always the off position; every other
    /// position drives four parallel tapers that are written to firmware together. It is kept off
    /// wherever the environment or the CROS/BiCROS mode rules it out.
    /// </summary>
    public class TransientNoiseReductionAdjustment : HIAMemoryAdjustmentBase, IMemorySyncronizeAdjustment, IMemoryEnvironmentDependentAdjustment, IBestFitHandlingAdjustment, IRefreshEnabledState, ICrosBiCrosAdjustment, ICrosBiCrosModeDependentAdjustment
    {
        private bool _memoryChangeEventHandlerInitialized;
        private HIAInstrument _hiaInstrument;
        private Taper _TNREnable;
        private Taper _TNRAttenMax;
        private Taper _TNRFdmalLimitLow;

        private MemoryTypeID _memoryTypeID = MemoryTypeID.NONE;

        /// <summary>
        /// Initializes a new instance of the <see cref="TransientNoiseReductionAdjustment"/> class.
        /// </summary>
        public TransientNoiseReductionAdjustment(IAudiologyInstrument ai)
        {
            m_name = "TransientNoiseReduction";
            string declickerToolTipText =  AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DeclickerTooltipMessageId);
            m_undoText = declickerToolTipText;
            m_ToolTipTextBase = declickerToolTipText;
            m_undoTextType = UndoTextType.NoActionText;
        }

        /// <summary>
        /// Gets the type of this adjustment.
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get
            {
                // this is here just in case it's actually implemented (as an adjustment)
                return AdjustmentType.AudiologyAdjustment;
            }
        }

        /// <inheritdoc />
        public bool IsAnAllowedMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            // TNR is disallowed in restaurant, MPO and music environments, in universal streaming
            // on Rome-or-newer 2.4 GHz families, and whenever the memory is set up for E2E phone
            // streaming.
            return !(memoryEnvironment == MemoryEnvironment.RestaurantParty ||
                     memoryEnvironment == MemoryEnvironment.Mpo ||
                     memoryEnvironment.IsMusicMECOEnvironment() ||
                    (m_parentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsRomeOrNewer2_4GHZ() && memoryEnvironment == MemoryEnvironment.UniversalStream)
                     || ParentMemory.IsSetToE2EPhoneStreamingConfiguration());
        }

        #region IMemorySyncronize Members
        /// <inheritdoc />
        public void ProcessMemoriesSynchronized()
        {
            // The flag guards against subscribing twice when memories are synchronized more than
            // once, and against unsubscribing a handler that was never added.
            if (ParentMemory != null && !_memoryChangeEventHandlerInitialized)
            {
                ParentMemory.MemoryEnvironmentChanged += ParentMemoryMemoryEnvironmentChanged;
                _memoryChangeEventHandlerInitialized = true;
            }
        }

        /// <inheritdoc />
        public void DesynchronizeMemories()
        {
            if (ParentMemory != null && _memoryChangeEventHandlerInitialized)
            {
                ParentMemory.MemoryEnvironmentChanged -= ParentMemoryMemoryEnvironmentChanged;
                _memoryChangeEventHandlerInitialized = false;
            }
        }
        #endregion
        #region IBestFitHandlingAdjustment Members
        /// <inheritdoc />
        public void SetToBestFitSetting(PediatricGroup pediatricGroup)
        {
            int newPosition = GetBestFitPosition(pediatricGroup, m_parentMemory.TargetMemoryEnvironment);
            // The position is set before the enabled state so that the performance strings are
            // rebuilt for the new position.
            SetPositionInternally(newPosition);
            SetEnabledStateForMemoryEnvironment(m_parentMemory.TargetMemoryEnvironment);
        }
        #endregion

        /// <inheritdoc />
        public void RefreshEnabledState()
        {
            SetEnabledStateForMemoryEnvironment(m_parentMemory.TargetMemoryEnvironment);
        }

        /// <summary>
        /// The default device type stands for no CROS device, so this adjustment applies with no
        /// CROS device or with BiCROS, but not with plain CROS.
        /// </summary>
        public IEnumerable<CrosBiCrosDeviceType> SupportedCrosDeviceTypes => new[] { default(CrosBiCrosDeviceType), CrosBiCrosDeviceType.Bicros };

        public bool TurnOffBasedOnMemoryEnvironment(MemoryEnvironment memoryEnvironment, bool isTargetMatchInProgress)
        {
            if (!(IsTNRCurrentlySupported(memoryEnvironment)))
            {
                // The previous position is not kept here. Returning true tells the caller to
                // restore it once the environment allows TNR again.
                Position = 0; // this is the off position
                
                return true; // return TNR's previous position back to the basket
            }
            return false;
        }

        /// <summary>
        /// Sets whether the TNR adjustment is enabled, based on Memory Environment.
        /// </summary>
        /// <param name="memoryEnvironment">The memory environment to check.</param>
        /// <returns>TNR enable state</returns>
        public bool SetEnabledStateForMemoryEnvironment(MemoryEnvironment memoryEnvironment)
        {
            bool bEnabled = IsTNRCurrentlySupported(memoryEnvironment);
            RefreshEnabledStateAndPerformanceStrings(bEnabled);

            return Enabled;
        }

        /// <summary>
        /// TNR is allowed only when CROS/BiCROS routing is off.
        /// </summary>
        public bool IsAnAllowedCrosBiCrosMode(CrosBiCrosMode crosBiCrosMode) => (crosBiCrosMode == CrosBiCrosMode.Off);

        public void SetStateBasedOnCrosBiCrosMode(CrosBiCrosMode crosBiCrosMode)
        {
            var isEnabled = IsAnAllowedCrosBiCrosMode(crosBiCrosMode) && IsAnAllowedMemoryEnvironment(ParentMemory.MemoryEnvironment);

            if (!isEnabled)
            {
                Position = 0; // off when not enabled
            }
            else
            {
                // When the mode is re-enabled, a non-star memory copies the star normal memory's
                // current TNR position. Only the star memory takes its own best-fit position.
                var starNormalMemory = m_parentInstrument.GetMemory(m_parentInstrument.FindStarNormalMemoryIndex());
                var isCurrentMemoryStarNormalMemory = starNormalMemory == ParentMemory;
                var bestFitPositionForCurrentMemory =
                    GetBestFitPosition(((IFittingMdaV1)m_parentInstrument.FittingMDA).PediatricGroup, ParentMemory.MemoryEnvironment);
                var bestFitPositionForStarNormalMemory = starNormalMemory.Adjustments["TransientNoiseReduction"].Position;

                Position = isCurrentMemoryStarNormalMemory ? bestFitPositionForCurrentMemory : bestFitPositionForStarNormalMemory;
            }

            RefreshEnabledStateAndPerformanceStrings(isEnabled);
            // Taper states are updated after the position is set, so an enabled position stays
            // selectable. When TNR is disabled only position 0 stays selectable.
            UpdateTaperEnabledStates(isEnabled);
        }

        #region HIAMemoryAdjustmentBase Members
        /// <summary>
        /// This adjustment's parent was just set.
        /// </summary>
        protected override void OnParentSet()
        {
            _hiaInstrument = (HIAInstrument)m_parentInstrument;
            // The firmware memory ID and tapers must exist before any position change, because
            // ChangeThingsThatAffectMyself indexes them.
            _memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(m_parentMemory.MemoryIndex);

            RefreshTapersAndToolTips();
       }

        /// <summary>
        /// This function is called externally to set the position of the adjustment.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// This function is called internally to set the position of the adjustment.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// If a new instrument is loaded, overwrite this adjustment of the firmware's.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double oldCurrentValue = Value;
            // The high FDMAL limit is the parameter this adjustment's main taper maps to. The
            // other three parameters follow from the position.
            double instrumentValue = _hiaInstrument.GetParamValue(_memoryTypeID, ParamIdentifier.TransientNoiseReductionFdmalLimitHigh);
            int oldPosition = Position;
            int newPosition = m_taper.FindNearestPositionForValue(instrumentValue);

            SetEnabledStateForMemoryEnvironment(m_parentMemory.TargetMemoryEnvironment);
            UpdateTaperEnabledStates(IsTNRCurrentlySupported(m_parentMemory.TargetMemoryEnvironment));

            // Equal positions do not mean equal values. The instrument may hold a value between
            // taper points, so an untrusted sync rewrites the parameters to match the taper.
            if (oldPosition == newPosition) // check to see if my taper position hasn't changed
            {
                if (!trusted && oldCurrentValue != instrumentValue)
                {
                    // trick function into calling the set function, since what got put into the instrument doesn't
                    // exist in the taper, and this wasn't part of a memory load, the adjustment needs to be slammed
                    // with what the instrument has for it so it looks to the world as though it's syncd just right
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                }
            }
            else // my taper value has changed, so I need to apply those changes to the base class, and unto HMI
            {
                if (trusted)
                {
                    // For a trusted load the instrument already holds the values, so only the
                    // position is updated and nothing is written back.
                    SetPositionInternallyWithoutParameterChanges(newPosition);

                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    base.SetPositionInternally(newPosition);
                }
            }
        }

        /// <summary>
        /// Loads the Noise Gain Adaptation tool tip text.
        /// </summary>
        protected override void LoadGainAdaptationToolTips()
        {
            List<String> toolTips = new List<string>();
            toolTips.Add(AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DeclickerOff));

            string onToolTip = String.Format(CultureInfo.CurrentCulture, "{0} {1} {2}", 
                AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.SensitivityPlus),
                "{0}", AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.NoisyEnvironments));

            // One tooltip is produced per taper position, in steps of 3: 6, then 9 when there are
            // at least 3 positions, then 12 and 15 when there are at least 5. With exactly 4
            // positions only 3 tooltips exist.
            toolTips.Add(String.Format(CultureInfo.CurrentCulture, onToolTip, 6));

            if (m_taper.Count >= 3)
            {
                toolTips.Add(String.Format(CultureInfo.CurrentCulture, onToolTip, 9));
            }

            if (m_taper.Count >= 5)
            {
                toolTips.Add(String.Format(CultureInfo.CurrentCulture, onToolTip, 12));
                toolTips.Add(String.Format(CultureInfo.CurrentCulture, onToolTip, 15));
            }

            m_ToolTipList = toolTips.ToArray();
        }
        #endregion

        /// <summary>
        /// Can change the items that are in the basket to be sent to HMI when the instrument is programmed, or the
        /// various HMI devices are updated with the new info
        /// </summary>
        /// <param name="e">Holds the position the basket will indicate to HMI for this adjustment.</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            int position = e.NewPosition;
            // All four tapers are indexed by the same position, so they must have the same count
            // as m_taper.
            _hiaInstrument.SetParamValue(_memoryTypeID, ParamIdentifier.TransientNoiseReductionFdmalLimitHigh, m_taper[position]);
            _hiaInstrument.SetParamValue(_memoryTypeID, ParamIdentifier.TransientNoiseReductionFdmalLimitLow, _TNRFdmalLimitLow[position]);
            _hiaInstrument.SetParamValue(_memoryTypeID, ParamIdentifier.TransientNoiseReductionAttenMax, _TNRAttenMax[position]);
            _hiaInstrument.SetParamValue(_memoryTypeID, ParamIdentifier.TransientNoiseReductionEnable, _TNREnable[position]);

            CalculateAndSetPerformanceString(position);

            // This is run after the parameters are written, so the common environment flags see
            // the new TNR state.
            CommonAdjustmentFunctions.SetCommonEnvironmentFlags(_hiaInstrument, ParentMemory.MemoryIndex);
        }

        /// <summary>
        /// Change the tapers/availability of the tapers of other adjustments because of change value of this one.
        /// </summary>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Loads this adjustment's tapers and tool tips.
        /// </summary>
        private void RefreshTapersAndToolTips()
        {
            m_taper = _hiaInstrument.TaperLookup.GetAdjustmentTaper(TaperName.TNRFdmalLimitHigh);

            _TNREnable = _hiaInstrument.TaperLookup.GetAdjustmentTaper(TaperName.TNREnable);
            _TNRAttenMax = _hiaInstrument.TaperLookup.GetAdjustmentTaper(TaperName.TNRAttenMax);
            _TNRFdmalLimitLow = _hiaInstrument.TaperLookup.GetAdjustmentTaper(TaperName.TNRFdmalLimitLow);

            LoadGainAdaptationToolTips();
        }

        /// <summary>
        /// Determines the performance string for this position.
        /// </summary>
        private void CalculateAndSetPerformanceString(int newPosition)
        {
            // This builds the list lazily on first use, with the unsupported-environment text at
            // position 0 when TNR is not allowed.
            if (!m_performanceListFilled)
            {
                RefreshPerformanceStringList(IsTNRCurrentlySupported(m_parentMemory.TargetMemoryEnvironment));
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[newPosition]);
        }

        /// <summary>
        /// Needs to be established when the module gets loaded because there are dependencies.
        /// </summary>
        private void ParentMemoryMemoryEnvironmentChanged(
            IMemory memory,
            MemoryEnvironment newEnvironment,
            MemoryEnvironment oldEnvironment)
        {
            AudiologyIdentityMdaV1 identityMda = memory.ParentInstrument.IdentityMDA as AudiologyIdentityMdaV1;

            // Environment changes made while the aid is being adjusted are ignored here. The
            // best-fit or sync paths handle enabling in that case.
            if (identityMda != null && identityMda.AidState == AidStateEnum.HearingAidAdjusting)
            {
                return;
            }

            UpdateTaperEnabledStates(IsTNRCurrentlySupported(newEnvironment));

            // E2E phone streaming forces TNR off, on top of disabling it.
            if (ParentMemory.IsSetToE2EPhoneStreamingConfiguration())
            {
                Position = 0;                
            }

            SetEnabledStateForMemoryEnvironment(newEnvironment);
        }

        private void UpdateTaperEnabledStates(bool isTNREnabled)
        {
            if(isTNREnabled)
            {
                EnableAllTaperPositions();
            }
            else
            {
                DisableTapersExceptOff();
            }
        }

        /// <summary>
        /// Sets the state of the TNR adjustment.
        /// </summary>
        private void RefreshEnabledStateAndPerformanceStrings(bool enableTNR)
        {
            RefreshPerformanceStringList(enableTNR);
            this.SetEnabled(enableTNR);
        }

        private void EnableAllTaperPositions()
        {
            Taper.EnabledStates = Enumerable.Repeat(true, m_taper.Count).ToArray();
        }

        /// <summary>
        /// Sets the performance string list depending on whether TNR is enabled or not.
        /// </summary>
        /// <param name="isAllowed">True if TNR enabled, false if not.</param>
        protected void RefreshPerformanceStringList(bool isAllowed)
        {
            string[] perfStringArray = _hiaInstrument.TaperLookup.FillPerformanceStringList(this.Name, this.Taper).ToArray();

            if (!isAllowed)
            {
                // When disallowed, position 0 shows a message explaining that the off state comes
                // from the environment.
                perfStringArray[0] = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.DeclickerOffUnsupportedMemoryEnvironment);
            }

            m_performanceStringList = perfStringArray;
            m_performanceListFilled = true;
            // The string for the current position is set straight away, so m_position must be
            // within the rebuilt list.
            SetPerformanceString(m_performanceStringList[m_position]);
        }

        
        private int GetBestFitPosition(PediatricGroup pediatricGroup, MemoryEnvironment memoryEnvironment)
        {
            if (!IsTNRCurrentlySupported(memoryEnvironment))
            {
                // this is the off position
                return 0;
            }
            else if (m_parentInstrument.Has(AudiologyFeature.SecondaryDeclicker))
            {
                // Devices with the secondary declicker always take position 1 when TNR is
                // supported, whatever the pediatric group.
                return 1;
            }
            switch (pediatricGroup)
            {
                case PediatricGroup.Adult:
                    return 0; // Off - default for adults
                case PediatricGroup.Infant:
                case PediatricGroup.Geriatric:
                    return 1; // 6
                case PediatricGroup.Pediatric:
                    // This picks position 3 when the taper has more than 3 positions, otherwise
                    // the last position. For example, a 3-position taper gives 2.
                    if(m_taper.Count > 3)
                    {
                        return 3; // 15
                    }
                    else
                    {
                        return m_taper.Count - 1;
                    }
                default:
                    // An unknown pediatric group throws instead of falling back to a default
                    // position.
                    throw new ArgumentOutOfRangeException(nameof(pediatricGroup), $"Unknown pediatric group: {pediatricGroup}");
            }
        }

        private bool IsCrosBiCrosModeAllowed()
        {
            var crosBiCrosModeAdjustment = ParentMemory.Adjustments[Zenrovio.Hia.Audiology.InstrumentBase.Hia.TaperName.CrosBiCrosMode];

            // A memory without a CROS/BiCROS mode adjustment places no CROS restriction on TNR.
            if (crosBiCrosModeAdjustment is null)
            {
                return true;
            }

            return IsAnAllowedCrosBiCrosMode((CrosBiCrosMode)crosBiCrosModeAdjustment.Position);
        }

        private bool IsTNRCurrentlySupported(MemoryEnvironment memoryEnvironment)
        {
            return IsAnAllowedMemoryEnvironment(memoryEnvironment) && IsCrosBiCrosModeAllowed();
        }

        protected void DisableTapersExceptOff()
        {
            bool[] states = Enumerable.Repeat(false, m_taper.Count).ToArray<bool>();
            // Position 0 (off) stays selectable, so a disabled TNR can always be set to off. This
            // assumes the taper is not empty.
            states[0] = true;

            Taper.EnabledStates = states;
        }
    }

    /// <summary>
    /// Used to manage Balanced Bass EQ Music Adjustment for Multi
    /// </summary>
    public class HIABassMusicEqMultiAdjustment : MusicQuickFitAdjustmentBase
    {
        /// <summary>
        /// Initializes an instance of <see cref="HIABassMusicEqMultiAdjustment"/>.
        /// </summary>
        /// <param name="parentMemory"></param>
        public HIABassMusicEqMultiAdjustment(IMemory parentMemory) : base(parentMemory, InputLevel.Soft)
        {
            m_name = TaperName.BassMusicEq;
        } // constructor

    } // HIABassMusicEqMultiAdjustment class
} // namespace
