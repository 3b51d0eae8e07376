// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Carries the sending task as a byte together with four untyped int parameters.
    /// </summary>
    [ComVisible(false)]
    public delegate void _II2C2Events_OnUserEventEventHandler([In] byte SenderTask, [In] int Param1, [In] int Param2, [In] int Param3, [In] int Param4);
}
