using System.Linq;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    ///     The Switching throws Execptions when the number of Memories in left and right contexts don't match.
    ///     Example: Going from [0..2] to 3, the algorithim will try to find memory 3 in a context
    ///     that does not have a memory, then will try to switch to a nonexistant memory. This Mediator
    ///     Class adds support for this.
    /// </summary>
    public class BinauralSideSwitchMemoryCountDifferentMediator : SideSwitchMediator
    {
        public BinauralSideSwitchMemoryCountDifferentMediator()
        {   
        }

        public BinauralSideSwitchMemoryCountDifferentMediator(SideSwitchMemento memento) : base(memento) {}

        /// <summary>
        /// Managed only when Both is clicked, the ears have different memory counts and at least
        /// one ear's current memory index is missing on the other ear.
        /// </summary>
        public override bool IsMediationManaged
        {
            get
            {
                if (Memento._ClickedSide != Hia.Audiology.Side.Both)
                    return false;

	            if (Memento._LeftContext.GetVisibleMemoryIndices().Count() == Memento._RightContext.GetVisibleMemoryIndices().Count())
		            return false;

				// return false if we can do a straight switch
	            if (!(Memento._RightContext.ContainsVisibleMemoryIndex(Memento._LeftContext.CurrentMemoryIndex) &&
		                Memento._LeftContext.ContainsVisibleMemoryIndex(Memento._RightContext.CurrentMemoryIndex)))
		            return true;

                return false;
            }
        }

        /// <summary>
        /// Returns the ear that lacks the other ear's current memory, checking Right first. Returns
        /// null when both indices exist, which IsMediationManaged excludes.
        /// </summary>
        private ISideFittingContext GetNewContext(SideSwitchMemento memento)
        {
            if (!Memento._RightContext.ContainsVisibleMemoryIndex(Memento._LeftContext.CurrentMemoryIndex))
                return Memento._RightContext;
            if (!Memento._LeftContext.ContainsVisibleMemoryIndex(Memento._RightContext.CurrentMemoryIndex))
                return Memento._LeftContext;
            return null;
        }

		public override SwitchResult ManageSideSwitch()
        {
            base.ManageSideSwitch();
            var newContext = GetNewContext(Memento);
            // The old context is the opposite ear of newContext.
            var oldContext = newContext.Side == Hia.Audiology.Side.Left ? Memento._RightContext : Memento._LeftContext;

            var memIndex = -1;
            var memIndex2 = -1;

            // Searches downward from newContext's current index for the first memory enabled on
            // both ears. For example, if the index is 3 and memory 2 is disabled on either ear,
            // memory 1 is tried next.
            for (var i = newContext.CurrentMemoryIndex; i >= 0; i--)
            {
                if (!(newContext.IsMemoryAtIndexEnabled(i)) || !(oldContext.IsMemoryAtIndexEnabled(i)))
	                continue;

                memIndex = i;
                memIndex2 = i;
                break;
            }

			// If no common enabled memory exists, both indices stay -1.
			return new SwitchResult(Hia.Audiology.Side.Both, memIndex, memIndex2);
        }
    }
}
