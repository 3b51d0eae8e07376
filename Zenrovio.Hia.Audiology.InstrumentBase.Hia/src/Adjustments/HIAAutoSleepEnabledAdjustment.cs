/*
 * Binary adjustment that turns the auto-off timer and the battery end-of-life timer on or off
 * together. Both timers are set from a single taper value in the Operation memory block. The taper
 * is loaded in OnParentSet, so the parent instrument must be attached before positions are synced
 * or set. Syncing reads the auto-off timer back from the instrument. When the parameters are to
 * change, the sync routes through the same write path that user changes use.
 */
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Instrument;
using InspireStringEnums;
using System.Collections.Generic;
using Zenrovio.Hia.Engineering.Firmware;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAAutoSleepEnabledAdjustment : HIAInstrumentAdjustmentBase
    {
        public HIAAutoSleepEnabledAdjustment() : base()
        {
            m_name = "AutoSleepEnabled";
            
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.AutoSleepEnabledPositionTB);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.AutoSleepEnabledUndoText);
        }

        public override AdjustmentType AdjustmentType
        {
	        get { return AdjustmentType.Binary; }
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(m_name);
            LoadToolTips();
        }

        /// <summary>
        /// Fills the tooltip array in a fixed order: the enabled text first, then the disabled
        /// text.
        /// </summary>
        protected virtual void LoadToolTips()
        {
            List<string> toolTipList = new List<string>() 
            { 
                AudiologyTranslator.GetString(AudiologyStringKeys.AutoSleepEnabledEnabledTB),
                AudiologyTranslator.GetString(AudiologyStringKeys.AutoSleepEnabledDisabledTB),
            };

            m_ToolTipList = toolTipList.ToArray();
        }

        /// <summary>
        /// Finds the taper position nearest to the stored AutoOffTimerEnabled value. If the taper
        /// marks that position as disabled, the current position is kept. When the position is
        /// unchanged but the cached Value differs from the instrument value, an untrusted sync
        /// rewrites the parameters from the current position. A trusted sync only moves the
        /// position and refreshes the performance string, leaving instrument memory untouched.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            double myValue = Value;
            double trueValue = ParentHIAInstrument.GetParamValue(MemoryTypeID.Operation, ParamIdentifier.AutoOffTimerEnabled);
            int oldPosition = Position;
            int newPosition = Taper.FindNearestPositionForValue(trueValue);
            // EnabledStates must have an entry for every taper position, or this index fails.
            if (!Taper.EnabledStates[newPosition]) newPosition = oldPosition;

            if (oldPosition == newPosition)
            {
                if (!trusted && myValue != trueValue)
                {
                    OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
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
                    SetPositionInternally(newPosition);
                }
            }
        }

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // External changes also run the hook for other adjustments, which is empty here.
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }


        /// <summary>
        /// Uses the requested e.NewPosition rather than Position. Both timer parameters receive the
        /// same taper value, so they always end up in the same state.
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            //change my own parameters
            double paramValue = Taper[e.NewPosition];
            ParentHIAInstrument.SetParamValue(MemoryTypeID.Operation, ParamIdentifier.AutoOffTimerEnabled, paramValue);
            ParentHIAInstrument.SetParamValue(MemoryTypeID.Operation, ParamIdentifier.BatteryEndOfLifeTimerEnabled, paramValue);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }


        /// <summary>
        /// Builds the performance string list once, on first use, from the taper. After that, each
        /// position simply indexes into it, so position must lie within the list.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
