/*
 * Small provider contracts for fitting graphs: per-side bookmark and original response curves with
 * bookmark and home events, the graph type now displayed, a settable navigate command, and the
 * instrument and memory index provider for memory-specific reports.
 */
using System.Windows.Input;
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Hia.Audiology;
using System;

namespace Zenrovio.Inspire.FittingViews.WPF.FittingGraphs
{
    public interface ISubjectiveSpaceCurveProvider
    {
        IResponseCurves GetCurrentBookmarkCurves( Side side );
        IResponseCurves GetOriginalCurves( Side side );
        event EventHandler BookmarkChanged;
        event EventHandler HomeButtonClicked;
    }

    public interface ICurrentGraphTypeProvider
    {
        FittingGraphType GetCurrentlyDisplayedGraphType();
    }

    public interface IGraphIndicator
    {
        ICommand NavigateCommand { get; set; }
    }

    public interface ISupportMemorySpecificReports
    {
        FittingInstrument FittingInstrument { get; }
        ICurrentMemoryIndexProvider CurrentMemoryIndexProvider { get; }
    }
}
