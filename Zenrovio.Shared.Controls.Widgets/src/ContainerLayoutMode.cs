/*
 * Container layout modes. None is zero, the default, followed by vertical, horizontal and
 * centering flow variants.
 */
namespace Zenrovio.Shared.Controls.Widgets
{
    public enum ContainerLayoutMode
    {
        None = 0,
        VerticalFlow = 1,
        HorizontalFlow = 2,
        CenteringFlow = 3,
        FullCenteringFlow = 4,
        VerticalCenteringFlow = 5,
        VerticalTopFlow = 6,
    }
}
