using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.NotificationCenters
{
    /// <summary>
    /// Provides an <see cref="IBestFitRuleToBeRunNotification"/> for a hearingAid instrument.
    /// </summary>
    [Export(typeof(IFeatureNotificationCenter<IBestFitRuleToBeRunNotification>))]
    internal class TatraBestFitRuleToBeRunNotificationCenter : FeatureNotificationCenter<IBestFitRuleToBeRunNotification>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraBestFitRuleToBeRunNotificationCenter"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraBestFitRuleToBeRunNotificationCenter(TatraInstrument instrument)
        {
        }

        #endregion
    }
}
