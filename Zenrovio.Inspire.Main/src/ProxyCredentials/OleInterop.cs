// The OLE/COM declarations that ProxyAwareWebBrowser uses (IOleClientSite, IOleObject's SetClientSite,
// the DWebBrowserEvents2 NavigateError event, OLECMDID), declared as the Windows SDK defines them, beside the file's
// IAuthenticate, IServiceProvider and IWebBrowser2.
using System;
using System.Runtime.InteropServices;

namespace Zenrovio.Inspire.Main.ProxyCredentials
{
    [ComImport]
    [Guid("00000118-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleClientSite
    {
        void SaveObject();
        void GetMoniker(uint dwAssign, uint dwWhichMoniker, object ppmk);
        void GetContainer(object ppContainer);
        void ShowObject();
        void OnShowWindow(bool fShow);
        void RequestNewObjectLayout();
    }

    /// <summary>
    /// IOleObject up to SetClientSite, its first method (the vtable order is kept).
    /// </summary>
    [ComImport]
    [Guid("00000112-0000-0000-C000-000000000046")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface IOleObject
    {
        void SetClientSite(IOleClientSite pClientSite);
    }

    /// <summary>
    /// The browser's event dispinterface; only NavigateError (DISPID 271) is sunk.
    /// </summary>
    [ComImport]
    [Guid("34A715A0-6587-11D0-924A-0020AFC7AC4D")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public interface DWebBrowserEvents2
    {
        [DispId(271)]
        void NavigateError([In, MarshalAs(UnmanagedType.IDispatch)] object pDisp, [In] ref object url, [In] ref object frame,
            [In] ref object statusCode, [In, Out] ref bool cancel);
    }

    public enum OLECMDID
    {
        OLECMDID_ZOOM = 19
    }
}
