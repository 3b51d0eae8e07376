/*
 * Four visibility flags passed to ApplyRules; a default instance has all flags false, so no rule
 * fires. AutoCenterGainAndOutputBase reads the soft, loud and max-output flags but not
 * AverageResponseVisible.
 */
using System;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    public struct AutoCenterResponseVisibilityCriteria
    {
        public bool SoftResponseVisible;
        public bool AverageResponseVisible;
        public bool LoudResponseVisible;
        public bool MaxOutputVisible;

        public AutoCenterResponseVisibilityCriteria(Boolean softResponseVisible, Boolean averageResponseVisible, Boolean loudResponseVisible, Boolean maxOutputVisible)
        {
            SoftResponseVisible = softResponseVisible;
            AverageResponseVisible = averageResponseVisible;
            LoudResponseVisible = loudResponseVisible;
            MaxOutputVisible = maxOutputVisible;
        }
    }
}
