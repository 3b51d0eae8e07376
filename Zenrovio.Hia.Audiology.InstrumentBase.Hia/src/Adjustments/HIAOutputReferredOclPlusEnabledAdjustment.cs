/*
 * Switches output-referred OCL+ for each memory by writing the same taper value to that memory's
 * firmware block. Syncing reads the flag from every memory, averages the values and snaps the
 * average to the nearest taper position. If memories disagree, an untrusted sync rewrites them all
 * to one value. A position set from outside that moves from 0 to 1 also sets the MaxOutput
 * adjustment to maximum on each channel of every enabled memory.
 */
using System.Linq;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// This adjustment is used for turning OCL+ to be output referenced in each memory. 
    /// </summary>
    public class HIAOutputReferredOclPlusEnabledAdjustment : HIAInstrumentAdjustmentBase
    {
        #region Constructors
        /// <summary>
        /// The same parameter identifier is used for both reading in sync and writing on change.
        /// </summary>
        ParamIdentifier _oroclPlusEnabledParam = ParamIdentifier.FwOrca_4vOutputReferredOclPlusEnabled;

        public HIAOutputReferredOclPlusEnabledAdjustment()
        {
            this.m_name = "OutputReferredOCLPlusEnabled";
            this.m_ToolTipTextBase = "Add a boost to MPO";
            this.m_undoText = "MPO Boost";
            this.m_undoTextType = Audiology.Instrument.UndoTextType.NoArticle;
        }

        protected override void OnParentSet()
        {
            this.m_taper = ((HIAInstrument)(this.m_parentInstrument)).TaperLookup.GetAdjustmentTaper(this.m_name);
        }

        #endregion

        #region Properties

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Processing; }
        }

        #endregion

        #region Sync

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstr = (HIAInstrument)this.ParentInstrument;
            double oldValue = this.Value;

            // Get system value and determine adjustment position
            IList<double> enabledValues = new List<double>();
            foreach (IMemory memory in hiaInstr.GetAllMemories())
            {
                enabledValues.Add(hiaInstr.GetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory( memory.MemoryIndex), _oroclPlusEnabledParam));
            }

            // Average needs at least one memory; with none, LINQ's Average throws
            // InvalidOperationException.
            double sysVal = enabledValues.Average();

            int oldAdjustmentPosition = this.Position;
            // With taper values 0 and 1, three memories reading 1, 1 and 0 average about 0.67,
            // which snaps to position 1.
            int newAdjustmentPosition = this.Taper.FindNearestPositionForValue(sysVal);

            // Are the same?
            if (oldAdjustmentPosition == newAdjustmentPosition)
            {
                if (!trusted)
                {
                    // A mixed average such as 0.67 differs from Value, so an untrusted sync here
                    // rewrites every memory to the taper value and makes them uniform.
                    if (oldValue != sysVal)
                    {
                        // Trying to set to same position, but parameter value is wrong, so do what the trusted one would do
                        this.OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldAdjustmentPosition, newAdjustmentPosition, newAdjustmentPosition));
                    }
                }
            }
            // Are they different?
            else
            {
                // Clearly they're different, so just set and update filters
                if (trusted)
                {
                    this.SetPositionInternallyWithoutParameterChanges(newAdjustmentPosition);
                    this.CalculateAndSetPerformanceString(newAdjustmentPosition);
                }
                else
                {
                    this.SetPositionInternally(newAdjustmentPosition);
                }
            }

            // Runs on every path, including when nothing changed.
            this.CalculateAndSetPerformanceString(newAdjustmentPosition);
        }

        /// <summary>
        /// Fills the performance string list from the taper lookup on first use and keeps it
        /// afterwards.
        /// </summary>
        private void CalculateAndSetPerformanceString(int position)
        {
            if (!this.m_performanceListFilled)
            {
                this.m_performanceStringList = ((HIAInstrument)(this.m_parentInstrument)).TaperLookup.FillPerformanceStringList(base.Name, base.Taper);
                this.m_performanceListFilled = true;
            }
            this.SetPerformanceString(this.m_performanceStringList[position]);
        }
        #endregion 

        #region OnSetPosition

        protected override void OnSetPositionInternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
        }

        protected override void OnSetPositionExternally(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            this.ChangeThingsThatAffectMyself(e);
            this.ChangeThingsThatAffectOtherAdjustments(e);
        }
        #endregion 

        #region Helpers

        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument hiaInstr = (HIAInstrument)(this.ParentInstrument);

            foreach (IMemory memory in hiaInstr.GetAllMemories())
            {
                // Every memory receives the same value, so after any position change all memories
                // agree.
                hiaInstr.SetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex), _oroclPlusEnabledParam, this.m_taper[e.NewPosition]);
            }
            this.CalculateAndSetPerformanceString(e.NewPosition);
        }


        /// <summary>
        /// Changes the MPO values on the instrument
        /// </summary>
        /// <param name="e"></param>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            // Only a move from 0 to 1 pushes MaxOutput to maximum; turning off or any other move
            // leaves it alone.
            if (e.OldPosition == 0 && e.NewPosition == 1)
            {
                foreach (IMemory memory in this.ParentInstrument.GetAllMemories().Where(m => m.Enabled))
                {
                    foreach (IChannel channel in memory.Channels)
                    {
                        IMinMaxMeasurableAdjustment adjustment = channel.Adjustments["MaxOutput"] as IMinMaxMeasurableAdjustment;
                        // Channels without a MaxOutput adjustment of this type are skipped by the
                        // null-conditional call.
                        adjustment?.SetToMax();
                    }
                }
            }
        }
        #endregion
    }
}
