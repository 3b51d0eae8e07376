/*
 * Ids are untyped objects, so callers pass back the ids this adjustment exposes, such as ParentId,
 * to query side and streaming state.
 */
namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    using Zenrovio.Hia.Audiology;
    using Zenrovio.Hia.Audiology.Instrument;

    public interface IPhoneSuppportAdjustment
    {
        object ParentId { get; }
        Side GetApplicableSide(object id);
        bool GetIsStreaming(object id);
        object GetOtherSideAssociatedParentIdFromChild(object childId, IAdjustment otherSideParent, bool isStreaming);
    }
}
