/*
 * Builds a list of phone offset choices for one parent memory environment adjustment and maps each
 * choice back to a side, a fixed numeric ID and a streaming flag. The constructor adds the
 * parent's own side first and then, depending on the two flags, the binaural, other-side and
 * streaming choices, keyed by translated display text. The list is then sorted by ID and passed to
 * Initialize. The adjustment holds no selection of its own. Callers turn a list position into an
 * ID with GetIdFromPosition and query that ID's side and streaming flag through the
 * IPhoneSuppportAdjustment members.
 */
using System.Collections.Generic;
using System.Linq;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.GlobalResources;
using static InspireStringEnums.InspireStringKeys;

namespace Zenrovio.Inspire.Framework.FittingLogicCore.FittingAdjustments
{
    public class PhoneSupportAdjustment : FittingAdjustment, IPhoneSuppportAdjustment
    {
        /// <summary>
        /// Keys are display strings, so Add throws if two translated strings are equal.
        /// </summary>
        private Dictionary<string, SideIdPair> _performanceStringMap;

        //Constructor
        public PhoneSupportAdjustment(MemoryEnvironmentAdjustment parentAdjustment, object parentId, bool otherSideSupportsAdjustment, bool supportsStreaming)
        {
            ParentId = parentId;
            _performanceStringMap = new Dictionary<string, SideIdPair>();

            // The IDs 0 to 4 are fixed for each choice and decide the final order, whatever order
            // the delegates run in.
            SimpleCode leftAcoustic = () => _performanceStringMap.Add(
                UITranslator.GetString(Fitting_PhoneOffset_LeftAcoustic),
                        new SideIdPair(Side.Left, 0));

            SimpleCode rightAcoustic = () => _performanceStringMap.Add(
                UITranslator.GetString(Fitting_PhoneOffset_RightAcoustic),
                        new SideIdPair(Side.Right, 1));

            SimpleCode bothAcoustic = () => _performanceStringMap.Add(
                UITranslator.GetString(Fitting_PhoneOffset_BinauralAcoustic),
                        new SideIdPair(Side.Binaural, 2));

            SimpleCode leftStreaming = () => _performanceStringMap.Add(
               UITranslator.GetString(Fitting_StreamingOffset_LeftStreaming),
                        new SideIdPair(Side.Left, 3, true));

            SimpleCode rightStreaming = () => _performanceStringMap.Add(
                UITranslator.GetString(Fitting_StreamingOffset_RightStreaming),
                        new SideIdPair(Side.Right, 4, true));
            
            // A side other than Left or Right adds nothing, which leaves an empty list.
            if (parentAdjustment.Side == Side.Left)
            {
                leftAcoustic.Invoke();
                if (otherSideSupportsAdjustment)
                {
                    bothAcoustic.Invoke();
                    rightAcoustic.Invoke();
                }
                if (supportsStreaming)
                {
                    leftStreaming.Invoke();
                    if (otherSideSupportsAdjustment)
                    {
                        rightStreaming.Invoke();
                    }
                }
            }
            else if (parentAdjustment.Side == Side.Right)
            {
                rightAcoustic.Invoke();
                if (otherSideSupportsAdjustment)
                {
                    bothAcoustic.Invoke();
                    leftAcoustic.Invoke();
                }
                if (supportsStreaming)
                {
                    rightStreaming.Invoke();
                    if (otherSideSupportsAdjustment)
                    {
                        leftStreaming.Invoke();
                    }
                }
            }

            // For example, a left parent with other-side support and no streaming adds IDs 0, 2,
            // 1, which sort to left, right, binaural.
            var sortedPerformanceStrings = _performanceStringMap.Keys.OrderBy(k => _performanceStringMap[k].ID);
            Initialize(parentAdjustment.Name + "_PS", sortedPerformanceStrings.ToArray());
        }

        private delegate void SimpleCode();

        public override int Position
        {
            // Position is always -1 and writes are dropped, because this adjustment supplies only
            // the list.
            get { return -1; }
            set { }
        }

        public object GetIdFromPosition(int position)
        {
            if (position >= 0 && position < PerformanceStringList.Count())
            {
                return _performanceStringMap[PerformanceStringList[position]].ID;
            }
            // An out-of-range position returns 0, which is also the ID of the left acoustic
            // choice.
            return 0;
        }

        #region IPhoneSuppportAdjustment Members

        public object ParentId { get; private set; }

        public Side GetApplicableSide(object id)
        {
            // object.Equals compares the boxed int IDs by value, so an int passed in finds its
            // entry.
            SideIdPair pair = _performanceStringMap.Values.FirstOrDefault(o => Equals(o.ID, id));
            if (pair == null)
            {
                return Side.None;
            }
            return pair.Side;
        }

        public bool GetIsStreaming(object id) //determines Streaming vs Audio
        {
            // Like GetApplicableSide, an ID that is not in the map is handled; it returns false.
            SideIdPair pair = _performanceStringMap.Values.FirstOrDefault(o => Equals(o.ID, id));
            return pair != null && pair.Streaming;
        }

        public object GetOtherSideAssociatedParentIdFromChild(object childId, IAdjustment otherSideParent, bool isStreaming)
        {
            // A binaural choice resolves to this adjustment's own ParentId.
            if (GetApplicableSide(childId) == Side.Binaural)
            {
                return ParentId;
            }
            // Otherwise isStreaming picks the other side's streaming or phone offset ID. The
            // result is -1 when that parent is not a MemoryEnvironmentAdjustment.
            return (otherSideParent is MemoryEnvironmentAdjustment)
                ? (isStreaming
                    ? ((MemoryEnvironmentAdjustment)otherSideParent).GetStreamingOffsetId()
                    : ((MemoryEnvironmentAdjustment)otherSideParent).GetPhoneOffsetId())
                : -1;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose is empty because the constructor subscribes to no events.
        /// </summary>
        public override void Dispose()
        {
        }

        #endregion

        private class SideIdPair
        {
            public SideIdPair(Side side, object id, bool streaming = false)
            {
                Side = side;
                ID = id;
                Streaming = streaming;
            }

            public Side Side { get; private set; }

            public object ID { get; private set; }

            public bool Streaming { get; private set; }
        }
    }
}
