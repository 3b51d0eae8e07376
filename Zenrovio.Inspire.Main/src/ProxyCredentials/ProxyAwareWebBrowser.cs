/*
 * Extends WebBrowser by making itself the OLE client site of its ActiveX instance, so the browser
 * can ask it for services through QueryService. That call hands back its IAuthenticate
 * implementation, which supplies the main view's window handle. An event sink attached to
 * DWebBrowserEvents2 raises NavigateError, but publishing stops after the first http or https
 * document completes. Script errors are shown during navigation and suppressed once a document
 * completes, and text size is set through the native IWebBrowser2 interface.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

///<summary> 
///This class extends the WebBrowser control to enable passing 
///Windows Authentication credentials to the destination. 
///</summary> 
namespace Zenrovio.Inspire.Main.ProxyCredentials
{
	public class WebBrowserNavigateErrorEventArgs : EventArgs
	{
		string urlValue;
		string frameValue;
		int statusCodeValue;
		bool cancelValue;

		public WebBrowserNavigateErrorEventArgs(string url, string frame, int statusCode, bool cancel)
		{
			urlValue = url;
			frameValue = frame;
			statusCodeValue = statusCode;
			cancelValue = cancel;
		}

		public string Url
		{
			get { return urlValue; }
			set { urlValue = value; }
		}
		public string Frame
		{
			get { return frameValue; }
			set { frameValue = value; }
		}
		public int StatusCode
		{
			get { return statusCodeValue; }
			set { statusCodeValue = value; }
		}
		public bool Cancel
		{
			get { return cancelValue; }
			set { cancelValue = value; }
		}
	}



	public class ProxyAwareWebBrowser : WebBrowser, IOleClientSite, IServiceProvider, IAuthenticate
	{
		private AxHost.ConnectionPointCookie cookie;
		private ProxyAwareWebBrowserEventHelper helper;
		IWebBrowser2 _axIWebBrowser2;

		public ProxyAwareWebBrowser()
			: base()
		{
			Navigate("about:blank");
			object activeXInstance = ActiveXInstance;
			IOleObject oleObject = activeXInstance as IOleObject;
			// Registering this object as the client site lets the browser call QueryService and
			// Authenticate below.
			oleObject.SetClientSite(this);
		}

		protected override void CreateSink()
		{
			base.CreateSink();
			// The helper forwards sink events to this control; the cookie keeps the connection
			// alive until DetachSink disconnects it, before the base detach runs.
			helper = new ProxyAwareWebBrowserEventHelper(this);
			cookie = new AxHost.ConnectionPointCookie(
				ActiveXInstance, helper, typeof(DWebBrowserEvents2));
		}

		protected override void DetachSink()
		{
			if (cookie != null)
			{
				cookie.Disconnect();
				cookie = null;
			}
			base.DetachSink();
		}

		public static Guid IID_IAuthenticate = new Guid("79eac9d0-baf9-11ce-8c82-00aa004ba90b");
		public const int INET_E_DEFAULT_ACTION = unchecked((int)0x800C0011);
		public const int S_OK = unchecked((int)0);

		private class ProxyAwareWebBrowserEventHelper :
		   System.Runtime.InteropServices.StandardOleMarshalObject,
		   DWebBrowserEvents2
		{
			private ProxyAwareWebBrowser parent;

			public ProxyAwareWebBrowserEventHelper(ProxyAwareWebBrowser parent)
			{
				this.parent = parent;
			}

			public void NavigateError(object pDisp, ref object url, ref object frame, ref object statusCode, ref bool cancel)
			{
				// The casts expect url and frame to be strings and statusCode to be an int.
				parent.OnNavigateError(new WebBrowserNavigateErrorEventArgs((string)url, (string)frame, (int)statusCode, cancel));
			}
		}


		public event WebBrowserNavigateErrorEventHandler NavigateError;

		/// <summary>
		/// Set to false after the first http or https page completes and never set back, so later
		/// errors raise no event for the life of the control.
		/// </summary>
		bool allowNavigateErrorPublishing = true;

		protected virtual void OnNavigateError(WebBrowserNavigateErrorEventArgs e)
		{
			if (allowNavigateErrorPublishing)
			{
				if (NavigateError != null)
				{
					NavigateError(this, e);
				}
			}
		}

		BrowserTextSize _TextSize = BrowserTextSize.Normal;
		protected override void OnNavigating(WebBrowserNavigatingEventArgs e)
		{
			// Script errors are shown while navigating and suppressed again in
			// OnDocumentCompleted.
			ScriptErrorsSuppressed = false;
			base.OnNavigating(e);
		}
		protected override void OnDocumentCompleted(
		   WebBrowserDocumentCompletedEventArgs e)
		{
			base.OnDocumentCompleted(e);
			ScriptErrorsSuppressed = true;
			if (e.Url.Scheme == "http" || e.Url.Scheme == "https")
			{
				allowNavigateErrorPublishing = false;
			}
		}

		protected override void AttachInterfaces(object nativeActiveXObject)
		{
			base.AttachInterfaces(nativeActiveXObject);
			// Kept because SetTextSize must call the native object directly; DetachInterfaces
			// clears it.
			this._axIWebBrowser2 = (IWebBrowser2)nativeActiveXObject;
		}

		protected override void DetachInterfaces()
		{
			base.DetachInterfaces();
			this._axIWebBrowser2 = null;
		}

		/// <summary>
		/// Any exception, including a null native reference, gives false and leaves _TextSize as it
		/// was.
		/// </summary>
		public bool SetTextSize(BrowserTextSize textSize)
		{
			// Need to call native COM object - WebBrowser property exposed by
			// AxHost is null at this point
			object size = (object)textSize;
			object nothing = null;

			try
			{
				this._axIWebBrowser2.ExecWB(OLECMDID.OLECMDID_ZOOM, OLECMDEXECOPT.OLECMDEXECOPT_DONTPROMPTUSER, ref size, ref nothing);
			}
			catch (Exception)
			{
				return false;
			}

			this._TextSize = textSize;
			return true;
		}



		/// <summary>
		/// These IOleClientSite members do nothing.
		/// </summary>
		public void SaveObject()
		{
		}
		public void GetMoniker(uint dwAssign,
					uint dwWhichMoniker,
					object ppmk)
		{
		}
		public void GetContainer(object ppContainer)
		{
			ppContainer = this;
		}
		public void ShowObject()
		{
		}
		public void OnShowWindow(bool fShow)
		{
		}
		public void RequestNewObjectLayout()
		{
		}
		public int QueryService(ref Guid guidService,
			ref Guid riid,
			out IntPtr ppvObject)
		{
			// A pointer is handed out only when both the service and the interface GUIDs equal
			// IID_IAuthenticate; otherwise the result is a zero pointer with
			// INET_E_DEFAULT_ACTION.
			int i = guidService.CompareTo(IID_IAuthenticate);
			if (i == 0)
			{
				i = riid.CompareTo(IID_IAuthenticate);
				if (i == 0)
				{
					ppvObject = Marshal.GetComInterfaceForObject(this,
						typeof(IAuthenticate));
					return S_OK;
				}
			}
			ppvObject = new IntPtr();
			return INET_E_DEFAULT_ACTION;
		}

		public int Authenticate(ref IntPtr phwnd,
		   ref IntPtr pszUsername,
		   ref IntPtr pszPassword)
		{
			// Supplies only the main view's window handle as the owner for any login prompt; the
			// username and password pointers keep what was passed in.
			phwnd = InspireController.Instance.View.Handle;
			return S_OK;
		}
	}
}
