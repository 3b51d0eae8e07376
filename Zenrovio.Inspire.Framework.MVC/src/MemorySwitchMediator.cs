using System;
using Zenrovio.Hia.Audiology;

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Definition;

namespace Zenrovio.Inspire.Framework.MVC
{
    /// <summary>
    /// An object to allow us to mediate conflicts in memory switching for certain instruments and their
    /// given sides/environments.  The base class does not do anything; rather derived versions fill
    /// in different actions for different conditions.  This is accomplished by providing the base
    /// mediator class with the state and context it would need in a memento.  See derived classes
    /// for implementations.
    /// 
    /// Note: the directions of complexity here are almost too numerous (or at least too complicated)
    /// to handle in a simple class.  Even so, it appears they are all mutually exclusive, so that's
    /// sufficiently easy enough to deal with....
    /// </summary>
    public class MemorySwitchMediator
    {
        /// <summary>
        /// Null when the parameterless constructor was used; the derived checks read it without a
        /// null guard.
        /// </summary>
        protected MemorySwitchMemento _Memento;

        public MemorySwitchMediator(MemorySwitchMemento memento)
        {
            _Memento = memento;
        }

        /// <summary>
		/// Probably should never be called
		/// </summary>
        public MemorySwitchMediator()
        {            
        }
                
        /// <summary>
        /// Keeps track of all of the important state and context information that you
        /// may need to run your mediator.  Added this in order to reduce the complexity of 
        /// the mediator classes, which are overly complex if this info is needed.
        /// </summary>
        public MemorySwitchMemento Memento
        {
            get { return _Memento; }
            set { _Memento = value; }
        }

        /// <summary>
        /// Check if a special case is met (context dependent) so that we can properly handle
        /// a memory switch on the given instrument.
        /// </summary>
        public virtual bool IsMediationManaged
        {
            get { return false; }            
        }

        /// <summary>
        /// Perform the appropriate logic to handle your special case (if context
        /// establishes one).  Returns the result of the actions performed.
        /// </summary>
        public virtual SwitchResult ManageMemorySwitch()
        {
            return null; // a concrete mediator should return a result if it overrides this method
        }
    }

    /// <summary>
    /// Combines all of the important context and state information together
    /// so that MemorySwitchMediators have all of the info they need.
    /// </summary>
    public class MemorySwitchMemento
    {
        public ISideFittingContext _RightContext;
        public ISideFittingContext _LeftContext;
        public Side _SupportedSide = Side.None;
        public Side _CurrentSide = Side.None;
        public Side _ClickedMemorySide = Side.None;
        /// <summary>
        /// -1 marks that no memory was clicked.
        /// </summary>
        public int _ClickedMemoryIndex = -1;

        public MemorySwitchMemento(Side supportedSide, Side currentSide, Side clickedMemorySide, int clickedMemoryIndex, ISideFittingContext rightContext, ISideFittingContext leftContext)
        {
            _SupportedSide = supportedSide;
            _CurrentSide = currentSide;
            _ClickedMemorySide = clickedMemorySide;
            _ClickedMemoryIndex = clickedMemoryIndex;
            _RightContext = rightContext;
            _LeftContext = leftContext;
        }

        public ISideFittingContext GetContext(Side side)
        {
            switch (side)
            {
                case Side.Left:
                    {
                        return _LeftContext;
                    }
                case Side.Right:
                    {
                        return _RightContext;
                    }
                // Both, None and any other side give null, so callers must pass a single side.
                default: return null;
            }
        }
    }

    /// <summary>
    /// Disabled memories on both sides need to be shared for binaural fits in this path.
    /// </summary>
    public class AllowBothSidesToBeDisabledMemorySwitchMediator : MemorySwitchMediator
    {
        public AllowBothSidesToBeDisabledMemorySwitchMediator(MemorySwitchMemento memento)
        {
            _Memento = memento;
        }

        /// <summary>
		/// Probably should never be called
		/// </summary>
        public AllowBothSidesToBeDisabledMemorySwitchMediator()
        {
        }
                
        public override bool IsMediationManaged
        {
            // True only on a binaural fit where the clicked index is neither visible nor enabled
            // on either side. Both contexts must be non-null.
            get { return (Memento._CurrentSide == Side.Both && !Memento._LeftContext.ContainsVisibleMemoryIndex(Memento._ClickedMemoryIndex) && !Memento._RightContext.ContainsVisibleMemoryIndex(Memento._ClickedMemoryIndex) && !Memento._LeftContext.IsMemoryAtIndexEnabled(Memento._ClickedMemoryIndex) && !Memento._RightContext.IsMemoryAtIndexEnabled(Memento._ClickedMemoryIndex)); }
        }

        public override SwitchResult ManageMemorySwitch()
        {
            // The same index is sent to both sides, so both ears stay binaural on the disabled
            // memory.
            return new SwitchResult(Side.Both, Memento._ClickedMemoryIndex, Memento._ClickedMemoryIndex);
        }
    }

