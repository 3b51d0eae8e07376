using InspireStringEnums;
using Zenrovio.Hia;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Translation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Start = Zenrovio.Hia.Engineering;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Enables memory switching on the push-and-hold button. It is forced off while the fourth
    /// memory is an NFMI receiver.
    /// </summary>
    public class HIAPushAndHoldSwitchMemoriesEnabled : HIAInstrumentAdjustmentBase, IMemorySyncronizeAdjustment
    {
        /// <summary>
        /// Guards against subscribing twice to the fourth memory's environment event.
        /// </summary>
        private bool m_MemoryChangeEventHandlerInitialized = false;

        /// <summary>
        /// Creates a new HIAPushAndHoldSwitchMemoriesEnabled.
        /// </summary>
        public HIAPushAndHoldSwitchMemoriesEnabled()
        {
            m_name = AudiologyAdjustmentType.PushAndHoldSwitchMemoriesEnabled.ToString();
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.HIAPushAndHoldSwitchMemoriesEnabledToolTip);
            m_undoTextType = UndoTextType.Name;
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.HIAPushAndHoldSwitchMemoriesEnabledToolTip);
        }

        public override AdjustmentType AdjustmentType { get { return AdjustmentType.HardwareAdjustment; } }

        /// <summary>
        /// Called after the instrument has been set.
        /// Used to initialize the adjustment based 
        /// on the values in the instrument.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// Synchronizes this PushAndHoldSwitchMemoriesEnabled adjustment's position with
        /// the parent instrument's parameters.
        /// </summary>
        /// <param name="trusted">
        /// True if the Adjustment's value is considered to be the most trustworthy value.
        /// If the Adjustments value differs from the instrument parameter's values, the
        /// instruments parameters will be changed to match this adjustment's value. 
        /// False if the instrument's parameter values are considered to be the most trustworthy value.
        /// If the Adjustments value differs from the instrument parameter's values, this adjustment's
        /// value will be changed to match the instruments parameter values.
        /// </param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hia = (HIAInstrument)this.ParentInstrument;

            double currentValue = this.Value;
            double memoriesEnabled = hia.GetParamValue(MemoryTypeID.Type1, ParamIdentifier.PUSH_N_HOLD_MEM_CHNG_EN);

            // Check for NFMI and disable accordingly
            if ((memoriesEnabled == 1) && (this.ParentInstrument.Memories.Count == 4))
            {
                IFittingMdaV1 fitMda = (IFittingMdaV1)this.ParentInstrument.FittingMDA;
                // Memory index 3 is the fourth memory. When it is an NFMI receiver, the parameter
                // is written as 0 right away, so the instrument and the adjustment agree.
                if (fitMda.GetMemoryEnvironment(3) == MemoryEnvironment.NFMI_Receiver)
                {
                    memoriesEnabled = 0; // Clamp it to false
                    hia.SetParamValue(MemoryTypeID.Type1, ParamIdentifier.PUSH_N_HOLD_MEM_CHNG_EN, memoriesEnabled);
                }
            }

            int currentPosition = this.Position;

            // With the clamp above, an NFMI fourth memory always yields the position for value 0.
            int newPosition = this.Taper.FindNearestPositionForValue(memoriesEnabled);

            if (currentPosition == newPosition)
            {
                if (!trusted)
                {
                    if (currentValue != memoriesEnabled)
                    {
                        // This will trigger the audit trail and ... set the parameters.
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
                    }
                }
            }
            else
            {
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    this.SetPositionInternally(newPosition);
                }
            }
        }

        /// <summary>
        /// Process the adjustment when the position is changed Internally
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Process the adjustment when the position is changed Externally
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        public void ProcessMemoriesSynchronized()
        {
            // Subscribes once to the fourth memory and sets the enabled state from its current
            // environment. Only an NFMI receiver disables the adjustment; every other environment
            // enables it.
            if (!m_MemoryChangeEventHandlerInitialized)
            {
                if (ParentInstrument.Memories.Count == 4)
                {
                    if (!m_MemoryChangeEventHandlerInitialized)
                    {
                        ParentInstrument.Memories[3].MemoryEnvironmentPartiallyChanged += Memory4_MemoryEnvironmentPartiallyChanged;
                        MemoryEnvironment memEnv = ParentInstrument.Memories[3].MemoryEnvironment;
                        switch (memEnv)
                        {
                            case MemoryEnvironment.SuperCore_1:
                            case MemoryEnvironment.SuperCore_2:
                            case MemoryEnvironment.SuperCore_3:
                            case MemoryEnvironment.SuperCore_Infant:
                                {
                                    SetEnabled(true);
                                    break;
                                }
                            case MemoryEnvironment.NFMI_Receiver:
                                {
                                    SetEnabled(false);
                                    break;
                                }
                            default:
                                SetEnabled(true);
                                break;
                        }
                    }
                }
            }
            // This is set after the first call even when there are not four memories, so later
            // calls do nothing.
            m_MemoryChangeEventHandlerInitialized = true;
        }
        /// <summary>
        /// Unsubscribes only when subscribed and four memories exist. The flag is cleared only
        /// here, which allows a later resubscribe.
        /// </summary>
        public void DesynchronizeMemories()
        {
            if (m_MemoryChangeEventHandlerInitialized)
            {
                if (ParentInstrument.Memories.Count == 4)
                {
                    if (m_MemoryChangeEventHandlerInitialized)
                    {
                        ParentInstrument.Memories[3].MemoryEnvironmentPartiallyChanged -= Memory4_MemoryEnvironmentPartiallyChanged;
                        m_MemoryChangeEventHandlerInitialized = false;
                    }
                }
            }
        }

        /// <summary>
        /// Memory4 MemoryEnvironmentPartiallyChanged is called when Memory was set to it's Environment before Memory is loaded.
        /// This makes sure this is still run even when the Environment was set to it before Memory 4 was loaded fully 
        /// </summary>
        /// <param name="memory"></param>
        /// <param name="newEnvironment"></param>
        /// <param name="oldEnvironment"></param>
        private void Memory4_MemoryEnvironmentPartiallyChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            // The handler acts only when the identity is below 1.3 or the aid is not in production
            // state. Otherwise environment changes are ignored here.
            IAudiologyIdentityMdaV1 identityMDA = (IAudiologyIdentityMdaV1)ParentInstrument.IdentityMDA;
            if (!identityMDA.IsMinimumVersion(1, 3) || identityMDA.AidState != AidStateEnum.production)
            {
                // Entering NFMI resets to position 0 and locks the adjustment. Leaving NFMI resets
                // to 0 and unlocks it. Changes between two other environments do nothing.
                if (newEnvironment == MemoryEnvironment.NFMI_Receiver)
                {
                    SetPositionInternally(0);
                    SetEnabled(false);
                }
                else if (oldEnvironment == MemoryEnvironment.NFMI_Receiver)
                {
                    SetPositionInternally(0);
                    SetEnabled(true);
                }
            }
        }

        /// <summary>
        /// Changes the parameter and performance string.
        /// </summary>
        /// <param name="e">An attempted position change event.</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hia = (HIAInstrument)this.ParentInstrument;
            //Check for NFMI
            if (e.NewPosition == 1) //Only check if trying to set it to 1
            {
                if (hia.GetMemory(hia.BaseMemories.Max(m => m.MemoryIndex)).MemoryEnvironment == MemoryEnvironment.NFMI_Receiver)
                {
                    // Clamping NewPosition means the parameter and label below follow position 0.
                    e.NewPosition = 0; //Clamp it to 0 if its NFMI
                }
            }

            hia.SetParamValue(MemoryTypeID.Type1, ParamIdentifier.PUSH_N_HOLD_MEM_CHNG_EN, ((List<double>)this.Taper)[e.NewPosition]);
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes this adjustments dependants
        /// </summary>
        /// <param name="e">An attempted position change event.</param>
        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The indicator is recalculated for the fitting's pediatric group. This happens only
            // when the feature is supported and that indicator exists.
            if (ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.HIAFittingIndicators))
            {
                if (ParentInstrument.IndicatorMgr.Indicators.ContainsKey(IndicatorID.PushandHoldSwitch))
                {
                    (ParentInstrument.IndicatorMgr.Indicators[IndicatorID.PushandHoldSwitch] as IndicatorBase).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)ParentInstrument.FittingMDA).PediatricGroup);
                }
            }
        }

        /// <summary>
        /// Calculates the performance string, and assigns it
        /// to this adjustment's performance string value.
        /// </summary>
        /// <param name="position">The adjustment position to
        /// get the performance string for.</param>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)this.m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, this.Taper);
                m_performanceListFilled = true;
            }

            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
