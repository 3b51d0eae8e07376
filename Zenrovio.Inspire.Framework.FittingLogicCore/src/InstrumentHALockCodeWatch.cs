/*
 * Tracks whether either of two fitting instruments has a nonzero lock code, and publishes the
 * result as HearingAidIsLocked with change notification. The constructor hooks connection and bind
 * events on both instruments, subscribes to each instrument's lock service and computes the first
 * status. Any of those events recomputes the status. Dispose unhooks everything and clears the
 * pair, so the watcher is not meant to be used afterwards.
 */
using System;
using System.ComponentModel;
using Zenrovio.Hia.Audiology;

using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    
    /// <summary>
    /// Watch if the instrument is locked
    /// </summary>
    public class InstrumentHALockCodeWatch : INotifyPropertyChanged, IDisposable
    {
        private readonly GenericPair<FittingInstrument> _instruments;

        public InstrumentHALockCodeWatch(FittingInstrument rightInstrument, FittingInstrument leftInstrument)
        {
            // Both instruments are dereferenced below without a null check, so neither argument
            // may be null.
            _instruments = new GenericPair<FittingInstrument>(leftInstrument, rightInstrument);

            foreach (Side side in Side.Both.GetSingleSideIterator())
            {
                FittingInstrument instrument = _instruments.GetValue(side);
                instrument.SameInstrumentConnectedChanged += OnInstrumentConnectionChanged;
                instrument.BindComplete += OnInstrumentConnectionChanged;
            }
            // Lock service events are bound before the first computation, so a lock change
            // reported after this point triggers a recomputation.
            BindToLockCodeEvents();
            UpdateLockedStatus();
        }

        /// <summary>
        /// A reconnect or completed bind can bring a new Instrument, so the lock service
        /// subscription is redone and the locked status is recomputed.
        /// </summary>
        private void OnInstrumentConnectionChanged(object sender, EventArgs e)
        {
            BindToLockCodeEvents();
            UpdateLockedStatus();
        }

        private void BindToLockCodeEvents()
        {
            foreach (Side side in Side.Both.GetSingleSideIterator())
            {
                FittingInstrument instrument = _instruments.GetValue(side);
                if (instrument.Instrument != null)
                {
                    if (instrument.Instrument.GetInstrumentService<IInstrumentLockService>() is IInstrumentLockService service)
                    {
                        // Removing before adding keeps exactly one subscription per service, even
                        // though this runs again on every connection change.
                        service.SubscriptionEnabledChanged -= this.LockCodePositionChangeAttempted;
                        service.SubscriptionEnabledChanged += this.LockCodePositionChangeAttempted;
                    }
                }
            }
        }

        private void LockCodePositionChangeAttempted(object o, EventArgs e)
        {
            UpdateLockedStatus();
        }

        private void UpdateLockedStatus()
        {
            // Starts unlocked, and a side with no Instrument or no lock service counts as
            // unlocked. For example, a left lock code of 0 and a right lock code of 7 gives true,
            // while both 0 gives false.
            Boolean isLocked = false;

            foreach (Side side in Side.Both.GetSingleSideIterator())
            {
                FittingInstrument instrument = _instruments.GetValue(side);
                if (instrument.Instrument != null)
                {
                    if (instrument.Instrument.GetInstrumentService<IInstrumentLockService>() is IInstrumentLockService service &&
                        service.GetLockCode() != 0)
                    {
                        isLocked = true;
                    }
                }
            }

            HearingAidIsLocked = isLocked;
        }
        
        public void Dispose()
        {
            // This is cleared first, so listeners get the unlocked state before the handlers and
            // instruments are released.
            HearingAidIsLocked = false;
            foreach (Side side in Side.Both.GetSingleSideIterator())
            {
                FittingInstrument instrument = _instruments.GetValue(side);
                instrument.SameInstrumentConnectedChanged -= OnInstrumentConnectionChanged;
                instrument.BindComplete -= OnInstrumentConnectionChanged;

                if (instrument.Instrument != null)
                {
                    if (instrument.Instrument.GetInstrumentService<IInstrumentLockService>() is IInstrumentLockService service)
                    {
                        service.SubscriptionEnabledChanged -= this.LockCodePositionChangeAttempted;
                    }
                }
                // Clearing the pair entries drops the instrument references, so the watcher cannot
                // be reused after disposal.
                _instruments.SetValue(side, null);
            }
        }

        private bool _hearingAidIsLocked;
        public bool HearingAidIsLocked
        {
            get => _hearingAidIsLocked;
            set
            {
                _hearingAidIsLocked = value;
                // The notification is raised on every assignment, even when the value is
                // unchanged, so each recomputation notifies listeners.
                OnPropertyChanged("HearingAidIsLocked");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Copying the delegate to a local keeps a handler removed on another thread between
            // the null check and the call from causing a NullReferenceException.
            var handlers = PropertyChanged;
            handlers?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
