using Zenrovio.Hia.Audiology.FeatureNotification;
using Zenrovio.Hia.Audiology.Instrument;

namespace Zenrovio.Hia.Audiology.InstrumentBase.Tatra100.Public
{
    /// <summary>
    /// Instrument Base Extension for Instrument Framework
    /// </summary>
    public static class IAudiologyInstrumentFeatureNotificationExtension
    {
        /// <summary>
        /// Get a feature from Instruments Feature Notification Center.
        /// </summary>
        /// <param name="instrument">Audiology Instrument</param>
        public static IFeatureNotificationCenter<T> GetFeatureNotificationCenter<T>(this IAudiologyInstrument instrument) where T : INotification
        {
            // Non-Tatra instruments, or ones without a FeatureBuilder, yield null rather than
            // throwing.
            if (instrument is TatraInstrument x)
            {
                if (x.FeatureBuilder != null)
                {
                    return x.FeatureBuilder.GetFeatureNotificationCenter<T>();
                }
            }

            // Callers must check for null before subscribing to the hub.
            return null;
        }
    }
}
