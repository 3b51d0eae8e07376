using System;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Enables or disables whoop management.
    /// </summary>
     public class HIAWhoopManagementEnabled : HIAInstrumentAdjustmentBase
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public HIAWhoopManagementEnabled()
            : base()
        {
            // The name is also the taper key used in OnParentSet.
            m_name = "WhoopManagementEnabled";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultEnableToolTipText);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.DefaultUndoText);
        }

        protected override void OnParentSet()
        {
            // The memory parameter is assigned here rather than in the constructor, so syncing
            // before the parent is set reads the default MemoryTypeID.
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            parameterInMemory = MemoryTypeID.WHOOP_MANAGEMENT;
        }


        /// <summary> 
        /// OnSetPositionInternally
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {                                                                    
                ChangeThingsThatAffectMyself(e);
        }

        /// <summary> 
        /// OnSetPositionExternally
        /// </summary>
        /// <param name="e"></param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // No other adjustments depend on this one, so the second call does nothing.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments();
        }

        private MemoryTypeID parameterInMemory; 
        
        /// <summary>
        /// Synchronizes the adjustment position with the firmware parameter.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            double value = Value;
            double currentFirmwareValue = instrument.GetParamValue(parameterInMemory, ParamIdentifier.MUXSOLUTION); 

            int position = Position;
            // The firmware value is snapped to the nearest taper position, so small differences in
            // value still match a position.
            int firmwarePosition = Taper.FindNearestPositionForValue(currentFirmwareValue);

            // Determine if and what action is required.
            if (position != firmwarePosition)                           // If the current parameters are not in sync with the current adjustment position, we must synch things.
            {
                if (trusted)                                            // If the parameters were pushed to us, update our state appropriately.  
                {
                    // Trusted parameters are already correct, so only the position and display
                    // change, with no write back to firmware.
                    SetPositionInternallyWithoutParameterChanges(firmwarePosition);
                    CalculateAndSetPerformanceString(firmwarePosition);
                    
                }
                else
                {
                    SetPositionInternally(firmwarePosition);            // If the parameters have changed without our input, a lower level process has altered them. 
                }                                                       // In this case we accept the input from other personalities 
            }
            else
            {
                if (!trusted && value != currentFirmwareValue)          // If firmware and adjustment somehow reside at same position then there is no 
                {                                                       // PositionChangeEvent, yet its value may have changed. 
                    // At the same position no position-change event fires, so the handler is
                    // called directly to write the taper value back to firmware.
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(
                         position, firmwarePosition, firmwarePosition));
                }        
            }
        }

        // ************
        //  AdjustmentType
        // ************
        public override AdjustmentType AdjustmentType
        {
            get
            {
                return default(AdjustmentType);
            }
        }

        /// <summary>
        /// ChangeThingsThatAffectMyself
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            var instrument = (HIAInstrument)ParentInstrument;
            // The taper value at the new position is written to firmware before the display string
            // is updated.
            double newValue = Taper[e.NewPosition];                                                                 // Get our new value to put to firmware parameters. 
            instrument.SetParamValue(parameterInMemory, ParamIdentifier.MUXSOLUTION, newValue);
            CalculateAndSetPerformanceString(e.NewPosition);
        }
        
        /// <summary>
        /// ChangeThingsThatAffectOtherAdjustments        
        /// No cross functionality
        /// </summary>
        private static void ChangeThingsThatAffectOtherAdjustments()
        {
        }
    

        protected void CalculateAndSetPerformanceString(int position)
        {
            if (m_performanceListFilled == false)
            {
                // The list is built once on first use. Clearing m_performanceListFilled forces a
                // rebuild.
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(
                        Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }


        /// <summary>
        /// this function is used to update Whoop Management enable adjustment.
        /// </summary>
        /// <param name="oldPosition"></param>
        public void ActionsPostFeedbackCancellarAdjustmentChange(int oldPosition)
        {
            // Whoop management stays enabled if at least one memory, other than WNS memories, has
            // feedback cancellation at position 1.
            bool atLeastOneFC = false;

            foreach (IMemory memory in ParentInstrument.GetAllMemories())
            {
                IAdjustment adjustmentLE = memory.Adjustments["FeedbackCancellation"];

                // Bug #68928: We only want to check memories that have Feedback Cancellation.
                if ((memory.MemoryEnvironment != MemoryEnvironment.WNS) && (adjustmentLE != null)) 
                {
                    // The cast assumes FeedbackCancellation is a position adjustment; any other
                    // type throws InvalidCastException.
                    IPositionAdjustment adjustment = (IPositionAdjustment)memory.Adjustments["FeedbackCancellation"];
                    
                    // Bug #68928: We only want to check memories that have Feedback Cancellation - Listening Environment is On.
                    if (adjustment.Position == 1)
                    {
                        atLeastOneFC = true;
                        break;
                    }
                }
            }

            if (atLeastOneFC)
            {
                SetEnabled(true);    
            }
            else
            {
                // When no memory has feedback cancellation on, the position is reset to 0 first
                // and then disabled, so a disabled control never leaves whoop management on.
                SetPositionInternally(0); // disable
                SetEnabled(false);
            }
        }


        /// <summary>
        /// this function is used to update Whoop Management enable adjustment.
        /// </summary>
        public void ActionsPostFeedbackCancellarAdjustmentSynch()
        {
            // Unlike the change handler, a sync only updates the enabled state and never resets
            // the position.
            bool atLeastOneFC = false;

            foreach (IMemory memory in ParentInstrument.GetAllMemories())
            {
                // Bug #68928: We only want to check memories that have Feedback Cancellation.
                if (memory.MemoryEnvironment != MemoryEnvironment.WNS)                                  
                {
                    IAdjustment adjustmentLE = memory.Adjustments["FeedbackCancellation"];

                    // Bug #68928: We only want to check memories that have Feedback Cancellation - Listening Environment is On.
                    if ((adjustmentLE != null) && ((IPositionAdjustment)adjustmentLE).Position == 1) 
                    {
                        atLeastOneFC = true;
                        break;
                    }
                }
            }
            SetEnabled(atLeastOneFC);
        }
           
    }
}
