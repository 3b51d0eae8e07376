/*
 * Holds channel adjustments by name, returns null for missing names instead of throwing,
 * enumerates only the adjustments, and empties itself once on disposal.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public class ChannelAdjustments : Dictionary<string, IChannelAdjustment>, IEnumerable<IChannelAdjustment>, IDisposable
    {
        private bool _disposing;

        protected bool Disposed { get; private set; }

        public new IChannelAdjustment this[string key]
        {
            get
            {
                // Through this type an unknown key gives null; the base Dictionary indexer would
                // throw.
                if (ContainsKey(key))
                {
                    return base[key];
                }

                return null;
            }
        }

        public void Dispose()
        {
            // Repeat or reentrant calls do nothing, since _disposing is set before PerformDispose
            // runs.
            if (!_disposing && !Disposed)
            {
                _disposing = true;
                PerformDispose();
            }
        }

        protected virtual void PerformDispose()
        {
            Clear();
            Disposed = true;
        }

        /// <summary>
        /// Foreach over this type yields adjustments, not key/value pairs, which
        /// ChannelBase.MatrixChangeRefresh depends on.
        /// </summary>
        new public IEnumerator<IChannelAdjustment> GetEnumerator()
        {
            return Values.GetEnumerator();
        }
    }
}
