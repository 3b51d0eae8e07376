/*
 * Implements a per-memory, whole-number gain reduction adjustment driven by two firmware
 * parameters whose ids are held in m_firmwareFlagParameter and m_firmwareParameter. Position 0
 * means off and writes a flag of 0.0, while positions 1 to 4 write a flag of 1.0 and store that
 * position's taper value. Syncing reverses this: a zero flag gives position 0, and otherwise the
 * stored value is matched against the taper entries from index 1 up. After each write, the
 * memory's common environment flags are recomputed through CommonAdjustmentFunctions.
 */
using System.Collections.Generic;
using log4net;
using Zenrovio.Framework.Logging;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public class HIAGainReductionAdjustmentBase : HIAMemoryAdjustmentBase
    {
        protected List<string> participatingEnvAdaptationEnabledFlagAdjustments = new List<string>(3);
        protected List<string> participatingEnvDetectionEnabledFlagAdjustments = new List<string>(3);
        protected List<string> participatingEnvDetWindMachNoiseEnabledFlagAdjustments = new List<string>(3);
        /// <summary>
        /// Parameter ids that this class reads and writes in the parent memory; they are not
        /// assigned here, so they must hold the intended ids before any sync or position change.
        /// </summary>
        protected ParamIdentifier m_firmwareFlagParameter;
        protected ParamIdentifier m_firmwareParameter;


        public HIAGainReductionAdjustmentBase()
          : base()
        {
        }

        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.WholeNumber; }
        }

        /// <summary>
        /// Derives the position from firmware and reconciles it with the current one: trusted syncs
        /// never write parameters, while untrusted syncs rewrite them so they match the taper.
        /// </summary>
        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            HIAInstrument engineeringInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID currentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            int oldPos = Position;
            double oldVal = Value;

            int newPosition = 0;
            double currentValue = engineeringInstrument.GetParamValue(currentMemory, m_firmwareParameter, 0);
            double currentFlagValue = engineeringInstrument.GetParamValue(currentMemory, m_firmwareFlagParameter, 0);
            // A zero flag means off whatever value is stored.
            if (currentFlagValue == 0.0)
            {
                newPosition = 0;
            }
            else
            {
                // Builds a taper without entry 0 so the off position cannot be matched, then adds
                // 1 back. Example: taper {0, 5, 10, 15, 20} with a stored value of 11 gives the
                // sub-taper {5, 10, 15, 20}, nearest index 1, position 2.
                double[] taperArray = new double[Taper.Count - 1];
                for (int i = taperArray.Length - 1; i >= 0; --i)
                {
                    taperArray[i] = Taper[i + 1];
                }
                Taper thisTaper = new Taper(taperArray);
                newPosition = thisTaper.FindNearestPositionForValue(currentValue) + 1;
            }

            // At the same position, an untrusted sync still reapplies it when the adjustment's
            // Value differs from the firmware value, which rewrites both parameters from the
            // taper.
            if (oldPos == newPosition)
            {
                if (!trusted)
                {
                    if (oldVal != currentValue)
                    {
                        OnSetPositionInternally(new AdjustmentPositionChangeAttemptedEventArgs(oldPos, newPosition, newPosition));
                    }
                }
            }
            else
            {
                // When the position changed, a trusted sync takes the new position without
                // parameter writes and refreshes the performance string here, while an untrusted
                // one goes through SetPositionInternally.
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
            ChangeThingsThatAffectMyself(e);
            ChangeThingsThatAffectOtherAdjustments(e);
        }

        /// <summary>
        /// The tool tips depend on the taper's length, so the taper must already be available when
        /// the parent is set.
        /// </summary>
        protected override void OnParentSet()
        {
            LoadGainAdaptationToolTips();
        }

        /// <summary>
        /// Writes the flag first, then the taper value for the position, then recomputes the
        /// memory's common environment flags so those flags see both new values. Example: position
        /// 2 writes flag 1.0 and Taper[2], and position 0 writes flag 0.0 and Taper[0].
        /// </summary>
        private void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            HIAInstrument engineeringInstrument = (HIAInstrument)ParentMemory.ParentInstrument;
            MemoryTypeID currentMemory = CommonAdjustmentFunctions.GetFirmwareMemory(ParentMemory.MemoryIndex);
            double doGainRed = double.NaN;

            switch (e.NewPosition)
            {
                case 0: // Off
                    doGainRed = 0.0;
                    break;
                case 1:
                case 2:
                case 3:
                case 4:
                    doGainRed = 1.0;
                    break;
            }

            engineeringInstrument.SetParamValue(currentMemory, m_firmwareFlagParameter, 0, doGainRed);
            engineeringInstrument.SetParamValue(currentMemory, m_firmwareParameter, 0, Taper[e.NewPosition]);

            CalculateAndSetPerformanceString(e.NewPosition);
            CommonAdjustmentFunctions.SetCommonEnvironmentFlags(engineeringInstrument, ParentMemory.MemoryIndex);
        }

        private void SetEnvDetectionEnabledFlag(HIAInstrument engineeringInstrument, MemoryTypeID currentMemory)
        {
            bool overallEnabledState = false;

            foreach (string adjName in this.participatingEnvDetectionEnabledFlagAdjustments)
            {
                IAdjustment adj = ParentMemory.Adjustments[adjName];
                overallEnabledState |= ((IPositionAdjustment)adj).Position != 0;
            }
            engineeringInstrument.SetParamValue(currentMemory, ParamIdentifier.AdjImpMakeHDREnableFlag, 0, (overallEnabledState) ? 1.0 : 0.0);
        }

        private void SetEnvAdaptationEnabledFlag(HIAInstrument engineeringInstrument, MemoryTypeID currentMemory)
        {
            bool overallEnabledState = false;

            foreach (string adjName in this.participatingEnvAdaptationEnabledFlagAdjustments)
            {
                IAdjustment adj = ParentMemory.Adjustments[adjName];
                overallEnabledState |= ((IPositionAdjustment)adj).Position != 0;
            }
            engineeringInstrument.SetParamValue(currentMemory, ParamIdentifier.AdjImpGainReductionEnableFlag, 0, (overallEnabledState) ? 1.0 : 0.0);
        }

        private void SetEnvDetWindMachNoiseEnabledFlag(HIAInstrument engineeringInstrument, MemoryTypeID currentMemory)
        {
            bool overallEnabledState = false;

            foreach (string adjName in this.participatingEnvDetWindMachNoiseEnabledFlagAdjustments)
            {
                IAdjustment adj = ParentMemory.Adjustments[adjName];
                overallEnabledState |= ((IPositionAdjustment)adj).Position != 0;
            }
            engineeringInstrument.SetParamValue(currentMemory, ParamIdentifier.AdjImpEnvAmpEnableFlag, 0, (overallEnabledState) ? 1.0 : 0.0);

        }

        private void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        { }


        /// <summary>
        /// Virtual so subclasses can build the string differently; the list is filled once from the
        /// taper and afterwards only indexed by position.
        /// </summary>
        protected virtual void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ( (HIAInstrument) m_parentInstrument).TaperLookup.FillPerformanceStringList(Name, Taper );
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }

    }
}
