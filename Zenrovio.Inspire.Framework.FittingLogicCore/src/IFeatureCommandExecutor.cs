/*
 * Drives a feature command on a chosen side. A caller can check IsCommandAvailable, map the side
 * through DetermineValidSideForFeature, call Begin and watch InProgress. Cancel takes no side.
 * Events report initiation, progress, completion and eaten exceptions.
 */
using System;
using Zenrovio.Framework;
using Zenrovio.Hia.Audiology;
using Zenrovio.Hia.Audiology.Communications;
using Zenrovio.Hia.Audiology.Instrument;
using Zenrovio.Inspire.Framework.Communications;

namespace Zenrovio.Inspire.Framework.FittingLogicCore
{
    /// <summary>
    /// Runs a feature command on a side and reports its progress and end.
    /// </summary>
    public interface IFeatureCommandExecutor
    {
        event EventHandler<SideEventArgs> FeatureCommandInitiated;
        event EventHandler<FeatureCommandCompletedEventArgs> FeatureCommandCompleted;
        event FeatureCommandProgressEventHandler FeatureCommandProgress;
        event UnexpectedExceptionEatenEventHandler UnexpectedExceptionEaten;
        Side DetermineValidSideForFeature(Side side);
        bool IsCommandAvailable(Side side);
        void Begin(Side side);
        void Cancel();
        bool InProgress { get; }
    }
}
