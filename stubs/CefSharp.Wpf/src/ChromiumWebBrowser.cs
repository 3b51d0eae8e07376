// Stand-in for CefSharp's WPF browser control, whose Chromium renderer no registry serves: an empty control that loads no page; each load ends in a load error.
using System;
using System.Windows;
using System.Windows.Controls;

namespace CefSharp.Wpf
{
    public interface IWpfWebBrowser : IWebBrowser
    {
    }

    public class ChromiumWebBrowser : ContentControl, IWpfWebBrowser
    {
        /// <summary>The control itself, for a view to hand to its view model (WebBrowser="{Binding ..., Mode=OneWayToSource}").</summary>
        public static readonly DependencyProperty WebBrowserProperty =
            DependencyProperty.Register(nameof(WebBrowser), typeof(IWpfWebBrowser), typeof(ChromiumWebBrowser));

        private bool _disposed;

        public ChromiumWebBrowser()
        {
            WebBrowser = this;
            Loaded += (sender, e) => WebBrowser = this;
        }

        public IWpfWebBrowser WebBrowser
        {
            get { return (IWpfWebBrowser)GetValue(WebBrowserProperty); }
            set { SetValue(WebBrowserProperty, value); }
        }

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadErrorEventArgs> LoadError;

        /// <summary>The address last asked for.</summary>
        public string Address { get; set; }

        public ILifeSpanHandler LifeSpanHandler { get; set; }

        public IRequestHandler RequestHandler { get; set; }

        /// <summary>There is no Chromium renderer, so the page is not loaded: the load ends in a load error.</summary>
        public void Load(string url)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(ChromiumWebBrowser));
            }
            Address = url;
            LoadError?.Invoke(this, new LoadErrorEventArgs(url, CefErrorCode.Failed));
        }

        public void Reload()
        {
            Load(Address);
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
