// Stand-in for the OpenTok client SDK's camera and microphone access, which no registry serves: no camera or microphone is found.
using System;
using System.Collections.Generic;

namespace OpenTok
{
    /// <summary>Captures video from a camera.</summary>
    public class VideoCapturer
    {
        private VideoCapturer()
        {
        }

        /// <summary>The cameras on this machine: none is found.</summary>
        public static IList<VideoDevice> EnumerateDevices()
        {
            return new List<VideoDevice>();
        }

        public enum Resolution
        {
            MEDIUM
        }

        public enum FrameRate
        {
            FPS30
        }

        public class VideoDevice
        {
            private VideoDevice(string id, string name)
            {
                Id = id;
                Name = name;
            }

            public string Id { get; }
            public string Name { get; }

            public VideoCapturer CreateVideoCapturer(Resolution resolution, FrameRate frameRate)
            {
                return new VideoCapturer();
            }
        }
    }

    /// <summary>The audio devices a session uses.</summary>
    public class AudioDevice
    {
        private AudioDevice()
        {
        }

        /// <summary>The microphone set for publishing, if any.</summary>
        private static InputAudioDevice _inputAudioDevice;

        /// <summary>The microphones on this machine: none is found.</summary>
        public static IList<InputAudioDevice> EnumerateInputAudioDevices()
        {
            return new List<InputAudioDevice>();
        }

        public static void SetInputAudioDevice(InputAudioDevice device)
        {
            _inputAudioDevice = device ?? throw new ArgumentNullException(nameof(device));
        }

        public class InputAudioDevice
        {
            private InputAudioDevice(string id, string name)
            {
                Id = id;
                Name = name;
            }

            public string Id { get; }
            public string Name { get; }
        }
    }
}
