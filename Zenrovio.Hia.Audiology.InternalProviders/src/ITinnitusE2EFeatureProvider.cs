using System;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    public interface ITinnitusE2EFeatureProvider : IAudiologyProvider
    {
        /// <summary>
        /// This event is fired when one instrument in a pair has the user control for tinnitus volume changed, and is sync'ed to 
        /// the paired hearing instrument.  Note, due to various client/servers involved, this will be fired as well as holding firm 
        /// when the volume control is already at the upper or lower limits.   This calls you to attempt to move the control.
        /// </summary>
        event EventHandler E2ETinnitusVolumeControlPostionChanged;

        /// <summary>
        /// Returns true if the sides are linked and the one of the user controls are assigned to tinnitus
        /// </summary>
        bool IsUserControlSetToAnyTinnitus { set; get; }

        /// <summary>
        /// Returns true if the sides are linked and the tinnitus user control is setup for E2E
        /// </summary>
        bool IsE2ETinnitusControlSet { get; }

        /// <summary>
        /// Returns true if the instrument sides are linked for e2e tinnitus
        /// </summary>
        bool SidesLinkedViaTinnitusE2E { get; }

    }
}
