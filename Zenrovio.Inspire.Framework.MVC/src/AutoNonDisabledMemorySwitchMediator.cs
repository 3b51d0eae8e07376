using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// AutoNonDisabledMemorySwitchMediator
    /// </summary>
    public class AutoNonDisabledMemorySwitchMediator : SideSwitchMediator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoNonDisabledMemorySwitchMediator"/> class
        /// </summary>
        public AutoNonDisabledMemorySwitchMediator()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoNonDisabledMemorySwitchMediator"/> class with specific SideSwitchMemento
        /// </summary>
        /// <param name="memento">SideSwitchMemento</param>
        public AutoNonDisabledMemorySwitchMediator(SideSwitchMemento memento)
            : base(memento)
        {
        }

        /// <summary>
        /// Gets a value indicating whether IsOneSideMemoryDisabledAndTheOtherEnabled
        /// </summary>
        private bool IsOneSideMemoryDisabledAndTheOtherEnabled
        {
            get
            {
                // The source side decides which aid's current memory index is checked; any side
                // other than Right, including Both, reads the left index.
                Side source = Memento._CurrentSide;

                int index = (source == Side.Right)
                    ? Memento._RightContext.CurrentMemoryIndex
                    : Memento._LeftContext.CurrentMemoryIndex;

                // True only when exactly one aid has the memory at that index enabled; both
                // enabled or both disabled gives false.
                if (!Memento._LeftContext.IsMemoryAtIndexEnabled(index) && Memento._RightContext.IsMemoryAtIndexEnabled(index))
                {
                    return true;
                }

                if (Memento._LeftContext.IsMemoryAtIndexEnabled(index) && !Memento._RightContext.IsMemoryAtIndexEnabled(index))
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the AutoNonDisabledMemorySwitch should manage a side switch
        /// </summary>
        public override bool IsMediationManaged
        {
            get
            {
                // Applies only to a click on Both while the two aids disagree about the selected
                // memory.
                return Memento._ClickedSide == Side.Both
                    && IsOneSideMemoryDisabledAndTheOtherEnabled;
            }
        }

        /// <summary>
        /// Manages the side switch for AutoNonDisabledMemorySwitch
        /// </summary>
        /// <returns>The result of the side switch</returns>
        public override SwitchResult ManageSideSwitch()
        {
            // Both aids go to memory index 0 instead of the memory that is enabled on one side
            // only.
            return new SwitchResult(Side.Both, 0, 0);
        }
    }
}
