using System.Linq;
using System.Text;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// Discrete adjustment that writes one compression threshold value from its taper to every DSP
    /// channel of the memory.
    /// </summary>
    public class HIAExpansionAdjustment : HIAMemoryAdjustmentBase
    {
        #region Constructors
        public HIAExpansionAdjustment()
        {
            m_name = "Expansion";
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.Expansion_Undo);
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.ExpansionAdjustment_ToolTip);
        }
        #endregion  // Constructors

        #region IAdjustment Members

        /// <summary>
        /// Get the AdjustmentType for this object.
        /// </summary>
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Discrete; }
        }
        #endregion

        #region Base member override methods for member Variables

        /// <summary>
        /// Called when the Adjustment's Parent has been set.
        /// </summary>
        protected override void OnParentSet()
        {
            // OTE and RIC shells use their own tapers, looked up as the name with "OTE" or "RIC"
            // appended; other shells use the plain name.
            if (ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.OTE)
            {
                m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(string.Concat(m_name, "OTE"));
            }
            else if (ParentMemory.ParentInstrument.Definition.AudiologyInstrumentConfig.ShellCode == ShellCode.RIC)
            {
                m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(string.Concat(m_name, "RIC"));
            }
            else
            {
                m_taper = ((HIAInstrument)m_parentInstrument).TaperLookup.GetAdjustmentTaper(m_name);
            }
        }

        /// <summary>
        /// Called when the adjustment is told to synchronize itself with the parameters it is supposed to control.
        /// </summary>
        /// <param name="trusted">If <c>true</c> then the adjustment should set it's position in a trusted manner (i.e. a <see cref="MemoryEnvironmentTrustedPositionChangeEventHandler"/>).<br/>
        /// If <c>false</c> then the adjustment should set it's position in an untrusted manner (i.e. a <see cref="MemoryEnvironmentPositionChangeEventHandler"/>).</param>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            int newPosition = 0;
            double existingParamValue = Value;

            // One vote slot per taper position; each DSP channel votes for the position nearest
            // its current threshold, so channels with differing thresholds still resolve to a
            // single position.
            int[] votesForPositions = new int[Taper.Count];
            // loop once for each channel
            foreach (HIAChannel channel in ParentMemory.Channels)
            {
                // loop once for each DSP channel
                for (int dspIndex = 0; dspIndex < channel.DSPChannels.Length; dspIndex++)
                {
                    double value = hiaInstrument.GetParamValue(memory, ParamIdentifier.CompressThreshold, channel.DSPChannels[dspIndex].ChannelIndex);
                    // The nearest position is used because stored thresholds need not match a
                    // taper value exactly.
                    int vote = Taper.FindNearestPositionForValue(value);
                    votesForPositions[vote]++;
                }
            }
            // get the most voted-for position

            newPosition = CommonAdjustmentFunctions.VoteOnPosition(votesForPositions);

            // since we look for the nearest position of the values we might "find" another position
            // therefore, did I go looking and get a different value for myself?
            double parameterValue = Taper[newPosition];
            int existingPosition = Position;

            // Same position but a different stored value means the parameters drifted from the
            // taper; an untrusted sync rewrites them through the internal set path.
            if (existingPosition == newPosition)
            {
                if (!trusted)
                {
                    if (existingParamValue != parameterValue)
                    {
                        // fire and event telling the world you need to be
                        // adjusted at the clinician's next convenience
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(existingPosition, newPosition, newPosition));
                    }
                }
            }
            else
            {
                // if it's trusted, then calling SetPositionInternally will cause
                // the parameter to be written and in actuality the parameter is
                // where we started for is - so we want to set the value in this object
                // without changing the parameter.
                // if it's not trusted, then call SetPositionInternally and that will set
                // the fact that the position is different than we expetected.
                if (trusted)
                {
                    // A trusted sync takes the instrument's values as correct, so only this
                    // object's position is moved and no parameter is written back.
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
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        #endregion
        #region Private Members

        /// <summary>
        /// Change things that affect myself.
        /// </summary>
        /// <param name="e">The e.</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            IAudiologyInstrument instrument = ParentMemory.ParentInstrument;
            // In test mode the instrument parameters are left as they are and the performance
            // string is not refreshed.
            if (((IFittingMdaV1)instrument.FittingMDA).AidInTestMode)
            {
                return;
            }
            HIAInstrument hiaInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID memory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);

            // loop once for each channel
            foreach (HIAChannel channel in ParentMemory.Channels)
            {
                // loop once for each DSP channel
                for (int dspIndex = 0; dspIndex < channel.DSPChannels.Length; dspIndex++)
                {
                    // "set" the channel measurement value for the new position.
                    hiaInstrument.SetParamValue(memory, ParamIdentifier.CompressThreshold, channel.DSPChannels[dspIndex].ChannelIndex, Taper[e.NewPosition], false);
                }
            }

            CalculateAndSetPerformanceString(e.NewPosition);

            // Environment flags are updated after the thresholds are written so they reflect the
            // new values.
            CommonAdjustmentFunctions.SetCommonEnvironmentFlags(hiaInstrument, ParentMemory.MemoryIndex);
        }

        /// <summary>
        /// Change things that affect other adjustments.
        /// </summary>
        /// <param name="e">The e.</param>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        /// <summary>
        /// Virtual so derived adjustments can build the performance string differently; position
        /// must be a valid taper index.
        /// </summary>
        protected virtual void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ((HIAInstrument)m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
        #endregion  // Private Members        
        
        /// <summary>
        /// ExpansionMode enum
        /// </summary>
        protected enum ExpansionMode
        {
            Off = 0,
            Low = 1,
            High = 2
        }
    }
}
