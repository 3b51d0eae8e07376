/*
 * Defines the contract for an instrument's auto acclimatization. It covers the lifecycle commands
 * (start, stop, pause, resume, reset and clear data), the choice of start level and total
 * duration, read-only progress and state queries, hooks run before and after best-fit rules, and
 * syncing of the step counter and time stamp.
 */
using System.Collections.Generic;
using Zenrovio.Hia.Audiology.Feature.Common;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    public interface IInstrumentAutoAcclimatizationProvider : IAudiologyProvider
    {
        void StartAutoAcclimatization();
        void StopAutoAcclimatization();
        void ClearAutoAcclimatizationData();

        void PauseAutoAcclimatization();
        void ResumeAutoAcclimatization();

        void ResetAutoAcclimatization();

        AutoAcclimatizationStartLevel SelectedStartLevel { get; set; }
        int CurrentLevelPercentage { get; }

        AudiologyAdjustmentOption SelectedTotalDurationOption { get; set; }
        IEnumerable<AudiologyAdjustmentOption> TotalDurationOptions { get; }

        AutoAcclimatizationProgressState CurrentAutoAcclimatizationState { get; }

        int TimeRemainingInDays { get; }

        void RespondToPreBestFitRules(bool saveState, bool useFullState);
        void RespondToPostBestFitRules();

        bool IsAutoAcclimatizationOn { get; }
        bool IsAutoAcclimatizationOff { get; }
        bool IsAutoAcclimatizationOnAndPaused { get; }

        float[] GetCurrentModelingOffsetsIfAutoAccIsOn();


        void SyncProgressAndState(int stepCounter, int timeStamp, bool isPaused);

        int GetStepCounter();
        int GetTimeStamp();

        /// <summary>
        /// RestoreToken takes no argument, so the token made by CreateSaveToken must be held by the
        /// implementation between the two calls.
        /// </summary>
        void CreateSaveToken(bool doFullRestore);
        void RestoreToken();

    }
}
