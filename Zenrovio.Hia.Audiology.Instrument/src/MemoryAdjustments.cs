/*
 * Stores a memory's adjustments by string key. Lookups return null for absent keys, and
 * enumeration yields the adjustment values, not key/value pairs. Dispose disposes each adjustment
 * that implements IDisposable, then empties the dictionary. After that, the indexer, enumeration,
 * serialization hooks, ToString, Equals and GetHashCode throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.Serialization;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// This collection is immutable since it is a memory state that is transferable from instrument to instrument.
    /// </summary>
    public sealed class MemoryAdjustments : Dictionary<string, IMemoryAdjustment>, IEnumerable<IMemoryAdjustment>, IDisposable
    {
        private bool _disposed = false;
        /// <summary>
        /// Set at the start of Dispose, so a repeated or re-entrant call returns at once even while
        /// _disposed is still false.
        /// </summary>
        private bool _disposing = false;

        public new IMemoryAdjustment this[string key]
        {
            get 
            {
                CheckDisposed();
                // A missing key gives null instead of the KeyNotFoundException the base indexer
                // throws, so callers must check for null.
                if (this.ContainsKey(key))
                {
                    return base[key];
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Hides the dictionary's pair enumerator, so foreach over this type, including the loop in
        /// Dispose, gets IMemoryAdjustment values.
        /// </summary>
        public new IEnumerator<IMemoryAdjustment> GetEnumerator()
        {
            CheckDisposed();
            return this.Values.GetEnumerator();
        }

        public void Dispose()
        {
            if (!_disposing)
            {
                _disposing = true;
                foreach (IMemoryAdjustment candidate in this)
                {
                    IDisposable disposable = candidate as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
                this.Clear();
                // The disposed flag is set only after the loop, because that loop enumerates
                // through GetEnumerator, which would throw if the flag were already true.
                _disposed = true;
            }
        }

        private void CheckDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException("MemoryAdjustments");
            }
        }

        #region ISerializable Members

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            this.CheckDisposed();
            base.GetObjectData(info, context);
        }

        #endregion

        #region IDeserializationCallback Members

        public override void OnDeserialization(object sender)
        {
            this.CheckDisposed();
            base.OnDeserialization(sender);
        }

        #endregion

        #region Object Overrides

        public override string ToString()
        {
            this.CheckDisposed();
            return base.ToString();
        }

        public override bool Equals(object obj)
        {
            this.CheckDisposed();
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            this.CheckDisposed();
            return base.GetHashCode();
        }

        #endregion
    }
}
