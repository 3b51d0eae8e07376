using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;


namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Defines the procedure for composing an audiogram
    /// </summary>
    public abstract class AudiogramComposer
    {
        /// <summary>
        /// Starts a new live fitting scenario, setting the side and the audiology instrument in it up
        /// suitable for use with a live fitting session.
        /// </summary>
        public abstract void StartNewLiveFittingScenario(Side side, IAudiologyInstrument audiologyInstrument);

        /// <summary>
        /// Starts a fit with current view audiogram scenario, setting the side and the audiology instrument in it up
        /// suitable for use with a scenario where we want to fit the instrument to the currently selected audiogram.
        /// </summary>
        public abstract void StartFitWithCurrentViewAudiogramScenario(Side side, IAudiologyInstrument audiologyInstrument, Audiogram audiogramFromPreviousFitting, AudiogramMode audiogramModeFromPreviousFitting);

        /// <summary>
        /// Starts a simulation scenario, setting the side and the audiology instrument in it up
        /// suitable for use with a simulation session.
        /// </summary>
        public abstract void StartSimulatedFittingScenario(Side side, IAudiologyInstrument audiologyInstrument);

        /// <summary>
        /// Starts a fitting session that was deserialized from the offiec system, setting the side and the audiology instrument in it up
        /// suitable for use with a simulation session.
        /// </summary>
        public abstract void StartLoadedFromOfficeSystemFittingScenario(Side side, IAudiologyInstrument audiologyInstrument, Audiogram deserializedAudiogram, AudiogramMode deserializedAudiogramMode);
        /// <summary>
        /// Overload with a flag telling the implementation that the call comes from a derived
        /// class; what the flag changes is left to each implementation.
        /// </summary>
        public abstract void StartLoadedFromOfficeSystemFittingScenario(Side side, IAudiologyInstrument audiologyInstrument, Audiogram deserializedAudiogram, AudiogramMode deserializedAudiogramMode, bool comingFromChildClass);

        /// <summary>
        /// Checks for audiogram conflicts.
        /// </summary>
        /// <param name="side">Side.</param>
        /// <param name="conflictResolution">
        /// Conflict resolution option, used when you already know how you want to resolve the conflict.
        /// You can use this parameter to ignore the conflict, for example.
        /// </param>
        public abstract void CheckForAudiogramConflict(Side side, AudiogramConflictResolution? conflictResolution);

        /// <summary>
        /// Returns the main audiogram.
        /// </summary>
        public abstract Audiogram MainAudiogram { get; }

        /// <summary>
        /// Sets the main audiogram.
        /// </summary>
        public abstract void SetMainAudiogram(Side side, Audiogram audiogram);

        /// <summary>
        /// Gets the audiogram mode for the specified side.
        /// </summary>
        /// <param name="side">Side.</param>
        /// <returns>Audiogram mode</returns>
        public abstract AudiogramMode GetMainAudiogramMode(Side side);

        /// <summary>
        /// Sets the main audiogram mode for the specified side.
        /// </summary>
        public abstract void SetMainAudiogramMode(Side side, AudiogramMode audiogramMode);
    }
}
