/*
 * Maps a remote control special feature choice to a taper value stored in a global Memory1
 * parameter. It also keeps the taper's per-position enabled flags current. Those flags depend on
 * product family, firmware, the self-check setting, whether memory 4 is a special-features memory,
 * and whether tinnitus is on in any memory of either side. Taper and performance strings are
 * loaded once the parent instrument is set. ProcessMemoriesSynchronized attaches the memory-4 and
 * tinnitus event handlers, and DesynchronizeMemories detaches them; a flag shared by the two keeps
 * each subscription single. Each handler and position change ends in UpdatePerformanceString,
 * which rebuilds the enabled flags.
 */
using System;
using System.Linq;
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{
    public class OpalRemoteControlSpecialFeatureAdjustment : OpalE2EInstrumentBaseAdjustment, ITaperAndPerformanceStringUpdateable, IMemorySyncronizeAdjustment, ISetEnablePropertyExternally
    {
        /// <summary>
        /// This suffix is appended to the base name to select the taper and performance-string
        /// entries for Evanston-or-higher firmware.
        /// </summary>
        private const string EvanstonOrHigherAdjustmentNameSuffix = "_ForFirmware2_5_AndHigher";

        public OpalRemoteControlSpecialFeatureAdjustment()
        {
            m_name = "RemoteControlSpecialFeature";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.RemoteControlSpecialFeatureToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.UndoText);
            m_undoTextType = UndoTextType.IncreaseDecrease;

            ParameterType = ParameterType.GlobalHIAParameter;
            ParamIdentifier = ParamIdentifier.RemoteControlSpecialFeature;
            ParameterIndex = 0;
        }

        public void Enable(bool enable)
        {
            SetEnabled(enable);
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // The lookups depend on the parent's firmware and memories, so they can only run once
            // a parent exists. The final call starts with InitiateSelfCheck and JumpToMemory4
            // disabled until later events re-enable them.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(AdjustmentNameForTaper);
            m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList
                                            (AdjustmentNameForPerformanceString, Taper);
            CalculateAndSetPerformanceString(m_position);           
            UpdatePerformanceString(false, false);
        }
        protected virtual string AdjustmentNameForTaper
        {
            get 
            {
                var specificAdjustment = base.Name;
                if (HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher(ParentInstrument))
                {
                    specificAdjustment += OpalRemoteControlSpecialFeatureAdjustment.EvanstonOrHigherAdjustmentNameSuffix;
                }
                return specificAdjustment;
            }
        }

        /// <summary>
        /// For example, if the base name is RemoteControlSpecialFeature on newer firmware and
        /// memory 0 has a Directionality adjustment, the result is
        /// RemoteControlSpecialFeature_ForFirmware2_5_AndHigher_Dir. Older firmware uses the base
        /// name unchanged.
        /// </summary>
        protected virtual string AdjustmentNameForPerformanceString
        {
            get
            {
                var specificAdjustment = base.Name;
                if (HIAInstrumentBuilder.IsEvanstonFirmwareVersionOrHigher(ParentInstrument))
                {
                    specificAdjustment += OpalRemoteControlSpecialFeatureAdjustment.EvanstonOrHigherAdjustmentNameSuffix;
                    specificAdjustment += (ParentInstrument.Memories[0].Adjustments["Directionality"] != null) ? "_Dir" : "_Omni";
                }
                return specificAdjustment;
            }
        }

        public Zenrovio.Hia.Audiology.RemoteControlSpecialFeature SpecialFeatureType
        {
             get { return (Zenrovio.Hia.Audiology.RemoteControlSpecialFeature)Position; }
        }

        protected int ParameterIndex
        {
            get;
            set;
        }

        /// <summary>
        /// Self-check counts as allowed only when a SelfDiagEnable adjustment exists at position 1.
        /// Jump-to-memory-4 is allowed unless there are four memories and the one at index 3 is a
        /// special-features environment.
        /// </summary>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            base.OnSetPositionInternally(e);
            bool selfCheckEnabled = true;
            bool jumpToMemory4Enabled = true;

            if (ParentInstrument.Adjustments["SelfDiagEnable"] != null)
            {
                selfCheckEnabled = ((Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments.HIAInstrumentAdjustmentBase)ParentInstrument.Adjustments["SelfDiagEnable"]).Position == 1;
            }
            else
            {
                //For all new products this constraint should not exist.
                selfCheckEnabled = false;
            }

            if (ParentInstrument.BaseMemories.Count() == 4)
            {
                if (((IFittingMdaV1)ParentInstrument.FittingMDA).GetMemoryEnvironment(3) == MemoryEnvironment.SpecialFeatures)
                {
                    jumpToMemory4Enabled = false;
                }
            }

            UpdatePerformanceString(selfCheckEnabled, jumpToMemory4Enabled);
        }

        protected override int GetAdjustmentPositionFromParameters()
        {
            double paramValue = ((HIAInstrument)m_parentInstrument).GetParamValue(MemoryTypeID.Memory1, ParamIdentifier, ParameterIndex);
            return Taper.FindPositionForValue(paramValue, 0);           
        }

        /// <summary>
        /// The list is refilled at most once while the flag stays unset. The position indexes the
        /// list directly, so it must lie within the list's range.
        /// </summary>
        protected override void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList
                                                    (AdjustmentNameForPerformanceString, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        /// <summary>
        /// Indicator availability is recalculated before the base passes the change on to other
        /// adjustments.
        /// </summary>
        protected override void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForIndicators(ParentInstrument);
            base.ChangeThingsThatAffectOtherAdjustments(e);           
        }

        /// <summary>
        /// VoiceIQ parameters are written before the taper value of the new position. Any position
        /// other than None enables this adjustment. Entering or leaving TinnitusTherapyToggle
        /// re-evaluates the enabled flags, because AllowTinnitusOnOff treats the current position
        /// as allowed. Passing nulls keeps the self-check and memory-4 flags as they are.
        /// </summary>
        protected override void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (e.NewPosition == (int) RemoteControlSpecialFeature.VoiceIQ)
            {
                SetVoiceIQParameters();
            }

            ((HIAInstrument)m_parentInstrument).SetParamValue(MemoryTypeID.Memory1, ParamIdentifier, ParameterIndex, Taper[e.NewPosition], false);

            if (e.NewPosition != (int)RemoteControlSpecialFeature.None)
            {
                SetEnabled(true);
            }            
            CalculateAndSetPerformanceString(e.NewPosition);
            if (e.OldPosition == (int)RemoteControlSpecialFeature.TinnitusTherapyToggle || e.NewPosition == (int)RemoteControlSpecialFeature.TinnitusTherapyToggle)
            {
                UpdatePerformanceString(null, null);
            }
        }

        /// <summary>
        /// The threshold is -0.66, or -0.8 on Florence-or-higher firmware. The other three VoiceIQ
        /// values are fixed and are always written to Memory1.
        /// </summary>
        protected virtual void SetVoiceIQParameters()
        {
            var voiceIQThreshold = -0.66;
            if (HIAInstrumentBuilder.IsFlorenceFirmwareVersionOrHigher(ParentInstrument))
            {
                voiceIQThreshold = -0.8;
            }
            ((HIAInstrument)m_parentInstrument).SetParamValue(MemoryTypeID.Memory1, ParamIdentifier.VoiceIQThreshold, voiceIQThreshold);
            ((HIAInstrument)m_parentInstrument).SetParamValue(MemoryTypeID.Memory1, ParamIdentifier.VoiceIQInitialAttenuation, -20);
            ((HIAInstrument)m_parentInstrument).SetParamValue(MemoryTypeID.Memory1, ParamIdentifier.VoiceIQAttackTime, 6.7261);
            ((HIAInstrument)m_parentInstrument).SetParamValue(MemoryTypeID.Memory1, ParamIdentifier.VoiceIQReleaseTime, 2.5);
        }

        /// <summary>
        /// A fresh array is built the same length as the current flags. Any feature not passed to
        /// UpdateState below ends up false, so DirectClassic, for instance, stays disabled outside
        /// Paris-or-newer 2.4 GHz families. A null argument keeps that feature's current flag.
        /// Assigning the array and then raising the taper-changed event publishes the result.
        /// </summary>
        private void UpdatePerformanceString(bool? selfCheckEnabled, bool? jumpToMemory4Enabled)
        {
            var newEnableStates = new bool[Taper.EnabledStates.Length];
            
            UpdateState(newEnableStates, RemoteControlSpecialFeature.None, true);
            UpdateState(newEnableStates, RemoteControlSpecialFeature.WindStatus, !ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Opal_WindNoiseManagement_Status));

            UpdateState(newEnableStates, RemoteControlSpecialFeature.InitiateSelfCheck, selfCheckEnabled);

            bool isHalData = ParentHIAInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsKoalaOrNewerProductFamily() &&
                             ParentHIAInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Is900MhzWirelessProductFamily();

            bool voiceIQEnabled;
            // VoiceIQ is off for low-end, entry-level, Agate and Tapir families. Otherwise it is
            // on, unless the product uses HAL data and its tier is Low or below.
            if (!(ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsOpalLowEndOrEntryLevelProductFamily() || 
                  ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Agate))
            {
                voiceIQEnabled = !isHalData || !ParentHIAInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsLessThanOrEqualTo(ProductTier.Low);
            }
            else
            {
                voiceIQEnabled = false;
            }

            if (ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsTapirProductFamily())
            {
                voiceIQEnabled = false;
            }

            UpdateState(newEnableStates, RemoteControlSpecialFeature.VoiceIQ, voiceIQEnabled);

            var jumpToMemory4EnabledValue = jumpToMemory4Enabled;

            // For Agate, or for HAL data at EntryLevel tier or below, JumpToMemory4 is forced off
            // whatever the argument was, null included.
            if (ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily == ProductFamily.Agate || 
                (isHalData && ParentHIAInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsLessThanOrEqualTo(ProductTier.EntryLevel)))
            {
                jumpToMemory4EnabledValue = false;
            }

            UpdateState(newEnableStates, RemoteControlSpecialFeature.JumpToMemory4, jumpToMemory4EnabledValue);
            UpdateState(newEnableStates, RemoteControlSpecialFeature.TinnitusTherapyToggle, AllowTinnitusOnOff());

            if (ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer2_4GHz())
            {
                UpdateState(newEnableStates, RemoteControlSpecialFeature.DirectClassic, true);
            }

            Taper.EnabledStates = newEnableStates;
            OnTaperChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Tinnitus toggle is allowed when the device supports the option and tinnitus is on in any
        /// memory of this side or the other side. It is also allowed when acceptPosition is true
        /// and the adjustment already sits on the toggle, so the current selection is not disabled
        /// beneath it.
        /// </summary>
        private bool AllowTinnitusOnOff(bool acceptPosition = true)
        {
            bool isTinnitusEnabledInAnyMemory = IsTinnitusEnabledInAnyMemory();

            var otherSideInstrument = ParentInstrument.GetOtherSideInstrument()?.Adjustments[Name] as OpalRemoteControlSpecialFeatureAdjustment;
            isTinnitusEnabledInAnyMemory = isTinnitusEnabledInAnyMemory || (otherSideInstrument?.IsTinnitusEnabledInAnyMemory() ?? false);
            return (acceptPosition && Position == (int)RemoteControlSpecialFeature.TinnitusTherapyToggle) || ((DeviceSupportsTinnitusRemoteControlOption()) && isTinnitusEnabledInAnyMemory);
        }

        /// <summary>
        /// The device needs the Tinnitus feature, plus either a tier of Low or higher or the Indri
        /// family.
        /// </summary>
        private bool DeviceSupportsTinnitusRemoteControlOption()
        {
            return
                ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Tinnitus) &&
                (ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.Tier().IsGreaterThanOrEqualTo(ProductTier.Low) ||
                 ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsIndriProductFamily());
        }

        /// <summary>
        /// Features whose index falls beyond the array are skipped, so a taper with fewer positions
        /// is left untouched. A null value copies that feature's existing flag.
        /// </summary>
        private void UpdateState(bool[] newEnableStates, RemoteControlSpecialFeature feature, bool? value)
        {
            if (newEnableStates.Length > (int) feature)
            {
                newEnableStates[(int) feature] = value ?? Taper.EnabledStates[(int) feature];
            }
        }

        /// <summary>
        /// A null argument changes nothing. Otherwise only the self-check flag is set, and the
        /// memory-4 flag is kept.
        /// </summary>
        void ITaperAndPerformanceStringUpdateable.UpdateTaperAndPerformanceString(bool? childAdjustmentEnabled)
        {
            if (childAdjustmentEnabled != null)
            {
                UpdatePerformanceString((bool) childAdjustmentEnabled, null);
            }
        }

        /// <summary>
        /// When memory 4 becomes a special-features memory, a JumpToMemory4 selection is reset to
        /// the default before that option is disabled. When memory 4 stops being one, the option is
        /// re-enabled. Other transitions do nothing.
        /// </summary>
        private void Memory4_MemoryEnvironmentPartiallyChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            if (newEnvironment == MemoryEnvironment.SpecialFeatures)
            {
                if (Position == (int)RemoteControlSpecialFeature.JumpToMemory4)
                {
                    SetPositionInternally((int)DefaultPosition);
                }
                UpdatePerformanceString(null, false);
            }
            else if (oldEnvironment == MemoryEnvironment.SpecialFeatures)
            {
                UpdatePerformanceString(null, true);
            }
        }

        /// <summary>
        /// The current position is not counted here, so a toggle selection is reset once no memory
        /// on either side still has tinnitus on. Both sides are refreshed because each side's check
        /// also reads the other side's memories.
        /// </summary>
        private void TinnitusEnabledAdjustment_PositionChangeAttempted(object sender, AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (Position == (int)RemoteControlSpecialFeature.TinnitusTherapyToggle && !AllowTinnitusOnOff(false))
            {
                SetPositionInternally((int) DefaultPosition);
            }
            UpdatePerformanceString(null, null);
            
            var otherSideInstrument = ParentInstrument.GetOtherSideInstrument()?.Adjustments[Name] as OpalRemoteControlSpecialFeatureAdjustment;
            otherSideInstrument?.UpdatePerformanceString(null, null);

        }
        /// <summary>
        /// Subscriptions happen once, guarded by the flag. Memory 4's current environment is
        /// applied immediately, since the event only reports later changes. Each memory's
        /// TinnitusEnabled adjustment is cast without a null check, so every memory must have one
        /// when tinnitus is supported.
        /// </summary>
        public void ProcessMemoriesSynchronized()
        {
            if (!m_MemoryChangeEventHandlerInitialized)
            {
                if (ParentInstrument.BaseMemories.Count() == 4 && !m_MemoryChangeEventHandlerInitialized)
                {
                    ParentInstrument.GetMemory(3).MemoryEnvironmentPartiallyChanged += Memory4_MemoryEnvironmentPartiallyChanged;
                    var environment = ParentInstrument.GetMemory(3).MemoryEnvironment;
                    if (environment == MemoryEnvironment.SpecialFeatures)
                    {
                        if (Position == (int)RemoteControlSpecialFeature.JumpToMemory4)
                        {
                            SetPositionInternally((int)DefaultPosition);
                        }
                        UpdatePerformanceString(null, false);
                    }
                    else
                    {
                        UpdatePerformanceString(null, true);
                    }
                }

                if (DeviceSupportsTinnitusRemoteControlOption())
                {
                    foreach (var memory in ParentInstrument.Memories)
                    {
                        var currentMemory = (IPositionAdjustment)memory.Adjustments["TinnitusEnabled"];
                        currentMemory.PositionChangeAttempted += TinnitusEnabledAdjustment_PositionChangeAttempted;
                    }

                }

                m_MemoryChangeEventHandlerInitialized = true;
            }
        }

        /// <summary>
        /// The default is None when wind noise status is supported, DirectClassic for
        /// Paris-or-newer 2.4 GHz families, and WindStatus otherwise, including when there is no
        /// parent.
        /// </summary>
        public RemoteControlSpecialFeature DefaultPosition
        {
            get
            {
                if (ParentInstrument != null && ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Opal_WindNoiseManagement_Status))
                {
                    return RemoteControlSpecialFeature.None;
                }
                if (ParentInstrument != null)
                {
                    if (ParentInstrument.Definition.AudiologyInstrumentConfig.ProductFamily.IsParisOrNewer2_4GHz())
                    {
                        return RemoteControlSpecialFeature.DirectClassic;
                    }
                }
                return RemoteControlSpecialFeature.WindStatus;
            }
        }

        /// <summary>
        /// The position is set through the public setter first, then the adjustment is disabled.
        /// </summary>
        public void SetPositionToNoneAndDisable()
        {
            Position = (int) RemoteControlSpecialFeature.None;
            SetEnabled(false);
        }

        /// <summary>
        /// The search stops at the first memory whose TinnitusEnabled is On. A memory without that
        /// adjustment yields null and is skipped.
        /// </summary>
        public bool IsTinnitusEnabledInAnyMemory()
        {
           
            foreach (var memory in ParentInstrument.Memories)
            {
                var currentMemory = (IMemory)memory;
                var tinnitusEnabledAdjustment = (IPositionAdjustment)currentMemory.Adjustments["TinnitusEnabled"];
                if (tinnitusEnabledAdjustment?.Position == (int)OnOff.On)
                {
                    return true;
                }
            }

            return false;
        }

        private bool m_MemoryChangeEventHandlerInitialized;

        /// <summary>
        /// These conditions mirror ProcessMemoriesSynchronized, so the same handlers are removed.
        /// Clearing the flag lets the next synchronization subscribe again.
        /// </summary>
        public void DesynchronizeMemories()
        {
            if (m_MemoryChangeEventHandlerInitialized)
            {
                if (ParentInstrument.BaseMemories.Count() == 4 && m_MemoryChangeEventHandlerInitialized)
                {
                    ParentInstrument.GetMemory(3).MemoryEnvironmentPartiallyChanged -= Memory4_MemoryEnvironmentPartiallyChanged;
                }

                if (DeviceSupportsTinnitusRemoteControlOption())
                {
                    foreach (var memory in ParentInstrument.Memories)
                    {
                        var currentMemory = (IPositionAdjustment)memory.Adjustments["TinnitusEnabled"];
                        currentMemory.PositionChangeAttempted -= TinnitusEnabledAdjustment_PositionChangeAttempted;
                    }

                }

                m_MemoryChangeEventHandlerInitialized = false;
            }
        }
    }
}
