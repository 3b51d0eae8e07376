using System.Windows.Controls;

namespace Zenrovio.DataVisualization.Charting
{
    /// <summary>
    /// A chart area that a view places by name (the self-learning graph); it shows what its
    /// template and content give it.
    /// </summary>
    public class Chart : ContentControl
    {
    }
}
