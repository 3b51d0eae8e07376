/*
 * Left-side context that reports Side.Left and, when _AI is already set at initialization, clears
 * the global undo stacks before the shared base initialization runs.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;

namespace Zenrovio.Inspire.Framework.MVC
{
    public class LeftContext : SideContext
    {
        public LeftContext(FittingModel state)
            : base(state)
        {
        }

        protected override void InitializeSideContext()
        {
            if (_AI != null)
            {
                GlobalFittingData.Instance.UndoMgr.ClearStacks();
            }

            base.InitializeSideContext();
        }

        public override Side Side
        {
            get
            {
                return Side.Left;
            }
        }
    }
}
