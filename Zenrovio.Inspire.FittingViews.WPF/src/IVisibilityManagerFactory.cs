/*
 * Creates per-side visibility managers for response, target and audiogram curves, each given a
 * client to call with visibility changes; the caller gets back only an IDisposable.
 */
using System;
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;

namespace Zenrovio.Inspire.FittingViews.WPF
{
    public interface IVisibilityManagerFactory
    {
        IDisposable CreateResponseCurveVisibilityManager( IResponseCurvesVisibilityUpdatesClient updatesClient, Side side );
        IDisposable CreateTargetCurveVisibilityManager( ITargetCurvesVisibilityUpdatesClient updatesClient, Side side );
        IDisposable CreateAudiogramCurveVisibilityManager( IAudiogramCurvesVisibilityUpdatesClient updatesClient, Side side );
    }    
}
