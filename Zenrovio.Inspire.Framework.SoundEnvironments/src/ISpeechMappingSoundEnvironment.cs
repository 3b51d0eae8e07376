using System;


namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    /// <summary>
    /// Also lists IDisposable, which the base interface already includes.
    /// </summary>
    public interface ISpeechMappingSoundEnvironment : ISoundEnvironmentBase, IDisposable
    {
        /// <summary>
        /// Runtime is what should be sent from the runtime.
        /// </summary>
        /// <param name="distance">Subject distance from the cns speakers.</param>
        void SetSoundDistance(Single distance, bool reset);
    }
}
