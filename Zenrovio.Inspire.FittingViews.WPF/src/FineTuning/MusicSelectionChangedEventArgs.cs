/*
 * Handler for music selection changes, plus whether a change came from the table or the graph.
 */
using Zenrovio.Hia.Audiology;
using Zenrovio.Inspire.Framework.FittingLogicCore;
namespace Zenrovio.Inspire.FittingViews.WPF.FineTuning
{
    public delegate void SelectionChangedHandler( object o, MusicSelectionChangedEventArgs e );

    public enum MusicSelectionChangedSource
    {
        Table,
        Graph
    }
}
