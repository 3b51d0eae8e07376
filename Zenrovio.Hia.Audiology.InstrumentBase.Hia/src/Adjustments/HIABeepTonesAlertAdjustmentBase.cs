/*
 * Drives a beep-tone alert setting held in one firmware parameter, by default in the
 * volume-control memory. A sync reads that parameter without a channel and maps it onto a
 * position; trusted syncs just move the slider, while untrusted ones can write values back. A
 * position change writes the taper value to channels 0 through m_maxChannelIndexToUse and then
 * runs the subclass hook for extra parameters. After that it resets the cue speech level if the
 * position actually moved, and refreshes the text. The virtual methods let subclasses change what
 * is written.
 */
using System;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;
using log4net;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using InspireStringEnums;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    #region HIABeepTonesAlertAdjustmentBase
    /// <summary>
    /// Common functionality for Beep Tones Frequency or Level adjustments
    /// </summary>
    public class HIABeepTonesAlertAdjustmentBase : HIAInstrumentAdjustmentBase
    {
        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HIABeepTonesAlertAdjustmentBase"/> class.
        /// HIABeepTonesAlert Base Adjustment Constructor will do most of the work in setting up the parameters
        /// </summary>
        public HIABeepTonesAlertAdjustmentBase()
        {
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.UNDO_BEEP_TONES_ALERT_STATE);
            m_undoTextType = UndoTextType.GroupedFunctionalityName;
            m_memoryTypeID = MemoryTypeID.M6_179_VOLUME_CONTROL_MEM;
        }
        #endregion

        #region Members
        // indicator parameter set up
        protected ParamIdentifier m_alertFirmwareParameter;
        /// <summary>
        /// Inclusive upper bound of the channel write loop; the default of zero writes channel 0
        /// only, while 2 writes channels 0, 1 and 2.
        /// </summary>
        protected int m_maxChannelIndexToUse;
        /// <summary>
        /// Used both for the read during sync and for the per-channel writes, so a subclass that
        /// changes it moves both.
        /// </summary>
        protected MemoryTypeID m_memoryTypeID;
        #endregion

        #region AdjustmentType
        /// <summary>
        /// Returns variable type.
        /// </summary>
        public override AdjustmentType AdjustmentType { get { return AdjustmentType.Value; } }
        #endregion

        #region SyncPositionWithParameters()
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hia_instrument = (HIAInstrument)ParentInstrument;
            double currentValue = this.Value;
            // Read without a channel argument while writes address each channel, so the slider
            // follows whatever this call returns.
            double newValue = hia_instrument.GetParamValue(m_memoryTypeID, m_alertFirmwareParameter);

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
            // Same position but a different raw value: rewrite at this position so the parameter
            // matches its taper value again.
            if (currentValue != newValue)
            {
                // do any values need to change?
                this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(currentPosition, newPosition, newPosition));
            }
        }
        #endregion

        #region OnSetPositionInternally()
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
        }
        #endregion

        #region OnSetPositionExternally()
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // External changes perform the same writes as internal ones.
            this.ChangeThingsThatAffectMyself(e);

            // parameter change was determined by a download or something
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        #endregion

        #region ChangeThingsThatAffectMyself()
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            if (DateTime.Now < new DateTime(2009, 12, 12))
            {
                // position 0 is Enabled... not available yet at this time 
                e.NewPosition = 1;
            }
            else
            {
                // Every channel gets the same taper value through the overridable
                // SetAlertParameterPosition.
                for (int i = 0; i <= m_maxChannelIndexToUse; i++)
                {
                    SetAlertParameterPosition(i, e.NewPosition);
                }
            }

            // Runs on both branches above, after any alert writes and before the cue level update.
            ChangeThingsThatAffectMyself_AdditionalParameters(e);

            // Skipped when old and new positions match, as when a sync rewrites values at an
            // unchanged position.
            if (e.NewPosition != e.OldPosition)
            {
                SetCueLevel();
            }

            CalculateAndSetPerformanceString(e.NewPosition);
        }
        #endregion

        #region SetCueLevel()
        protected virtual void SetCueLevel()
        {
            CommonAdjustmentFunctions.SetCueIndicatorSpeechLevel(ParentInstrument);
        }
        #endregion

        #region SetAlertParameterPosition()
        protected virtual void SetAlertParameterPosition(int index, int position)
        {
            HIAInstrument hia_instrument = (HIAInstrument)ParentInstrument;
            // m_taper[position] throws if the position lies beyond the taper.
            hia_instrument.SetParamValue(m_memoryTypeID, m_alertFirmwareParameter, index, m_taper[position], false);
        }
        #endregion

        #region ChangeThingsThatAffectMyself_AdditionalParameters()
        protected virtual void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // child classes like frequency and level need to this
        }
        #endregion

        #region ChangeThingsThatAffectOtherAdjustments()
        private static void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }
        #endregion

        #region CalculateAndSetPerformanceString()
        /// <summary>
        /// The text list is built once from the adjustment name and taper and then cached; position
        /// must be a valid index into it.
        /// </summary>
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
    }
    #endregion
}
