/*
 * A shared base for the memory helpers. MEF imports the current-side provider and the left and
 * right fitting instruments, and the base maps a side to its instrument and to its base memory
 * indices. The imports are only set when the object is composed by the container.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.FittingViews.WPF.SelfLearning
{
    public abstract class MemoryHelperBase
    {
        [Import]
        public ICurrentSideProvider CurrentSideProvider { get; set; }
        [Import("right")]
        public FittingInstrument RightInstrument { get; set; }
        [Import("left")]
        public FittingInstrument LeftInstrument { get; set; }

        public Side CurrentSide
        {
            get { return CurrentSideProvider.CurrentSide; }
        }

        /// <summary>
        /// Any side other than Left, Both and None included, returns the right instrument.
        /// </summary>
        public IAudiologyInstrument GetInstrument(Side singleSide)
        {
            return singleSide == Side.Left ? LeftInstrument.Instrument : RightInstrument.Instrument;
        }

        /// <summary>
        /// A side not included passes null for that instrument, so Side.Left yields only the left
        /// instrument's indices.
        /// </summary>
        public List<int> GetBaseMemoryIndices(Side side)
        {
            return MemoriesUtils.GetBaseMemoryIndicesForAllInstruments(
                side.IsSideIncluded(Side.Left) ? LeftInstrument.Instrument : null,
                side.IsSideIncluded(Side.Right) ? RightInstrument.Instrument : null);
        }
    }
}
