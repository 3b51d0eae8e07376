/*
 * Wraps another adjustment and answers the phone support queries with fixed values: the side given
 * at construction for every id, never streaming, and -1 for any other-side parent id. ParentId is
 * set once in the constructor and not changed afterwards.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.FittingLogicCore.NewEnvironments;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    public class PhoneOffsetAdjustmentProxy : FittingAdjustmentProxy, IPhoneSuppportAdjustment
    {
        private readonly Side _Side;

        public PhoneOffsetAdjustmentProxy(IAdjustment adjustment, object parentId, Side side) : base(adjustment)
        {
            _Side = side;
            ParentId = parentId;
        }

        public object ParentId { get; private set; }

        public Side GetApplicableSide(object id)
        {
            return _Side;
        }

        public bool GetIsStreaming(object id)
        {
            return false;
        }

        public object GetOtherSideAssociatedParentIdFromChild(object childId, IAdjustment otherSideParent, bool isStreaming)
        {
            return -1;
        }
    }
}
