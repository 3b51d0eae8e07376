/*
 * Name-keyed dictionary of binaural adjustments. Its indexer returns null for a missing name
 * instead of throwing, and foreach over it yields the adjustments themselves rather than key/value
 * pairs.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class BinauralAdjustments : Dictionary<string, BinauralAdjustment>, IEnumerable<BinauralAdjustment>, IDisposable
    {
        new public BinauralAdjustment this[string key]
        {
            get
            {
                if (base.ContainsKey(key))
                {
                    return base[key];
                }
                return null;
            }
        }

        /// <summary>
        /// foreach on a variable of this type binds to this method, which lets callers iterate
        /// BinauralAdjustment items directly.
        /// </summary>
        new public IEnumerator<BinauralAdjustment> GetEnumerator()
        {
            return this.Values.GetEnumerator();
        }

        private bool _disposing = false;
        protected bool Disposed { get; private set; }
        public void Dispose()
        {
            if (!_disposing && !Disposed)
            {
                _disposing = true;
                PerformDispose();
            }
        }
        /// <summary>
        /// Only empties the dictionary and does not dispose the contained adjustments, so
        /// DisposeBinauralInstrument disposes each item first.
        /// </summary>
        protected virtual void PerformDispose()
        {
            Clear();
            Disposed = true;
        }
    }
}
