/*
 * Supplies caller-sized graph images per side and memory index, and a legend image per side.
 */
namespace Zenrovio.Hia.Fitting.Reports
{
    using System.Drawing;

    public interface IGraphImageProvider
    {
        Image GetGraphImage(Size size, Zenrovio.Hia.Audiology.Side side, int memoryIndex);
        Image GetGraphLegend(Size size, Zenrovio.Hia.Audiology.Side side);
    }
}
