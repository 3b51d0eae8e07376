using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.NotificationCenters
{
    /// <summary>
    /// Provides an IMemoryEnvironmentUpdateNotifications for a tatra instrument.
    /// </summary>
    [Export(typeof (IFeatureNotificationCenter<IMemoryEnvironmentUpdateNotification>))]
    internal class TatraMemoryEnvironmentUpdateNotificationCenter : FeatureNotificationCenter<IMemoryEnvironmentUpdateNotification>
    {
        #region Private Fields

        /// <summary>
        /// Stored but never read or subscribed to, so this centre raises no update notifications by
        /// itself.
        /// </summary>
        private TatraInstrument _instrument;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraMemoryEnvironmentUpdateNotificationCenter"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraMemoryEnvironmentUpdateNotificationCenter(TatraInstrument instrument)
        {
            // Unlike the change notification centre, the constructor does not subscribe to any
            // instrument or memory events.
            _instrument = instrument;
        }

        #endregion
    }
}
