/*
 * Bond status events are read off the transceiver's I/O thread into a list under the shared lock,
 * and the expected count may be set from the caller's thread before or after they arrive; both
 * paths re-check completion, so early events are counted once the count is known.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Collects the bond status events the dongle sends for each stored bond after the get-bonds
    /// command, and completes once ExpectedResults of them have come.
    /// </summary>
    public class SecurityBondStatus : WaitForEventItem
    {
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct StatusValues
        {
            public byte BondHandle;
            private byte _keySize;
            private byte _mitm;
            private byte _keys;
        }

        private readonly List<StatusValues> _values = new List<StatusValues>();
        /// <summary>
        /// Null means the count is not yet known, so nothing completes before it is set.
        /// </summary>
        private int? _expectedResults;

        public byte ExpectedResults
        {
            get { return (byte)(_expectedResults ?? 0); }
            set
            {
                lock (_lock)
                {
                    // Setting 0 completes at once, since 0 events already meets it.
                    _expectedResults = value;
                    CheckComplete();
                }
            }
        }

        public List<StatusValues> Values
        {
            get
            {
                lock (_lock)
                {
                    // A copy, so callers can enumerate while HandleEvent keeps adding.
                    return new List<StatusValues>(_values);
                }
            }
        }

        public override void HandleEvent(MessageHeader header, IntPtr pHeader)
        {
            if (!IsEvent(header, ClassEnum.SM, 0x04))
            {
                return;
            }

            lock (_lock)
            {
                _values.Add(ReadPayload<StatusValues>(pHeader));
                CheckComplete();
            }
        }

        private void CheckComplete()
        {
            // Uses >= so events beyond the expected count still leave the item complete.
            if (_expectedResults.HasValue && _values.Count >= _expectedResults.Value && !Complete)
            {
                SetComplete();
            }
        }
    }
}
