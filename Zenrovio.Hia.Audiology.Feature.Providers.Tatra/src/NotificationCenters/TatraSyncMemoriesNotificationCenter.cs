using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.NotificationCenters
{
    /// <summary>
    /// Provides an <see cref="ISyncMemoriesNotification"/> for a hearingAid instrument.
    /// </summary>
    [Export(typeof(IFeatureNotificationCenter<ISyncMemoriesNotification>))]
    internal class TatraSyncMemoriesNotificationCenter : FeatureNotificationCenter<ISyncMemoriesNotification>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraSyncMemoriesNotificationCenter"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraSyncMemoriesNotificationCenter(TatraInstrument instrument)
        {
        }

        #endregion
    }
}
