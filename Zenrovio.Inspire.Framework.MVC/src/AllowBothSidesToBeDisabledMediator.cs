using Zenrovio.Hia.Audiology;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// AllowBothSidesToBeDisabledMediator
    /// </summary>
    public class AllowBothSidesToBeDisabledMediator : SideSwitchMediator
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AllowBothSidesToBeDisabledMediator"/> class
        /// </summary>
        public AllowBothSidesToBeDisabledMediator()
            : base()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AllowBothSidesToBeDisabledMediator"/> class with specific SideSwitchMemento
        /// </summary>
        /// <param name="memento">SideSwitchMemento</param>
        public AllowBothSidesToBeDisabledMediator(SideSwitchMemento memento)
            : base(memento)
        {
        }

        /// <summary>
        /// Gets a value indicating whether the AllowBothSidesToBeDisabledMediator should manage a side switch
        /// </summary>
        public override bool IsMediationManaged
        {
            get
            {
                // Each side is checked at its own current index, so the two indexes need not
                // match.
                return
                       Memento._LeftContext.IsMemoryAtIndexEnabled(Memento._LeftContext.CurrentMemoryIndex) == false
                    && Memento._RightContext.IsMemoryAtIndexEnabled(Memento._RightContext.CurrentMemoryIndex) == false;
            }
        }

        /// <summary>
        /// GetMemoryIndexFromSourceSide
        /// </summary>
        /// <returns>Memory Index</returns>
        private int GetMemoryIndexFromSourceSide()
        {
            Side source = Memento._CurrentSide;

            switch (source)
            {
                case Side.Right:
                {
                    // sync from right side
                    return Memento._RightContext.CurrentMemoryIndex;
                }

                case Side.Left:
                {
                    // sync from left side
                    return Memento._LeftContext.CurrentMemoryIndex;
                }
            }

            // Any source side other than Left or Right, such as Both, falls through to -1, and
            // that value is then sent to both sides.
            return -1;
        }

        /// <summary>
        /// Manages the side switch for AllowBothSidesToBeDisabledMediator
        /// </summary>
        /// <returns>The result of the side switch</returns>
        public override SwitchResult ManageSideSwitch()
        {
            int index = GetMemoryIndexFromSourceSide();
            // Both aids get the source side's index, even though that memory is disabled on both.
            return new SwitchResult(Side.Both, index, index);
        }
    }
}
