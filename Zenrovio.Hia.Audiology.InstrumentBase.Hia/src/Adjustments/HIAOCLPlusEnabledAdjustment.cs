/*
 * Turns the wideband OCL+ flag on or off by mapping its position through the taper to
 * FwWidebandOclPlusEnabled in the FileAdj block, and syncing reads that flag back into a position.
 * Every position change also rewrites the per-band accumulated OCL offsets as baseline minus the
 * applied OCL+ offset. This happens only when baselines have been supplied through
 * SetMaxVoiceOclValues and the instrument defines the offset parameter. Only external changes go
 * on to refresh the MaxOutput adjustment on each channel of each memory and push the enabled
 * memories to maximum.
 */
using log4net;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Hia.Engineering.Instrument.Model.Common;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    /// <summary>
    /// This adjustment is used for turning OCL+ on / off. It does not represent the OCL+ amplitude.
    /// However, turning it off and on, or changing the amplitude will cause various effects on OCL.
    /// </summary>
    public class HIAOCLPlusEnabledAdjustment : HIAInstrumentAdjustmentBase
    {
        /// <summary>
        /// Per-band baselines that stay null until SetMaxVoiceOclValues is called. Entries are read
        /// up to MaxProductDSPBands, so the array needs at least that many.
        /// </summary>
        private double[] _voiceOCLBaselineValues;

        #region Constructors

        public HIAOCLPlusEnabledAdjustment()
        {
            this.m_name = "WidebandOCLPlusEnabled";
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

        /// <summary>
        /// Snaps the FileAdj flag to the nearest taper position, for example 1 with a taper of {0,
        /// 1} gives position 1. An untrusted sync at an unchanged position rewrites parameters only
        /// when Value disagrees with the flag. A trusted sync that changes position moves only the
        /// position, and an untrusted one goes through SetPositionInternally.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument hiaInstr = (HIAInstrument)this.ParentInstrument;
            double oldValue = this.Value;

            // Get system value and determine adjustment position
            double sysVal = hiaInstr.GetParamValue(MemoryTypeID.FileAdj, ParamIdentifier.FwWidebandOclPlusEnabled);
            int oldAdjustmentPosition = this.Position;
            int newAdjustmentPosition = this.Taper.FindNearestPositionForValue(sysVal);

            // Are the same?
            if (oldAdjustmentPosition == newAdjustmentPosition)
            {
                if (!trusted)
                {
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

            // Runs on every path, including when neither the position nor the value changed.
            this.CalculateAndSetPerformanceString(newAdjustmentPosition);
        }

        /// <summary>
        /// Fills the performance string list from the taper lookup on first use and keeps it
        /// afterwards, indexing it by position.
        /// </summary>
        protected void CalculateAndSetPerformanceString(int position)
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

        /// <summary>
        /// Only external changes reach ChangeThingsThatAffectOtherAdjustments, so syncs and
        /// internal sets leave MaxOutput untouched.
        /// </summary>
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

            //Change the parameter value
            hiaInstr.SetParamValue(MemoryTypeID.FileAdj, ParamIdentifier.FwWidebandOclPlusEnabled, this.m_taper[e.NewPosition]);

            // Runs after the flag is written, so offset recalculation follows every flag write.
            this.ChangeThingsThatAffectMyself_AdditionalParameters(e);
            this.CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected virtual void ChangeThingsThatAffectMyself_AdditionalParameters(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument instrument = (HIAInstrument)ParentInstrument;
            // Skipped unless the offset parameter is defined at index 0 and baselines have been
            // stored.
            if ((instrument.GetParamDefinition(MemoryTypeID.Orca, ParamIdentifier.FwOrca_4vAccumulatedOclOffsets, 0)) != null
                && (_voiceOCLBaselineValues != null))
            {
                double appliedOCLOffset = instrument.EngineeringInstrument.GetAppliedOCLPlusOffset();
                for (int i = 0; i < instrument.Model.FrequencySetProvider.MaxProductDSPBands; i++)
                {
                    // Each band gets its baseline minus the applied offset; a baseline of -3 with
                    // an applied offset of 2 writes -5.
                    instrument.SetParamValue(MemoryTypeID.Orca, ParamIdentifier.FwOrca_4vAccumulatedOclOffsets, i, _voiceOCLBaselineValues[i] - appliedOCLOffset, false);
                }
            }
        }

        /// <summary>
        /// Changes the MPO values on the instrument
        /// </summary>
        /// <param name="e"></param>
        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            foreach (IMemory memory in this.ParentInstrument.GetAllMemories())
            {
                foreach (IChannel channel in memory.Channels)
                {
                    // Channels without a MaxOutput adjustment, or with one that is not an
                    // IMaxOutputAdjustment, are skipped.
                    IMaxOutputAdjustment adjustment = channel.Adjustments["MaxOutput"] as IMaxOutputAdjustment;
                    if (adjustment != null)
                    {
                        // Every memory's MaxOutput is refreshed, but only memories that are
                        // enabled are set to maximum.
                        adjustment.RefreshForOCLPlusChange();

                        if (memory.Enabled)
                        {
                            adjustment.SetToMax();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the caller's array as given; the values take effect on the next position change.
        /// </summary>
        public void SetMaxVoiceOclValues(double[] defaultVOIOCLValuesFromPC)
        {
            _voiceOCLBaselineValues = defaultVOIOCLValuesFromPC;
        }
        #endregion
    }
}
