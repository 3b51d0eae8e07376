namespace Zenrovio.Hia.Audiology.Communications
{
    /// <summary>
    /// Feature commands that can be sent to an instrument
    /// </summary>
    public enum FeatureCommand
    {
        /// <summary>
        /// Mute is 0, the default value of an uninitialized field.
        /// </summary>
        Mute = 0,
        GenerateTone = 1,
        GenerateToneFW1_17 = 2,
        FeedbackCanceller = 3,
        RealTimeData = 4,
        RTDInputAndGainMeasurement = 5,
        // Named by the communications layer (Zenrovio.Inspire.Framework.Communications).
        PulsedTones = 6,
        // Named by the fitting logic (Zenrovio.Inspire.Framework.FittingLogicCore).
        RealtimeDataStartStop = 7,
        RealtimeDataStartStopEx = 8
    }
}
