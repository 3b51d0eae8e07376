/*
 * Defines how audiology code reads and drives a hearing aid's tinnitus user control. It covers
 * which control mode is assigned, whether the control is reachable by phone or DTMF, and two
 * level-control settings, step size and reserve output. Each setting is exposed as an enabled
 * flag, a dB value, a position, a setter by value or position, and an option list. Events report
 * post-sync work, gesture position changes and side linking. Two settable Action<int, int>
 * handlers are available for outside code.
 */
using Zenrovio.Hia.Audiology.Feature.Common;
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    public interface IUserControlTinnitusProvider : IAudiologyProvider
    {
        event EventHandler RunPostSyncBusinessLogic;

        event EventHandler GestureAdjustmentPositionChanged;
        event EventHandler GestureAdjustmentPositionSet;

        event EventHandler<InstrumentSideEventArgs> SidesLinkedForE2ETinnitusControlChanged;

        bool IsUserControlSetToAnyTinnitus { get; }
        bool IsUserControlSetToTinnitusShortMuteLong { get; }

        bool IsUserControlSetToVCShortMemLong { get; }
        bool IsUserControlSetToBalanceControlShortMemoryLong { get; }

        bool IsUserControlAvailableViaPhone { get; }
        bool IsUserControlAvailableViaDTMF { get; }

        /// <summary>
        /// Each setting can be disabled on its own, but the enable and disable methods further down
        /// switch step size and reserve output together.
        /// </summary>
        void SetLevelControlStepSizeToDisabled();

        double LevelControlStepSizeIndB { get; }

        int LevelControlStepSizePosition { get; }

        bool IsLevelControlStepSizeEnabled { get; }

        void SetLevelControlStepSizeToValue(double value);

        void SetLevelControlStepSizeToPosition(int newPosition);

        void SetLevelControlReserveOutputToDisabled();

        bool IsLevelControlReserveOutputEnabled { get; }

        double LevelControlReserveOuputIndB { get; }

        void SetLevelControlReserveOutputToPosition(int newPosition);

        void SetLevelControlReserveOutputToValue(double value);

        int LevelControlReserveOuputPosition { get; }

        void UpdateReserveOutputInternalsWhenStepSizeChanges();

        void EnableLevelControlStepSizeAndReserveOutput();

        void DisableLevelControlStepSizeAndReserveOutput();

        void SetLevelControlStepSizeAndReserveOutputToDefaultPosition();

        /// <summary>
        /// The name ties the result to both the value and ROW; ROW is not a parameter, so the
        /// implementation must supply it.
        /// </summary>
        int GetReserveOuputNewPositionBasedOnValueAndROW(double value);

        bool IsReserveOutputNewValueValid(double value);

        int NumberOfStepsUpFromUseOutput { get; }

        int NumberOfStepsDownFromUseOutput { get; }

        /// <summary>
        /// T has no constraint, so the type argument, not a parameter, selects what the position or
        /// value is checked against.
        /// </summary>
        bool IsPositionValid<T>(int position);

        bool IsValueValid<T>(double value);

        Action<int, int> ExternalReserveOutputHandler { get; set; }

        Action<int, int> ExternalStepSizeHandler { get; set; }

        void SetT2KeyMappingsForTinnitus(bool dtmfEnabled);

        bool InMiddleOfUserControlSynchOperation();

        IEnumerable<AudiologyAdjustmentOption> StepSizeOptions { get; }

        IEnumerable<AudiologyAdjustmentOption> ReserveOutputOptions { get; }

        bool ShouldUseTeslaTinnitusUserControlFeature { get; }

        bool FunctionsLikeDigitalRotaryTinnitus { get; }

    }
}
