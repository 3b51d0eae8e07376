/*
 * An InstrumentIsReadyListener that shows the main view's wait cursor while it is bound to
 * communication events. The cursor is set before the base class binds and restored before it
 * unbinds, so the wait cursor covers the whole time the listener is waiting.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.Framework.Communications;
using Zenrovio.Inspire.Framework.GlobalResources;
using Zenrovio.Hia.Audiology;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.Main
{
    internal class InstrumentIsReadyListenerWithWaitCursor : InstrumentIsReadyListener
    {

        #region Constructor/Destructor/Initialization

        public InstrumentIsReadyListenerWithWaitCursor(Side side, ICommunicationsServiceProvider commServices, SideOperation instrumentReady) : 
            base(side, commServices, instrumentReady)
        {
        }

        protected override void OnBindToCommEvents()
        {
            InspireController.Instance.View.SetCursor(CursorType.Wait);

            base.OnBindToCommEvents();
        }

        protected override void OnUnbindFromCommEvents()
        {
            // RestoreCursor is given the same Wait type that SetCursor used on binding.
            InspireController.Instance.View.RestoreCursor(CursorType.Wait);      

            base.OnUnbindFromCommEvents();
        }

       
        #endregion
    }
}
