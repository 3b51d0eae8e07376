using Zenrovio.Hia.Audiology.Feature.Adjustment.Common;
using Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus.Adjustments;
using Zenrovio.Hia.Audiology.InternalProviders;
using System;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.Tinnitus
{
    /// <summary>
    /// Groups a band, its level adjustment and the callback raised when the band is enabled; every
    /// member can be replaced after construction.
    /// </summary>
    internal class TinnitusBandContainer
    {
        /// <summary>
        /// Gets the TinnitusBandAdjustment
        /// </summary>
        public LockedAdjustment<HIATinnitusBandAdjustment> TinnitusBandAdjustment { get; set; }

        /// <summary>
        /// Gets the TinnitusBand
        /// </summary>
        public TinnitusBand TinnitusBand { get; set; }

        /// <summary>
        /// Gets the TinnitusBandEnabledEvent
        /// </summary>
        public Action<TinnitusBandEventArgs> TinnitusBandEnabledEvent { get; set; }
    }
}
