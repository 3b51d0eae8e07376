/*
 * Adapts an OpenTok input audio device for UI binding the same way as the camera wrapper:
 * DisplayName and SystemId pass through the device's Name and Id, or are null when no device was
 * given.
 */
using static OpenTok.AudioDevice;
using Zenrovio.Shared.Controls.WPF;

namespace Zenrovio.Inspire.GlobalViews.WPF.VideoChat
{
    public class MicrophoneViewModel : PropertyChangedViewModel
    {
        private readonly OpenTok.AudioDevice.InputAudioDevice _inputAudioDevice;

        public MicrophoneViewModel(InputAudioDevice inputAudioDevice)
        {
            _inputAudioDevice = inputAudioDevice;
        }

        public InputAudioDevice AudioDevice
        {
            get
            {
                return _inputAudioDevice;
            }
        }

        public string DisplayName => AudioDevice?.Name;

        public string SystemId => AudioDevice?.Id;
    }
}