    /// <summary>
    /// Switching to an unavailable memory for one side during a binaural fit
    /// 
    /// Current Side = 'b'      
    /// Clicked Memory = unavailable memory for 'r' or 'l'
    /// => we want to make both memories as monaural:  'r' and 'l' (again respectively)
    /// </summary>
    public class UnavailableMemoryForcesMonauralSwitchMediator : MemorySwitchMediator
    {
        public UnavailableMemoryForcesMonauralSwitchMediator(MemorySwitchMemento memento)
        {
            _Memento = memento;
        }

        /// <summary>
		/// Probably should never be called
		/// </summary>
        public UnavailableMemoryForcesMonauralSwitchMediator()
        {
        }

        private bool IsOppositeEarSideMemoryUnavailable
        {
            get
            {
                ISideFittingContext context = null;
                switch (Memento._ClickedMemorySide)
                {
                    case Side.Left:
                        context = Memento._RightContext;
                        break;

                    case Side.Right:
                        context = Memento._LeftContext;
                        break;

                    default:
                        {
                            // A click on Both or None never triggers this mediator.
                            return false; // weren't looking for this condition => didn't find it
                        }
                }
                // Checks the ear opposite the clicked one, for example a left click tests the
                // right context.
                return !context.ContainsVisibleMemoryIndex(Memento._ClickedMemoryIndex);
            }
        }

        public override bool IsMediationManaged
        {
            get
            {
                if (Memento._CurrentSide == Side.Both && IsOppositeEarSideMemoryUnavailable)
                    return true;

                return false;
            }
        }

        public override SwitchResult ManageMemorySwitch()
        {
            // If the clicked side is neither Left nor Right, both indexes stay -1.
            int rightIndex = -1, leftIndex = -1;

            switch (Memento._ClickedMemorySide)
            {
                case Side.Left:
                    {
                        leftIndex = Memento._ClickedMemoryIndex;
                        // The other ear keeps its current memory while the clicked ear switches.
                        rightIndex = Memento._RightContext.CurrentMemoryIndex;
                        break;
                    }
                case Side.Right:
                    {
                        rightIndex = Memento._ClickedMemoryIndex;
                        leftIndex = Memento._LeftContext.CurrentMemoryIndex;
                        break;
                    }
            }
            // The result side is the clicked ear, which makes the switch monaural.
            return new SwitchResult(Memento._ClickedMemorySide, rightIndex, leftIndex);
        }
    }

    /// <summary>
    /// Switching to a disabled memory for one side during a binaural fit
    /// 
    /// Current Side = 'b'      
    /// Clicked Memory = disabled memory for 'r' only
    /// => we want to make both sides as 'l' only (this is the opposite of 'r')
    /// </summary>
    public class DisabledEnvironmentForcesMonauralSwitchMediator : MemorySwitchMediator
    {
        public DisabledEnvironmentForcesMonauralSwitchMediator(MemorySwitchMemento memento)
        {
            _Memento = memento;
        }

        /// <summary>
	    /// Probably should never be called
	    /// </summary>
        public DisabledEnvironmentForcesMonauralSwitchMediator()
        {
        }

        private bool IsRightEnabled()
        {
            return Memento._RightContext.IsMemoryAtIndexEnabled(Memento._ClickedMemoryIndex);
        }

        private bool IsLeftEnabled()
        {
            return Memento._LeftContext.IsMemoryAtIndexEnabled(Memento._ClickedMemoryIndex);
        }

        public override bool IsMediationManaged
        {
            get
            {
                // Manages only a binaural fit where the clicked memory is enabled on exactly one
                // side.
                return (Memento._CurrentSide == Side.Both && IsLeftEnabled() != IsRightEnabled());
            }
        }

        public override SwitchResult ManageMemorySwitch()
        {
            Side adjustedCurrentSide = Memento._CurrentSide;
            // if current side is Both and the memory is disabled, we need to set the switch result to the opposite of the monaural one in the pair(ie - if it's disabled in right, we need to switch to left  
            if (Memento._CurrentSide == Side.Both && IsLeftEnabled() != IsRightEnabled())
            {
                if (Memento._ClickedMemorySide == Side.Both)
                {
                    // A click on Both falls back to whichever ear has the memory enabled; for
                    // example, disabled on the right gives Left.
                    adjustedCurrentSide = IsLeftEnabled() ? Side.Left : Side.Right;
                }
                else
                {
                    // A single-ear click keeps that ear, even if it is the disabled one.
                    adjustedCurrentSide = Memento._ClickedMemorySide;
                }
            }

            return new SwitchResult(adjustedCurrentSide, Memento._ClickedMemoryIndex, Memento._ClickedMemoryIndex);
        }
    }
}
