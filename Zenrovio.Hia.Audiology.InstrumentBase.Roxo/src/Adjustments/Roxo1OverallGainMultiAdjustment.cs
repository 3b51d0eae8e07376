/*
 * Overall gain multi-adjustment that, when the instrument has a virtual volume control, spends
 * each step on that control first and hands only what the control could not absorb on to the gain
 * bands. It finds the control's memory through the first contained adjustment that reports a
 * parent memory. Its max and min flags also take the control's state into account, so the
 * adjustment counts as at its limit only when both the control and every band are.
 */
namespace Zenrovio.Hia.Audiology.InstrumentBase.Roxo.Adjustments
{
    using InspireStringEnums;
    using Zenrovio.Hia.Audiology.Instrument;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
    using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
    using System;

    public class Roxo1OverallGainMultiAdjustment : RoxoGainMultiAdjustmentBase
    {
        public Roxo1OverallGainMultiAdjustment(IMemory parentMemory) : base(parentMemory, "OverallGain", AudiologyTranslator.GetString(AudiologyStringKeys.Roxo1_OverallGainMulti_ToolTip), AudiologyTranslator.GetString(AudiologyStringKeys.Roxo1_OverallGainMulti_Name))
        {
        }

        /// <summary>
        /// Decrement raises the control's position and each band's position, matching the base
        /// class direction. Example: decrementing by 3 when the control moves only from 8 to 10
        /// leaves 1 step, which every band then takes times its mapping entry. If the control moves
        /// all 3, the bands are left alone; if it does not move, the bands take all 3.
        /// </summary>
        protected override bool OnDecrement(int decrementCount)
        {
            // changedValue is always true, so changed becomes true on the first movement and stays
            // true.
            bool changedValue = true;
            int remaining = decrementCount;
            bool changed = false;
            AudiologyInstrumentBase parentInstrumentCasted = base.ParentInstrumentCasted;
            // Presence is tested on memory 0, while the control that is moved comes from the
            // memory found below, which defaults to 0 when no contained adjustment reports a
            // memory.
            if (parentInstrumentCasted.Memories[0].Adjustments["VirtualVolumeControl"] != null)
            {
                int memoryIndex = 0;
                foreach (IAdjustment adjustment in base.Adjustments)
                {
                    if (adjustment is IMemoryAdjustment)
                    {
                        IMemoryAdjustment memoryAdjustment = adjustment as IMemoryAdjustment;
                        memoryIndex = memoryAdjustment.ParentMemory.MemoryIndex;
                        break;
                    }
                }
                HIAVirtualVolumeControlAdjustment volumeControl = (HIAVirtualVolumeControlAdjustment)parentInstrumentCasted.Memories[memoryIndex].Adjustments["VirtualVolumeControl"];
                int position = volumeControl.Position;
                volumeControl.Position += remaining;
                if (volumeControl.Position != position)
                {
                    changed |= changedValue;
                    // The control absorbed the whole step, so the bands are not touched.
                    if (volumeControl.Position == (position + remaining))
                    {
                        return changed;
                    }
                    // Leaves for the bands only the part the control could not take.
                    remaining -= volumeControl.Position - position;
                }
            }
            foreach (IPositionAdjustment bandAdjustment in base.Adjustments)
            {
                int oldPosition = bandAdjustment.Position;
                // Every contained adjustment must be an HIABandAdjustment here, since its
                // BandIndex selects the mapping entry.
                bandAdjustment.Position += MultiAdjustmentBandMapping[(bandAdjustment as HIABandAdjustment).BandIndex] * remaining;
                if (bandAdjustment.Position != oldPosition)
                {
                    changed |= changedValue;
                }
            }
            return changed;
        }

