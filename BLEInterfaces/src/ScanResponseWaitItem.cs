using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace BLEInterfaces
{
    /// <summary>
    /// Collects the devices heard during a scan from the scan response events, one discovery info
    /// per address, updated by each later report. With addresses added, devices with other
    /// addresses are left out. With returnOnFirstFound the item completes on the first device
    /// taken.
    /// </summary>
    public class ScanResponseWaitItem : WaitForEventItem
    {
        /// <summary>
        /// The fixed part of the scan response event; the advertising data follows it as a
        /// length-prefixed array.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct Payload
        {
            public sbyte Rssi;
            public byte PacketType;
            public BLEAddress Sender;
            private byte _bond;
        }

        private readonly bool _returnOnFirstFound;
        private readonly List<string> _addressFilter = new List<string>();
        private readonly List<BluegigaBleDiscoveryInfo> _discoveryList = new List<BluegigaBleDiscoveryInfo>();

        public ScanResponseWaitItem(bool returnOnFirstFound)
        {
            _returnOnFirstFound = returnOnFirstFound;
        }

        /// <summary>
        /// A null list adds nothing.
        /// </summary>
        public void AddAddresses(List<string> addresses)
        {
            if (addresses != null)
            {
                lock (_lock)
                {
                    _addressFilter.AddRange(addresses);
                }
            }
        }

        public IList<BluegigaBleDiscoveryInfo> DiscoveryList
        {
            get
            {
                lock (_lock)
                {
                    return new List<BluegigaBleDiscoveryInfo>(_discoveryList);
                }
            }
        }

        public override void HandleEvent(MessageHeader header, IntPtr pHeader)
        {
            if (!IsEvent(header, ClassEnum.GAP, 0x00))
            {
                return;
            }

            var payload = ReadPayload<Payload>(pHeader);
            lock (_lock)
            {
                if (_addressFilter.Count > 0 && !_addressFilter.Any(a => payload.Sender.GetDoesAddressStringMatchWithoutConsideringAddressType(a)))
                {
                    return;
                }

                var known = _discoveryList.FirstOrDefault(d => d.Address == payload.Sender);
                if (known != null)
                {
                    known.UpdateAdvertismentData(pHeader, payload);
                }
                else
                {
                    _discoveryList.Add(new BluegigaBleDiscoveryInfo(payload.Sender, pHeader, payload));
                }
            }

            if (_returnOnFirstFound && !Complete)
            {
                SetComplete();
            }
        }
    }
}
