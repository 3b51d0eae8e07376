using System;
using System.Net;
using System.Net.NetworkInformation;

namespace Zenrovio.Inspire.Main.ProxyCredentials
{
    /// <summary>
    /// Explicit values 0 to 4 keep the order from smallest to largest text size.
    /// </summary>
    public enum BrowserTextSize
    {
        Smallest = 0,
        Smaller = 1,
        Normal = 2,
        Larger = 3,
        Largest = 4
    }

    /// <summary>
    /// Defines a credential manager that can manage credentials for a particular host.
    /// </summary>
    public interface ICredentialsManager
    {
        /// <summary>
        /// Validate the provided credentials.
        /// </summary>
        /// <param name="hostName">The host name.</param>
        /// <param name="forcePrompt">if set to <c>true</c> force prompt to ask user for credentials.</param>
        /// <param name="canceled">if set to <c>true</c> user canceled dialog.</param>
        ICredentials GetCredentials(string hostName, bool forcePrompt, out bool canceled);
    }

    /// <summary>
    /// Credentials for a proxy to reach a destination; canceled is set when the user closes the
    /// prompt.
    /// </summary>
    public interface IProxyCredentialsManager
    {
        /// <summary>
        /// Retrieves valid proxy credentials, if they are valid. This includes prompting the user.
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <param name="forcePrompt">if set to true this method will always show the login dialog.</param>
        /// <param name="canceled">if set to <c>true</c> [canceled].</param>
        /// <returns>
        /// Null if not valid or not needed, otherwise credentials for use with a proxy.
        /// </returns>
        ICredentials GetProxyCredentials(Uri destination, bool forcePrompt, out bool canceled);

        /// <summary>
        /// Gets the proxy credentials.
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <param name="forcePrompt">if set to <c>true</c> [force prompt].</param>
        /// <param name="canceled">if set to <c>true</c> [canceled].</param>
        /// <returns></returns>
        IWebProxy GetProxyWithCredentials(Uri destination, bool forcePrompt, out bool canceled);
    }

    /// <summary>
    /// COM import of IAuthenticate. The GUID must match the COM interface, and since it is
    /// IUnknown-based, method order defines the vtable layout and must not change.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("79EAC9D0-BAF9-11CE-8C82-00AA004BA90B")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public interface IAuthenticate
    {
        /// <summary>
        /// PreserveSig returns the HRESULT as an int rather than turning failure into an exception,
        /// so callers must check it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
        int Authenticate(ref System.IntPtr phwnd, ref System.IntPtr pszUsername, ref System.IntPtr pszPassword);
    }

    /// <summary>
    /// COM IServiceProvider, which is unrelated to System.IServiceProvider; fully qualify where
    /// both are in scope.
    /// </summary>
    [System.Runtime.InteropServices.ComImportAttribute()]
    [System.Runtime.InteropServices.GuidAttribute("6d5140c1-7436-11ce-8034-00aa006009fa")]
    [System.Runtime.InteropServices.InterfaceTypeAttribute(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
    [System.Runtime.InteropServices.ComVisibleAttribute(false)]
    public interface IServiceProvider
    {

        /// <summary>
        /// HRESULT comes back as an int; ppvObject is only meaningful when it signals success.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.PreserveSig)]
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
        int QueryService(ref System.Guid guidService, ref System.Guid riid, out System.IntPtr ppvObject);
    }

    /// <summary>
    /// IWebBrowser2 as a dual interface; calls are bound by the DispId on each member, so those ids
    /// must match the COM definition exactly.
    /// </summary>
    [System.Runtime.InteropServices.TypeLibTypeAttribute(((short)(System.Runtime.InteropServices.TypeLibTypeFlags.FHidden
                    | (System.Runtime.InteropServices.TypeLibTypeFlags.FDual
                    | System.Runtime.InteropServices.TypeLibTypeFlags.FOleAutomation))))]
    [System.Runtime.InteropServices.Guid("D30C1661-CDAF-11d0-8A3E-00C04FC9E26E")]
    [System.Runtime.InteropServices.ComImport()]
    public interface IWebBrowser2
    {
        [System.Runtime.InteropServices.DispId(100)]
        void GoBack();

        [System.Runtime.InteropServices.DispId(101)]
        void GoForward();

        [System.Runtime.InteropServices.DispId(102)]
        void GoHome();

        [System.Runtime.InteropServices.DispId(103)]
        void GoSearch();

        /// <summary>
        /// Optional arguments are passed as ref object, so callers pass boxed values or null
        /// variants.
        /// </summary>
        [System.Runtime.InteropServices.DispId(104)]
        void Navigate([System.Runtime.InteropServices.In()] string Url, [System.Runtime.InteropServices.In()] ref object flags, [System.Runtime.InteropServices.In()] ref object targetFrameName, [System.Runtime.InteropServices.In()] ref object postData, [System.Runtime.InteropServices.In()] ref object headers);

        /// <summary>
        /// Refresh uses a negative, standard dispatch id, unlike the others in the 100 range.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-550)]
        void Refresh();

        [System.Runtime.InteropServices.DispId(105)]
        void Refresh2([System.Runtime.InteropServices.In()] ref object level);

        [System.Runtime.InteropServices.DispId(106)]
        void Stop();

        [System.Runtime.InteropServices.DispId(200)]
        object Application { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]get; }

        [System.Runtime.InteropServices.DispId(201)]
        object Parent { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]get; }

        [System.Runtime.InteropServices.DispId(202)]
        object Container { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]get; }

