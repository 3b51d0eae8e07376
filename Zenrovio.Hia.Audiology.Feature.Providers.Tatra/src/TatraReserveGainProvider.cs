using System.ComponentModel.Composition;
using Zenrovio.Hia.Audiology.Definition;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Audiology.InternalProviders;
using Zenrovio.Hia.Audiology.Instrument.ProviderInterfaces;
using Zenrovio.Hia.Audiology.InstrumentBase.Hia.Adjustments;
using Zenrovio.Hia.Audiology.InstrumentBase.Tatra100;

namespace Zenrovio.Hia.Audiology.Feature.Providers.Tatra
{
    /// <summary>
    /// Returns headroom as reserve gain
    /// </summary>
    [Export(typeof (IAudiologyInstrumentProvider<TatraInstrument>))]
    internal class TatraReserveGainProvider : IReserveGainProvider
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="TatraReserveGainProvider"/> class.
        /// </summary>
        /// <param name="instrument">The instrument.</param>
        [ImportingConstructor]
        public TatraReserveGainProvider(TatraInstrument instrument)
        {
            TatraInstrument = instrument;
        }

        #endregion

        #region Private Properties

        private TatraInstrument TatraInstrument { get; set; }

        #endregion

        #region IReserveGainProvider Members

        /// <summary>
        /// Sets the reserve gain to 0dB.
        /// </summary>
        public void SetReserveGainTo0dB()
        {
            // Zero goes through the same path, so the HeadroomAsReserveGain adjustment is also
            // moved to its nearest taper position for 0 dB.
            SetReserveGainToClosestAllowedLevel(0);
        }

        /// <summary>
        /// Gets the current reserve gain.
        /// </summary>
        /// <returns>
        /// Current reserve gain value.
        /// </returns>
        public double GetCurrentReserveGain()
        {
            return TatraInstrument.InstrumentReserveGain;
        }

        /// <summary>
        /// Sets the reserve gain to closest allowed level.
        /// </summary>
        /// <param name="level">The level in dB.</param>
        public void SetReserveGainToClosestAllowedLevel(double level)
        {
            // The synchronizer is disposed immediately after setting, before the adjustment below
            // is touched.
            using (var reserveGainSynchronizer = new ReserveGainBandSynchronizer(TatraInstrument, 0))
            {
                // Truncates toward zero, so 2.7 dB is applied to the bands as 2 and -2.7 as -2,
                // while the taper lookup below still uses the unrounded 2.7.
                reserveGainSynchronizer.SetReserveGain((int) level);
            }

            // The adjustment is only updated when the definition maps headroom onto reserve gain;
            // otherwise only the band setting changes.
            if (TatraInstrument.Definition.SupportsAudiologyFeature(AudiologyFeature.DigitalRotaryVC))
            {
                var reserveGainAdjustment = (HIAInstrumentAdjustmentBase)TatraInstrument.Adjustments["ReserveGain"];

                // Sets the position without raising the normal change event; the next call raises
                // the event on its own.
                reserveGainAdjustment.SetPositionInternally(reserveGainAdjustment.Taper.FindNearestPositionForValue(level));

                // The old position is set to differ from the new one (1 when the position is 0,
                // otherwise 0), so listeners see a change even if the position is unchanged.
                reserveGainAdjustment.SetPositionAndRaiseEventOnly_ForAlternatePositionSettingOnly(
                    new AdjustmentPositionChangeAttemptedEventArgs((reserveGainAdjustment.Position == 0) ? 1 : 0, reserveGainAdjustment.Position, reserveGainAdjustment.Position));
            }
        }

        /// <summary>
        /// Gets the available reserve gain.
        /// </summary>
        /// <returns>
        /// Reserve gain.
        /// </returns>
        public double GetAvailableReserveGain()
        {
            using (var reserveGainSynchronizer = new ReserveGainBandSynchronizer(TatraInstrument, 0))
            {
                // The value is read inside the using block, before the synchronizer is disposed.
                return reserveGainSynchronizer.AvailableBandReserveGain;
            }
        }

        #endregion
    }
}
