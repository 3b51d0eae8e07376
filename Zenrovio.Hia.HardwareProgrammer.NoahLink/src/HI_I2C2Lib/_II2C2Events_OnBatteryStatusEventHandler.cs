/*
 * Battery status callback taking three integers and a message marshalled as a BSTR;
 * ComVisible(false) keeps the delegate itself hidden from COM.
 */
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    [TypeIdentifier("a94b29dc-a722-4a7c-b37b-4ddb269b66a8", "HI_I2C2Lib._II2C2Events_OnBatteryStatusEventHandler")]
    [ComVisible(false)]
    public delegate void _II2C2Events_OnBatteryStatusEventHandler([In] int BatteryLow, [In] int ReminderMinutes, [In] int ShowMessageBox, [MarshalAs(UnmanagedType.BStr)] [In] string Message);
}
