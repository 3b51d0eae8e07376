using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.NotificationCenters
{
    /// <summary>
    /// Provides an <see cref="IBestFitRuleHasBeenRunInstrumentWideNotification"/> for a hearingAid instrument.
    /// </summary>
    [Export(typeof(IFeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification>))]
    internal class TatraBestFitRuleHasBeenRunInstrumentWideNotificationCenter : FeatureNotificationCenter<IBestFitRuleHasBeenRunInstrumentWideNotification>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraBestFitRuleHasBeenRunInstrumentWideNotificationCenter"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraBestFitRuleHasBeenRunInstrumentWideNotificationCenter(TatraInstrument instrument)
        {
        }

        #endregion
    }
}
