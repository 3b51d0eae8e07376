/*
 * Bundles the in-situ change-targets state and best-fit state with one flag per action marking the
 * audiogram as dirty for it. Being a struct with public fields, it is copied on assignment, so
 * setting a flag on a copy leaves the original unchanged.
 */
using System;
using System.Windows;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Hia.Engineering.Instrument;
using Zenrovio.Inspire.OfficeSystem.Noah4;
using Zenrovio.Translation;
using Zenrovio.Hia.Fitting.ExpertAssistant;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    internal struct InSituActionState
    {
        public InSituChangeTargetState InSituChangeTargetState;
        public InSituBestFitState InSituBestFitState;
        public Boolean AudiogramIsDirtyForChangeTargets;
        public Boolean AudiogramIsDirtyForBestFit;

        public InSituActionState(InSituChangeTargetState inSituChangeTargetState, InSituBestFitState inSituBestFitState, Boolean audiogramIsDirtyForChangeTargets, Boolean audiogramIsDirtyForBestFit)
        {
            InSituChangeTargetState = inSituChangeTargetState;
            InSituBestFitState = inSituBestFitState;
            AudiogramIsDirtyForChangeTargets = audiogramIsDirtyForChangeTargets;
            AudiogramIsDirtyForBestFit = audiogramIsDirtyForBestFit;
        }
    }
}
