using System;
using System.Collections;

namespace Zenrovio.WirelessProgrammerSDK
{
    /// <summary>
    /// The programmer-level calls of the wireless programmer SDK.
    /// </summary>
    public interface IProgrammer
    {
        /// <summary>
        /// The device paths (strings) of the USB wireless programmers attached.
        /// </summary>
        ArrayList GetProgrammers();

        /// <summary>
        /// Asks the programmer at the device path whether any session is logged in to it.
        /// </summary>
        bool AnyLoggedIn(string DevicePath);
    }
}
