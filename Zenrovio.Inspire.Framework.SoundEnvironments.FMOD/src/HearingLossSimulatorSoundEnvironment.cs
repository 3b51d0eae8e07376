/*
 * Hearing-loss simulator environment. It loads the HearingLossSimulator event group through the
 * base class with a locale, and passes effect requests on to the shared FMOD event system.
 */
namespace Zenrovio.Inspire.Framework.SoundEnvironments.FMOD
{
    internal class HearingLossSimulatorSoundEnvironment : SoundEnvironmentBase, IHearingLossSimulatorSoundEnvironment
    {
        /// <summary>
        /// Eleven band frequencies in Hz. SetHLSEffectAmplitudes pairs amplitudes[i] with
        /// FREQUENCIES[i], so the array it receives needs at least eleven entries.
        /// </summary>
        private readonly int[] FREQUENCIES = new int[] { 125, 250, 500, 750, 1000, 1500, 2000, 3000, 4000, 6000, 8000 };

        public HearingLossSimulatorSoundEnvironment(string locale) : base(SoundEnvironment.HearingLossSimulator, "InspireDesigner/HearingLossSimulator", locale) { }

        #region IHearingLossSimulatorSoundEnvironment Members

        public void ApplyHLSEffect(int frequency, int dbLoss)
        {
            SoundEnvironmentManagerBase.Instance.FMODEventSystem.ApplyHLSEffect(frequency, dbLoss);
        }

        public void ClearHLSEffects()
        {
            SoundEnvironmentManagerBase.Instance.FMODEventSystem.ClearHLSEffects();
        }

        public void SetHLSEffectAmplitudes(float[] amplitudes)
        {
            for (var index = 0; index < FREQUENCIES.Length; index++)
            {
                // Amplitudes are offsets from 100 that are turned into a factor, for example -20
                // gives 80 / 100 = 0.8 and 0 gives 1.0.
                var amplitude = 100 + amplitudes[index];
                amplitude /= 100;
                SoundEnvironmentManagerBase.Instance.FMODEventSystem.ApplyHLSEffect(FREQUENCIES[index], amplitude);
            }
        }

        #endregion
    }
}
