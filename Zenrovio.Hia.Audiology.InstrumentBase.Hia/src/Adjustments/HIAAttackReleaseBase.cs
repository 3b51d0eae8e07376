/*
 * Maps one slider position onto two groups of firmware parameters, attack and release, and gives
 * each group its own taper. A sync reads the first release parameter back from the instrument,
 * turns it into a position, and then either moves the slider or rewrites parameters. Position
 * changes from either side run through one routine. It writes every attack parameter from the
 * attack taper and every release parameter from the inherited taper, then refreshes the displayed
 * text. Subclasses must fill both parameter arrays, the memory type and both tapers before any
 * position change runs.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Firmware.Specification;
using Zenrovio.Hia.Engineering.Firmware.Data;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAAttackReleaseBase : HIAInstrumentAdjustmentBase
    {
        #region Members
        
        // These member(s) are used for storing values that make this object work properly
        protected ParamIdentifier[] m_attackParameters;                //attackConstant
        /// <summary>
        /// Taper for the attack parameters only; release parameters use the inherited m_taper, so
        /// both must hold an entry for every position the slider can reach.
        /// </summary>
        protected Taper m_AttackTaper;
        /// <summary>
        /// When this is the volume-control memory, writes go to that block alone; any other value
        /// makes every write fan out to all memories of the parent instrument.
        /// </summary>
        protected MemoryTypeID m_memoryType;
        protected ParamIdentifier[] m_releaseParameters;               //releaseConstant
        /// <summary>
        /// A value of -1 or below selects the parameter calls that take no channel argument; zero
        /// or more addresses that channel in every read and write.
        /// </summary>
        protected int channelIndex = -1;

        #endregion

        #region properties

        public int ChannelIndex
        {
            get => channelIndex;
            set => channelIndex = value;
        }

        /// <summary>
        /// Specifies whether this is a name or a value adjustment.
        /// </summary>
        public override AdjustmentType AdjustmentType => AdjustmentType.Value;

        #endregion

        #region SyncPositionWithParameters()
        /// <summary>
        /// Only m_releaseParameters[0] is read back, so the attack parameters are taken to follow
        /// the same position; trusted syncs only move the slider, while untrusted ones can also
        /// push values back to the instrument.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hia_instrument = (HIAInstrument)this.ParentInstrument;
            double current_indexValue = this.Value;
            double new_indexValue;
            if (channelIndex <= -1)
            {
                new_indexValue = hia_instrument.GetParamValue(m_memoryType, m_releaseParameters[0]);
            }
            else
            {
                new_indexValue = hia_instrument.GetParamValue(m_memoryType, m_releaseParameters[0], channelIndex);
            }
            int current_position = this.Position;
            // Example: with taper values 10, 20, 30 and a firmware value of 22, the position
            // chosen here is whichever one the taper maps 22 to, and that position's own taper
            // value can differ from 22.
            int new_position = base.Taper.FindNearestPositionForValue(new_indexValue);

            if (current_position != new_position)
            {
                // do the slider etc need to move?
                if (trusted)
                {
                    // Trusted data already sits in the instrument, so the position moves without
                    // writing parameters, and the performance string must be refreshed here by
                    // hand.
                    this.SetPositionInternallyWithoutParameterChanges(new_position);
                    this.CalculateAndSetPerformanceString(new_position);
                }
                else
                {
                    base.SetPositionInternally(new_position);
                }
                return;
            }
            // Same position and trusted data: nothing needs writing.
            if (trusted)
            {
                return;
            }
            // Same position but a different raw value, such as 22 against a taper value of 20,
            // rewrites all parameters at this position so the instrument again holds exact taper
            // values.
            if (current_indexValue != new_indexValue)
            {
                // do any values need to change?
                this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(current_position, new_position, new_position));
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
            // External changes perform the same parameter writes as internal ones.
            this.ChangeThingsThatAffectMyself(e);

            // this is called when SyncPositionWithParameters says the parameters have been changed like being turned off/on
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        #endregion

        #region ChangeThingsThatAffectMyself()
        /// <summary>
        /// Common functionality for when the position is being changed, regardless of source.
        /// In this case, we use whatever is in this manuever's taper.
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs - holds old position, new position, and new suggested position</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // The same position indexes both tapers, so an index past the end of either throws
            // partway through the writes.
            int newPosition = e.NewPosition;

            HIAInstrument hia_instrument = (HIAInstrument)this.ParentInstrument;

            foreach (ParamIdentifier pi in m_attackParameters)
            {
                if (m_memoryType == MemoryTypeID.M6_179_VOLUME_CONTROL_MEM)
                {
                    if (channelIndex <= -1)
                    {
                        hia_instrument.SetParamValue(m_memoryType, pi, m_AttackTaper[newPosition]);
                    }
                    else
                    {
                        hia_instrument.SetParamValue(m_memoryType, pi, channelIndex, m_AttackTaper[newPosition], false);
                    }
                }
                else
                {
                    // Each memory's index is converted to its firmware memory type, so every
                    // memory receives the same attack value.
                    foreach (IMemory mem in ParentInstrument.Memories)
                    {
                        MemoryTypeID memTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex);

                        if (channelIndex <= -1)
                        {
                            hia_instrument.SetParamValue(memTypeID, pi, m_AttackTaper[newPosition]);
                        }
                        else
                        {
                            hia_instrument.SetParamValue(memTypeID, pi, channelIndex, m_AttackTaper[newPosition], false);
                        }
                    }
                }
            }

            // Release values come from m_taper and are written after all attack parameters, with
            // the same memory and channel choice as above.
            foreach (ParamIdentifier pi in m_releaseParameters)
            {
                if (m_memoryType == MemoryTypeID.M6_179_VOLUME_CONTROL_MEM)
                {
                    if (channelIndex <= -1)
                    {
                        hia_instrument.SetParamValue(m_memoryType, pi, m_taper[newPosition]);
                    }
                    else
                    {
                        hia_instrument.SetParamValue(m_memoryType, pi, channelIndex, m_taper[newPosition], false);
                    }
                }
                else
                {
                    foreach (IMemory mem in ParentInstrument.Memories)
                    {
                        MemoryTypeID memTypeID = CommonAdjustmentFunctions.GetFirmwareMemory(mem.MemoryIndex);

                        if (channelIndex <= -1)
                        {
                            hia_instrument.SetParamValue(memTypeID, pi, m_taper[newPosition]);
                        }
                        else
                        {
                            hia_instrument.SetParamValue(memTypeID, pi, channelIndex, m_taper[newPosition], false);
                        }
                    }
                }
            }

            // Reached only after every write has returned, so the text never updates for a write
            // loop that threw.
            this.CalculateAndSetPerformanceString(newPosition);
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
}
