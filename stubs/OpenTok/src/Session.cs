// Stand-in for the OpenTok client SDK's session, publisher and subscriber, which no registry serves: no video service is reachable here, so connecting a session reports a connection error and it never connects.
using System;

namespace OpenTok
{
    /// <summary>The SDK's shared context that sessions, publishers and subscribers are built in.</summary>
    public class Context
    {
        private Context()
        {
        }

        public static Context Instance { get; } = new Context();
    }

    /// <summary>A view that video frames are drawn into.</summary>
    public interface IVideoRenderer
    {
    }

    public enum ErrorCode
    {
        ConnectionFailed
    }

    /// <summary>The session's connection to the video service.</summary>
    public class Connection
    {
        internal Connection()
        {
        }
    }

    /// <summary>A participant's published audio and video.</summary>
    public class Stream
    {
        internal Stream(string id, bool hasAudio, bool hasVideo)
        {
            Id = id;
            HasAudio = hasAudio;
            HasVideo = hasVideo;
        }

        public string Id { get; }
        public bool HasAudio { get; }
        public bool HasVideo { get; }
    }

    public class Session
    {
        private Session()
        {
        }

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<ErrorEventArgs> Error;
        public event EventHandler<StreamEventArgs> StreamReceived;
        public event EventHandler<StreamEventArgs> StreamDropped;
        public event EventHandler<StreamEventArgs> StreamHasAudioChanged;
        public event EventHandler<StreamEventArgs> StreamHasVideoChanged;
        public event EventHandler<SignalEventArgs> Signal;

        /// <summary>The connection to the video service; null while not connected, which here is always.</summary>
        public Connection Connection { get; private set; }

        /// <summary>No video service is reachable, so the connection fails and Error is raised.</summary>
        public void Connect(string token)
        {
            Error?.Invoke(this, new ErrorEventArgs(ErrorCode.ConnectionFailed));
        }

        public void Disconnect()
        {
            if (Connection != null)
            {
                Connection = null;
                Disconnected?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Publish(Publisher publisher)
        {
            RequireConnection();
        }

        public void Unpublish(Publisher publisher)
        {
            RequireConnection();
        }

        public void Subscribe(Subscriber subscriber)
        {
            RequireConnection();
        }

        public void Unsubscribe(Subscriber subscriber)
        {
            RequireConnection();
        }

        private void RequireConnection()
        {
            if (Connection == null)
            {
                throw new InvalidOperationException("The session is not connected.");
            }
        }

        public class Builder
        {
            public Builder(Context context, string apiKey, string sessionId)
            {
            }

            public Session Build()
            {
                return new Session();
            }
        }

        public class ErrorEventArgs : EventArgs
        {
            public ErrorEventArgs(ErrorCode errorCode)
            {
                ErrorCode = errorCode;
            }

            public ErrorCode ErrorCode { get; }
        }

        public class StreamEventArgs : EventArgs
        {
            public StreamEventArgs(Stream stream)
            {
                Stream = stream;
            }

            public Stream Stream { get; }
        }

        public class SignalEventArgs : EventArgs
        {
            public SignalEventArgs(string type, string data)
            {
                Type = type;
                Data = data;
            }

            public string Type { get; }
            public string Data { get; }
        }
    }

    /// <summary>The local participant's audio and video, sent once its session is connected.</summary>
    public class Publisher : IDisposable
    {
        private Publisher()
        {
        }

        public event EventHandler<ErrorEventArgs> Error;

        public bool PublishAudio { get; set; }
        public bool PublishVideo { get; set; }

        public void Dispose()
        {
        }

        public class Builder
        {
            public Builder(Context context)
            {
            }

            public IVideoRenderer Renderer { get; set; }
            public VideoCapturer Capturer { get; set; }
            public bool HasAudioTrack { get; set; }
            public bool HasVideoTrack { get; set; }

            public Publisher Build()
            {
                return new Publisher();
            }
        }

        public class ErrorEventArgs : EventArgs
        {
        }
    }

    /// <summary>Receives a remote participant's stream into a renderer.</summary>
    public class Subscriber
    {
        private Subscriber()
        {
        }

        public class Builder
        {
            public Builder(Context context, Stream stream)
            {
            }

            public IVideoRenderer Renderer { get; set; }

            public Subscriber Build()
            {
                return new Subscriber();
            }
        }
    }
}
