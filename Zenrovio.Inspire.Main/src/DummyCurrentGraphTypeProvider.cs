/*
 * Supplies a graph-type provider that always answers FittingGraphType.Graph, for use when report
 * graphs are built.
 */
using Zenrovio.Inspire.Framework.FittingLogicCore;
using Zenrovio.Inspire.FittingViews.WPF.FittingGraphs;

namespace Zenrovio.Inspire.Main
{
    internal class DummyCurrentGraphTypeProvider : ICurrentGraphTypeProvider
    {
        public FittingGraphType GetCurrentlyDisplayedGraphType()
        {
            return FittingGraphType.Graph;
        }
    }
}
