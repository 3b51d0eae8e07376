using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.NotificationCenters
{
    /// <summary>
    /// Provides an <see cref="IInstrumentMatrixChangedNotification"/> for a hearingAid instrument.
    /// </summary>
    [Export(typeof(IFeatureNotificationCenter<IInstrumentMatrixChangedNotification>))]
    internal class TatraInstrumentMatrixChangedNotificationCenter : FeatureNotificationCenter<IInstrumentMatrixChangedNotification>
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraInstrumentMatrixChangedNotificationCenter"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraInstrumentMatrixChangedNotificationCenter(TatraInstrument instrument)
        {
        }

        #endregion
    }
}
