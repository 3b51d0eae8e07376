namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    /// <summary>
    /// Adds hearing loss simulation effects to the basic sound playback contract.
    /// </summary>
    public interface IHearingLossSimulatorSoundEnvironment : ISoundEnvironmentBase
    {
        /// <summary>
        /// Applies a hearing loss simulation effect.
        /// </summary>
        /// <param name="frequency">The frequency.</param>
        /// <param name="dbLoss">The loss in dB.</param>
        void ApplyHLSEffect(int frequency, int dbLoss);

        /// <summary>
        /// Removes the HLS effect.
        /// </summary>
        void ClearHLSEffects();

        /// <summary>
        /// Sets the HLS effect amplitudes.
        /// </summary>
        /// <param name="amplitudes">The amplitudes.</param>
        /// <exception cref="InspireException"></exception>
        void SetHLSEffectAmplitudes(float[] amplitudes);
    }
}
