using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.NotificationCenters
{
    /// <summary>
    /// Provides an <see cref="IMuteNotification"/> for a hearingAid instrument.
    /// </summary>
    [Export(typeof(IFeatureNotificationCenter<IMuteNotification>))]
    internal class TatraMuteNotificationCenter : FeatureNotificationCenter<IMuteNotification>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraMuteNotificationCenter"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraMuteNotificationCenter(TatraInstrument instrument)
        {
        }

        #endregion
    }
}
