/*
 * Defines the tap gesture adjustment, reports its gesture type as Tap and pairs it with the
 * "GestureTapE2E" adjustment, whose GestureAdjustmentName points back at "GestureTap". It also
 * gives derived classes the memory blocks to write and the block to read the position from.
 */
using System.Collections.Generic;
using InspireStringEnums;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Firmware.Memory;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments
{
    public abstract class HIAGestureTap : HIAGestureAdjustment
    {
        protected override string E2EAdjustmentName
        {
            get { return "GestureTapE2E"; }
        }

        public override UserControlGesture GestureType
        {
            get { return UserControlGesture.Tap; }
        }

        /// <summary>
        /// With UserControlV2 there are three user-interface groups to write, otherwise only
        /// AllPrograms; PositionMemoryBlock reads the first of these.
        /// </summary>
        protected IEnumerable<MemoryTypeID> UserControlMemoryBlocks
        {
            get
            {
                if (ParentInstrument.Has(AudiologyFeature.UserControlV2))
                {
                    yield return MemoryTypeID.UserInterfaceGroup2;
                    yield return MemoryTypeID.UserInterfaceGroupA;
                    yield return MemoryTypeID.UserInterfaceGroupB;
                }
                else
                {
                    yield return MemoryTypeID.AllPrograms;
                }
            }
        }

        protected MemoryTypeID PositionMemoryBlock
        {
            get
            {
                return this.ParentInstrument.Has(AudiologyFeature.UserControlV2)
                    ? MemoryTypeID.UserInterfaceGroup2
                    : MemoryTypeID.AllPrograms;
            }
        }

        public HIAGestureTap() : base(AudiologyTranslator.GetString(AudiologyStringKeys.GestureSideText))
        {
            m_name = "GestureTap";
            m_ToolTipTextBase = AudiologyTranslator.GetString(AudiologyStringKeys.GestureDefaultToolTip);
            m_undoText = AudiologyTranslator.GetString(AudiologyStringKeys.GestureDefaultUndoText);
        }
    }
}
