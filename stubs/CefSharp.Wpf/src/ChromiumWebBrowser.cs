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
        public static readonly DependencyProperty AddressProperty = DependencyProperty.Register(
            nameof(Address), typeof(string), typeof(ChromiumWebBrowser),
            new PropertyMetadata(null, (d, e) => { if (e.NewValue != null) ((ChromiumWebBrowser)d).Load((string)e.NewValue); }));

        public static readonly DependencyProperty WebBrowserProperty = DependencyProperty.Register(
            nameof(WebBrowser), typeof(IWpfWebBrowser), typeof(ChromiumWebBrowser));

        private bool _disposed;

        public ChromiumWebBrowser()
        {
            WebBrowser = this;
        }

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadErrorEventArgs> LoadError;

        /// <summary>The address last asked for; setting it loads it.</summary>
        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        /// <summary>The control itself, which a view hands to its view model through a one-way-to-source binding.</summary>
        public IWpfWebBrowser WebBrowser
        {
            get { return (IWpfWebBrowser)GetValue(WebBrowserProperty); }
            set { SetValue(WebBrowserProperty, value); }
        }

        public ILifeSpanHandler LifeSpanHandler { get; set; }

        public IRequestHandler RequestHandler { get; set; }

        /// <summary>There is no Chromium renderer, so the page is not loaded: the load ends in a load error.</summary>
        public void Load(string url)
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(nameof(ChromiumWebBrowser));
            }
            if (Address != url)
            {
                // The address change loads it.
                Address = url;
                return;
            }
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
