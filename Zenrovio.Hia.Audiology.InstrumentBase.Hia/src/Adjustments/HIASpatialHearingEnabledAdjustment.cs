using System;
using System.Linq;
using System.Text;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// This class represents the HIA specific Spatial Hearing enabled Adjustment that drives parameters. 
    /// </summary>
    public class HIASpatialHearingEnabledAdjustment : HIAMemoryAdjustmentBase
    {
        #region constructors
        /// <summary>
        /// Constructor for the HIA implementation of the Spatial Hearing Enabled adjustment.
        /// </summary>
        public HIASpatialHearingEnabledAdjustment()
            : base()
        {
            m_name = "SpatialHearingEnabled";

            m_ToolTipTextBase = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.ToolTip_SpatialHearingEnable);
            m_undoText = AudiologyTranslator.GetString(InspireStringEnums.AudiologyStringKeys.Undo_SpatialHearingEnable);
        }

        #endregion

        #region properties 
        /// <summary>
        /// Called after this adjustment has been added to an instrument
        /// </summary>
        protected override void OnParentSet()
        {
            m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
        }

        /// <summary>
        /// Called as a result of a controller setting the position internally
        /// calls change things that affect myself
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// This is called as a result of the UI or external source setting the position 
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// Virtual function to be overridden by classes deriving from HIAAdjustmentBase.
        /// </summary>
        /// <param name="trusted">if the parameters are trusted.</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument instrument = (HIAInstrument)m_parentInstrument;
            double oldValue = Value;
            int oldPosition = Position;
            int newPosition;
            double newValue;

            // When spatial hearing is unsupported the stored parameter is ignored and the position
            // is forced to 0 with the control disabled.
            if (CommonAdjustmentFunctions.Tesla.DoesCurrentInstrumentStateSupportSpatialHearing(m_parentInstrument, ParentMemory.MemoryIndex) == true)
            {
                MemoryTypeID memoryID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
                double shaEnabled = instrument.GetParamValue(memoryID, ParamIdentifier.SpatialHearingEnable);
                // Any parameter value other than exactly 1 counts as off.
                newPosition = shaEnabled == 1 ? 1 : 0;
                SetEnabled(true);
            }
            else
            {  // turn off the feature if not supported
                newPosition = 0; // SH off
                SetEnabled(false);
            }

            // read taper value for newPosition
            newValue = Taper[newPosition];

            // Trusted parameters only move the position; untrusted ones are rewritten from the
            // taper.
            if (oldPosition != newPosition)
            {
                //re-sync UI 
                if (trusted)
                {
                    SetPositionInternallyWithoutParameterChanges(newPosition);
                }
                else
                {
                    SetPositionInternally(newPosition);
                }
            }
            else
            {
                if (trusted == false)
                {
                    // The taper value for the position differs from the current value, so the
                    // parameter is rewritten even though the position is unchanged.
                    if (oldValue != newValue)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPosition, newPosition, newPosition));
                    }
                }
            }
            CalculateAndSetPerformanceString(newPosition);
        }

        /// <summary>
        /// Adjustment type specifies if this is an assistance or controller adjustment
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Assistance; }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// All effects that have been split off into another function to be called when the position is set
        /// externally.
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = ((HIAInstrument)ParentMemory.ParentInstrument);
            MemoryTypeID memoryTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // Position is forced to 0 in both the field and the args so the stored position and
            // the written parameter agree on off.
            if (CommonAdjustmentFunctions.Tesla.DoesCurrentInstrumentStateSupportSpatialHearing(m_parentInstrument, ParentMemory.MemoryIndex) == false)
            {   // force off if not supported
                m_position = 0;
                e.NewPosition = 0;
            }

            double paramValue = Taper[e.NewPosition];
            instrument.SetParamValue(memoryTypeID, ParamIdentifier.SpatialHearingEnable, paramValue);

            CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes to other adjustments that this adjustment needs to perform are handled using this 
        /// function.
        /// </summary>
        /// <param name="e">event args particular to a position change attempt</param>
        private void ChangeThingsThatAffectOtherAdjustments(
            AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Thresholds, fine tuning gain and the model notice run only on a real position
            // change, so setting the same position twice does not shift gain twice.
            if (m_position != e.OldPosition)
            {
                ParentMemory.UpdateThresholds(ParentMemory.MemoryEnvironment);
                UpdateGainSettingsInSHATargetRegion(m_position == 1);
                m_parentInstrument.Model.OnSpatialHearingChanged(ParentMemory.MemoryIndex);
            }

            // Frequency Translation is turned off whenever SH is set on, even when the position
            // did not change.
            IMemoryAdjustment frequencyTranslationAdj = ParentMemory?.Adjustments["FrequencyTranslationEnabled"];
            // turn off Frequency Translation when SH is enabled
            if (e.NewPosition == 1 && frequencyTranslationAdj != null)
            {
                ((IPositionAdjustment)frequencyTranslationAdj).Position = 0;
            }
        }

        /// <summary>
        /// Adjust the gain for the SH target.
        /// </summary>
        /// <param name="shaOn">True to boost gain by 1 dB per 2 dB of SHA gain, otherwise cut gain by 1 dB per 2 db of SHA gain.</param>
        public void UpdateGainSettingsInSHATargetRegion(bool shaOn)
        {
            Curve offsetCurve = new CurveData().GetSpatialHearingOffsets(m_parentInstrument.Model.GetAudiologyMetadata(), m_parentInstrument.Model.FrequencySetProvider.CurveFrequencies);
            // Only bands shown between 4000 and 7000 Hz, both ends included, are corrected.
            var bandsInSHRange = ParentMemory.Bands.Where(b => b.DisplayFrequency >= 4000 && b.DisplayFrequency <= 7000);

            foreach (var band in bandsInSHRange)
            {
                // Integer division after rounding truncates toward zero; an offset of 5 dB rounds
                // to 5, then 5 / 2 = 2 steps.
                int offset = (int)Math.Round(offsetCurve.InterpolateToFrequency(band.DisplayFrequency)) / 2;

                if (shaOn)
                {
                    // Turning SHA on lowers fine tuning by the half offset and turning it off
                    // raises it by the same amount, so an on then off pair cancels out.
                    offset *= -1;
                }
                var fineTuningAdj = band.FineTuningAdjustment;
                fineTuningAdj.Position = fineTuningAdj.Position + offset;
            }
        }

        /// <summary>
        /// Determine the SH enabled state and position.
        /// </summary>
        /// <param name="memoryEnvironment">The memory environment to be set for the system.</param>
        public void DetermineEnabledStateAndPosition(MemoryEnvironment memoryEnvironment)
        {
            // This check uses the given environment, not the current memory state, so it can be
            // run before the environment is applied.
            if (CommonAdjustmentFunctions.Tesla.DoesCurrentInstrumentStateSupportSpatialHearing(m_parentInstrument, memoryEnvironment) == false)
            {
                // turn off the feature if not supported
                SetPositionInternally(0); // SH off
                SetEnabled(false);
            }
            else
            {
                SetEnabled(true);
            }

            m_parentInstrument.Model.OnSpatialHearingEnabledChanged(ParentMemory.MemoryIndex);
        }

        /// <summary>
        /// This method calculates a string to display in the performance
        /// box when the adjustment is set to a given position.
        /// </summary>
        /// <param name="position">Position of adjustment.</param>
        protected void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.
                    FillPerformanceStringList(this.Name, this.Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

        #endregion
    }
}
