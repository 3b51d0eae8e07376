/*
 * Turns the user's physical volume control on (position 1) or off (position 0) by writing
 * MEM_VOLUME_CONTROL_ENABLE to every memory. Syncing reads the value from program memory 0, but
 * forces it to 0 when DTMF is enabled in the police memory and T2 key mappings are active. Setting
 * a position also moves GestureRotate, and external sets adjust DTMF, digital VC range,
 * attenuation limit and indicators. OnParentSet registers the adjustment with the volume control
 * manager.
 */
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Interfaces;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using System.Linq;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Control the physical volume control adjustment
    /// </summary>
    public class HIAPhysicalVolumeControlEnabledAdjustment : HIAInstrumentAdjustmentBase, IUserControlEnabledAdjustment
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HIAPhysicalVolumeControlEnabledAdjustment()
        {
            m_name = "PhysicalVolumeControlEnabled";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.PhysicalVolumeControlEnabledToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.PhysicalVolumeControlEnabledUndoText);
            m_undoTextType = UndoTextType.Dynamic;

            // Starts enabled on a two-entry taper of 0 and 1, so position and firmware value are
            // the same number.
            m_position = 1;
            double[] taper = { 0, 1 };
            m_taper = new Taper(taper);
        }

        /// <summary>
        /// Get the AdjustmentType for this adjustment
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.AudiologyCare; }
        }

        #region Event Handlers

        /// <summary>
        /// Current position determined by mem0 pVC enable
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            double value = this.Value;
            int currentPosition = this.Position;
            bool DTMFEnabled = false;
            bool isT2KeyMapping = false;

            // since the initial value is 1, when this adjustment is synced to memory we need to ensure we set the correct values from the firmware
            double taperValue = instrument.GetParamValue(MemoryTypeID.MTYPE_PROG, ParamIdentifier.MEM_VOLUME_CONTROL_ENABLE, 0);

            // DTMF and T2 state are only checked on instruments that define the DTMF enable
            // parameter; otherwise both stay false.
            IParamDefinition def = instrument.GetParamDefinition(MemoryTypeID.MTYPE_POLICE, ParamIdentifier.MEM_t_dtmf_enable, 0);
            if (def != null)
            {
                DTMFEnabled = (instrument.GetParamValue(MemoryTypeID.MTYPE_POLICE, ParamIdentifier.MEM_t_dtmf_enable, 0) == 1);
                isT2KeyMapping = CommonAdjustmentFunctions.GetT2KeyMappingsState(instrument);
            }

            if ( DTMFEnabled & isT2KeyMapping)
            {
                taperValue = 0; //value needs to be disabled in mem0
            }

            int newPosition = this.Taper.FindNearestPositionForValue(taperValue);

            if (currentPosition == newPosition)
            {
                // Reads as (untrusted and drifted) or (DTMF with T2 mapping), so in the DTMF case
                // the current position is rewritten even during a trusted sync.
                if (!trusted && value != taperValue || ( DTMFEnabled && (isT2KeyMapping != false)))
                {
                    this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
                }
            }
            else
            {
                // In the DTMF with T2 case, a position change is applied without writing
                // parameters, just as for a trusted sync.
                if (trusted || (DTMFEnabled && isT2KeyMapping))
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                    this.CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    base.SetPositionInternally(newPosition);
                }
            }
        }

        /// <summary>
        /// Called internally when the position is set internally
        /// </summary>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// Called externally when the position is set
        /// </summary>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
            this.ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Called when the parent is set
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();
            // Registration comes after the base setup, so the manager receives an adjustment whose
            // parent is already set.
            m_parentInstrument.VolumeControlManager.RegisterVolumeControlEnabledAdjustment(this);
        }

        /// <summary>
        /// This method changes everything this adjustment impacts
        /// </summary>
        /// <param name="e"></param>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            foreach (IMemory instrumentOrMemory in this.ParentInstrument.GetAllMemories())
            {
                MemoryTypeID memoryTypeId = CommonAdjustmentFunctions.GetFirmwareMemory(instrumentOrMemory.MemoryIndex);
                // Writes the 0 or 1 taper value, not the position, to every memory.
                instrument.SetParamValue(memoryTypeId, ParamIdentifier.MEM_VOLUME_CONTROL_ENABLE, this.Taper[e.NewPosition]);
            }

            // GestureRotate follows the Position property rather than e.NewPosition: 2 when it is
            // 1, otherwise 0.
            IGestureAdjustment gestureRotate = this.ParentInstrument.Adjustments["GestureRotate"] as IGestureAdjustment;
            if (gestureRotate != null)
            {
                ((IPositionAdjustment)gestureRotate).Position = (this.Position == 1) ? 2 : 0;
            }

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// This method changes everything that this adjustment impacts.
        /// </summary>
        /// <param name="e"></param>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            // On tinnitus-capable instruments, enabling the physical control turns the DTMF
            // control off and moves DigitalVCRange to its last taper index.
            if (instrument.Definition.SupportsAudiologyFeature(AudiologyFeature.Tonal_Tinnitus) && e.NewPosition == 1)
            {
                ((IPositionAdjustment)instrument.Adjustments["DTMFVolumeControlEnabled"]).Position = 0;
                HIAInstrumentAdjustmentBase gainRange = (HIAInstrumentAdjustmentBase)instrument.Adjustments["DigitalVCRange"];
                gainRange.Position = gainRange.Taper.Count - 1;
            }

            HIAVolumeControlAttenuationLimitAdjustment volumeControlAttenuationLimit = (HIAVolumeControlAttenuationLimitAdjustment)instrument.Adjustments["VolumeControlAttenuationLimit"];

            if (volumeControlAttenuationLimit != null)
            {
                // Its enabled state depends on this adjustment, so it is refreshed after every
                // external set.
                volumeControlAttenuationLimit.RefreshEnabledState();
            }

            CommonAdjustmentFunctions.CalculateAvailableStateAndEnabledPositionForIndicators(ParentInstrument);
        }

        /// <summary>
        /// Calculate the performance string
        /// </summary>
        protected virtual void CalculateAndSetPerformanceString(int position)
        {
            // The performance strings are built only once, on first use, from this adjustment's
            // name and taper.
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, this.Taper);
                m_performanceListFilled = true;
            }

            this.SetPerformanceString(m_performanceStringList[position]);
        }

        #endregion Event Handlers

        #region IUserControlEnabledAdjustment Members
        /// <summary>
        /// Method for checking user control enabled state for Volume Control adjustments
        /// </summary>
        public bool IsVolumeControlEnabled
        {
            // Position 1 holds firmware value 1, which means enabled.
            get { return m_position == 1; }
        }

        /// <summary>
        /// Always false for this adjustment, whatever its position.
        /// </summary>
        public bool IsMemoryEnabled
        {
            get { return false; }
        }

        /// <summary>
        /// Always true here; subclasses may override it.
        /// </summary>
        public virtual bool IsEarLevelControl
        {
            get { return true; }
        }

        #endregion
    }
}
