// Stand-in declaration of the NOAHlink driver type library HI_I2C2Lib, which no registry serves: as Zenrovio.Hia.HardwareProgrammer.NoahLink embedded it.
using System.Runtime.InteropServices;

namespace HI_I2C2Lib
{
    /// <summary>
    /// Receives the reason for power-off as a PowerOffSource value.
    /// </summary>
    [ComVisible(false)]
    public delegate void _II2C2Events_OnPowerOffEventHandler([In] PowerOffSource Source);
}
