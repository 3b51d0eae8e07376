using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.NotificationCenters
{
    /// <summary>
    /// Provides an ITestModeNotification for a Tatra instrument.
    /// </summary>
    [Export(typeof (IFeatureNotificationCenter<ITestModeNotification>))]
    internal class TatraTestModeNotificationCenter : FeatureNotificationCenter<ITestModeNotification>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraTestModeNotificationCenter"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraTestModeNotificationCenter(TatraInstrument instrument)
        {
        }

        #endregion
    }
}
