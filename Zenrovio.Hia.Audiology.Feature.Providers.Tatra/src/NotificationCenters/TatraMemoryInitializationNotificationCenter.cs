using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.NotificationCenters
{
    /// <summary>
    /// Provides an IMemoryInitializationNotification for a tatra instrument.
    /// </summary>
    [Export(typeof (IFeatureNotificationCenter<IMemoryInitializationNotification>))]
    internal class TatraMemoryInitializationNotificationCenter : FeatureNotificationCenter<IMemoryInitializationNotification>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraMemoryInitializationNotificationCenter"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraMemoryInitializationNotificationCenter(TatraInstrument instrument)
        {
        }

        #endregion
    }
}
