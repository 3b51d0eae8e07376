/*
 * Tracks which live instrument sides a memory-read sequence is waiting on, and forwards the
 * communications layer's initial-read-complete notifications to subclasses for those sides only.
 * StartListeningForCommunicationEvents records each single side whose instrument is live and
 * subscribes if any side qualifies. StopListeningForCommunicationEvents removes sides and
 * unsubscribes once none remain, and Dispose stops both sides. GetFeatureCommandReadPendingState
 * lets subclasses ask, through their abstract readiness test, whether a side's reads are still
 * pending.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    //this base class takes care of adding and removing event handlers from the comms manager
    //it also gives convenience methods for accessing feature command objects
    public abstract class MemoryReadSequenceBase : IDisposable
    {
        private readonly ICommunicationsServiceProvider _CommServices;
        protected ICommunicationsServiceProvider CommServices
        {
            get { return _CommServices; }
        }

        /// <summary>
        /// Set of sides being listened for; while it is empty the handler is not attached.
        /// </summary>
        private SideHelper _ListenToCommEventsSide = new SideHelper();

        public MemoryReadSequenceBase(ICommunicationsServiceProvider commServices)
        {
            _CommServices = commServices;
        }

        protected void StartListeningForCommunicationEvents()
        {
            // Clearing first, which also detaches the handler, keeps a repeated start from
            // subscribing the same handler twice and drops sides that are no longer live.
            StopListeningForCommunicationEvents(Side.Both);

            foreach (Side side in SideHelper.BinauralSingleSideIterator)
            {
                FittingInstrument fittingInstrument = GetFittingInstrument(side);
                if (fittingInstrument != null && fittingInstrument.Source == FittingInstrumentSource.Live)
                {
                    _ListenToCommEventsSide.Add(side);
                }
            }

            if (!_ListenToCommEventsSide.IsNone)
            {
                _CommServices.GetInterface<IConnectionStatusServices>().InitialReadCompleteChanged +=
                    CommunicationsMgr_InitialReadCompleteChanged;
            }
        }

        protected void StopListeningForCommunicationEvents(Side side)
        {
            _ListenToCommEventsSide.Remove(side);

            if (_ListenToCommEventsSide.IsNone)
            {
                _CommServices.GetInterface<IConnectionStatusServices>().InitialReadCompleteChanged -=
                    CommunicationsMgr_InitialReadCompleteChanged;
            }
        }

        private void CommunicationsMgr_InitialReadCompleteChanged(Side side)
        {
            // Notifications for sides outside the listened set are ignored, so a side removed by
            // StopListeningForCommunicationEvents no longer reaches InitialReadCompleteChanged
            // while the other side keeps the handler attached.
            if (!_ListenToCommEventsSide.Side.HasFlag(side))
            {
                return;
            }

            InitialReadCompleteChanged(side);
        }

        protected virtual void InitialReadCompleteChanged(Side side)
        {
        }

        protected abstract FittingInstrument GetFittingInstrument(Side side);
        protected abstract bool IsFeatureCommandReady(ReadCompleteState readCompleteState);

        /// <summary>
        /// Checks run in order: a null instrument gives Undefined; a non-live source gives
        /// NoReadsPending because there is nothing to read; a live instrument whose last connection
        /// status is false, or that cannot communicate, gives CannotDetermine; otherwise the
        /// subclass's IsFeatureCommandReady decides between ReadsPending and NoReadsPending.
        /// Undefined is therefore returned only for a null instrument.
        /// </summary>
        protected ReadPendingState GetFeatureCommandReadPendingState(Side side)
        {
            FittingInstrument fittingInstrument = GetFittingInstrument(side);
            if (fittingInstrument != null)
            {
                if (fittingInstrument.Source != FittingInstrumentSource.Live)
                {
                    return ReadPendingState.NoReadsPending;
                }

                if (fittingInstrument.Source == FittingInstrumentSource.Live
                    && !fittingInstrument.SideCommServices.GetInterface<ISideConnectionStatusServices>()
                        .LastInstrumentConnectionStatus)
                {
                    return ReadPendingState.CannotDetermine;
                }

                if (!fittingInstrument.CanCommunicateWithLiveInstrument)
                {
                    return ReadPendingState.CannotDetermine;
                }

                if (fittingInstrument.Source == FittingInstrumentSource.Live)
                {
                    if (!IsFeatureCommandReady(fittingInstrument.ReadCompleteState))
                    {
                        return ReadPendingState.ReadsPending;
                    }

                    return ReadPendingState.NoReadsPending;
                }
            }

            return ReadPendingState.Undefined;
        }

        public Side SideBeingListenedToForCommunicationEvents
        {
            get { return _ListenToCommEventsSide.Side; }
        }

        public virtual void Dispose()
        {
            StopListeningForCommunicationEvents(Side.Both);
        }
    }
}
