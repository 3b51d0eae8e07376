/*
 * Keeps a hearing aid lock code, the subscription flag and the release version in a fitting MDA in
 * step with one another. Setting a code stores it, enables the subscription and raises the release
 * version; clearing stores zero, disables the subscription and lowers the release version.
 * Subscription changes are reported through SubscriptionEnabledChanged. That event is also raised
 * with the current value after the MDA is deserialized for undo, until Dispose detaches that
 * handler.
 */
using Zenrovio.Hia.Audiology.Instrument.InstrumentServices;

using System;

namespace Zenrovio.Hia.Audiology.Instrument {

    /// <summary>
    /// Handles conversion of the HA lock value between Instrument and concrete Fitting or FittingMDA classes.
    /// </summary>
    internal class AudiologyInstrumentBaseLockService : IInstrumentLockService {

        IFittingMdaV1 fittingMda;

        /// <summary>
        /// The undo handler is attached here and removed in Dispose; removal works with a fresh
        /// delegate because delegates to the same method and target compare equal.
        /// </summary>
        public AudiologyInstrumentBaseLockService( IFittingMdaV1 mda) {
            fittingMda = mda;
            fittingMda.FittingMDADeserializedForUndo += new EventHandler(AudiologyInstrumentBaseLockService_FittingMDADeserializedForUndo);
        }

        /// <summary>
        /// The code is checked and stored first, so a rejected code throws before the subscription
        /// flag or release version is touched.
        /// </summary>
        public void SetLockCode(Int32 haLockCode) {
            SetLockCode(haLockCode, false);
            SetSubscriptionEnabled(true);
            SetReleaseVersion();
       }

        private void SetLockCode(Int32 haLockCode, Boolean allowAllZeros) {
            // Zero and negative codes are rejected unless allowAllZeros is set, which only
            // ClearLockCode does.
            if (allowAllZeros || haLockCode > 0) {
                fittingMda.HaLockCode = haLockCode;
            } else {
                throw new AudiologyException("HA Lock Code cannot be zero.");
            }
        }

        public Int32 GetLockCode() {
            var code = fittingMda.HaLockCode;
            return code;
        }

        /// <summary>
        /// Sets the lock code to an invalid value (0).
        /// </summary>
        public void ClearLockCode() {
            SetLockCode(0, true);
            SetSubscriptionEnabled(false);
            ResetReleaseVersion();

        }

        public Boolean GetSubscriptionEnabled() {
            return fittingMda.SubscriptionEnabled;
        }

        public void SetSubscriptionEnabled(Boolean val) {
            Boolean newSubscriptionEnabled = val;
            // Nothing is written or raised when the value is unchanged, so repeated calls with the
            // same value fire no extra events.
            if (fittingMda.SubscriptionEnabled != newSubscriptionEnabled) {
                Int32 oldSubscriptionEnabled = Convert.ToInt32(fittingMda.SubscriptionEnabled);
                fittingMda.SubscriptionEnabled = newSubscriptionEnabled;
                if (SubscriptionEnabledChanged != null) {
                    // The first argument carries the value read before the update, the others
                    // carry the new value.
                    SubscriptionEnabledChanged(this, new AdjustmentPositionChangeAttemptedEventArgs(oldSubscriptionEnabled, Convert.ToInt32(newSubscriptionEnabled), Convert.ToInt32(newSubscriptionEnabled)));
                }
            }
        }

        public event EventHandler<AdjustmentPositionChangeAttemptedEventArgs> SubscriptionEnabledChanged;

        private void AudiologyInstrumentBaseLockService_FittingMDADeserializedForUndo(object sender, EventArgs e) {
            Int32 subscriptionEnabled = Convert.ToInt32(fittingMda.SubscriptionEnabled);
            if (SubscriptionEnabledChanged != null) {
                SubscriptionEnabledChanged(this, new AdjustmentPositionChangeAttemptedEventArgs(subscriptionEnabled,subscriptionEnabled,subscriptionEnabled));
            }
        }

        // set the correct release version for lock code
        private void SetReleaseVersion() {
            // Release 2 becomes 4 and release 1 becomes 3; any other release is left as it is.
            // ResetReleaseVersion maps 4 back to 2 and 3 back to 1.
            if (fittingMda.ReleaseVersion == 2) { fittingMda.SetReleaseVersionFittingMDA(4); }
            if (fittingMda.ReleaseVersion == 1) { fittingMda.SetReleaseVersionFittingMDA(3); }
        }

        // reset to original release version on lock code deletion
        private void ResetReleaseVersion() {
            if (fittingMda.ReleaseVersion == 4) { fittingMda.SetReleaseVersionFittingMDA(2); }
            if (fittingMda.ReleaseVersion == 3) { fittingMda.SetReleaseVersionFittingMDA(1); }
        }

        public void Dispose() {
            fittingMda.FittingMDADeserializedForUndo -= new EventHandler(AudiologyInstrumentBaseLockService_FittingMDADeserializedForUndo);
        }
    }
}