        /// <summary>
        /// Mirror of OnDecrement: the control and the bands move down in position by the same split
        /// of steps.
        /// </summary>
        protected override bool OnIncrement(int incrementCount)
        {
            bool changedValue = true;
            int remaining = incrementCount;
            bool changed = false;
            AudiologyInstrumentBase parentInstrumentCasted = base.ParentInstrumentCasted;
            if (parentInstrumentCasted.Memories[0].Adjustments["VirtualVolumeControl"] != null)
            {
                int memoryIndex = 0;
                foreach (IAdjustment adjustment in base.Adjustments)
                {
                    if (adjustment is IMemoryAdjustment)
                    {
                        IMemoryAdjustment memoryAdjustment = adjustment as IMemoryAdjustment;
                        memoryIndex = memoryAdjustment.ParentMemory.MemoryIndex;
                        break;
                    }
                }
                HIAVirtualVolumeControlAdjustment volumeControl = (HIAVirtualVolumeControlAdjustment)parentInstrumentCasted.Memories[memoryIndex].Adjustments["VirtualVolumeControl"];
                int position = volumeControl.Position;
                volumeControl.Position -= remaining;
                if (volumeControl.Position != position)
                {
                    changed |= changedValue;
                    if (volumeControl.Position == (position - remaining))
                    {
                        return changed;
                    }
                    remaining -= position - volumeControl.Position;
                }
            }
            foreach (IPositionAdjustment bandAdjustment in base.Adjustments)
            {
                int oldPosition = bandAdjustment.Position;
                bandAdjustment.Position -= MultiAdjustmentBandMapping[(bandAdjustment as HIABandAdjustment).BandIndex] * remaining;
                if (bandAdjustment.Position != oldPosition)
                {
                    changed |= changedValue;
                }
            }
            return changed;
        }

        /// <summary>
        /// Skipped while min/max calculations are suppressed. IsMax holds only when the parent
        /// memory's control, if there is one, and every contained adjustment are at max.
        /// IsMaxChanged fires only when the stored flag actually flips, and with no control and no
        /// adjustments the flag is true.
        /// </summary>
        public override void OnRecalculateIsMax()
        {
            if (!base.m_suppressMinMaxCalculations)
            {
                bool isMax = true;
                IMemory parentMemory = base.m_parentMemory;
                if (parentMemory != null)
                {
                    HIAVirtualVolumeControlAdjustment volumeControl = (HIAVirtualVolumeControlAdjustment)parentMemory.Adjustments["VirtualVolumeControl"];
                    if ((volumeControl != null) && !volumeControl.IsMax)
                    {
                        isMax = false;
                    }
                }
                foreach (IAdjustment adjustment in base.Adjustments)
                {
                    if (!((IUpDownAdjustment)adjustment).IsMax)
                    {
                        isMax = false;
                        break;
                    }
                }
                if (isMax != base.m_isMax)
                {
                    base.m_isMax = isMax;
                    base.OnIsMaxChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Same rule as OnRecalculateIsMax but for the minimum, except that adjustments without a
        /// taper are ignored rather than checked.
        /// </summary>
        public override void OnRecalculateIsMin()
        {
            if (!base.m_suppressMinMaxCalculations)
            {
                bool isMin = true;
                IMemory parentMemory = base.m_parentMemory;
                if (parentMemory != null)
                {
                    HIAVirtualVolumeControlAdjustment volumeControl = (HIAVirtualVolumeControlAdjustment)parentMemory.Adjustments["VirtualVolumeControl"];
                    if ((volumeControl != null) && !volumeControl.IsMin)
                    {
                        isMin = false;
                    }
                }
                foreach (IAdjustment adjustment in base.Adjustments)
                {
                    if ((adjustment.Taper != null) && !((IUpDownAdjustment)adjustment).IsMin)
                    {
                        isMin = false;
                        break;
                    }
                }
                if (isMin != base.m_isMin)
                {
                    base.m_isMin = isMin;
                    base.OnIsMinChanged(this, EventArgs.Empty);
                }
            }
        }
    }
}
