/*
 * Drives an indicator control that shows whether AFI is initialized for the current memory. Each
 * Update disposes the previous indicator manager and builds a new one for the model and the
 * control. If a completed side was given to the constructor, the new manager is bound to that
 * side. Update then binds the manager to the current memory of each side it covers. Dispose
 * releases the last manager.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Controls.General;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Main.Patterns;

namespace Zenrovio.Inspire.Main.FittingControllers
{
    public class AFIIndicatorController : FittingControllerBase
    {
        private AFIInitializedIndicatorControlManager m_initializedControlManager;
        private TextWithEarIconIndicatorControl _initializedIndicatorControl;
        /// <summary>
        /// The one-argument constructor leaves this at default(Side). That default selects the
        /// manager constructor that takes no side.
        /// </summary>
        private Side completedSide;
        public AFIIndicatorController(IContainer container) : base(container) { }
        public AFIIndicatorController(IContainer container, Side completedSide) : this(container) {
            this.completedSide = completedSide;
        }

        [DefaultValue((string)null)]
        public TextWithEarIconIndicatorControl InitializedIndicatorControl
        {
            get { return _initializedIndicatorControl; }
            set { _initializedIndicatorControl = value; }
        }

        public override void Update(FittingModel state, InspireFittingController mainController)
        {
            base.Update(state, mainController);
            // Create an AFIInitializedIndicatorControlManager if this AFIIndicatorController is NOT binaural
            // or
            // create an AFIInitializedIndicatorControlManager that is bound to the side passed in from the view if it is binaural
            if (m_initializedControlManager != null)
            {
                // The old manager is disposed before it is replaced, so only one manager stays
                // attached to the indicator control at a time.
                m_initializedControlManager.Dispose();
            }
            m_initializedControlManager = (completedSide == default(Side)) ? new AFIInitializedIndicatorControlManager(state, InitializedIndicatorControl) :
                new AFIInitializedIndicatorControlManager(state, InitializedIndicatorControl, completedSide);
            RebindToMemories(state);
        }

        protected override void Dispose(bool disposing)
        {
            if (m_initializedControlManager != null)
            {
                m_initializedControlManager.Dispose();
            }
            base.Dispose(disposing);
        }

        //This should be called each time the presets change as MP2s might have been modified or restored from undo.
        //Re-establish the mediators to be assured of pointing to the correct MP2 object (or possibly null).
        private void RebindToMemories(FittingModel state)
        {
            // Binding follows the manager's own Side, not the model's current side. A left-only
            // manager gets (left, null), and any side value not listed here binds nothing.
            switch (m_initializedControlManager.Side)
            {
                case Side.Left:
                    m_initializedControlManager.BindToMemory(GetLeftMemory(state), null);
                    break;
                case Side.Right:
                    m_initializedControlManager.BindToMemory(null, GetRightMemory(state));
                    break;
                case Side.Binaural:
                    m_initializedControlManager.BindToMemory(GetLeftMemory(state), GetRightMemory(state));
                    break;
            }
        }

        /// <summary>
        /// Returns null when the left context is invalid or the current memory index is not a
        /// visible memory. In that case the manager is bound to no left memory.
        /// </summary>
        private IMemory GetLeftMemory(FittingModel State)
        {
            if (State.LeftContext.IsValidContext && State.LeftContext.Instrument.Memories.ContainsVisibleMemoryIndex(State.CurrentMemoryIndex))
            {
                return State.LeftContext.Instrument.GetMemory(State.CurrentMemoryIndex);
            }
            else
            {
                return null;
            }
        }//GetLeftMemory()

        /// <summary>
        /// Same rule for the right context. For example, a hidden current index on the right gives
        /// null for that side.
        /// </summary>
        private IMemory GetRightMemory(FittingModel State)
        {
            if (State.RightContext.IsValidContext && State.RightContext.Instrument.Memories.ContainsVisibleMemoryIndex(State.CurrentMemoryIndex))
            {
                return State.RightContext.Instrument.GetMemory(State.CurrentMemoryIndex);
            }
            else
            {
                return null;
            }
        }//GetRightMemory()
    }//AFIIndicatorController
}
