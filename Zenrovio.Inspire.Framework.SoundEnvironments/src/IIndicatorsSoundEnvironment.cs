/*
 * Plays indicator sounds one at a time or in sequence, and can stop them early, which raises
 * ForceStopped.
 */
using System;
using System.Collections.Generic;

namespace Zenrovio.Inspire.Framework.SoundEnvironments
{
    public interface IIndicatorsSoundEnvironment
    {
        void Dispose();

        void PlayIndicator(string name);

        void PlaySoundsSequentially(IEnumerable<string> soundKeys);

        void ForceStop();

        event EventHandler ForceStopped;
    }
}
