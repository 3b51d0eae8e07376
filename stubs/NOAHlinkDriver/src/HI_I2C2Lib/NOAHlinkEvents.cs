// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Codes fall into ranges: system errors 0-63, user errors 64-127, system events 128-159, user
    /// events 160-239 and self-test errors 240-254.
    /// </summary>
    public enum NOAHlinkEvents
    {
        NOAHlink_SysError_First = 0,
        NOAHlink_SysError_OutOfMemory = 1,
        NOAHlink_SysError_IllegalInstr = 2,
        NOAHlink_SysError_StackErr = 3,
        NOAHlink_SysError_RTOSErr = 4,
        NOAHlink_SysError_InternalErr = 5,
        NOAHlink_SysError_RangeErr = 6,
        NOAHlink_SysError_Last = 63,
        NOAHlink_UserError_First = 64,
        NOAHlink_UserError_Last = 127,
        NOAHlink_SysEvent_First = 128,
        NOAHlink_SysEvent_Reset = 128,
        /// <summary>
        /// Implicit values follow the previous member, so Login is 129 and Logout is 130.
        /// </summary>
        NOAHlink_SysEvent_Login,
        NOAHlink_SysEvent_Logout,
        NOAHlink_SysEvent_Last = 159,
        NOAHlink_UserEvent_First = 160,
        NOAHlink_UserEvent_Last = 239,
        NOAHlink_SelfTestError_First = 240,
        NOAHlink_SelfTestError_RamErr = 240,
        /// <summary>
        /// Implicitly 241, one after RamErr.
        /// </summary>
        NOAHlink_SelfTestError_FlashErr,
        NOAHlink_SelfTestError_Last = 254,
        NOAHlink_Event_EndOflist = 255
    }
}
