using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Fitting.Communications;

namespace Zenrovio.Inspire.Framework.Communications
{
    /// <summary>
    /// Represents an interface to play tones.
    /// </summary>
    public interface IAudiometerManager : IDisposable
    {
        /// <summary>
        /// Gets or sets the speed of presenting a tone
        /// </summary>
        SweepSpeed SweepSpeed { get; set; }
 
        /// <summary>
        /// Raised for a set of tones. This shares its handler type with TonesFinished, so a
        /// subscriber knows start from finish only by which event it attached to.
        /// </summary>
        event TonePresentationEventHandler TonesStarting;
        /// <summary>
        /// Pairs with TonesStarting. A handler attached to one of them and not the other sees only
        /// half of each presentation.
        /// </summary>
        event TonePresentationEventHandler TonesFinished;
        /// <summary>
        /// Raised for a single tone. It uses a different handler type from the set events, so
        /// handlers cannot be shared between the two kinds.
        /// </summary>
        event SingleTonePresentationEventHandler ToneStarting;
        /// <summary>
        /// Pairs with ToneStarting. It has the same handler type, so one method can serve both
        /// events if it does not need to know which one fired.
        /// </summary>
        event SingleTonePresentationEventHandler ToneFinished;
 
        /// <summary>
        /// Sets whether to simulate communication with audiometer
        /// </summary>
        bool Simulated { set; }
 
        /// <summary>
        /// Queries if the instrument is attached and it can generate tones.
        /// </summary>
        /// <returns>Returns true if can generate tones.</returns>
        bool IsInstrumentAttachedWhichGeneratesTones(Side side);

        /// <summary>
        /// Queries whether the period of presenting a tone must be adapted to the response of the patient 
        /// or whether the period of presenting the tones is fixed (pulsed).
        /// </summary>
        /// <returns>Returns true if the period is fixed or false if the period depends on the response of the patient</returns>
        bool IsPulsedToneGenerationSupported(Side side);
 
        /// <summary>
        /// Sends a command to start playing a tone.
        /// </summary>
        /// <param name="ai">The instrument that may be used to play the tone.</param>
        /// <param name="simulated"><c>True</c> to simulate an instrument based on the programmer type we are in; 
        /// otherwise, <c>false</c>.</param>
        /// <param name="side">Right or left aid</param>
        /// <param name="frequency">Zero-based integer index representing the frequency that the tone should play.</param>
        /// <param name="level">Decibel level that the tone should play.</param>
        /// <param name="pulse">Flag indicating whether the tone's playback should be sustained (pulsed)
        /// or faded out (non-pulsed)</param>
        /// <param name="levelUnit">Levels are in decibels interacting sound pressure level (dB ISPL)</param>
        /// <returns>Returns true, if the tone is played. Returns false otherwise.</returns>
        bool StartPlayingTone(
            IAudiologyInstrument ai,
            bool simulated,
            Side side,
            int frequency,
            double level,
            bool pulse,
            LevelUnit levelUnit);

        /// <summary>
        /// Sends a command to start playing a set of tones.
        /// </summary>
        /// <param name="ai">The instrument that may be used to play the tones.</param>
        /// <param name="simulated"><c>True</c> to simulate an instrument based on the programmer type we are in; 
        /// otherwise, <c>false</c>.</param>
        /// <param name="side">Right or left aid</param>
        /// <param name="frequencies">Zero-based integer index representing the frequency that the tone should play.</param>
        /// <param name="levels">Decibel level that the tone should play.</param>
        /// <param name="sweepSpeed">Speed of presenting the tones</param>
        /// <param name="levelUnit">Levels are in decibels interacting sound pressure level (dB ISPL)</param>
        /// <returns>Returns true, if the tones are played. Returns false otherwise.</returns>
        bool StartPlayingTones(
            IAudiologyInstrument ai,
            bool simulated,
            Side side,
            int[] frequencies,
            double[] levels,
            SweepSpeed sweepSpeed,
            LevelUnit levelUnit);

        /// <summary>
        /// Sends a command to stop playing tones.
        /// </summary>
        /// <param name="side">Which instrument's tone should stop.</param>
        void StopTones(Side side);

        /// <summary>
        /// Queries if it a synchronous cloud fitting where there is no instrument attached.
        /// </summary>
        /// <returns>Returns true if it is a synchronous cloud fitting where there is no instrument attached</returns>
        bool IsSynchronousCloudFitting();
    }
}
