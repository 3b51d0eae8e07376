using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Inspire.InstallProcess
{
    /// <summary>
    /// Whether WPF renders in hardware: only render tier 2 counts. Below it, a window passed to
    /// EnableDisable is switched to software rendering.
    /// </summary>
    public class HardwareAcceleration
    {
        private static readonly HardwareAcceleration _instance = new HardwareAcceleration();

        public static HardwareAcceleration Instance { get { return _instance; } }

        public bool Enabled { get; private set; }

        private HardwareAcceleration()
        {
        }

        public bool EnableDisable(Window window)
        {
            Enabled = (RenderCapability.Tier >> 16) == 2;
            if (!Enabled)
            {
                var source = PresentationSource.FromVisual(window) as HwndSource;
                if (source != null && source.CompositionTarget != null)
                {
                    source.CompositionTarget.RenderMode = RenderMode.SoftwareOnly;
                }
            }
            return Enabled;
        }
    }
}
