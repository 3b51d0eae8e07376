// Stand-in for the CefSharp core API, whose Chromium renderer no registry serves: a browser loads no page, so each load ends in a load error.
using System;

namespace CefSharp
{
    /// <summary>The browser calls: loading an address, reloading it and the load events.</summary>
    public interface IWebBrowser : IDisposable
    {
        event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        event EventHandler<LoadErrorEventArgs> LoadError;

        ILifeSpanHandler LifeSpanHandler { get; set; }
        IRequestHandler RequestHandler { get; set; }

        void Load(string url);
        void Reload();
    }

    /// <summary>Handles a browser's life-span events; no Chromium browser is created here, so none is called back.</summary>
    public interface ILifeSpanHandler
    {
    }

    /// <summary>Handles a browser's requests; no Chromium browser is created here, so none is called back.</summary>
    public interface IRequestHandler
    {
    }

    public enum CefErrorCode
    {
        /// <summary>The load was replaced or cancelled.</summary>
        Aborted,
        /// <summary>The load failed.</summary>
        Failed
    }

    public class FrameLoadEndEventArgs : EventArgs
    {
        public FrameLoadEndEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(string failedUrl, CefErrorCode errorCode)
        {
            FailedUrl = failedUrl;
            ErrorCode = errorCode;
        }

        public string FailedUrl { get; }

        public CefErrorCode ErrorCode { get; }
    }

    public static class Cef
    {
        /// <summary>Pumps Chromium's message loop; without Chromium there is no work to do.</summary>
        public static void DoMessageLoopWork()
        {
        }
    }
}
