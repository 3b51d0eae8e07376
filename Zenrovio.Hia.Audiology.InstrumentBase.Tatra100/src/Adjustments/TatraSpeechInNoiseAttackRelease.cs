/*
 * Writes attack and release values for a taper position into the instrument's firmware parameters.
 * Internal and external position changes both go through ChangeThingsThatAffectMyself. That method
 * takes each attack parameter's value from m_AttackTaper and each release parameter's value from
 * Taper at the new position. In PRIMARY memory it writes only that memory type; otherwise it
 * writes the same values into every memory of the parent instrument. It then refreshes the
 * performance string for the new position.
 */
using System.Diagnostics.CodeAnalysis;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Adjustments
{
    /// <summary>
    /// TatraRIC extension of the HIA Speech In Noise Attack Release.
    /// </summary>
    public class TatraSpeechInNoiseAttackRelease : HIAOtherSpeechAttackReleaseAdjustment
    {
        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="TatraSpeechInNoiseAttackRelease"/> class.
        /// </summary>
        [SuppressMessage("Microsoft.Naming", "CA2204:Literalsshouldbespelledcorrectly")]
        public TatraSpeechInNoiseAttackRelease() : base()
        {
            // A channelIndex of 0 routes every write through the per-channel SetParamValue
            // overload for channel 0. A value of -1 or lower would select the overload without a
            // channel argument instead.
            this.channelIndex = 0;
        }

        #region Overriden methods from HIA
        /// <summary>
        /// OnSetPositionInternally implementation
        /// </summary>
        /// <param name="e">AdjustmentPositionChangeAttemptedEventArgs</param>
        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
        }

        /// <summary>
        /// On set the position externally
        /// </summary>
        /// <param name="e">the event args</param>
        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Writes the parameters first, before the other-adjustment step.
            this.ChangeThingsThatAffectMyself(e);
            // This step is an empty static method, so an external move changes no other
            // adjustment.
            ChangeThingsThatAffectOtherAdjustments(e);
        }
        #endregion

        #region private methods
        /// <summary>
        /// Does the ATR modification.
        /// </summary>
        /// <param name="e">The event arguments for changing the position.</param>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstrument = (HIAInstrument)this.ParentInstrument;

            if (m_memoryType == MemoryTypeID.PRIMARY)
            {
                foreach (ParamIdentifier param in m_attackParameters)
                {
                    if (channelIndex <= -1)
                    {
                        // Attack values are indexed into m_AttackTaper and release values into
                        // Taper, so both tapers need an entry at e.NewPosition or the lookup
                        // fails.
                        hiaInstrument.SetParamValue(m_memoryType, param, this.m_AttackTaper[e.NewPosition]);
                    }
                    else
                    {
                        hiaInstrument.SetParamValue(m_memoryType, param, channelIndex, this.m_AttackTaper[e.NewPosition], false);
                    }
                }

                foreach (ParamIdentifier param in m_releaseParameters)
                {
                    if (channelIndex <= -1)
                    {
                        hiaInstrument.SetParamValue(m_memoryType, param, Taper[e.NewPosition]);
                    }
                    else
                    {
                        hiaInstrument.SetParamValue(m_memoryType, param, channelIndex, Taper[e.NewPosition], false);
                    }
                }
            }
            else
            {
                // Outside PRIMARY, m_memoryType is not used. Each memory's own index is mapped to
                // a firmware memory type, and every memory receives identical attack and release
                // settings.
                foreach (IMemory memory in base.ParentInstrument.Memories)
                {
                    MemoryTypeID memoryType = CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex);

                    foreach (ParamIdentifier param in m_attackParameters)
                    {
                        if (channelIndex <= -1)
                        {
                            hiaInstrument.SetParamValue(memoryType, param, this.m_AttackTaper[e.NewPosition]);
                        }
                        else
                        {
                            hiaInstrument.SetParamValue(memoryType, param, channelIndex, this.m_AttackTaper[e.NewPosition], false);
                        }
                    }

                    foreach (ParamIdentifier param in m_releaseParameters)
                    {
                        if (channelIndex <= -1)
                        {
                            hiaInstrument.SetParamValue(memoryType, param, Taper[e.NewPosition]);
                        }
                        else
                        {
                            hiaInstrument.SetParamValue(memoryType, param, channelIndex, Taper[e.NewPosition], false);
                        }
                    }
                }
            }

            // Runs after all parameter writes in either branch, so the performance string matches
            // the new position.
            this.CalculateAndSetPerformanceString(e.NewPosition);
        }

        /// <summary>
        /// Changes things that affect other adjustments.
        /// </summary>
        /// <param name="e">The event arguments for changing the position.</param>
        private static void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }
        #endregion
    }
}
