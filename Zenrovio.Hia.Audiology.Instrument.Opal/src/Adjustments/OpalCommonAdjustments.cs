using System.Collections.Generic;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;

namespace Zenrovio.Hia.Audiology.Instrument.Opal.Adjustments
{
    /// <summary>
    /// The wireless adjustments that the Opal builders add to instruments with a wireless
    /// configuration: the remote control and audio streaming set, which the derived family
    /// builders (Gorilla, Impala, Koala) also list when they replace it.
    /// </summary>
    public static class OpalCommonAdjustments
    {
        public static IEnumerable<HIAInstrumentAdjustmentBase> GetOpalCommonAdjustments(IAudiologyInstrument ai)
        {
            yield return new OpalRemoteControlEnabledAdjustment();
            yield return new OpalRemoteControlSpecialFeatureAdjustment();
            yield return new OpalRemoteControlTypeAdjustment();
            yield return new HIAAudioStreamingEnabled();
            yield return new HIAAudioStreamingMode();
        }

        /// <summary>
        /// The Opal Two set is the Opal set.
        /// </summary>
        public static IEnumerable<HIAInstrumentAdjustmentBase> GetOpalTwoCommonAdjustments(IAudiologyInstrument ai)
        {
            return GetOpalCommonAdjustments(ai);
        }
    }
}
