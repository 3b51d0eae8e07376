// Stand-in declaration of the NOAHlink driver type library NOAHlinkDRVLib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace NOAHlinkDRVLib
{
    /// <summary>
    /// A COM interface to the NOAHlink driver. It is enumerable, so foreach yields one channel
    /// object per known device.
    /// </summary>
    [Guid("4757E000-CF58-11D4-9D21-00D0B76688DD")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [ComImport]
    public interface INOAHlink : IEnumerable
    {
        /// <summary>
        /// DispId -4 is the standard COM enumerator slot; the custom marshaler turns the
        /// IEnumVARIANT it returns into an IEnumerator.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.CustomMarshaler, MarshalType = "System.Runtime.InteropServices.CustomMarshalers.EnumeratorToEnumVariantMarshaler, CustomMarshalers, Version=1.0.5000.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
        [DispId(-4)]
        new IEnumerator GetEnumerator();

        [DispId(9)]
        string EventLog
        {
            [DispId(9)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            [return: MarshalAs(UnmanagedType.BStr)]
            get;
        }

        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(30)]
        void GetSystemInfo([In] byte hNOAHlink, [MarshalAs(UnmanagedType.BStr)] out string KernelVersion, [MarshalAs(UnmanagedType.BStr)] out string KernelBuildTime, [MarshalAs(UnmanagedType.BStr)] out string SerialNo, [MarshalAs(UnmanagedType.BStr)] out string FriendlyName, out ConnectStatusEnum ConnectionStatus);

        /// <summary>
        /// Refreshes the driver's device list, which the enumerator then reads.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        [DispId(33)]
        void Rescan();

        [DispId(41)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
        void GetHardwareInfo(out int FPGAVersion, out int BootloaderVersion, [MarshalAs(UnmanagedType.BStr)] out string BD_Addr, out int Reserved);

        /// <summary>
        /// An indexed timeout per handle, exposed to C# under the name NOAHlinkTimeout.
        /// </summary>
        [DispId(43)]
        [IndexerName("NOAHlinkTimeout")]
        int this[[In] byte hNOAHlink]
        {
            [DispId(43)]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            get;
            [DispId(43)]
            [param: In]
            [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType = MethodCodeType.Runtime)]
            set;
        }
    }
}
