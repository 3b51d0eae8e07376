/*
 * Extends the user-control tinnitus provider with a level control attenuation limit. It has
 * options, enable and disable, a position, a dB value and a settable external handler, in the same
 * shape as the base interface's step size and reserve output members.
 */
using Zenrovio.Hia.Audiology.Feature.Common;
using System;
using System.Collections.Generic;

namespace Zenrovio.Hia.Audiology.InternalProviders
{
    public interface ITeslaUserControlTinnitusProvider : IUserControlTinnitusProvider, IAudiologyProvider
    {
        /// <summary>
        /// Has the same Action&lt;int, int&gt; shape as the base interface's reserve output and
        /// step size handlers.
        /// </summary>
        Action<int, int> ExternalAttenuationLimitHandler { get; set; }

        IEnumerable<AudiologyAdjustmentOption> AttenuationLimitOptions { get; }
        void SetLevelControlAttenuationLimitToDisabled();

        bool IsLevelControlAttenuationLimitEnabled { get; }

        double LevelControlAttenuationLimitIndB { get; }

        void SetLevelControlAttenuationLimitToPosition(int newPosition);

        void SetLevelControlAttenuationLimitToValue(double value);

        int LevelControlAttenuationLimitPosition { get; }

        /// <summary>
        /// Counterpart of the base UpdateReserveOutputInternalsWhenStepSizeChanges, applied to the
        /// attenuation limit.
        /// </summary>
        void UpdateAttenuationLimitInternalsWhenStepSizeChanges();

        void EnableLevelControlAttenuationLimit();

        void DisableLevelControlAttenuationLimit();
    }
}
