using System;
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Firmware.Data;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    #region HIABeepTonesEnabledAdjustmentBase
    /// <summary>
    /// Enable/Disable the beep or other alert
    /// </summary>
    public class HIABeepTonesEnabledAdjustmentBase : HIAInstrumentAdjustmentBase, IIndicatorRefreshFromParams
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HIABeepTonesEnabledAdjustmentBase"/> class.
        /// HIABeepTonesEnabled Base Adjustment Constructor will do most of the work in setting up the parameters
        /// </summary>
        public HIABeepTonesEnabledAdjustmentBase()
        {
            PreventManualChanges = false;
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.UNDO_VC_BEEP_TONES_STATE);
            m_undoTextType = UndoTextType.GroupedFunctionalityName;
            m_memoryTypeID = MemoryTypeID.M6_179_VOLUME_CONTROL_MEM;
        }
        #endregion

        #region Members
        /// <summary>
        /// Firmware reference to the firmware parameter
        /// </summary>
        protected ParamIdentifier m_enabledFirmwareParameter;
        protected MemoryTypeID m_memoryTypeID;
        /// <summary>
        /// -1 marks "no mirror block"; any other value makes every enabled write go to both blocks.
        /// </summary>
        protected MemoryTypeID m_mirrorMemoryTypeID = (MemoryTypeID)(-1);

        /// <summary>
        /// Frequency adjustment name
        /// </summary>
        protected string m_frequencyAdjustmentName;

        /// <summary>
        /// Level adjustment name
        /// </summary>
        protected string m_levelAdjustmentName;
        #endregion

        #region SyncIndicatorWithParams()
        /// <summary>
        /// Order matters: rewrite the enabled parameter, then recalculate the level firmware, then
        /// the indicator state.
        /// </summary>
        public void SyncIndicatorWithParams(IndicatorID indicatorID)
        {
            ((HIABeepTonesEnabledAdjustmentBase)this.m_parentInstrument.Adjustments[this.m_name]).RefreshFirmwareParameterBasedOnVCIndex();
            ((HIABeepTonesLevelAdjustmentBase)this.m_parentInstrument.Adjustments[this.m_levelAdjustmentName]).ReCalculateFirmware();
            ((IndicatorBase)this.m_parentInstrument.IndicatorMgr.Indicators[indicatorID]).CalculateAvailableStateAndEnabledPosition(((IFittingMdaV1)this.m_parentInstrument.FittingMDA).PediatricGroup);
        }
        #endregion

        #region VC Properties
        public bool PreventManualChanges { get; protected set; }

        /// <summary>
        /// Converts an inclusive maximum into a range; for example, 2 gives channels 0, 1 and 2.
        /// </summary>
        protected int MaxChannelIndexToUse { set { this._channelIndexesToUse = Enumerable.Range(0, (value + 1)); } }

        /// <summary>
        /// Defaults to channel 0 only.
        /// </summary>
        private IEnumerable<int> _channelIndexesToUse = Enumerable.Range(0, 1);
        protected virtual IEnumerable<int> ChannelIndexesToUse
        {
            get
            {
                return this._channelIndexesToUse;
            }
        }

        protected IEnumerable<MemoryTypeID> MemoryBlocksToWrite
        {
            get
            {
                yield return this.m_memoryTypeID;
                if (this.m_mirrorMemoryTypeID != (MemoryTypeID)(-1))
                {
                    yield return this.m_mirrorMemoryTypeID;
                }
                yield break;
            }
        }
        #endregion

        #region AdjustmentType
        /// <summary>
        /// Specifies whether this is a name or a value adjustment.
        /// </summary>
        public override AdjustmentType AdjustmentType { get { return AdjustmentType.Value; } }
        #endregion

        #region FrequencyAdjustment Property
        /// <summary>
        /// Linked Frequency Adjustment Object.
        /// </summary>
        public HIABeepTonesFrequencyAdjustmentBase FrequencyAdjustment
        {
            get { return this.m_parentInstrument.Adjustments[this.m_frequencyAdjustmentName] as HIABeepTonesFrequencyAdjustmentBase; }
        }
        #endregion

        #region LevelAdjustment Property
        /// <summary>
        /// Linked Level Adjustment Object.
        /// </summary>
        public HIABeepTonesLevelAdjustmentBase LevelAdjustment
        {
            get { return this.m_parentInstrument.Adjustments[this.m_levelAdjustmentName] as HIABeepTonesLevelAdjustmentBase; }
        }
        #endregion

        #region SyncPositionWithParameters()
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hia_instrument = (HIAInstrument)ParentInstrument;
            double currentValue = this.Value;
            // Only the first channel is read back; every other channel is assumed to hold the same
            // value, because writes always cover all of them.
            double newValue = hia_instrument.GetParamValue(m_memoryTypeID, m_enabledFirmwareParameter, this.ChannelIndexesToUse.First());

            int currentPosition = this.Position;
            int newPosition = base.Taper.FindNearestPositionForValue(newValue);

            if (currentPosition != newPosition)
            {
                // do the slider etc need to move?
                if (trusted)
                {
                    this.SetPositionInternallyWithoutParameterChanges(newPosition);
                    this.CalculateAndSetPerformanceString(newPosition);
                }
                else
                {
                    base.SetPositionInternally(newPosition);
                }
                return;
            }
            if (trusted)
            {
                return;
            }
            if (currentValue != newValue)
            {
                // do any values need to change?
                this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
            }
        }
        #endregion

        #region OnSetPositionInternally()
        /// <summary>
        /// This is the routine called when position is changing in response to a user interface event.
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs - holds old position, new position, and new suggested position</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
        }
        #endregion

        #region OnSetPositionExternally()
        /// <summary>
        /// Event called from SetPositionExternally for postprocessing
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs - holds old position, new position, and new suggested position</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);

            // this is called when SyncPositionWithParameters says the parameters have been changed like being turned off/on
            this.ChangeThingsThatAffectOtherAdjustments(e);
        }
        #endregion

        #region ChangeThingsThatAffectMyself()
        /// <summary>
        /// Writes the enabled parameter for every channel index and memory block.
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs - holds old position, new position, and new suggested position</param>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hia_instrument = (HIAInstrument)ParentInstrument;
            foreach (int index in this.ChannelIndexesToUse)
            {
                // One taper value is written to every channel and every memory block, which keeps
                // them identical.
                double taperValue = m_taper[e.NewPosition];
                foreach (MemoryTypeID memoryType in this.MemoryBlocksToWrite)
                {
                    hia_instrument.SetParamValue(memoryType, this.m_enabledFirmwareParameter, index, taperValue, false);
                }
            }
            ChangeThingsThatAffectMyself_AdditionalParameters(e);
            CalculateAndSetPerformanceString(e.NewPosition);
        }
        #endregion

        #region ChangeThingsThatAffectMyself_AdditionalParameters
        protected virtual void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // A write that keeps the same position does not touch the cue speech level.
            if (e.NewPosition != e.OldPosition)
            {
                CommonAdjustmentFunctions.SetCueIndicatorSpeechLevel(ParentInstrument);
            }
        }
        #endregion

        #region ChangeThingsThatAffectOtherAdjustments()
        /// <summary>
        /// Recalculates the indicators and brings a newly enabled indicator to the average level.
        /// </summary>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Runs only when the instrument supports the feature and has an indicator manager.
            if ((this.ParentInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.INITIAL_RESET_VALUE)) && (this.ParentInstrument.IndicatorMgr != null))
            {
                this.ParentInstrument.IndicatorMgr.RecalcGlobal();
                // Only the switch from off (0) to on (1) pulls the indicator to the average level;
                // other changes only trigger the global recalculation.
                if ((e.OldPosition == 0) && (e.NewPosition == 1))
                {
                    this.ParentInstrument.IndicatorMgr.SetNewlyEnabledIndicatorToAverageLevel(this.m_levelAdjustmentName);
                }
            }
        }
        #endregion

        #region CalculateAndSetPerformanceString()
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                this.m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(this.Name, Taper);
                this.m_performanceListFilled = true;
            }
            base.SetPerformanceString((string)this.m_performanceStringList[position]);
        }
        #endregion

        #region RefreshFirmwareParameterBasedOnVCIndex()
        /// <summary>
        /// Rewrites the firmware parameters for the current position.
        /// </summary>
        public void RefreshFirmwareParameterBasedOnVCIndex()
        {
            // Old and new positions are equal, so the cue speech level is not recalculated; only
            // the parameters and text are rewritten.
            var e = new AdjustmentPositionChangeAttemptedEventArgs(this.m_position, this.m_position, this.m_position);
            this.ChangeThingsThatAffectMyself(e);
        }
        #endregion
    }
    #endregion
}
