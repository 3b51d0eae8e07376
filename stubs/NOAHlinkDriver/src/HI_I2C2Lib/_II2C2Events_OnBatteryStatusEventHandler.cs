// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Not exposed to COM. The flag values arrive as ints rather than bools, and the message
    /// arrives as a BSTR.
    /// </summary>
    [ComVisible(false)]
    public delegate void _II2C2Events_OnBatteryStatusEventHandler([In] int BatteryLow, [In] int ReminderMinutes, [In] int ShowMessageBox, [MarshalAs(UnmanagedType.BStr)] [In] string Message);
}
