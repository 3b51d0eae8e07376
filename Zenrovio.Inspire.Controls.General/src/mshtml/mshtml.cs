/*
 * Minimal local declarations of two MSHTML COM interfaces. They carry only what the WebBrowser
 * wrapper reads or writes: an element's style, and that style's font family, font size and
 * background color.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

namespace mshtml
{
    /// <summary>
    /// ComImport together with Guid and TypeIdentifier declares this as an embedded interop type,
    /// matched to the COM interface by its GUID.
    /// </summary>
    [ComImport]
    [Guid("3050F1FF-98B5-11CF-BB82-00AA00BDCE0B")]
    [TypeIdentifier]
    public interface IHTMLElement
    {
        [DispId(-2147418038)]
        IHTMLStyle style { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147418038)] [return: MarshalAs(UnmanagedType.Interface)] get; }
    }

    [ComImport]
    [TypeIdentifier]
    [Guid("3050F25E-98B5-11CF-BB82-00AA00BDCE0B")]
    public interface IHTMLStyle
    {
        [DispId(-2147413094)]
        string fontFamily { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147413094)] [return: MarshalAs(UnmanagedType.BStr)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147413094)] [param: In] [param: MarshalAs(UnmanagedType.BStr)] set; }

        /// <summary>
        /// fontSize and backgroundColor are typed as object and marshaled as VARIANT. This lets the
        /// wrapper pass plain strings such as a size or an HTML color, while fontFamily travels as
        /// a BSTR.
        /// </summary>
        [DispId(-2147413093)]
        object fontSize { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147413093)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-2147413093)] [param: In] [param: MarshalAs(UnmanagedType.Struct)] set; }

        [DispId(-501)]
        object backgroundColor { [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-501)] [return: MarshalAs(UnmanagedType.Struct)] get; [MethodImpl(MethodImplOptions.InternalCall)] [DispId(-501)] [param: In] [param: MarshalAs(UnmanagedType.Struct)] set; }
    }
}
