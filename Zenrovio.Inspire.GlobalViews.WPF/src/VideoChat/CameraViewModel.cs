/*
 * Adapts an OpenTok video capture device for UI binding, exposing the wrapped device's Name as
 * DisplayName and Id as SystemId, both of which read null when the constructor received a null
 * device.
 */
using static OpenTok.VideoCapturer;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.VideoChat
{
    public class CameraViewModel : PropertyChangedViewModel
    {
        private readonly OpenTok.VideoCapturer.VideoDevice _videoDevice;

        public CameraViewModel(VideoDevice videoDevice)
        {
            _videoDevice = videoDevice;
        }

        public VideoDevice VideoDevice
        {
            get
            {
                return _videoDevice;
            }
        }

        public string DisplayName => VideoDevice?.Name;

        public string SystemId => VideoDevice?.Id;
    }
}