        [System.Runtime.InteropServices.DispId(203)]
        object Document { [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.IDispatch)]get; }

        [System.Runtime.InteropServices.DispId(204)]
        bool TopLevelContainer { get; }

        [System.Runtime.InteropServices.DispId(205)]
        string Type { get; }

        [System.Runtime.InteropServices.DispId(206)]
        int Left { get; set; }

        [System.Runtime.InteropServices.DispId(207)]
        int Top { get; set; }

        [System.Runtime.InteropServices.DispId(208)]
        int Width { get; set; }

        [System.Runtime.InteropServices.DispId(209)]
        int Height { get; set; }

        [System.Runtime.InteropServices.DispId(210)]
        string LocationName { get; }

        [System.Runtime.InteropServices.DispId(211)]
        string LocationURL { get; }

        [System.Runtime.InteropServices.DispId(212)]
        bool Busy { get; }

        [System.Runtime.InteropServices.DispId(300)]
        void Quit();

        [System.Runtime.InteropServices.DispId(301)]
        void ClientToWindow(out int pcx, out int pcy);

        [System.Runtime.InteropServices.DispId(302)]
        void PutProperty([System.Runtime.InteropServices.In()] string property, [System.Runtime.InteropServices.In()] object vtValue);

        [System.Runtime.InteropServices.DispId(303)]
        object GetProperty([System.Runtime.InteropServices.In()] string property);

        [System.Runtime.InteropServices.DispId(0)]
        string Name { get; }

        /// <summary>
        /// HWND is exposed as int, so the handle is truncated to 32 bits.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-515)]
        int HWND { get; }

        [System.Runtime.InteropServices.DispId(400)]
        string FullName { get; }

        [System.Runtime.InteropServices.DispId(401)]
        string Path { get; }

        [System.Runtime.InteropServices.DispId(402)]
        bool Visible { get; set; }

        [System.Runtime.InteropServices.DispId(403)]
        bool StatusBar { get; set; }

        [System.Runtime.InteropServices.DispId(404)]
        string StatusText { get; set; }

        [System.Runtime.InteropServices.DispId(405)]
        int ToolBar { get; set; }

        [System.Runtime.InteropServices.DispId(406)]
        bool MenuBar { get; set; }

        [System.Runtime.InteropServices.DispId(407)]
        bool FullScreen { get; set; }

        [System.Runtime.InteropServices.DispId(500)]
        void Navigate2([System.Runtime.InteropServices.In()] ref object URL, [System.Runtime.InteropServices.In()] ref object flags, [System.Runtime.InteropServices.In()] ref object targetFrameName, [System.Runtime.InteropServices.In()] ref object postData, [System.Runtime.InteropServices.In()] ref object headers);

        /// <summary>
        /// The result may combine several OLECMDF bits; test each with a bitwise AND rather than
        /// comparing for equality.
        /// </summary>
        [System.Runtime.InteropServices.DispId(501)]
        OLECMDF QueryStatusWB([System.Runtime.InteropServices.In()] OLECMDID cmdID);

        /// <summary>
        /// pvaOut is both in and out; the callee may replace the passed object.
        /// </summary>
        [System.Runtime.InteropServices.DispId(502)]
        void ExecWB([System.Runtime.InteropServices.In()] OLECMDID cmdID, [System.Runtime.InteropServices.In()] OLECMDEXECOPT cmdexecopt, [System.Runtime.InteropServices.In()] ref object pvaIn, [System.Runtime.InteropServices.In()] [System.Runtime.InteropServices.Out()] ref object pvaOut);

        [System.Runtime.InteropServices.DispId(503)]
        void ShowBrowserBar([System.Runtime.InteropServices.In()] ref object pvaClsid, [System.Runtime.InteropServices.In()] ref object pvarShow, [System.Runtime.InteropServices.In()] ref object pvarSize);

        /// <summary>
        /// Read as the WinForms enum, whose values line up with the COM ready state numbers.
        /// </summary>
        [System.Runtime.InteropServices.DispId(-525)]
        System.Windows.Forms.WebBrowserReadyState ReadyState { get; }

        [System.Runtime.InteropServices.DispId(550)]
        bool Offline { get; set; }

        [System.Runtime.InteropServices.DispId(551)]
        bool Silent { get; set; }

        [System.Runtime.InteropServices.DispId(552)]
        bool RegisterAsBrowser { get; set; }

        [System.Runtime.InteropServices.DispId(553)]
        bool RegisterAsDropTarget { get; set; }

        [System.Runtime.InteropServices.DispId(554)]
        bool TheaterMode { get; set; }

        [System.Runtime.InteropServices.DispId(555)]
        bool AddressBar { get; set; }

        [System.Runtime.InteropServices.DispId(556)]
        bool Resizable { get; set; }
    }

    /// <summary>
    /// Values 0 to 3 are passed straight to COM and must keep these numbers.
    /// </summary>
    public enum OLECMDEXECOPT
    {

        /// <summary>
        /// Execute the command using the default behavior.
        /// </summary>
        OLECMDEXECOPT_DODEFAULT = 0,

        /// <summary>
        /// Execute the command, prompting the user for input if necessary.
        /// </summary>
        OLECMDEXECOPT_PROMPTUSER = 1,

        /// <summary>
        /// Execute the command without prompting the user.
        /// </summary>
        OLECMDEXECOPT_DONTPROMPTUSER = 2,

        /// <summary>
        /// Display online Help for the command.
        /// </summary>
        OLECMDEXECOPT_SHOWHELP = 3
    }

    /// <summary>
    /// Each value is a single bit, so a QueryStatusWB result such as SUPPORTED plus ENABLED arrives
    /// as 3.
    /// </summary>
    public enum OLECMDF
    {

        /// <summary>
        /// Indicates that the command should have its display removed from the control's context menu.
        /// </summary>
        OLECMDF_DEFHIDEONCTXTMENU = 32, // 0x00000020

        /// <summary>
        /// Indicates that the command is available for use.
        /// </summary>
        OLECMDF_ENABLED = 2, // 0x00000002

        /// <summary>
        /// Indicates that the command should be removed from the display.
        /// </summary>
        OLECMDF_INVISIBLE = 16, // 0x00000010

        /// <summary>
        /// Indicates that the command is pressed when it is a toggle button.
        /// </summary>
        OLECMDF_LATCHED = 4, // 0x00000004

        /// <summary>
        /// Indicates that the command state is indeterminate.
        /// </summary>
        OLECMDF_NINCHED = 8, // 0x00000008

        /// <summary>
        /// Indicates that the command is supported and resides on the object's command table.
        /// </summary>
        OLECMDF_SUPPORTED = 1, // 0x00000001
    }

    /// <summary>
    /// Handler signature for navigation-error events.
    /// </summary>
    public delegate void WebBrowserNavigateErrorEventHandler(object sender, WebBrowserNavigateErrorEventArgs e);
}
