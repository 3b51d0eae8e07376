// Stand-in for the OpenTok SDK's WPF video renderer, which no registry serves: no session ever connects here, so it receives no frames and shows nothing.
using System.Windows.Controls;

namespace OpenTok
{
    public class VideoRenderer : Control, IVideoRenderer
    {
    }
}
