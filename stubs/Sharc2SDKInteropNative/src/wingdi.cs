// Stand-in for the native device enumeration (SetupAPI) that the C++/CLI Sharc2 interop calls, which no file holds: no USB wireless programmer is attached, so every device set it makes is empty.
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The native GUID structure.
/// </summary>
public unsafe struct _GUID
{
    public uint Data1;
    public ushort Data2;
    public ushort Data3;
    public fixed byte Data4[8];
}

/// <summary>
/// One device interface of a device information set.
/// </summary>
public struct _SP_DEVICE_INTERFACE_DATA
{
    public uint cbSize;
    public _GUID InterfaceClassGuid;
    public uint Flags;
    public UIntPtr Reserved;
}

/// <summary>
/// The device path of a device interface; DevicePath holds a null-terminated ANSI string that runs past the struct.
/// </summary>
public unsafe struct _SP_DEVICE_INTERFACE_DETAIL_DATA_A
{
    public uint cbSize;
    public fixed sbyte DevicePath[1];
}

public static unsafe class wingdi
{
    [Flags]
    public enum DIGCF
    {
        DIGCF_PRESENT = 0x02,
        DIGCF_ALLCLASSES = 0x04,
        DIGCF_DEVICEINTERFACE = 0x10
    }

    public static readonly void* INVALID_HANDLE_VALUE = (void*)(-1);

    /// <summary>
    /// Makes a device information set of the present devices with the given interface class. Each set records the
    /// number of its members; with no programmer attached that number is 0.
    /// </summary>
    public static void* SetupDiGetClassDevsA(_GUID* ClassGuid, int Enumerator, int hwndParent, DIGCF Flags)
    {
        if (ClassGuid == null && (Flags & DIGCF.DIGCF_ALLCLASSES) == 0)
        {
            return INVALID_HANDLE_VALUE;
        }

        DeviceInfoSet* set = (DeviceInfoSet*)Marshal.AllocHGlobal(sizeof(DeviceInfoSet));
        set->MemberCount = 0;
        return set;
    }

    /// <summary>
    /// Gives the interface at MemberIndex; returns 0 once the index passes the last member.
    /// </summary>
    public static int SetupDiEnumDeviceInterfaces(void* DeviceInfoSet, void* DeviceInfoData, _GUID* InterfaceClassGuid, uint MemberIndex, _SP_DEVICE_INTERFACE_DATA* DeviceInterfaceData)
    {
        if (DeviceInfoSet == null || DeviceInfoSet == INVALID_HANDLE_VALUE || DeviceInterfaceData == null)
        {
            return 0;
        }

        return MemberIndex < ((DeviceInfoSet*)DeviceInfoSet)->MemberCount ? 1 : 0;
    }

    /// <summary>
    /// Gives the device path of an interface that SetupDiEnumDeviceInterfaces returned; the sets made here have
    /// none, so it always fails.
    /// </summary>
    public static int SetupDiGetDeviceInterfaceDetailA(void* DeviceInfoSet, _SP_DEVICE_INTERFACE_DATA* DeviceInterfaceData, _SP_DEVICE_INTERFACE_DETAIL_DATA_A* DeviceInterfaceDetailData, uint DeviceInterfaceDetailDataSize, uint* RequiredSize, void* DeviceInfoData)
    {
        return 0;
    }

    public static int SetupDiDestroyDeviceInfoList(void* DeviceInfoSet)
    {
        if (DeviceInfoSet == null || DeviceInfoSet == INVALID_HANDLE_VALUE)
        {
            return 0;
        }

        Marshal.FreeHGlobal((IntPtr)DeviceInfoSet);
        return 1;
    }

    private struct DeviceInfoSet
    {
        public uint MemberCount;
    }
}
