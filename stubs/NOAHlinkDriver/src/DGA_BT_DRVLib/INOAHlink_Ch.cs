// Stand-in declaration of the NOAHlink driver type library DGA_BT_DRVLib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace DGA_BT_DRVLib
{
    /// <summary>
    /// A COM interface for one device channel, identified by its GUID. Property order and DispIds
    /// have to match the driver's type library.
    /// </summary>
    [Guid("1634E182-CB7A-11D4-9D21-00D0B76688DD")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface INOAHlink_Ch
    {
        /// <summary>
        /// The Bluetooth device address, passed to and from the driver as a BSTR.
        /// </summary>
        [DispId(1)]
        string BD_ADDR
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [DispId(1)]
            [param: In]
            [param: MarshalAs(UnmanagedType.BStr)]
            set;
        }

        [DispId(2)]
        string Name
        {
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            [DispId(2)]
            get;
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [param: MarshalAs(UnmanagedType.BStr)]
            [param: In]
            [DispId(2)]
            set;
        }

        /// <summary>
        /// Read-only: the interface defines no setter.
        /// </summary>
        [DispId(3)]
        string SerialNo
        {
            [DispId(3)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        /// <summary>
        /// A raw int; callers cast it to ConnectStatusEnum, whose values count up from csKnown = 0.
        /// </summary>
        [DispId(4)]
        int ConnectStatus
        {
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [param: In]
            [DispId(4)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }
    }
}
