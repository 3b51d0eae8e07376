using System;

namespace Zenrovio.Hia.Audiology.Instrument
{
    /// <summary>
    /// Carries the air-conduction audiogram curve after an audiogram edit in the fitting MDA.
    /// </summary>
    public class ACAudiogramChangedEventArgs : EventArgs
    {
        public ACAudiogramChangedEventArgs(AudiogramCurve acAudiogramCurve)
        {
            ACAudiogramCurve = acAudiogramCurve;
        }

        public AudiogramCurve ACAudiogramCurve { get; private set; }
    }
}
