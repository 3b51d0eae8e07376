/*
 * Tracks the feedback-cancellation state of the left and right memories bound to this entity and
 * turns it into two side values plus two localized status strings. Enabled marks a side as
 * succeeded and Disabled marks it as attempted; a memory without a FeedbackCancellation adjustment
 * adds nothing. OnMemoryBindChanging moves the state-change subscription to each newly bound
 * memory, and OnMemoryBindEnd recomputes once binding finishes. Later state changes are first
 * marshalled through AppController's BeginInvoke and then recomputed. InitializedSideChanged fires
 * only when either side value actually changes, and Dispose detaches from the memories still
 * bound.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Configuration;
using Zenrovio.Framework;

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.MVC;
using Zenrovio.Inspire.Framework.GlobalResources;

namespace Zenrovio.Inspire.Main
{
    public class AFIInitializedStatus : MemoryBoundEntity, IDisposable
    {
        /// <summary>
        /// Sides whose memory reports FeedbackCancellationState.Enabled, combined into Left, Right,
        /// Both or None.
        /// </summary>
        private Side _InitializedSucceededSide = Side.None;
        /// <summary>
        /// Sides whose memory reports FeedbackCancellationState.Disabled, combined the same way as
        /// the succeeded side.
        /// </summary>
        private Side _InitializedAttemptedSide = Side.None;

        /// <summary>
        /// Localized per-side texts rebuilt on every refresh; they stay empty when the memory lacks
        /// the FeedbackCancellation adjustment or reports a state the switches do not list.
        /// </summary>
        protected String _rightStatus = String.Empty;
        protected String _leftStatus = String.Empty;
        
        public AFIInitializedStatus ( Side side) : base( side)
        {
        }
        
        public Side InitializedSucceededSide { get { 
            return  _InitializedSucceededSide ;
        }}
        public Side InitializedAttemptedSide {
            get
            {                
                return _InitializedAttemptedSide;
            }
        }


        protected override void OnMemoryBindChanging(Side side, IMemory memory)
        {
            // Removes the handler from the memory currently bound on this side and attaches it to
            // the incoming one. A memory without the adjustment is never subscribed, so it is also
            // skipped on removal.
            IMemory currMemory = side == Side.Left ? BoundLeftMemory : BoundRightMemory;
            if(IsFBCSupported(currMemory))
            {
                currMemory.FeedbackCancellationStateChanged -= Memory_FeedbackCancellationStateChanged;
            }

            if(IsFBCSupported(memory))
            {
                memory.FeedbackCancellationStateChanged += Memory_FeedbackCancellationStateChanged;
            }

            base.OnMemoryBindChanging(side, memory);
        }

        protected override void OnMemoryBindEnd()
        {
            // Recomputes only after binding has ended, so both bound memories are read together
            // rather than one side at a time.
            RefreshInitializedStatus();

            base.OnMemoryBindEnd();
        }

        private bool IsFBCSupported(IMemory memory)
        {
            // Null-safe check used before every subscribe, unsubscribe and state read, so an
            // unbound side counts as unsupported.
            if (memory != null && memory.Adjustments["FeedbackCancellation"] != null)
            {
                return true;
            }
            return false;
        }

        private void RefreshInitializedStatus()
        {
            Side newInitializedSucceededSide = Side.None;
            Side newInitializedAttemptedSide = Side.None;

            // Clears the texts before recomputing so that a side which is no longer supported does
            // not keep its old message.
            _rightStatus = String.Empty;
            _leftStatus = String.Empty;

            // In AAAMode the memory states are ignored and both values are set to the fitting
            // state's current side, for example Left succeeded and Left attempted.
            if (ConfigurationManager.AppSettings["AAAMode"] == "True")
            {
                Side initSide = CurrentViewManager.Instance.BoundFittingState.CurrentSide;

                newInitializedSucceededSide = initSide;
                newInitializedAttemptedSide = initSide;
            }
            else
            {
                if (IsFBCSupported(BoundRightMemory))
                {
                    switch (BoundRightMemory.FeedbackCancellationState)
                    {
                        case FeedbackCancellationState.Enabled:
					        newInitializedSucceededSide = Side.Right;
                            _rightStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_INITIALIZED_SUCCEEDED);
                            break;
                        case FeedbackCancellationState.Disabled:
                            newInitializedAttemptedSide = Side.Right;
                            _rightStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_GAIN_REDUCED);
                            break;
                        case FeedbackCancellationState.NotConnected:
                            _rightStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEMORY_NOT_CONNECTED);
                            break;
                    }
                }

                if (IsFBCSupported(BoundLeftMemory))
                {
                    switch (BoundLeftMemory.FeedbackCancellationState)
                    {
                        case FeedbackCancellationState.Enabled:
                            // Right Enabled and left Enabled gives Both; right Disabled and left
                            // Enabled gives succeeded Left with attempted still Right.
                            newInitializedSucceededSide = (newInitializedSucceededSide == Side.Right) ? Side.Both : Side.Left;
                            _leftStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_INITIALIZED_SUCCEEDED);
                            break;
                        case FeedbackCancellationState.Disabled:
                            // Right NotConnected and left Disabled leaves attempted as None after
                            // the right pass, so the left pass sets it to Left.
                            newInitializedAttemptedSide = (newInitializedAttemptedSide == Side.Right) ? Side.Both : Side.Left;
                            _leftStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.FITTING_GAIN_REDUCED);
                            break; 
                        case FeedbackCancellationState.NotConnected:
                            _leftStatus = UITranslator.GetString(InspireStringEnums.InspireStringKeys.MEMORY_NOT_CONNECTED);
                            break;
                    }
                }
            }

            // The event fires only when either value changes, but the status strings above are
            // refreshed on every call even when no event follows.
            if (newInitializedAttemptedSide != _InitializedAttemptedSide || newInitializedSucceededSide != _InitializedSucceededSide)
            {
                _InitializedAttemptedSide = newInitializedAttemptedSide;
                _InitializedSucceededSide = newInitializedSucceededSide;
                OnInitializedSideChanged();

                if(_InitializedSideChanged != null)
                {
                    _InitializedSideChanged.Invoke(this, EventArgs.Empty);
                }
            }
        }

        protected virtual void OnInitializedSideChanged()
        {
        }

        /// <summary>
        /// When InvokeRequired is true, queues this same handler with the same arguments through
        /// BeginInvoke and returns, so the refresh runs only on a call where InvokeRequired is
        /// false.
        /// </summary>
        private void Memory_FeedbackCancellationStateChanged(object sender, EventArgs e)
        {
            if (AppController.Instance.BeginInvoke.InvokeRequired)
            {
                AppController.Instance.BeginInvoke.BeginInvoke<object, EventArgs>(Memory_FeedbackCancellationStateChanged, sender, e);
                return;
            }

            RefreshInitializedStatus();
        }

        [WeakEvent("_InitializedSideChanged")]
        public event EventHandler InitializedSideChanged
        {
            // Subscriptions are held in the WeakMulticastDelegate field, and
            // RefreshInitializedStatus invokes that field only when it is non-null.
            add
            {
                WeakMulticastDelegate<EventHandler>.Add(ref _InitializedSideChanged, value);
            }
            remove
            {
                WeakMulticastDelegate<EventHandler>.Remove(ref _InitializedSideChanged, value);
            }
        }
        private WeakMulticastDelegate<EventHandler> _InitializedSideChanged;


        /// <summary>
        /// Detaches from the memories bound at the time of the call, using the same support check
        /// that decided whether they were subscribed.
        /// </summary>
        public void Dispose()
        {
            if (IsFBCSupported(BoundRightMemory))
            {
                BoundRightMemory.FeedbackCancellationStateChanged -= Memory_FeedbackCancellationStateChanged;
            }

            if (IsFBCSupported(BoundLeftMemory))
            {
                BoundLeftMemory.FeedbackCancellationStateChanged -= Memory_FeedbackCancellationStateChanged;
            }
        }
    }
}
