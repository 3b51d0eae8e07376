/*
 * An adjustment tied to its parent channel. SuppressWithinChannelGainLimiting is marked obsolete
 * as an error, so any use of it fails to compile.
 */
using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    public interface IChannelAdjustment : IAdjustment
    {
        IChannel ParentChannel { get; }

        /// <summary>
        /// old AKA:ignoreWithinChannelGainLimiting
        /// </summary>
        [Obsolete("This property is obsolete.  Using gain control constrainer on the memory instead",true)]
        bool SuppressWithinChannelGainLimiting { get; set; }
    }
}
