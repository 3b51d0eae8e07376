/*
 * Provides shared decisions for memory-related indicators: whether the wearer has any way to
 * change memories, whether the number and kind of memories justify a memory indicator, whether any
 * non-telephone memory is max voice, and the rule for telephone indicators. These decisions read
 * the parent instrument's memories, adjustments, control managers, definition features and other
 * indicators. Only CalculateIndicatorTelephone writes state.
 */
using System;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;

using Zenrovio.Hia.Engineering.Firmware.Data;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia
{
    public abstract class MemoryIndicatorBase : HIAIndicator
    {
        public MemoryIndicatorBase(IndicatorID id, IAdjustment enable, IAdjustment level, IAdjustment freq, IAdjustment alert)
            : base(id, enable, level, freq, alert)
        { }

            /// <summary>
            /// Checks these in order, returning true at the first match and false when none
            /// applies: memory-change user control, ear-to-ear linked memory control, a
            /// rocker-with-telephone volume control, DTMF volume control, and a toggle button that
            /// can switch memories.
            /// </summary>
            public bool IsThereAMethodToChangeMemories
            {
                get
                {
                    if (m_parentInstrument.UserControlManager.IsMemoryChangeEnabled)
                    {
                        return true;
                    }

                    if (m_parentInstrument.UserControlManager.SidesLinkedForE2EMemoryControl)
                    {
                        return true;
                    }

                    // The rocker route needs the right-rocker and rocker-telephone circuit
                    // features and no T2 disable feature. Only then does a right rocker, left
                    // rocker or up-down volume control count.
                    if (m_parentInstrument.Definition
                        .SupportsCircuitFeature(CircuitFeatures.RightRocker) &&
                        !m_parentInstrument.Definition
                            .SupportsAudiologyFeature(
                                AudiologyFeature.TelephoneT2Disable) &&
                        m_parentInstrument.Definition
                            .SupportsCircuitFeature(
                                CircuitFeatures.RockerTelephone))
                    {
                        if (m_parentInstrument.VolumeControlManager.VolumeControlType == PhysicalVolumeControlType.RightRocker
                            || m_parentInstrument.VolumeControlManager.VolumeControlType ==PhysicalVolumeControlType.LeftRocker
                            || m_parentInstrument.VolumeControlManager.VolumeControlType ==PhysicalVolumeControlType.UpDown)
                        {
                            return true;
                        }
                    }

                    var dtmfVolumeEnabledAdjustment = m_parentInstrument.Adjustments[AdjustmentID.DTMFVolumeControlEnabled];
                    // A missing DTMF adjustment counts as disabled; only position 1 counts as
                    // enabled.
                    if (dtmfVolumeEnabledAdjustment != null && ((IPositionAdjustment)dtmfVolumeEnabledAdjustment).Position == 1)
                    {
                        return true;
                    }

                    #region toggle button can change memories logic

                    bool toggleButtonChangesMemory;

                    // The toggle route is considered only when the instrument has a toggle button
                    // or the program 2 and 3 toggle feature, or has both the remote control and
                    // cell phone entertainment device features.
                    if (m_parentInstrument.HasAny(new[] { AudiologyFeature.ToggleButton, AudiologyFeature.Programs2And3ToggleButtonEnabled })
                        || m_parentInstrument.HasAll(new[] { AudiologyFeature.RemoteControl, AudiologyFeature.CellPhoneEntertainmentDevice }))
                    {
                        var remoteControlSpecialFeature = m_parentInstrument.Adjustments[AdjustmentID.RemoteControlSpecialFeature];

                        var cellPhoneEntertainmentDeviceEnabled = m_parentInstrument.Adjustments[AdjustmentID.CellPhoneEntertainmentDeviceEnabled];

                        var remoteControlEnabled = m_parentInstrument.Adjustments[AdjustmentID.RemoteControlEnabled];

                        // Program switch mode holds only when the remote control special feature
                        // adjustment exists and sits at the ProgramSwitch position.
                        bool programSwitchMode = remoteControlSpecialFeature != null
                            && ((IPositionAdjustment)remoteControlSpecialFeature).Position == (int)SpecialFeatureRemote.ProgramSwitch ? true : false; 

                        // Any of three sources enables the toggle: an enabled remote control
                        // accessory, definition support for the program 2 and 3 toggle, or both
                        // the remote control and cell phone device adjustments present and at
                        // position 1.
                        bool toggleButtonOnRemoteControlEnabled = (m_parentInstrument.IsAnyRemoteControlAccessoryEnabled() ||
                            (m_parentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Programs2And3ToggleButtonEnabled)) ||
                            (m_parentInstrument.Has(AudiologyFeature.RemoteControl)
                             && m_parentInstrument.Has(AudiologyFeature.CellPhoneEntertainmentDevice)
                             && remoteControlEnabled != null && ((IPositionAdjustment)remoteControlEnabled).Position == 1
                             && cellPhoneEntertainmentDeviceEnabled != null && ((IPositionAdjustment)cellPhoneEntertainmentDeviceEnabled).Position == 1));

                        // Without those sources, program switch mode still qualifies when some
                        // accessory supports the favorite button.
                        toggleButtonChangesMemory = toggleButtonOnRemoteControlEnabled
                             || (programSwitchMode && m_parentInstrument.DoesAnyAccessorySupportTheFavoriteButton());
                    }
                    else
                    {
                        toggleButtonChangesMemory = false;
                    }

                    if (toggleButtonChangesMemory)
                        return true;

                    #endregion

                    return false;
                }
            }

        /// <summary>
        /// Decides from the count of base memories that lack the telephone memory alert. For
        /// example, four such memories need only IsThereAMethodToChangeMemories. A count above four
        /// matches no case and returns false.
        /// </summary>
        protected virtual bool IsThereIntenttoEnableMemoryIndicator()
        {
            bool returnValue = false;
            Int32 numberOfNonTelephoneMemories = m_parentInstrument.BaseMemories.Count(mem => !mem.MemoryHasAlert(MemoryAlert.TelephoneMemory));
            switch (numberOfNonTelephoneMemories)
            {
                case 0:
                case 1:
                    // With zero or one non-telephone memory, only remote control or T2 enablement
                    // can justify the indicator.
                    if (RemoteControlEnabled(true) || T2Enabled())
                    {
                        returnValue = true;
                        break;
                    }
                    break;
                case 2:
                    if (RemoteControlEnabled(true) || T2Enabled())
                    {
                        return true;
                    }

                    // Each of these adjustments may be missing. Each is tested for null before its
                    // position is read, and a missing one counts as off.
                    var includeLastMemoryAdjustment = m_parentInstrument.Adjustments[AdjustmentID.IncludeLastMemoryInRotation];
                    var pushAndHoldSwitchMemoriesEnabledAdjustment = m_parentInstrument.Adjustments[AdjustmentID.PushAndHoldSwitchMemoriesEnabled];
                    var mediumPushAndHoldEnabledAdjustment = m_parentInstrument.Adjustments[AdjustmentID.MediumPushAndHoldEnabled];
                    // Handles the layout where memories 1 and 2 are music and memory 3 is not,
                    // read through the Memories indexer at keys 1, 2 and 3. In this layout the
                    // general memory-change check is not used.
                    if (m_parentInstrument.Memories[1].MemoryEnvironment == MemoryEnvironment.Music && m_parentInstrument.Memories[2].MemoryEnvironment == MemoryEnvironment.Music && m_parentInstrument.Memories[3].MemoryEnvironment != MemoryEnvironment.Music)
                    {
                        // When memory 3 is phone-out or telecoil, an existing memory indicator
                        // decides. Otherwise the include-last and push-and-hold rules below
                        // decide.
                        if (m_parentInstrument.Memories[3].MemoryEnvironment == MemoryEnvironment.TelephonePhoneOut
                            || m_parentInstrument.Memories[3].MemoryEnvironment == MemoryEnvironment.Telecoil)
                        {
                            IIndicator memory3Indicator;
                            // Prefers the Memory indicator, and uses the MemoryRotation indicator
                            // only when it is of voice type. When neither is found, the result is
                            // true.
                            if (m_parentInstrument.IndicatorMgr.Indicators.TryGetValue(IndicatorID.Memory, out memory3Indicator)
                                || (m_parentInstrument.IndicatorMgr.Indicators.TryGetValue(IndicatorID.MemoryRotation, out memory3Indicator)
                                    && ((IMemoryIndicator)memory3Indicator).MemoryIndicatorType == MemoryIndicatorType.Voice))
                            {
                                // The indicator found must itself be enabled, and the last memory
                                // must be included in rotation.
                                if (((IPositionAdjustment)memory3Indicator.Enable).Position == 1 && includeLastMemoryAdjustment != null && ((IPositionAdjustment)includeLastMemoryAdjustment).Position == 1)
                                {
                                    returnValue = true;
                                }
                            }
                            else
                            {
                                returnValue = true;
                            }
                        }
                        else if (includeLastMemoryAdjustment != null && ((IPositionAdjustment)includeLastMemoryAdjustment).Position == 1
                            || (pushAndHoldSwitchMemoriesEnabledAdjustment != null && ((IPositionAdjustment)pushAndHoldSwitchMemoriesEnabledAdjustment).Position == 1)
                            || (mediumPushAndHoldEnabledAdjustment != null && ((IPositionAdjustment)mediumPushAndHoldEnabledAdjustment).Position == 1))
                        {
                            returnValue = true;
                        }
                    }
                    else if (includeLastMemoryAdjustment != null && ((IPositionAdjustment)includeLastMemoryAdjustment).Position == 1
                        || (pushAndHoldSwitchMemoriesEnabledAdjustment != null && ((IPositionAdjustment)pushAndHoldSwitchMemoriesEnabledAdjustment).Position == 1)
                        || (mediumPushAndHoldEnabledAdjustment != null && ((IPositionAdjustment)mediumPushAndHoldEnabledAdjustment).Position == 1))
                    {
                        returnValue = true;
                    }
                    else if (this.IsThereAMethodToChangeMemories)
                    {
                        returnValue = true;
                    }
                    break;
                case 3:
                case 4:
                    if (this.IsThereAMethodToChangeMemories)
                    {
                        returnValue = true;
                    }
                    break;

            }


            return returnValue;
        }


        /// <summary>
        /// True when any non-telephone base memory reports max voice through
        /// GetIsMaxVoiceForChannel with its memory index. With no such memories, it is false.
        /// </summary>
        protected override bool IsMaxVoice
        {
            get
            {
                var nonTelephoneMemories = m_parentInstrument.BaseMemories.Where(mem => !mem.MemoryHasAlert(MemoryAlert.TelephoneMemory));

                var indexOfMaxVoiceMemory = nonTelephoneMemories.Any(memory => GetIsMaxVoiceForChannel(memory.MemoryIndex));             
                return indexOfMaxVoiceMemory;
            }
        }

        /// <summary>
        /// Makes the indicator available only when some memory is telecoil, phone-out, auxiliary,
        /// T2S, T2N or TelephoneToBTStream, and the pediatric group is Teen or Adult. Otherwise it
        /// ends unavailable and, when positions are to be set, disabled.
        /// </summary>
        protected void CalculateIndicatorTelephone(Boolean setEnabledPositionAlso, PediatricGroup pediatricGroup)
        {
            if (m_parentInstrument.Memories.Any(mem => mem.MemoryEnvironment == MemoryEnvironment.Telecoil || mem.MemoryEnvironment == MemoryEnvironment.TelephonePhoneOut || mem.MemoryEnvironment == MemoryEnvironment.Auxiliary || mem.MemoryEnvironmentType == MemoryEnvironmentType.T2S || mem.MemoryEnvironmentType == MemoryEnvironmentType.T2N || mem.MemoryEnvironment == MemoryEnvironment.TelephoneToBTStream))
            {
                SetIsIndicatorAvailableProperty(true);

                // Any other group overrides the availability just set. For example, a Teen fitting
                // with a telecoil memory ends available and enabled, while any other group ends
                // unavailable.
                if (pediatricGroup == PediatricGroup.Teen || pediatricGroup == PediatricGroup.Adult)
                {
                    if (setEnabledPositionAlso)
                    {
                        ((IPositionAdjustment)this.Enable).Position = 1;
                    }
                }
                else
                {
                    if (setEnabledPositionAlso)
                    {
                        ((IPositionAdjustment)this.Enable).Position = 0;
                    }

                    SetIsIndicatorAvailableProperty(false);
                }

                return;
            }

            // Reached only when no memory has one of the telephone-type environments listed above.
            if (setEnabledPositionAlso)
            {
                ((IPositionAdjustment)this.Enable).Position = 0;
            }

            SetIsIndicatorAvailableProperty(false);
        }
    }
}
