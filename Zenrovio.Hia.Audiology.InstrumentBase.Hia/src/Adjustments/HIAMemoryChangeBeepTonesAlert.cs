using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Controls if a memory change beep tone is played when the wearer changes memories on a hearing instrument.
    /// </summary>
    public sealed class HIAMemoryChangeBeepTonesAlert : HIABeepTonesAlertAdjustmentBase
    {
        #region Constructor and Destructor
        /// <summary>
        /// Constructor for HIAMemoryChangeBeepTonesAlert.
        /// </summary>
        public HIAMemoryChangeBeepTonesAlert()
        {
            m_name = "MemoryChangeBeepTonesAlert";
            // This parameter is written per memory index, up to the highest channel index.
            m_alertFirmwareParameter = Engineering.Firmware.ParamIdentifier._PWMVCNFRTCTHRES;
            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.PowerBT_ChangingMemories);
        }

        /// <summary>
        /// Unsubscribes from every memory it subscribed to in OnParentSet, so disposed adjustments
        /// stop getting environment events.
        /// </summary>
        protected override void PerformDispose()
        {
            foreach (IMemory resideMemory in ParentInstrument.Memories)
            {
                resideMemory.MemoryEnvironmentPartiallyChanged -= Memory_MemoryEnvironmentPartiallyChanged;
            }
            base.PerformDispose();
        }
        #endregion Constructor and Destructor

        #region Protected Functions
        /// <summary>
        /// Sets the performance string for this adjustment object.
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(Name);

            // Memories 0 to 3 are handled; events for any other index are ignored.
            m_maxChannelIndexToUse = 3;

            foreach (IMemory resideMemory in ParentInstrument.Memories)
            {
                // A memory's environment change can switch it to or from a telephone environment,
                // which changes whether its alert is muted.
                resideMemory.MemoryEnvironmentPartiallyChanged += Memory_MemoryEnvironmentPartiallyChanged;
            }
        }
        private void Memory_MemoryEnvironmentPartiallyChanged(IMemory memory, MemoryEnvironment newEnvironment, MemoryEnvironment oldEnvironment)
        {
            if (memory.MemoryIndex < 0 || memory.MemoryIndex > m_maxChannelIndexToUse)
            {
                return;
            }

            //Set the Memory Change Beep Tone based on this current position
            SetAlertParameterPosition(memory.MemoryIndex, Position);
        }

        /// <summary>
        /// Sets the alert parameter position.  Mutes the memory change beep tone alert when memory environment is a telephone.
        /// </summary>
        /// <param name="index">index</param>
        /// <param name="position">position</param>
        protected override void SetAlertParameterPosition(int index, int position)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentInstrument as HIAInstrument;

            // Telephone memories always get taper position 0, whatever position is selected. Other
            // memories get the selected position.
            if (((IFittingMdaV1)hiaInstrument.FittingMDA).GetMemoryEnvironment(index).IsAnyTypeOfTelephone())
            {
                hiaInstrument.SetParamValue(MemoryTypeID.ALGORITHM, m_alertFirmwareParameter, index, m_taper[0], false);// Sets event to mute beep tone alert for memory change if a telephone
            }
            else
            {
                hiaInstrument.SetParamValue(MemoryTypeID.ALGORITHM, m_alertFirmwareParameter, index, m_taper[position], false);// Sets event number for memory change beep tone alert
            }
        }
        #endregion Protected Functions
    }
}
