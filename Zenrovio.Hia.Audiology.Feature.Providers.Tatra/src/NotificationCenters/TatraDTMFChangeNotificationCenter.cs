/*
 * Relays DTMF volume-control changes from the instrument to feature-notification subscribers.
 * Construction stores the instrument and subscribes once to the DTMFChanged event of its
 * DTMFVolumeControlEnabled adjustment.
 */
using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra.NotificationCenters
{
    /// <summary>
    /// Provides an IDTMFChangeNotification for a Tatra instrument.
    /// </summary>
    [Export(typeof (IFeatureNotificationCenter<IDTMFChangeNotification>))]
    internal class TatraDTMFChangeNotificationCenter : FeatureNotificationCenter<IDTMFChangeNotification>
    {
        private readonly TatraInstrument _instrument;

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraDTMFChangeNotificationCenter"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraDTMFChangeNotificationCenter(TatraInstrument instrument)
        {
            _instrument = instrument;
            // Must follow the assignment above, since Initialize reads the instrument's
            // adjustments.
            Initialize();
        }

        #endregion

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        public void Initialize()
        {
            // The "as" cast yields null when the entry is of another adjustment type.
            var DTMFChangedAdjustment = _instrument.Adjustments["DTMFVolumeControlEnabled"] as HIADTMFVolumeControlEnabledAdjustment;

            // When the cast fails, no handler is attached, so this center never broadcasts.
            if (DTMFChangedAdjustment != null)
            {
                // Calling Initialize again attaches a second handler, and each change is then
                // broadcast twice.
                DTMFChangedAdjustment.DTMFChanged += TatraDTMFChangeNotificationCenter_DTMFChanged;
            }
        }

        private void TatraDTMFChangeNotificationCenter_DTMFChanged(bool synch, int currentPosition)
        {
            // Passes the sync flag and position through unchanged.
            this.BroadcastDTMFChangeNotification(synch, currentPosition);
        }
    }
}
