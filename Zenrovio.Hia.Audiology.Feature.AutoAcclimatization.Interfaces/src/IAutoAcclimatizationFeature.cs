using System;

namespace Zenrovio.Hia.Audiology.Feature.AutoAcclimatization.Interfaces
{
    /// <summary>
    /// Auto acclimatization of one instrument: the gain is raised step by step from a start level to the
    /// full prescription over the chosen duration. Handed out by the instrument's feature gateway.
    /// </summary>
    public interface IAutoAcclimatizationFeature : IFeature
    {
        /// <summary>
        /// Raised after a command or a best-fit run may have changed <see cref="CurrentAutoAcclimatizationState"/>.
        /// </summary>
        event EventHandler AutoAcclimatizationStateChanged;

        void StartAutoAcclimatization();
        void StopAutoAcclimatization();
        void PauseAutoAcclimatization();
        void ResumeAutoAcclimatization();
        void ResetAutoAcclimatization();

        /// <summary>
        /// Returns the auto acclimatization to its default "off" state.
        /// </summary>
        void ClearAutoAcclimatizationData();

        AutoAcclimatizationStartLevel SelectedStartLevel { get; set; }

        /// <summary>
        /// The duration settings and the days left.
        /// </summary>
        IAutoAccDurationController DurationController { get; }

        /// <summary>
        /// Progress from the start level towards the full prescription, in percent.
        /// </summary>
        int CurrentLevelPercentage { get; }

        AutoAcclimatizationProgressState CurrentAutoAcclimatizationState { get; }

        /// <summary>
        /// <see cref="CurrentAutoAcclimatizationState"/> as text for the user.
        /// </summary>
        string TranslatedCurrentAutoAcclimatizationState { get; }

        bool IsAutoAcclimatizationOn { get; }
        bool IsAutoAcclimatizationOff { get; }

        /// <summary>
        /// The offsets the model applies while auto acclimatization is on.
        /// </summary>
        float[] GetCurrentModelingOffsetsIfAutoAccIsOn();

        /// <summary>
        /// Takes over progress read from the other side or the instrument, in the units of
        /// <see cref="GetStepCounter"/> and <see cref="GetTimeStamp"/>.
        /// </summary>
        void SyncProgressAndState(int stepCounter, int timeStamp, bool isPaused);
        int GetStepCounter();
        int GetTimeStamp();

        /// <summary>
        /// Saves the full state, which <see cref="RestoreFullAutoAccState"/> brings back.
        /// </summary>
        void SaveFullAutoAccState();
        void RestoreFullAutoAccState();
    }
}
