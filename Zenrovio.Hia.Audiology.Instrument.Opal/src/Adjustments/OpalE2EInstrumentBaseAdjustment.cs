using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Engineering.Firmware;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{
    /// <summary>
    /// Where an ear-to-ear adjustment keeps its parameter: in every memory (HIAParameter) or once
    /// for the instrument (the others, read and written in the first memory).
    /// </summary>
    public enum ParameterType
    {
        Normal,
        Integer,
        HIAParameter,
        GlobalHIAParameter,
    }

    /// <summary>
    /// Base of the Opal ear-to-ear on/off adjustments: its position is the taper position of the
    /// parameter that the derived class names (ParamIdentifier, ParameterType).
    /// </summary>
    public class OpalE2EInstrumentBaseAdjustment : HIAInstrumentAdjustmentBase
    {
        public override AdjustmentType AdjustmentType
        {
            get { return AdjustmentType.Adjustment; }
        }

        protected ParameterType ParameterType { get; set; }

        protected ParamIdentifier ParamIdentifier { get; set; }

        /// <summary>
        /// The adjustment whose position this one reports as its ear-to-ear pseudo child.
        /// </summary>
        protected string ChildAdjustmentName { get; set; }

        public void Enable()
        {
            SetEnabled(true);
        }

        public void Disable()
        {
            SetEnabled(false);
        }

        public override int EarToEarPsuedoChildAdjustmentPosition()
        {
            var child = ChildAdjustmentName == null ? null : ParentInstrument.Adjustments[ChildAdjustmentName] as IPositionAdjustment;
            return child != null ? child.Position : base.EarToEarPsuedoChildAdjustmentPosition();
        }

        protected override void OnParentSet()
        {
            m_taper = ParentHIAInstrument.TaperLookup.GetAdjustmentTaper(Name);
        }

        /// <summary>
        /// A per-memory parameter is read from the first memory, as are the others.
        /// </summary>
        protected virtual int GetAdjustmentPositionFromParameters()
        {
            var memory = ParameterType == ParameterType.HIAParameter
                ? CommonAdjustmentFunctions.GetFirmwareMemory(ParentInstrument.Memories[0].MemoryIndex)
                : MemoryTypeID.Memory1;
            return Taper.FindNearestPositionForValue(ParentHIAInstrument.GetParamValue(memory, ParamIdentifier));
        }

        protected override void OnSyncPositionWithParameters(bool trusted)
        {
            int newPosition = GetAdjustmentPositionFromParameters();
            if (newPosition != Position)
            {
                SetPositionInternallyWithoutParameterChanges(newPosition);
            }
            CalculateAndSetPerformanceString(newPosition);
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
        /// Writes the new taper value: to every memory for a per-memory parameter, else to the first memory.
        /// </summary>
        protected virtual void ChangeThingsThatAffectMyself(AdjustmentPositionChangeAttemptedEventArgs e)
        {
            double value = Taper[e.NewPosition];
            if (ParameterType == ParameterType.HIAParameter)
            {
                foreach (var memory in ParentInstrument.GetAllMemories())
                {
                    ParentHIAInstrument.SetParamValue(CommonAdjustmentFunctions.GetFirmwareMemory(memory.MemoryIndex), ParamIdentifier, value);
                }
            }
            else
            {
                ParentHIAInstrument.SetParamValue(MemoryTypeID.Memory1, ParamIdentifier, value);
            }
            CalculateAndSetPerformanceString(e.NewPosition);
        }

        protected virtual void ChangeThingsThatAffectOtherAdjustments(AdjustmentPositionChangeAttemptedEventArgs e)
        {
        }

        protected virtual void CalculateAndSetPerformanceString(int position)
        {
            if (!m_performanceListFilled)
            {
                m_performanceStringList = ParentHIAInstrument.TaperLookup.FillPerformanceStringList(m_name, Taper);
                m_performanceListFilled = true;
            }
            SetPerformanceString(m_performanceStringList[position]);
        }
    }
}
