/*
 * Lets a thread wait up to a timeout while another thread can cut the wait short and say why. It
 * is built on an AutoResetEvent that starts unsignalled. Each Set releases one wait and then
 * resets itself. Interrupts made while no one waits are remembered, and several of them fold into
 * one that carries the last reason.
 */
using System;
using System.Threading;

namespace Zenrovio.Inspire.Framework.Communications.CommWorkFlow
{
    public class InterruptibleDelay
    {
        private readonly AutoResetEvent _Event = new AutoResetEvent(false);
        private InterruptReason _InterruptReason;
        public InterruptReason InterruptReason
        {
            get
            {
                return _InterruptReason;
            }
        }
        public void InterruptDelay(InterruptReason reason)
        {
            // The reason is written before Set, so the released waiter reads this reason.
            _InterruptReason = reason;
            _Event.Set();
        }
        /// <summary>
        /// Example: InterruptDelay(r) and then a 5-second wait returns r at once. A second 5-second
        /// wait then runs the full time and returns NotInterrupted.
        /// </summary>
        public InterruptReason DelayUntilTimeoutOrInterrupt(TimeSpan timeSpan)
        {
            if (_Event.WaitOne(timeSpan))
            {
                return _InterruptReason;
            }
            return InterruptReason.NotInterrupted;
        }
    }
}
